using System.Security.Cryptography;
using System.Text;

namespace utils
{
    public static class EncryptHelper
    {
        /// <summary>
        /// MD5 of the UTF-8 text as 32 hex digits, upper case when upperCase is set.
        /// </summary>
        public static string MD5Text(string text, bool upperCase)
        {
            byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(text));
            StringBuilder sb = new StringBuilder();
            foreach (byte b in hash)
                sb.Append(b.ToString(upperCase ? "X2" : "x2"));
            return sb.ToString();
        }
    }
}
