/*
 * Turns a campaign rule into its localized description. The text key is PREFIX plus the numeric
 * value of the rule type. Rule types that carry a value get it formatted into the text, fixed
 * rules such as gender or faction limits use the text as it is, and any other type yields an empty
 * string.
 */
using CYMEZO.Game;

namespace COTK.Utils
{
    public static class RuleHelper
    {
        public static readonly string PREFIX = "RULE";

        private static string GetPlaneText(this CampaignRule rule)
        {
            // E.g. a type whose numeric value is 12 reads the key "RULE12".
            return LanguageCache.Get(PREFIX + (int)rule.Type);
        }

        private static string GetFormattedText(this CampaignRule rule)
        {
            // The localized text needs a {0} placeholder to receive rule.Value; a higher index
            // such as {1} would make string.Format throw.
            return string.Format(LanguageCache.Get(PREFIX + (int)rule.Type), rule.Value);
        }

        public static string GetDescription(this CampaignRule rule)
        {
            switch (rule.Type)
            {
                case CampaignRuleType.Number:
                case CampaignRuleType.IncName:
                case CampaignRuleType.ExcName:
                case CampaignRuleType.StarGreaterThan:
                case CampaignRuleType.StarLessThan:
                case CampaignRuleType.StarEqualTo:
				case CampaignRuleType.RankGreaterThan:
			    case CampaignRuleType.RankLessThan:
				case CampaignRuleType.RankEqualTo:
				case CampaignRuleType.LevelGreaterThan:
                case CampaignRuleType.LevelLessThan:
                case CampaignRuleType.LevelEqualTo:
                    return GetFormattedText(rule);
                case CampaignRuleType.AllFemale:
                case CampaignRuleType.AllMale:
                case CampaignRuleType.AllShu:
                case CampaignRuleType.AllWei:
                case CampaignRuleType.AllWu:
                case CampaignRuleType.AllQun:
                case CampaignRuleType.AllStr:
                case CampaignRuleType.AllAgi:
                case CampaignRuleType.AllInt:
                case CampaignRuleType.AtLeastOneFemale:
                case CampaignRuleType.AtLeastOneMale:
                case CampaignRuleType.NoShu:
                case CampaignRuleType.NoWei:
                case CampaignRuleType.NoWu:
                case CampaignRuleType.NoQun:
                case CampaignRuleType.NoHan:
                case CampaignRuleType.AtLeastOneStr:
                case CampaignRuleType.AtLeastOneAgi:
                case CampaignRuleType.AtLeastOneInt:
                    return GetPlaneText(rule);
                // Unlisted types return an empty string without any lookup, so a new rule type
                // shows no text until it is added to one of the case groups.
                default:
                    return string.Empty;
            }
        }
    }
}
