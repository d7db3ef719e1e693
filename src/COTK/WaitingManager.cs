/*
 * The waiting states of the UI. UIWaiting marks the UI busy (the login screen ignores its keys
 * meanwhile), showing the waiting mask when asked to; StopUIWaiting ends it. StartConnecting marks
 * a request in flight and shows the mask until StopConnecting; IsConnecting tells ClientModule to
 * watch for the request's timeout. The mask is one object from WAITING_PREFAB under the UI anchor.
 */
using UnityEngine;

namespace COTK
{
    public class WaitingManager
    {
        public const string WAITING_PREFAB = "prefabs/menuRes/waitingPrefab";
        protected const string ANCHOR = "Anchor center";

        private static WaitingManager instance;

        public static bool IsConnecting = false;

        private bool uiWaiting = false;
        private bool uiWaitingShown = false;
        private GameObject mask;

        public static WaitingManager getInstance()
        {
            if (instance == null)
            {
                instance = new WaitingManager();
            }
            return instance;
        }

        public void UIWaiting(bool showMask)
        {
            uiWaiting = true;
            uiWaitingShown = showMask;
            refresh();
        }

        public void StopUIWaiting()
        {
            uiWaiting = false;
            uiWaitingShown = false;
            refresh();
        }

        public void StartConnecting()
        {
            IsConnecting = true;
            refresh();
        }

        public void StopConnecting()
        {
            IsConnecting = false;
            refresh();
        }

        public bool isWaiting()
        {
            return uiWaiting || IsConnecting;
        }

        private void refresh()
        {
            bool show = IsConnecting || (uiWaiting && uiWaitingShown);
            if (mask == null)
            {
                if (!show)
                {
                    return;
                }
                Object res = Resources.Load(WAITING_PREFAB);
                if (res == null)
                {
                    return;
                }
                mask = Object.Instantiate(res) as GameObject;
                GameObject anchor = GameObject.Find(ANCHOR);
                if (anchor != null)
                {
                    mask.transform.parent = anchor.transform;
                    mask.transform.localPosition = new Vector3(0, 0, -5000);
                    mask.transform.localScale = Vector3.one;
                }
            }
            mask.SetActive(show);
        }
    }
}
