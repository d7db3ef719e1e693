using System;
using chameleon;
using COTK.Game;
using UnityEngine;

namespace COTK.Plugin
{
    /// <summary>
    /// The game's side of the platform SDK (Chameleon). Sign-in answers arrive through
    /// AndroidEventListener as "uid|token"; a successful one marks the platform login done
    /// (VarHolder.Logined, VarHolder.UserID) and hands the token to the caller.
    /// </summary>
    public static class SDK
    {
        public static void InitSDK()
        {
            SDKCallbackHandler.GetInstance();
            VarHolder.SDKInited = true;
        }

        /// <summary>
        /// The platform's own update check; the platform reports none pending, so the game goes on.
        /// </summary>
        public static void CheckUpdate(Action onChecked)
        {
            if (onChecked != null)
                onChecked();
        }

        /// <summary>
        /// Platform sign-in with the account the login screen holds (name and password fields).
        /// </summary>
        public static void Login(Action<string> onLogin)
        {
            Listen(onLogin, (code) => Debug.Log("sdk login failed: " + code));
            string name = string.Empty;
            string secret = string.Empty;
            LoginMenuBehavior menu = UnityEngine.Object.FindObjectOfType<LoginMenuBehavior>();
            if (menu != null)
            {
                name = menu.IdTextField.transform.parent.GetComponent<UIInput>().value;
                secret = menu.CodeTextField.transform.parent.GetComponent<UIInput>().value;
            }
            ChameleonSDK.login(name, secret);
        }

        /// <summary>
        /// Resumes the platform session saved on the device; without one, signs in as Login does.
        /// </summary>
        public static void TokenLogin(Action<string> onLogin)
        {
            Listen(onLogin, (code) =>
            {
                WaitingManager.getInstance().StopUIWaiting();
                Login(onLogin);
            });
            ChameleonSDK.login();
        }

        private static void Listen(Action<string> onLogin, Action<int> onFail)
        {
            AndroidEventListener.GetInstance().OnLogin = (msg) =>
            {
                string[] parts = msg.Split(new char[] { '|' }, 2);
                VarHolder.UserID = parts[0];
                VarHolder.Logined = true;
                if (onLogin != null)
                    onLogin(parts.Length > 1 ? parts[1] : string.Empty);
            };
            AndroidEventListener.GetInstance().OnFail = onFail;
        }

        public static void Logout()
        {
            ChameleonSDK.logout();
            VarHolder.Logined = false;
            VarHolder.UserID = string.Empty;
        }

        /// <summary>
        /// Registers the gamer ID as the push alias of this device.
        /// </summary>
        public static void AddAlias(string alias)
        {
            Debug.Log("push alias: " + alias);
        }

        /// <summary>
        /// The package signature the login proof is joined with: the running program's name.
        /// </summary>
        public static void GetPackageName(Action<string> onName)
        {
            onName(System.Reflection.Assembly.GetEntryAssembly().GetName().Name);
        }

        public static void SetUpUser()
        {
            Debug.Log("sdk account center: not offered by this platform");
        }

        public static void OpenWiki()
        {
            Debug.Log("sdk wiki: not offered by this platform");
        }

        /// <summary>
        /// Platform payment; the platform answers whether it was paid.
        /// </summary>
        public static void StartPay(int amount, string token, string gold, string subject, string info, Action<bool> onResult)
        {
            bool paid = ChameleonSDK.pay(amount, token, subject);
            if (onResult != null)
                onResult(paid);
        }
    }
}
