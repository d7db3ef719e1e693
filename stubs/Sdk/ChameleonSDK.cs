// Stands in for the Chameleon platform SDK (Android/iOS plugin: platform sign-in, pay token, channel).
// Sign-in answers through AndroidEventListener as the native side does: "uid|token", for the account
// name typed (the uid) and its secret (the token); the session is kept on the device so a token login
// can resume it.
// Pay: this stand-in holds no pay token (purchases stay unpaid).
using System;
using System.IO;
using UnityEngine;
using COTK.Plugin;

namespace chameleon
{
    public static class ChameleonSDK
    {
        private const string SESSION_FILE = "chameleon.session";
        private static string uid = string.Empty;
        private static string token = string.Empty;

        public static string getChannelName() { return "chameleon"; }

        public static string getUid() { return uid; }

        public static string getPayToken() { return string.Empty; }

        public static bool isSupportSwitchAccount() { return false; }

        // The platform's sign-in form, filled in with the account name and its secret.
        public static void login(string name, string secret)
        {
            if (string.IsNullOrEmpty(name))
            {
                Fail(25);
                return;
            }
            uid = name;
            token = secret ?? string.Empty;
            File.WriteAllText(SessionPath(), uid + "\n" + token);
            Answer();
        }

        // Sign-in without a form: resumes the session saved on this device.
        public static void login()
        {
            string path = SessionPath();
            if (!File.Exists(path))
            {
                Fail(25);
                return;
            }
            string[] lines = File.ReadAllText(path).Split('\n');
            uid = lines[0];
            token = lines.Length > 1 ? lines[1] : string.Empty;
            Answer();
        }

        public static void logout()
        {
            uid = string.Empty;
            token = string.Empty;
            File.Delete(SessionPath());
        }

        // Platform payment: no billing is reachable from this stand-in, so nothing is ever paid.
        public static bool pay(int amount, string orderToken, string subject)
        {
            Debug.Log("chameleon pay " + amount + " " + subject + ": unpaid");
            return false;
        }

        public static void onLoginRsp(string rsp) { Debug.Log("chameleon login rsp: " + rsp); }

        public static void runProtocol(string protocol, string arg) { Debug.Log("chameleon protocol " + protocol + " " + arg); }

        public static void destroy() { }

        private static void Answer()
        {
            Action<string> cb = AndroidEventListener.GetInstance().OnLogin;
            if (cb != null) cb(uid + "|" + token);
        }

        private static void Fail(int code)
        {
            Action<int> cb = AndroidEventListener.GetInstance().OnFail;
            if (cb != null) cb(code);
        }

        private static string SessionPath()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            return Path.Combine(Application.persistentDataPath, SESSION_FILE);
        }
    }
}
