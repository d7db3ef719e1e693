/*
 * Campaign stage kinds: the main line (Normal; Main names the same line), elite stages and time-limited stages.
 */
namespace CYMEZO.Game
{
	public enum CampaignType
	{
		Normal = 0,
		Main = Normal,
		Elite = 1,
		TimeLimit = 2,
	}
}
