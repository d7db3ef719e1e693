/*
 * Lets the player pick from a list of account entries shown in a login-server menu that the caller
 * already holds, and passes the pick back through a callback. open reads the callback, a last
 * index, the entry list and the menu from a List<object>, then shows the menu and wires it through
 * onInstantiated. setArgs can refresh the same values later. A click forwards the menu's argument
 * to the callback and then closes the pop-up.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CYMEZO.Game;

namespace view.ui
{
    public class PopLoginAccountManager : PopManager
    {
        private void onOpenCompleted(GameObject go)
        {
        }

        private void onInstantiated(GameObject window)
        {
            this.window = window;
            bool flag = this.window != null;
            if (flag)
            {
                this.menu = this.window.GetComponent<PopLoginServerMenu>();
                this.menu.registServerClick(new OnEvent(this.onSetClick));
                this.menu.registCloseClick(new OnEvent(this.close));
                this.initData();
            }
        }

        /// <summary>
        /// The menu's click argument is passed on unchanged, and the pop-up closes even when no
        /// callback was given.
        /// </summary>
        private void onSetClick(object arg)
        {
            bool flag = this.setCallBack != null;
            if (flag)
            {
                this.setCallBack(arg);
            }
            this.close(null);
        }

        private void initData()
        {
            // Nothing is shown until both the menu and the list are set, because setArgs can call
            // this before open has supplied a menu.
            bool flag = this.menu != null && this.ServerNames != null;
            if (flag)
            {
                this.menu.updateAccountList(this.ServerNames);
            }
        }

        /// <summary>
        /// Same layout as the first three entries of open: [0] callback, [1] boxed int index, [2]
        /// List&lt;GamerDisplay&gt;. Null entries keep the old values, and the list must hold at
        /// least three entries.
        /// </summary>
        public void setArgs(object arg)
        {
            bool flag = arg != null;
            if (flag)
            {
                List<object> args = (List<object>)arg;
                bool flag2 = args[0] != null;
                if (flag2)
                {
                    this.setCallBack = (OnEvent)args[0];
                }
                bool flag3 = args[1] != null;
                if (flag3)
                {
                    this.LastServerIdx = (int)args[1];
                }
                bool flag4 = args[2] != null;
                if (flag4)
                {
                    this.ServerNames = (List<GamerDisplay>)args[2];
                }
            }
            this.initData();
        }

        public override void open(object arg)
        {
            bool flag = arg != null;
            if (flag)
            {
                List<object> args = (List<object>)arg;
                bool flag2 = args[0] != null;
                if (flag2)
                {
                    this.setCallBack = (OnEvent)args[0];
                }
                bool flag3 = args[1] != null;
                if (flag3)
                {
                    this.LastServerIdx = (int)args[1];
                }
                bool flag4 = args[2] != null;
                if (flag4)
                {
                    this.ServerNames = (List<GamerDisplay>)args[2];
                }
                bool flag5 = args[3] != null;
                if (flag5)
                {
                    // The menu is passed in rather than loaded from UI_PREFAB, so open never calls
                    // UIManager.
                    this.menu = (PopLoginServerMenu)args[3];
                    this.menu.gameObject.SetActive(true);
                    this.onInstantiated(this.menu.gameObject);
                }
            }
        }

        public override void destory(object arg)
        {
            bool flag = this.menu != null;
            if (flag)
            {
                // The menu is only hidden, not destroyed, because it came from the caller and can
                // be shown again by a later open.
                this.menu.gameObject.SetActive(false);
            }
            UnityEngine.Object.Destroy(base.gameObject);
        }

        protected const string UI_PREFAB = "PopLoginAccountMenu";

        protected PopLoginServerMenu menu;

        protected GameObject window;

        protected OnEvent setCallBack;

        private int LastServerIdx = -1;

        private List<GamerDisplay> ServerNames;
    }
}
