/*
 * Runs the registration form at login. It checks the user name, password and repeated password as
 * the player types, then sends a normal or fast registration to the selected server. open gets the
 * form menu, a done callback and an optional fast-account name from the caller, and onInstantiated
 * binds this manager to ClientNotifier and wires the form buttons. Update submits the three inputs
 * once a second, and each check method sets an ok or close icon and an error text on its input. A
 * RegistSuccess notification calls registDone, which hands the name and password to the callback,
 * clears the form and closes it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CYMEZO.Game;
using CYMEZO.Utils;

namespace view.ui
{
    public class PopLoginRegisterManager : PopManager
    {
        private void onOpenCompleted(GameObject go)
        {
        }

        private void Update()
        {
            // Throttled to about once a second using Time.time. Calling Submit on an NGUI input
            // fires its onSubmit handlers, so whatever listens to each input's submit runs again
            // while the player types.
            bool flag = this.menu != null && Time.time - this.lastTime > 1f;
            if (flag)
            {
                this.lastTime = Time.time;
                this.menu.InputName.Submit();
                this.menu.InputPsw.Submit();
                this.menu.InputPswRe.Submit();
            }
        }

        private void onInstantiated(GameObject window)
        {
            this.window = window;
            bool flag = this.window != null;
            if (flag)
            {
                // This binding lets registDone receive the RegistSuccess notification; destory
                // removes it.
                COTK.ClientNotifier.Instance().Bind<PopLoginRegisterManager>(this);
                this.menu = this.window.GetComponent<PopLoginRegisterMenu>();
                this.menu.registerConfirmClick(new OnEvent(this.onSetClick));
                this.menu.registerCloseClick(new OnEvent(this.close));
                this.menu.registerCheckRegClick(new OnEvent(this.onCheckNameRegClick));
                this.menu.registerCheckPswRegClick(new OnEvent(this.onCheckPswRegClick));
                this.menu.registerCheckPswReRegClick(new OnEvent(this.onCheckPswReRegClick));
                this.initData();
            }
        }

        /// <summary>
        /// There are three outcomes. Empty input clears the icon and the message, a valid name
        /// shows the ok sprite with no text, and an invalid name shows the close sprite with the
        /// invalid-name text. objs[0] holds the icon sprite and objs[1] the message label.
        /// </summary>
        private void onCheckNameRegClick(object arg)
        {
            string inputstr = this.menu.InputName.value;
            bool flag = inputstr != string.Empty && !utils.TextUtil.checkUserNameValid(inputstr, false);
            if (flag)
            {
                UIRefrence comp = this.menu.InputName.GetComponent<UIRefrence>();
                comp.objs[1].GetComponent<UILabel>().text = model.TxtConstants.TXT_REG_INVALIDUSERNAME;
                comp.objs[0].GetComponent<UISprite>().spriteName = "close";
            }
            else
            {
                bool flag2 = inputstr != string.Empty && utils.TextUtil.checkUserNameValid(inputstr, false);
                if (flag2)
                {
                    UIRefrence comp2 = this.menu.InputName.GetComponent<UIRefrence>();
                    comp2.objs[1].GetComponent<UILabel>().text = "";
                    comp2.objs[0].GetComponent<UISprite>().spriteName = "ok";
                }
                else
                {
                    UIRefrence comp3 = this.menu.InputName.GetComponent<UIRefrence>();
                    comp3.objs[1].GetComponent<UILabel>().text = "";
                    comp3.objs[0].GetComponent<UISprite>().spriteName = "";
                }
            }
        }

        /// <summary>
        /// Same three outcomes as the name check, using the password validator and the
        /// invalid-password text.
        /// </summary>
        private void onCheckPswRegClick(object arg)
        {
            string inputstr = this.menu.InputPsw.value;
            bool flag = inputstr != string.Empty && !utils.TextUtil.checkUserPswValid(inputstr, false);
            if (flag)
            {
                UIRefrence comp = this.menu.InputPsw.GetComponent<UIRefrence>();
                comp.objs[1].GetComponent<UILabel>().text = model.TxtConstants.TXT_REG_INVALIDPSW;
                comp.objs[0].GetComponent<UISprite>().spriteName = "close";
            }
            else
            {
                bool flag2 = inputstr != string.Empty && utils.TextUtil.checkUserPswValid(inputstr, false);
                if (flag2)
                {
                    UIRefrence comp2 = this.menu.InputPsw.GetComponent<UIRefrence>();
                    comp2.objs[1].GetComponent<UILabel>().text = "";
                    comp2.objs[0].GetComponent<UISprite>().spriteName = "ok";
                }
                else
                {
                    UIRefrence comp3 = this.menu.InputPsw.GetComponent<UIRefrence>();
                    comp3.objs[1].GetComponent<UILabel>().text = "";
                    comp3.objs[0].GetComponent<UISprite>().spriteName = "";
                }
            }
        }

        /// <summary>
        /// Only compares against the first password field and sets the icon; no message text is
        /// shown. Example: password abc with repeat abc gives ok, repeat ab gives close, and an
        /// empty repeat clears the icon.
        /// </summary>
        private void onCheckPswReRegClick(object arg)
        {
            string psw = this.menu.InputPsw.value;
            string inputstr = this.menu.InputPswRe.value;
            bool flag = inputstr != string.Empty && inputstr.Equals(psw);
            if (flag)
            {
                UIRefrence comp = this.menu.InputPswRe.GetComponent<UIRefrence>();
                comp.objs[0].GetComponent<UISprite>().spriteName = "ok";
            }
            else
            {
                bool flag2 = inputstr != string.Empty;
                if (flag2)
                {
                    UIRefrence comp2 = this.menu.InputPswRe.GetComponent<UIRefrence>();
                    comp2.objs[0].GetComponent<UISprite>().spriteName = "close";
                }
                else
                {
                    UIRefrence comp3 = this.menu.InputPswRe.GetComponent<UIRefrence>();
                    comp3.objs[0].GetComponent<UISprite>().spriteName = "";
                }
            }
        }

        /// <summary>
        /// Nothing is sent unless the name and the password both pass their validators, here called
        /// with true as the second argument, and the two passwords match. A mismatch opens a
        /// message box instead.
        /// </summary>
        private void onSetClick(object arg)
        {
            string inputstr = this.menu.InputName.value;
            bool flag = !utils.TextUtil.checkUserNameValid(inputstr, true);
            if (!flag)
            {
                string inputstr2 = this.menu.InputPsw.value;
                bool flag2 = !utils.TextUtil.checkUserPswValid(inputstr2, true);
                if (!flag2)
                {
                    string inputstr3 = this.menu.InputPswRe.value;
                    bool flag3 = !inputstr2.Equals(inputstr3);
                    if (flag3)
                    {
                        MessageBoxManager.getInstance().Choose(model.TxtConstants.TXT_ATTENTION, model.TxtConstants.TXT_REG_NOTSAMEPSW, model.TxtConstants.TXT_YES, model.TxtConstants.TXT_NO, null, null, null, 1, null, null);
                    }
                    else
                    {
                        string host = string.Empty;
                        int port = 0;
                        string serverName = string.Empty;
                        // Host and port come from the configured server list for
                        // LocalCache.serverID.
                        model.GameManager.getInstance().getConfig().GetServerList().GetServer(LocalCache.serverID, out host, out port, out serverName);
                        // The waiting indicator starts here because the outcome arrives later as a
                        // notification, not as a return value.
                        WaitingManager.getInstance().StartConnecting();
                        // An empty userFastName, which is the default, means a normal
                        // registration. A name passed through open makes it a fast registration
                        // that carries that name.
                        bool flag4 = this.userFastName.Equals(string.Empty);
                        if (flag4)
                        {
                            COTK.Controllers.DataSender.RegisteNewUser(host, port, inputstr, inputstr2);
                        }
                        else
                        {
                            COTK.Controllers.DataSender.RegisteFastNewUser(host, port, inputstr, inputstr2, this.userFastName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs all three checks once so the icons match any text already in the inputs when the
        /// form opens.
        /// </summary>
        private void initData()
        {
            bool flag = this.menu != null;
            if (flag)
            {
                this.onCheckNameRegClick(null);
                this.onCheckPswRegClick(null);
                this.onCheckPswReRegClick(null);
            }
        }

        /// <summary>
        /// args: [0] the form menu, [1] the OnEvent called after success, [2] an optional fast
        /// name, read only when the list has more than two entries. The menu is wired in
        /// onInstantiated before the callback and the fast name are stored, and the initData call
        /// made there does not use either of them.
        /// </summary>
        public override void open(object arg)
        {
            bool flag = arg != null;
            if (flag)
            {
                List<object> args = (List<object>)arg;
                bool flag2 = args[0] != null;
                if (flag2)
                {
                    this.menu = (PopLoginRegisterMenu)args[0];
                    this.menu.gameObject.SetActive(true);
                    this.onInstantiated(this.menu.gameObject);
                }
                bool flag3 = args[1] != null;
                if (flag3)
                {
                    this.onRegistDone = (OnEvent)args[1];
                }
                bool flag4 = args.Count > 2 && args[2] != null;
                if (flag4)
                {
                    this.userFastName = (string)args[2];
                }
            }
        }

        /// <summary>
        /// Unbinds from ClientNotifier and only hides the caller's form menu before destroying this
        /// manager.
        /// </summary>
        public override void destory(object arg)
        {
            COTK.ClientNotifier.Instance().Unbind<PopLoginRegisterManager>(this);
            bool flag = this.menu != null;
            if (flag)
            {
                this.menu.gameObject.SetActive(false);
            }
            UnityEngine.Object.Destroy(base.gameObject);
        }

        /// <summary>
        /// Calls the done callback with a two-item list, name then password. The name is reported
        /// to StatisticTools before the inputs are cleared, since both steps read the input values.
        /// </summary>
        [COTK.Observer(COTK.NotifyType.RegistSuccess)]
        public void registDone(model.GameEvent evt)
        {
            bool flag = this.onRegistDone != null;
            if (flag)
            {
                List<object> arg = new List<object>();
                arg.Add(this.menu.InputName.value);
                arg.Add(this.menu.InputPsw.value);
                this.onRegistDone(arg);
            }
            StatisticTools.OnRegistSuccess(this.menu.InputName.value);
            this.menu.InputPsw.value = string.Empty;
            this.menu.InputPswRe.value = string.Empty;
            this.menu.InputName.value = string.Empty;
            this.close(null);
        }

        protected const string UI_PREFAB = "PopLoginRegisterMenu";

        protected PopLoginRegisterMenu menu;

        protected GameObject window;

        protected OnEvent setCallBack;

        private List<GameServerStatus> ServerNames;

        /// <summary>
        /// Time.time of the last Submit round in Update.
        /// </summary>
        private float lastTime;

        private OnEvent onRegistDone;

        private int LastServerIdx = -1;

        private string userFastName = string.Empty;
    }
}
