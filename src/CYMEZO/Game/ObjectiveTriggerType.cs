/*
 * Objective trigger codes with explicit, grouped values: player level at 1 and 2, currency at 7 to
 * 10, campaigns in the 20s and 30s, item use at 40, heroes in the 50s, equipment in the 70s, arena
 * at 100s, gacha at 120s, purchases, logins, charges and towers at 140 to 146, and guild boss at
 * 150.
 */
namespace CYMEZO.Game
{
	/// <summary>
	/// DefaultValue names Unknown, which is also the value 0 that an unset field holds.
	/// </summary>
	[System.ComponentModel.DefaultValue(ObjectiveTriggerType.Unknown)]
	public enum ObjectiveTriggerType
	{
		Unknown = 0,

		GamerLevelUp = 1,
		GamerLevelUp_Level = 2,

        ChargeRMB = 7,
        TotalChargedRMB = 8,
        UseRMB = 9,
        TotalUseRMB = 10,
		CompleteCampaign = 20,
            CompleteCampaign_Category = 21,
            CompleteCampaign_StarLevel = 22,

            CompleteLegend = 30,
            CompleteLegendCampaign = 31,
            UseItem = 40,






		HeroLevelUp = 50,
		HeroRankTotalNumber = 51,
		HeroEvolve = 52,
		HeroAcquire = 53,
		HeroAcquire_StarLevel = 54,
            HeroForge = 55,
            HeroForgeAdvance = 56,
            HeroPowerUp = 57,
            HeroForgeAny = 58,
			HeroUpgradeSkill = 59,

            EquipForge = 70,
            EquipEnchant = 71,

		FinishArenaBattle = 100,
        FinishArenaRound = 101,


        Gacha = 120,
        GachaAny = 121,
        GachaRewardPoint = 122,
		GachaType = 123,
		GachaByType = 124,

        BuyMoney = 140,
        BuyMonthVIP = 141,
        GetOnlineReward = 142,

        ContinuousLogin = 143,
        ServerDailyLogin = 144,

        ServerDailyCharge = 145,
        /// <summary>
        /// FinishTowerBattle shares the 140s group, so a new code added here must avoid 140 to 146.
        /// </summary>
        FinishTowerBattle = 146,


		GuildBossDamage = 150,

	}
}
