/*
 * Reads and writes the texts a source record keeps by tag in its TextList ("D" description, "B"
 * brief, "O0" first objective, "S_3" skill level 3 ...). A missing tag reads as an empty string;
 * saving replaces the text of an existing tag or adds the tag.
 */
using DrasaNia.Framework;

namespace CYMEZO.Game
{
    public static class TranslationHelper
    {
        public static string LoadText(ILanguage source, string tag)
        {
            TagText text = source.TextList == null ? null : source.TextList.Find(t => t.Tag == tag);
            return text != null ? text.Text : string.Empty;
        }

        public static void SaveText(ILanguage source, string tag, string text)
        {
            TagText tagText = source.TextList.Find(t => t.Tag == tag);
            if (tagText == null)
            {
                tagText = new TagText { Tag = tag };
                source.TextList.Add(tagText);
            }
            tagText.Text = text;
        }
    }
}
