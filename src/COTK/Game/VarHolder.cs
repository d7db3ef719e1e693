/*
 * Process-wide static fields for login, SDK, account and purchase state. Any code can read or
 * overwrite them, and each keeps the default shown until it is assigned.
 */
using UnityEngine;

namespace COTK.Game
{
    public class VarHolder
    {
        public static bool Logined = false;       
        
        public static string UserID = string.Empty;
		
        public static string SDK = string.Empty;

        

        public static string UserToken;

		public static string UserBuyItemSubject;

		public static string UserBuyToken;

		public static string UserPayInfo;

		public static int UserPayAmount = 0;
		
        public static bool ShowLoginWindow= true;

        public static bool SDKInited = false;

		public static int CurrentPurchasingIndex = -1;

        public static bool Relogin = false;

        public static bool ShowNoneFormation = false;
    }
}
