using System.Text.RegularExpressions;
using CYMEZO.Game;
using model;

namespace utils
{
    /// <summary>
    /// Checks of typed names: account names are 4 to 16 letters, digits or underscores, passwords
    /// 6 to 16 visible ASCII characters. With showMessage a failed check tells the player why.
    /// </summary>
    public static class TextUtil
    {
        private static readonly Regex USER_NAME = new Regex("^[A-Za-z0-9_]{4,16}$");
        private static readonly Regex USER_PSW = new Regex("^[!-~]{6,16}$");

        public static bool checkUserNameValid(string name, bool showMessage)
        {
            return check(USER_NAME, name, showMessage, TxtConstants.TXT_REG_INVALIDUSERNAME);
        }

        public static bool checkUserPswValid(string psw, bool showMessage)
        {
            return check(USER_PSW, psw, showMessage, TxtConstants.TXT_REG_INVALIDPSW);
        }

        private static bool check(Regex rule, string text, bool showMessage, string message)
        {
            bool valid = text != null && rule.IsMatch(text);
            if (!valid && showMessage)
            {
                MessageBoxManager.getInstance().Choose(TxtConstants.TXT_ATTENTION, message, TxtConstants.TXT_CONFIRM, string.Empty, null, null, null, 1, null, null);
            }
            return valid;
        }

        /// <summary>
        /// Display length: a character outside ASCII (a Chinese character) counts as two.
        /// </summary>
        public static int getStringLength(string text)
        {
            int length = 0;
            foreach (char c in text)
                length += c < 128 ? 1 : 2;
            return length;
        }
    }
}
