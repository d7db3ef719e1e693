/*
 * Numeric codes for each logged or messaged game operation. They are grouped into blocks by upper
 * byte, so login, player, hero, formation, item, quest, campaign, mail, shop, gacha, arena, chat,
 * reward, social, battle, ladder, activity, legend, tower, recipe, guild, guild boss, payment,
 * passport and GM operations each own a range. The underlying type is int, so every value casts to
 * and from a number without loss.
 */
namespace CYMEZO.Game
{
	//屏蔽错误提示信息
	#pragma warning disable
	public enum GameLogType:int
	{

		/// <summary>
		/// Status codes sit in a 0xFF00xx block, above every 16-bit operation code such as the GM
		/// block at 0xFF00, so the two never collide. Keep every value unique: two names sharing
		/// one number make converting that number back to a name ambiguous.
		/// </summary>
		Unknown = 0xFF0000, 
		Success = 0xFF0001, 
		Fail = 0xFF0002, 
		InvalidAuthority = 0xFF0003, 
		DEBUG = 0xFF0009, 
		MESSAGESTART = 0xFF0010, 

		/// <summary>
		/// The operation blocks start here at 0x0100. Each later area takes its own upper byte; for
		/// example, hero codes are all 0x03xx.
		/// </summary>
		Create                    = 0x0100,
		LoginFailed               = 0x0101,
		LoginResult               = 0x0102,		
		Relogin                   = 0x0103,
		SetConnectionInfo         = 0x0104,
		Disconnect                = 0x0105,
		Logout                    = 0x0106,	

		/// <summary>
		/// Deposit and objective codes share the login block's upper byte and are set apart by
		/// starting at offset 0x50.
		/// </summary>
		DepositGain         = 0x0150,
		DepositPay          = 0x0151,
		ObjectiveRenew      = 0x0152,	


		GamerInfoQuery           = 0x0200,
		GamerGainExp          = 0x0201,
		GamerChangeEnergy     = 0x0202,
		GamerDailyRenew       = 0x0203,
		GamerChargedRMB       = 0x0204,
		GamerGainVIPExp       = 0x0205,
		GamerBuyMonthVIP      = 0x0206,
		GamerBuyEnergy        = 0x0207,
		GamerBuyMoney         = 0x0208,
		GamerEnergyRestore    = 0x0209,
		/// <summary>
		/// Numbering goes on as if the hex digits were decimal, so 0x0209 (521) is followed by
		/// 0x0210 (528), not by 0x020A (522).
		/// </summary>
		GamerSign             = 0x0210,
		GamerGetOnlineReward  = 0x0211,
		GamerBeKicked         = 0x0212,
		GamerBeBanned         = 0x0213,
		GamerDetailQuery      = 0x0214,
		GamerExchangedCDKey   = 0x0215,
		GamerChangeName  = 0x0216,
		GamerQueryRoles 	  = 0x0217,		


		HeroWikiQuery            = 0x0300,
		HeroAdd               = 0x0301,
		HeroSell              = 0x0302,
		HeroMerge             = 0x0303,
		HeroEvolve            = 0x0304,
		HeroUpgradeRank       = 0x0305,
		HeroBuyCapacity       = 0x0306,
		HeroForge             = 0x0307,
		HeroPowerUp           = 0x0308,
		HeroUpgradeSkill      = 0x0309,

		FormationRenew        = 0x0400,
		FormationSetDefenseGroup= 0x0401,

		ItemEquip             = 0x0500,
		ItemSell              = 0x0501,
		ItemForge             = 0x0502,
		ItemUse               = 0x0503,

		QuestAccept           = 0x0601,
		QuestComplete         = 0x0602,

		CampaignEnter         = 0x0700,
		CampaignAuto          = 0x0701,
		CampaignSaveReward    = 0x0702,
		CampaignRenewHistory  = 0x0703,
		CampaignQueryEntryList  = 0x0704,		

		MailListQuery = 0x0800,
		MailListAdd = 0x0801,
		MailListDelete = 0x0802,
		MailAdd = 0x0803,
		MailRead = 0x0804,
		MailGetReward = 0x0805,
			

		ShopQuery            = 0x0900,
		ShopBuyItem          = 0x0901,
		ShopRefresh          = 0x0902,

		/// <summary>
		/// Gacha uses the 0x10xx block and arena the 0x12xx block.
		/// </summary>
		GachaQuery = 0x1000,
		GachaBuy = 0x1001,
		ArenaQuery = 0x1200,
		ArenaQueryRank = 0x1201,
		ArenaQueryHistory = 0x1202,
		ArenaNew = 0x1203,
		ArenaRefreshOpponent = 0x1204,
		ArenaBeChallenged = 0x1205,
		ArenaChallenge = 0x1206,
		ArenaFinishChallenge = 0x1207,	
		ArenaCleanCooldown = 0x1208,
		ArenaFinish = 0x1209,	


		ChatAnnouncementQuery = 0x1300,
		ChatAnnouncement = 0x1301,
		ChatMessage = 0x1302,
		ChatMessageQuery = 0x1303,
		ChatWhisper = 0x1304,
		ChatWhisperQuery  = 0x1305,
		DailyChatTimesUpdate = 0x1306,


		RewardAdd = 0x1400,
		RewardRemove = 0x1401,
		RewardHistoryQuery = 0x1402,
		RewardHistoryAdd = 0x1403,
		RewardGet = 0x1404,


		SocialFriendListQuery = 0x1500,
		SocialApplyListQuery = 0x1501,
		SocialFriendAccept = 0x1502,
		SocialFriendDecline = 0x1503,
		SocialFriendAdd = 0x1504,
		SocialFriendRemove = 0x1505,
		SocialBlackListQuery = 0x1506,
		SocialBlackListChange = 0x1507,


		BattleResult = 0x2000,

		/// <summary>
		/// The low byte matches LadderType only for Level (0x01). Strength is 0x02 here but 0x03 in
		/// LadderType, so map the two enums name by name, not by arithmetic.
		/// </summary>
		LadderQuery_Arena		= 0x2100,	
		LadderQuery_Level                = 0x2101,	
		LadderQuery_Strength 		= 0x2102,	
		LadderQuery_ChargeRMB		= 0x2103,
		LadderQuery_ConsumeRMB		= 0x2104,



		SpecialActivityListQuery = 0x3000,
		SpecialActivityRenew         = 0x3001,
		SpecialActivityGetReward = 0x3002,
		SpecialActivityQueryDailyGacha = 0x3003,
		SpecialActivityDailyGacha = 0x3004,
		SpecialActivityQuery 	= 0x3005,



		LegendCampaignFinish = 0x3101,
		LegendCampaignEnter = 0x3102,
		LegendCampaignChestOpen  = 0x3103,
		LegendChestOpen = 0x3104,
		LegendReset = 0x3105,
		LegendAuto = 0x3106,


		TowerEnter  = 0x3201,
		TowerBattleEnter  = 0x3202,		
		TowerFinish = 0x3203,
		TowerReset  = 0x3204,
		TowerChestOpen  = 0x3205,

		RecipeMerge = 0x3301,

		GuildCreate = 0x3401, 
		GuildJoinRequest = 0x3402,
		QuitGuild = 0x3403,
		QueryGuildList = 0x3404,
		LikeGuildGamer = 0x3405,
		GetLikeReward = 0x3406,
		ApprovalJoinGuild = 0x3407,
		ChangeAnnouncement = 0x3408,
		Dissolve = 0x3409,
		/// <summary>
		/// The same decimal-style step applies here: Dissolve is 0x3409 (13321) and Kick is 0x3410
		/// (13328).
		/// </summary>
		Kick = 0x3410,
		ChangeTitle = 0x3411,
		QueryGuild = 0x3412,		
		JoinGuild = 0x3413,		
		QueryApplyList = 0x3414,		
		TransferLeader = 0x3415,		
		ChangeGuildIcon = 0x3416,		
		UpdateGamerGuildData = 0x3417,				
		UpdateGuildGamer = 0x3418,	
		RefuseApply = 0x3419,	

		GuildBossQuery = 0x3500,
		GuildBossRewardListQuery = 0x3501,
		GuildBossAssistListQuery = 0x3502,
		GuildBossDamageListQuery = 0x3503,
		GuildBossStart = 0x3504,
		GuildBossCheer = 0x3505,
		GuildBossCleanCooldown = 0x3506,
		GetBossReward = 0x3507,
		EnterGuildBossBattle = 0x3508,

		/// <summary>
		/// Charge, payment and passport codes use the 0xCCxx and 0xDDxx blocks.
		/// </summary>
		SetChargeAPI = 0xCC01,

		PaymentCreated=0xDD01,		
		PaymentDone=0xDD02,

		PassportInfo        = 0xDD03,
		PassportFastLogin   = 0xDD04,

		/// <summary>
		/// GM codes fill 0xFF00 to 0xFF13. They are 16-bit values, so they stay apart from the
		/// 0xFF00xx status codes above.
		/// </summary>
		GMQueryServer		  = 0xFF00,		
		GMQueryActivityList   = 0xFF01,
		GMQuerySpecialActivityList   = 0xFF02,
		GMQueryCampaignEntryList  = 0xFF03,
		GMQueryShopList = 0xFF04,
		GMReloadSource = 0xFF05,
		GMAllowDEBUG = 0xFF06,
		GMQueryGamer = 0xFF07,
		GMQueryBanList = 0xFF08,
		GMExchangeCDKey = 0xFF09,

 		/// <summary>
 		/// This follows 0xFF09 in the decimal-style step, so 0xFF10 is 65296, not 65290.
 		/// </summary>
 		GMQueryGamerDetail = 0xFF10,	
		GMQueryGachaDataList = 0xFF11,	
		GMQueryQuestList = 0xFF12,			
		GMQueryGuildBossList = 0xFF13			

	}

}
