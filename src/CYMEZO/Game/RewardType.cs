/*
 * Reward sources numbered implicitly from Unknown at 0, so Sign is 1 and VIPLevelUpReward is 10.
 * Add new names at the end so existing numbers stay the same.
 */
using System.ComponentModel;

namespace CYMEZO.Game
{
	[DefaultValue(RewardType.Unknown)]
	public enum RewardType
	{
		Unknown,
		Sign,

		Arena,
		ArenaRank,

        ChargeRMB,
		OnlineReward,

		NormalCampaignStarReward,
		EliteCampaignStarReward,

        ContinuousLogin,
		LevelUpReward,
        VIPLevelUpReward,
	}

}
