// Stands in for the native-to-Unity event receiver of the platform plugin: the SDK's answers
// (sign-in message, failure code) are delivered to the callbacks set here.
using System;

namespace COTK.Plugin
{
    public class AndroidEventListener
    {
        private static AndroidEventListener instance;

        public Action<string> OnLogin;
        public Action<int> OnFail;

        public static AndroidEventListener GetInstance()
        {
            if (instance == null) instance = new AndroidEventListener();
            return instance;
        }
    }
}
