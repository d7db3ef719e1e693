/*
 * Player info pop-up. Setters fill the nickname, level, experience, ID, power and guild labels,
 * and setIcon hangs a caller-built icon under IconPos. Opening pushes root onto UIPopManager and
 * closing pops it. The quit-guild, nickname and close buttons are ignored unless the pop-up is
 * open; otherwise they pass null to their registered handler.
 */
using UnityEngine;
using UI;
using ui;

    public class PopMainPlayerInfoMenu : UIComponent
    {
        protected OnEvent buttonCloseClick;
        protected OnEvent buttonNickNameClick;
        protected OnEvent buttonQuitGuildClick;

        public UIPanel root;
        public UILabel LabelNickName;
        public UILabel LabelLv;
        public UILabel LabelExp;
        public UILabel LabelID;
        public UILabel LabelPower;
        public UILabel LabelGuild;
        public GameObject btnQuitGuild;
       
        public GameObject IconPos;



        public override void open()
        {
            UIPopManager.getInstence().pushWindows(root);
            base.open();
        }

        public override void onOpenComplete()
        {

            base.onOpenComplete();
        }

        public override void onCloseComplete()
        {
            // Closing leaves the current icon under IconPos; it is replaced by the next setIcon
            // call.
            UIPopManager.getInstence().popWindows(root);
            base.onCloseComplete();
        }
        public void registerQuitGuildClick(OnEvent buttonQuitGuildClick)
        {
            this.buttonQuitGuildClick = buttonQuitGuildClick;
        }
        public void registerNickNameClick(OnEvent buttonNickNameClick)
        {
            this.buttonNickNameClick = buttonNickNameClick;
        }
        public void registerCloseClick(OnEvent buttonCloseClick)
        {
            this.buttonCloseClick = buttonCloseClick;
        }

        /// <summary>
        /// Quit-guild and nickname use click feedback, while close below uses cancel feedback.
        /// </summary>
        private void onQuitGuildClick(object arg)
        {
            if (!isOpenedUI())
            {
                return;
            }
            UIButtonTools.onButtonClick();
            if (buttonQuitGuildClick != null)
            {
                buttonQuitGuildClick(null);
            }
            Debug.Log("onQuitGuildClick");
        }

        private void onNickNameClick(object arg)
        {
            if (!isOpenedUI())
            {
                return;
            }
            UIButtonTools.onButtonClick();
            if (buttonNickNameClick != null)
            {
                buttonNickNameClick(null);
            }
            Debug.Log("onNickNameClick");
        }
        private void onCloseClick(object arg)
        {
            if (!isOpenedUI())
            {
                return;
            }
            UIButtonTools.onButtonCancel();
            if (buttonCloseClick != null)
            {
                buttonCloseClick(null);
            }
            Debug.Log("onCloseClick");
        }

        public void setNickName(string name)
        {
            LabelNickName.text = name;
        }

        public void setLV(string lv)
        {
            LabelLv.text = lv;
        }

        public void setExp(string exp)
        {
            LabelExp.text = exp;
        }

        public void setID(string ID)
        {
            LabelID.text = ID;
        }

        public void setPower(string power)
        {
            LabelPower.text = power;
        }
        
        public void setGuild(string guild)
        {
            LabelGuild.text = guild;
        }

        /// <summary>
        /// Only the first child is destroyed. DetachChildren then unparents every child, so the old
        /// icon leaves IconPos at once even though Destroy finishes only at frame end. The icon
        /// must not be null, because its transform is used directly; PopShopBuyMenu.setIcon, by
        /// contrast, accepts null.
        /// </summary>
        public void setIcon(GameObject icon)
        {
            if (IconPos.transform.childCount > 0)
                Object.Destroy(IconPos.transform.GetChild(0).gameObject);

            IconPos.transform.DetachChildren();

            // The caller's object itself becomes the child, so the next setIcon call destroys it.
            icon.transform.parent = this.IconPos.transform;
            icon.transform.localPosition = Vector3.zero;
            icon.transform.localScale = new Vector3(1f, 1f, 1f);
            
        }

    }
