/*
 * Holds one deserialized language pack in static state and answers text lookups from it. Reload
 * replaces the pack and runs Translate for each listed source type. Has, Get and GetKeySet all
 * read the pack's GlobalTextList of tag/text pairs.
 */
using System.Collections.Generic;
using System.Linq;
using CYMEZO.Game;
using DrasaNia.Framework;
using UnityEngine;

public static class LanguageCache
{
    private static LanguagePack CurrentPack;

    /// <summary>
    /// Always returns true; a deserialization failure surfaces as an exception, not as false.
    /// </summary>
    public static bool Reload(byte[] data)
    {
        CurrentPack = SerializationHelper.Deserialize<LanguagePack>(data);
        Translate<ActivitySource>();
        Translate<CampaignSource>();
        Translate<FormationSource>();
        Translate<HeroSource>();
        Translate<ItemSource>();
        Translate<MobSource>();
        Translate<QuestSource>();
        Translate<SkillSource>();
        Translate<SpecialActivitySource>();
        return true;
    }

    public static void Translate<T>() where T : ISource, ILanguage, new()
    {
        var sourceList = SourceCache<T>.GetSourceList();
        var translationList = CollectionHelper.Get(CurrentPack.SourceTranslationTable, typeof(T).Name);
    }

    /// <summary>
    /// Unlike Has and Get, this reads CurrentPack without a null check, so Reload must have run
    /// first.
    /// </summary>
    public static List<TagText> GetKeySet()
    {
        return CurrentPack.GlobalTextList;
    }

    public static bool Has(string tag)
    {
        if (CurrentPack == null)
        {
            return false;
        }
        return CollectionHelper.Has(CurrentPack.GlobalTextList, u => u.Tag.Equals(tag));
    }

    /// <summary>
    /// Falls back to the tag itself when no pack is loaded or no entry matches, so Get("X") with no
    /// match returns "X".
    /// </summary>
    public static string Get(string tag)
    {
        var value = tag;
        if (CurrentPack != null)
        {
            var text = CurrentPack.GlobalTextList.FirstOrDefault(u => u.Tag.Equals(tag));
            if (text != null)
            {
                value = text.Text;
            }
        }
        // Turns a literal backslash-n pair into a real line break, so stored "A\nB" shows as two
        // lines.
        value = value.Replace("\\n", "\n");
        return value;
    }
}
