/*
 * Formation rules of a campaign stage (CampaignRule.Type). The text key of a rule is RULE plus this number; rules from Number to LevelEqualTo carry a value, and 0 (a default CampaignRule) is no rule.
 */
namespace CYMEZO.Game
{
	public enum CampaignRuleType
	{
		Number = 1,
		IncName = 2,
		ExcName = 3,
		StarGreaterThan = 4,
		StarLessThan = 5,
		StarEqualTo = 6,
		RankGreaterThan = 7,
		RankLessThan = 8,
		RankEqualTo = 9,
		LevelGreaterThan = 10,
		LevelLessThan = 11,
		LevelEqualTo = 12,
		AllMale = 13,
		AllFemale = 14,
		AtLeastOneMale = 15,
		AtLeastOneFemale = 16,
		AllShu = 17,
		AllWei = 18,
		AllWu = 19,
		AllQun = 20,
		NoShu = 21,
		NoWei = 22,
		NoWu = 23,
		NoQun = 24,
		NoHan = 25,
		AllStr = 26,
		AllAgi = 27,
		AllInt = 28,
		AtLeastOneStr = 29,
		AtLeastOneAgi = 30,
		AtLeastOneInt = 31,
	}
}
