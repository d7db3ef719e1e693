/*
 * Shows the server list at login, with the name, description and status of the last-used server,
 * and returns the player's pick through a callback. open takes the callback, the last index, a
 * List<GameServerStatus> and an existing menu from the caller. onInstantiated wires the buttons,
 * blanks the texts and records the frame. Update fills the list one frame later through initData,
 * and setArgs can change the values and refill the list at any time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CYMEZO.Game;
using CYMEZO.Utils;

namespace view.ui
{
    public class PopLoginServerManager : PopManager
    {
        private void onOpenCompleted(GameObject go)
        {
        }

        private void Update()
        {
            // Runs once per onInstantiated: frameCount is -1 until then and is reset after use, so
            // initData waits until a frame after the one in which the menu was wired.
            bool flag = this.frameCount != -1 && this.frameCount < Time.frameCount;
            if (flag)
            {
                this.frameCount = -1;
                this.initData();
            }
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
                this.initTxt();
                this.frameCount = Time.frameCount;
            }
        }

        private void onSetClick(object arg)
        {
            bool flag = this.setCallBack != null;
            if (flag)
            {
                this.setCallBack(arg);
            }
            this.close(null);
        }

        /// <summary>
        /// Blank texts with a green status remain until initData fills them in.
        /// </summary>
        private void initTxt()
        {
            this.menu.setServerName(string.Empty);
            this.menu.setServerDesc(string.Empty);
            this.menu.setServerStatus(string.Empty, Color.green);
        }

        private void initData()
        {
            bool flag = this.menu != null;
            if (flag)
            {
                bool flag2 = this.ServerNames != null;
                if (flag2)
                {
                    this.menu.updateList(this.ServerNames);
                }
                // The index must fall inside the list. Example: with three servers, index 2 shows
                // the third server, while index 3 or -1 blanks the name, the description and the
                // status.
                bool flag3 = this.LastServerIdx > -1 && this.ServerNames != null && this.ServerNames.Count > this.LastServerIdx;
                if (flag3)
                {
                    this.menu.setServerName(this.ServerNames[this.LastServerIdx].name);
                    this.menu.setServerDesc(this.ServerNames[this.LastServerIdx].desc);
                    // A busy server gets the busy text in red; any other server gets the
                    // new-server text in green.
                    bool isBusy = this.ServerNames[this.LastServerIdx].isBusy;
                    if (isBusy)
                    {
                        this.menu.setServerStatus(model.TxtConstants.TXT_SERVERSTATUS_BUSY, Color.red);
                    }
                    else
                    {
                        this.menu.setServerStatus(model.TxtConstants.TXT_SERVERSTATUS_NEW, Color.green);
                    }
                }
                else
                {
                    this.menu.setServerName(string.Empty);
                    this.menu.setServerDesc(string.Empty);
                    this.menu.setServerStatus(string.Empty, Color.green);
                }
            }
        }

        /// <summary>
        /// [0] callback, [1] boxed int last index, [2] List&lt;GameServerStatus&gt;; null entries
        /// keep the current values. initData runs even when arg is null.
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
                    this.ServerNames = (List<GameServerStatus>)args[2];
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
                    this.ServerNames = (List<GameServerStatus>)args[2];
                }
                bool flag5 = args[3] != null;
                if (flag5)
                {
                    // The menu comes from the caller instead of being loaded from UI_PREFAB.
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
                // The menu is hidden rather than destroyed, since it came from the caller.
                this.menu.gameObject.SetActive(false);
            }
            UnityEngine.Object.Destroy(base.gameObject);
        }

        protected const string UI_PREFAB = "PopLoginServerMenu";

        protected PopLoginServerMenu menu;

        protected GameObject window;

        protected OnEvent setCallBack;

        private List<GameServerStatus> ServerNames;

        private int LastServerIdx = -1;

        /// <summary>
        /// -1 means no delayed initData is pending; any other value is the frame in which
        /// onInstantiated ran.
        /// </summary>
        private int frameCount = -1;
    }
}
