/*
 * Settings pop-up with music and sound on/off buttons and buttons for about, logout, FAQ, wiki,
 * web, forum, blacklist and close. Each button has its own handler slot, set by a regist method.
 * Its click is ignored unless the pop-up is open and otherwise forwards to that handler.
 * showOpenMusic and showOpenSound swap which button of each on/off pair sits at the origin.
 * Opening pushes root onto UIPopManager and closing pops it.
 */
using UnityEngine;
using UI;
using ui;


    public class PopMainSettingMenu : UIComponent
    {

        /// <summary>
        /// There is one handler per button. Registering again replaces the earlier handler, and a
        /// click on a button with no handler only logs.
        /// </summary>
        protected OnEvent buttonCloseClick;
        protected OnEvent buttonAboutClick;
        protected OnEvent buttonLogoutClick;
        protected OnEvent buttonMusicOnClick;
        protected OnEvent buttonMusicOffClick;
        protected OnEvent buttonSoundOnClick;
        protected OnEvent buttonSoundOffClick;
        protected OnEvent buttonFAQClick;
        protected OnEvent buttonWikiClick;
        protected OnEvent buttonBlackListClick;
        protected OnEvent buttonWebClick;
        protected OnEvent buttonForumClick;


        public UIPanel root;
        /// <summary>
        /// The on/off pairs moved by showOpenSound and showOpenMusic. Only their positions change;
        /// the objects stay active.
        /// </summary>
        public GameObject objButtonSoundOn;
        public GameObject objButtonSoundOff;
        public GameObject objButtonMusicOn;
        public GameObject objButtonMusicOff;
        public GameObject objButtonWiki;

        public GameObject objButtonLogout;
        public GameObject objButtonQuit;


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
            UIPopManager.getInstence().popWindows(root);
            base.onCloseComplete();
        }

        public void registBlackListClick(OnEvent buttonBlackListClick)
        {
            this.buttonBlackListClick = buttonBlackListClick;
        }

        public void registWikiClick(OnEvent buttonWikiClick)
        {
            this.buttonWikiClick = buttonWikiClick;
        }

        public void registFAQClick(OnEvent buttonFAQClick)
        {
            this.buttonFAQClick = buttonFAQClick;
        }

        public void registWebClick(OnEvent buttonWebClick)
        {
            this.buttonWebClick = buttonWebClick;
        }

        public void registForumClick(OnEvent buttonForumClick)
        {
            this.buttonForumClick = buttonForumClick;
        }

        public void registAboutClick(OnEvent buttonAboutClick)
        {
            this.buttonAboutClick = buttonAboutClick;
        }
        public void registCloseClick(OnEvent buttonCloseClick)
        {
            this.buttonCloseClick = buttonCloseClick;
        }
        public void registLogoutClick(OnEvent buttonLogoutClick)
        {
            this.buttonLogoutClick = buttonLogoutClick;
        }
        public void registMusicOnClick(OnEvent buttonMusicOnClick)
        {
            this.buttonMusicOnClick = buttonMusicOnClick;
        }
        public void registMusicOffClick(OnEvent buttonMusicOffClick)
        {
            this.buttonMusicOffClick = buttonMusicOffClick;
        }
        public void registSoundOnClick(OnEvent buttonSoundOnClick)
        {
            this.buttonSoundOnClick = buttonSoundOnClick;
        }
        public void registSoundOffClick(OnEvent buttonSoundOffClick)
        {
            this.buttonSoundOffClick = buttonSoundOffClick;
        }

        /// <summary>
        /// Blacklist uses cancel feedback, like close, rather than the click feedback of the other
        /// link buttons. Its handler receives null.
        /// </summary>
        private void onBlackListClick()
        {
            if (!isOpenedUI())
            {
                return;
            }
            UIButtonTools.onButtonCancel();

            if (buttonBlackListClick != null)
            {
                buttonBlackListClick(null);
            }
            Debug.Log("onBlackListClick");
        }

        private void onCloseClick()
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

        /// <summary>
        /// Wiki, FAQ, web, forum and about take no argument. Each gives click feedback and then
        /// passes null to its handler.
        /// </summary>
        private void onWikiClick()
        {
            if (!isOpenedUI())
            {
                return;
            }
            UIButtonTools.onButtonClick();
            if (buttonWikiClick != null)
            {
                buttonWikiClick(null);
            }
            Debug.Log("onWikiClick");
        }

        private void onFAQClick()
        {
            if (!isOpenedUI())
            {
                return;
            }
            UIButtonTools.onButtonClick();
            if (buttonFAQClick != null)
            {
                buttonFAQClick(null);
            }
            Debug.Log("onFAQClick");
        }

        private void onWebClick()
        {
            if (!isOpenedUI())
            {
                return;
            }
            UIButtonTools.onButtonClick();
            if (buttonWebClick  != null)
            {
                buttonWebClick(null);
            }
            Debug.Log("onWebClick");
        }

        private void onForumClick()
        {
            if (!isOpenedUI())
            {
                return;
            }
            UIButtonTools.onButtonClick();
            if (buttonForumClick != null)
            {
                buttonForumClick(null);
            }
            Debug.Log("onForumClick");
        }

        private void onAboutClick()
        {
            if (!isOpenedUI())
            {
                return;
            }
            UIButtonTools.onButtonClick();
            if (buttonAboutClick != null)
            {
                buttonAboutClick(null);
            }
            Debug.Log("onAboutClick");
        }

        /// <summary>
        /// Logout, music and sound handlers take the click argument and pass it through unchanged,
        /// so the registered handler receives whatever the caller of this method supplied.
        /// </summary>
        private void onLogoutClick(object arg)
        {
            if (!isOpenedUI())
            {
                return;
            }
            UIButtonTools.onButtonClick();
            if (buttonLogoutClick != null)
            {
                buttonLogoutClick(arg);
            }
            Debug.Log("onLogoutClick:");
        }

        /// <summary>
        /// Music on and music off are separate buttons with separate handlers. Nothing here swaps
        /// the pair on click; showOpenMusic is the only code that moves them.
        /// </summary>
        private void onMusicOnClick(object arg)
        {
            if (!isOpenedUI())
            {
                return;
            }
            UIButtonTools.onButtonClick();
            if (buttonMusicOnClick != null)
            {
                buttonMusicOnClick(arg);
            }
            Debug.Log("onMusicOnClick:");
        }

        private void onMusicOffClick(object arg)
        {
            if (!isOpenedUI())
            {
                return;
            }
            UIButtonTools.onButtonClick();
            if (buttonMusicOffClick != null)
            {
                buttonMusicOffClick(arg);
            }
            Debug.Log("onMusciOffClick:");
        }

        /// <summary>
        /// The sound buttons work the same way: the click only forwards, and showOpenSound is what
        /// swaps the visible pair.
        /// </summary>
        private void onSoundOnClick(object arg)
        {
            if (!isOpenedUI())
            {
                return;
            }
            UIButtonTools.onButtonClick();
            if (buttonSoundOnClick != null)
            {
                buttonSoundOnClick(arg);
            }
            Debug.Log("onSoundOnClick:");
        }

        private void onSoundOffClick(object arg)
        {
            if (!isOpenedUI())
            {
                return;
            }
            UIButtonTools.onButtonClick();
            if (buttonSoundOffClick != null)
            {
                buttonSoundOffClick(arg);
            }
            Debug.Log("onSoundOffClick:");
        }

        /// <summary>
        /// True puts the sound-on button at the origin and parks sound-off at y 3000; false does
        /// the reverse. The two never share a position, so exactly one of them is at the origin
        /// after each call.
        /// </summary>
        public void showOpenSound(bool isShow)
        {
            if (isShow)
            {
                objButtonSoundOn.transform.localPosition = Vector3.zero;
                objButtonSoundOff.transform.localPosition = new Vector3(0f, 3000f, 0f);
            }
            else
            {
                objButtonSoundOn.transform.localPosition = new Vector3(0f, 3000f, 0f);
                objButtonSoundOff.transform.localPosition = Vector3.zero;
            }
        }

        /// <summary>
        /// The same swap for the music pair: true puts music-on at the origin and parks music-off
        /// at y 3000, and false does the reverse.
        /// </summary>
        public void showOpenMusic(bool isShow)
        {
            if (isShow)
            {
                objButtonMusicOn.transform.localPosition = Vector3.zero;
                objButtonMusicOff.transform.localPosition = new Vector3(0f, 3000f, 0f);
            }
            else
            {
                objButtonMusicOn.transform.localPosition = new Vector3(0f, 3000f, 0f);
                objButtonMusicOff.transform.localPosition = Vector3.zero;
            }
        }
    }
