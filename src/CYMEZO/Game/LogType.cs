/*
 * Log categories numbered implicitly from Unknown at 0, so Login is 2 and Logout 3. Each value
 * depends on its position: inserting a name anywhere but the end renumbers every later entry and
 * changes any numbers already stored.
 */
namespace CYMEZO.Game
{	
	public enum LogType
	{
		Unknown	,
		Create	,
		Login	,
		Logout	,
		Charge	,
		PreCreate,
		FinishCampaign,
		GainReward,
		GainRMB,
		GainMoney,
		GainCost,
		GainItem,
		PayRMB,
		PayMoney,
		PayCost,
		PayItem,
		AddReward,
		GM,
		Online,
		LevelUp,
		Guide,
		Server,
		PreCharge,
		ReLogin,
		AddHero,
		RemoveHero,
		StartArena,
		ArenaFinishChallenge,
		FinishArena,
		Sign,
		CompleteQuest,
		FinishSpecialActivity,
		Gacha,
		FinishLegendCampaign,

		UpgradeHeroSkill,
		BattleDrop,
		ResetLegend,
		HeroUpgradeRank,
		HeroLevelUp, 

		LevelLadder,
		StrengthLadder,
		ArenaLadder,
		GamerDailyRenew,
		ComboSkill,
		EnterTower,
		FinishTowerBattle,
		ResetTower,
		VIP,


		RecipeMerge,

		SpecialActivityRank,

		StartGuildBoss,
		FinishGuildBossBattle
	}

}
