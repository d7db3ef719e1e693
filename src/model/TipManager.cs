/*
 * Tips shown on the loading screens. Init collects every text of the language pack whose tag
 * starts with TIP_PREFIX; GetTip picks one of them at random (empty when there are none).
 */
using System.Collections.Generic;

namespace model
{
    public class TipManager
    {
        public const string TIP_PREFIX = "TXT_TIPS_";

        private static TipManager instance;

        private List<string> tips = new List<string>();
        private System.Random random = new System.Random();

        public static TipManager getInstance()
        {
            if (instance == null)
            {
                instance = new TipManager();
            }
            return instance;
        }

        public void Init()
        {
            tips.Clear();
            foreach (var text in LanguageCache.GetKeySet())
            {
                if (text.Tag.StartsWith(TIP_PREFIX))
                {
                    tips.Add(LanguageCache.Get(text.Tag));
                }
            }
        }

        public string GetTip()
        {
            if (tips.Count == 0)
            {
                return string.Empty;
            }
            return tips[random.Next(tips.Count)];
        }
    }
}
