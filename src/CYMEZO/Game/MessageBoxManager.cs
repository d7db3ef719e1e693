/*
 * Asks the player something in the general message box (UIGeneralMsgBox). Choose opens a new box
 * under the UI anchor with a title, a text and its buttons. style is a MessageBoxType: with
 * SINGLE_CONFIRM, or an empty cancel text, only the confirm button shows, in the centre; with
 * CONFIRM_CANCLE (the default) confirm is on the left and cancel on the right. The pressed button's callback
 * gets args, then the box closes and onClosed runs.
 */
using UnityEngine;

namespace CYMEZO.Game
{
    public class MessageBoxManager
    {
        public const string MSGBOX_PREFAB = "UIGeneralMsgBox";
        protected const string ANCHOR = "Anchor center";

        private static MessageBoxManager instance;

        public static MessageBoxManager getInstance()
        {
            if (instance == null)
            {
                instance = new MessageBoxManager();
            }
            return instance;
        }

        public void Choose(string title, string text, string ok, string cancel, msgBoxDelegate onOk = null,
            msgBoxDelegate onCancel = null, object[] args = null, int style = (int)MessageBoxType.CONFIRM_CANCLE, Transform parent = null, OnEvent onClosed = null)
        {
            if (parent == null)
            {
                GameObject anchor = GameObject.Find(ANCHOR);
                if (anchor != null)
                {
                    parent = anchor.transform;
                }
            }
            bool single = style == (int)MessageBoxType.SINGLE_CONFIRM || string.IsNullOrEmpty(cancel);
            ui.UIManager.getInstance().openUI(MSGBOX_PREFAB, null, (GameObject go) =>
            {
                UIGeneralMsgBox box = go.GetComponent<UIGeneralMsgBox>();
                box.setTitle(title);
                box.setTxt(text);
                if (single)
                {
                    box.registCenterButtonClick(ok, answer(onOk, args));
                }
                else
                {
                    box.registLeftButtonClick(ok, answer(onOk, args));
                    box.registRightButtonClick(cancel, answer(onCancel, args));
                }
                if (onClosed != null)
                {
                    box.AddOnCloseComplete(() => onClosed(null));
                }
            }, parent);
        }

        private static OnEvent answer(msgBoxDelegate callback, object[] args)
        {
            return (object arg) =>
            {
                if (callback != null)
                {
                    callback(args);
                }
            };
        }
    }
}
