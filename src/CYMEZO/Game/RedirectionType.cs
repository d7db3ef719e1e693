/*
 * Screens a link can jump to, each with a fixed number from Campaign (1) to GuildBoss (18). None
 * (0) is the declared default, so a zero-initialized field means None; keep new numbers unique.
 */
using System.ComponentModel;

namespace CYMEZO.Game
{
	[DefaultValue(RedirectionType.None)]
	public enum RedirectionType
	{
		None = 0,

		Campaign = 1,
		BuyMoney = 2,
		HeroPackage = 3,
		HeroGacha = 4,
		EquipPackage = 5,
		Arena = 6,
		Shop = 7, 
		TimeLimitCampaign = 8, 		
		Mail = 9,
		Formation = 10,
		Quest = 11,
		QuestDaily = 12,
		EliteCampaign = 13,
		Legend = 14,
		Reward = 15,
		Fusion = 16,
		Tower = 17,

		GuildBoss = 18,
		Default = None,
	}

}
