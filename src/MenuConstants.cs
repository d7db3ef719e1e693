/*
 * Prefab paths for menus and pop-ups, grouped by the MENU_ and POP_ prefixes, with related screens
 * listed together. Each path serves both as the argument to Resources.Load and as the uiname that
 * MainUIManager keys windows by.
 */
using UnityEngine;

public class MenuConstants {
	/// <summary>
	/// Resources.Load takes these paths relative to a Resources folder, without a file extension.
	/// MainUIManager compares them with string.Equals, so every path must stay distinct to be told
	/// apart.
	/// </summary>
	public const string MENU_HERODEX = "prefabs/menuControl/heroDexMenuControl";
	public const string MENU_HEROPACKAGE = "prefabs/menuControl/heroInfoMenuControl";
	public const string MENU_FORMATION = "prefabs/menuControl/formationMenuControl";
	public const string MENU_TAVERN = "prefabs/menuControl/tarvenMenuControl";
	public const string MENU_HEROINFO = "prefabs/menuControl/heroInfoControl";
    public const string MENU_FRAGMERGE = "prefabs/menuControl/heroFragmentMerge";
	public const string MENU_FORMATIONLIST = "prefabs/menuControl/heroFormationListControl";
	public const string MENU_ARENA = "prefabs/menuControl/arenaMenuControl";
	public const string MENU_HEROSELL = "prefabs/menuControl/heroSellMenuControl";
	public const string MENU_HEROGACHA = "prefabs/menuControl/heroGachaMenuControl";
	public const string MENU_HEROMERGE = "prefabs/menuControl/heroMergeMenuControl";
	public const string MENU_HEROFUSION = "prefabs/menuControl/heroFusionMenuControl";
	public const string MENU_HEROFUSIONMATLIST = "prefabs/menuControl/heroFusionMatListControl";
	public const string MENU_HEROEVO = "prefabs/menuControl/heroEvoMenuControl";
	//breaktrough
	public const string MENU_HEROBRK = "prefabs/menuControl/heroBreakThroughMenuControl";
	public const string MENU_HEROBRKLIST = "prefabs/menuControl/heroBreakThroughListControl";

	public const string MENU_HOME = "";
	public const string MENU_QUEST = "prefabs/menuControl/questMenuControl";
	public const string MENU_HEROMERGELIST = "prefabs/menuControl/heroMergeListControl";
	public const string MENU_HEROMATLIST = "prefabs/menuControl/heroMatListControl";
	public const string MENU_HEROEVOLIST = "prefabs/menuControl/heroEvoListControl";
	public const string MENU_SHOPMAIN = "prefabs/menuControl/ShopMenuControl";
	public const string MENU_SIGNIN = "prefabs/menuControl/signinMenuControl";

	public const string MENU_BATTLEMAIN = "prefabs/menuControl/battleMenuControl";
	public const string MENU_ACTIVEBATTLEMAIN = "prefabs/menuControl/activeBattleMenuControl";
	public const string MENU_EQUIPLISTMENU = "prefabs/menuControl/equipListMenuControl";
    public const string MENU_EQUIPGALLERYMENU = "prefabs/menuControl/equipGalleryListMenuControl";
	public const string MENU_LEGENDMAP = "prefabs/menuControl/legendControl";

	/// <summary>
	/// From here on, many pop-up paths spell the folder as "menucontrol" and others as
	/// "menuControl". MainUIManager's path comparisons are case-sensitive, so a window must be
	/// opened and closed with the same constant to be matched.
	/// </summary>
	public const string POP_HEROSET = "prefabs/menucontrol/PopHeroSetControl";
	public const string POP_FORMATION = "prefabs/menucontrol/PopFormationControl";
	public const string POP_HEROSELL = "prefabs/menucontrol/PopHeroSellControl";
	public const string POP_HEROGET = "prefabs/menucontrol/PopHeroGetControl";
	
	public const string POP_EQUIPMERGE = "prefabs/menucontrol/equipMergeMenuControl";
	public const string POP_EQUIPSELL = "prefabs/menucontrol/equipSellMenuControl";
	public const string POP_EQUIPCLASS = "prefabs/menucontrol/equipClassMenuControl";
	public const string POP_HEROSORT = "prefabs/menucontrol/heroSortMenuControl";
	public const string POP_BATTLECHAPTER = "prefabs/menucontrol/battleChapterControl";
	/// <summary>
	/// LegendMapManager.ShowReward opens this with a List&lt;object&gt; of game values, an
	/// ItemReward list and two nulls, in that order.
	/// </summary>
	public const string POP_REWARDBOX = "prefabs/menucontrol/rewardBoxControl";
	public const string POP_ICONMESSAGEBOX = "prefabs/menucontrol/iconMessageMenuControl";
	public const string POP_BATTLERUSH = "prefabs/menucontrol/battleRushMenuControl";
	public const string POP_BATTLERUSHRESULT = "prefabs/menucontrol/battleRushResultControl";
	public const string POP_BATTLEDROP = "prefabs/menucontrol/battleDropMenuControl";

	public const string POP_SHOPMENU = "prefabs/menucontrol/PopShopMenuControl";
	public const string POP_SHOPBUYMENU = "prefabs/menucontrol/PopShopBuyMenuControl";

	public const string POP_ARENARULE = "prefabs/menucontrol/arenaRuleControl";
	public const string POP_ARENAFREE = "prefabs/menucontrol/arenaFreeControl";
	public const string POP_ARENARIVAL = "prefabs/menucontrol/arenaRivalControl";
	public const string POP_ARENARANK = "prefabs/menucontrol/arenaRankControl";
	public const string POP_ARENARECORD = "prefabs/menucontrol/arenaRecordControl";
	public const string POP_ARENABUYTIMES = "prefabs/menucontrol/arenaBuyTimesControl";
	public const string POP_ARENAREWARD = "prefabs/menucontrol/arenaRewardControl";

	public const string POP_MAINENERGY = "prefabs/menucontrol/PopMainEnergyControl";
	public const string POP_MAINENERGYBUY = "prefabs/menucontrol/PopMainBuyEnergyControl";
	public const string POP_MAINMONEYBUY = "prefabs/menucontrol/PopMainBuyMoneyControl";
	public const string POP_MAINGETREWARD = "prefabs/menucontrol/PopMainGetRewardControl";
	public const string POP_MAINPLAYERINFO = "prefabs/menucontrol/PopMainPlayerInfoControl";
	public const string POP_MAINNICKNAME = "prefabs/menucontrol/PopMainNickNameControl";
	public const string POP_MAINSETTING = "prefabs/menucontrol/PopMainSettingControl";
	public const string POP_MAINABOUT = "prefabs/menucontrol/PopMainAboutControl";
	public const string POP_MAINLEVELUP = "prefabs/menucontrol/PopMainLevelUpControl";
	public const string POP_MAINRESOURCEBUY = "prefabs/menucontrol/PopMainResourceBuyControl";
	public const string POP_MAINHEROFULL = "prefabs/menucontrol/PopMainHeroFullControl";
	public const string POP_MAINGENERALLIST = "prefabs/menucontrol/PopMainGeneralListControl";

	public const string POP_HEROPROMOTION = "prefabs/menucontrol/PopHeroPromotionControl";
	public const string POP_QUESTACTIVE = "prefabs/menucontrol/PopActiveControl";
	public const string POP_LOGINSERVER = "prefabs/menucontrol/PopLoginServerControl";
	/// <summary>
	/// This one keeps the "menuControl" spelling, unlike the login pop-up above it, so the two are
	/// matched by their exact strings.
	/// </summary>
	public const string POP_LOGINACCOUNT = "prefabs/menuControl/PopLoginAccountControl";

	public const string POP_SHOPREWARD = "prefabs/menucontrol/PopShopRewardControl";
	public const string POP_SHOPCHARGE = "prefabs/menucontrol/PopShopChargeControl";
	public const string POP_SHOPMASTER = "prefabs/menucontrol/PopShopMasterControl";

	public const string MENU_MESSAGE = "prefabs/menuControl/MessageMenuControl";
	public const string POP_MAINREPORT = "prefabs/menucontrol/PopMainReportControl";
	public const string POP_MAINFAQ = "prefabs/menucontrol/PopMainFAQControl";

	public const string MENU_HEROPIECESMENU = "prefabs/menuControl/HeroPiecesMenuControl";
	public const string MENU_HEROSKILLMERGEMENU = "prefabs/menuControl/HeroTechMergeMenuControl";
	public const string MENU_HEROSKILLMERGELIST = "prefabs/menuControl/HeroTechMergeListControl";

	/// <summary>
	/// A pop-up path placed among the menu paths of the same feature area. Whether a constant is
	/// used as a pop-up or as a menu depends only on whether it is passed to createPopWindows or
	/// pushWindows.
	/// </summary>
	public const string POP_BATTLECONDITION = "prefabs/menucontrol/PopBattleConditionControl";
	public const string MENU_BATTLELEGENDLIST = "prefabs/menuControl/UIBattleLegendControl";
	public const string MENU_ACTIVESPMENU = "prefabs/menuControl/UIActiveSPMenuControl";
	public const string MENU_REGISTERMENU = "prefabs/menuControl/UILoginRegisterMenuControl";
	public const string POP_SUBINFO = "prefabs/menuControl/PopSubInfoControl";
	public const string POP_LEVELUPUNLOCK = "prefabs/menuControl/PopMainLevelUpUnlockControl"; //玩家升级解锁界面
	public const string POP_HEROFROMLIST = "prefabs/menuControl/PopMainHeroFromListControl";

	//活动-高级召唤
	public const string MENU_ACTIVESPOPENMENU = "prefabs/menuControl/UIActiveSPOpenControl";

	public const string MENU_TOWERDIFFICULT = "prefabs/menuControl/UITowerDifficultControl";
	public const string MENU_TOWERTHEME = "prefabs/menuControl/UITowerThemeControl";
	public const string MENU_TOWERLEVEL = "prefabs/menuControl/UITowerLevelControl";
	public const string POP_TOWERBRIEF = "prefabs/menuControl/PopTowerBriefControl";
	public const string MENU_FORMATIONTOWER = "prefabs/menuControl/formationTowerMenuControl";
	public const string MENU_FORMATIONTOWERLIST = "prefabs/menuControl/heroFormationTowerListControl";

	public const string MENU_ACTIVEGACHAMENU = "prefabs/menuControl/UIActivityGachaControl";

	//聊天
	public const string POP_MAINCHAT = "prefabs/menuControl/PopMainChatControl";
	public const string POP_MAINCHATSINGLE = "prefabs/menuControl/PopMainChatSingleControl";
	public const string POP_MAINBLACKLIST = "prefabs/menuControl/PopMainBlackListControl";

	//碎片
	public const string MENU_HEROFRAGMENTPACKAGE = "prefabs/menuControl/HeroFragmentListControl";

	//魂兽融合
	public const string MENU_ITEMFUSION = "prefabs/menuControl/UIItemFusionMenuManager";
	public const string MENU_ITEMFUSIONHEROLIST = "prefabs/menuControl/UIItemFusionHeroListManager";
	/// <summary>
	/// The path's last segment names the prefab to load, whatever suffix it carries.
	/// </summary>
	public const string POP_ITEMFUSIONLIST = "prefabs/menuControl/PopItemFusionListManager";
	public const string POP_BATTLELEGENDRUSH = "prefabs/menuControl/PopBattleLegendRushControl";

	public const string POP_MAINVIPUP = "prefabs/menuControl/PopMainVIPUpControl";
	public const string POP_DAILYGACHAREWARD = "prefabs/menuControl/PopDailyGachaRewardcControl";
	//guild
	public const string MENU_GUILDCREATE = "prefabs/menuControl/UIGuildCreateControl";
	/// <summary>
	/// Guild paths: the MENU_ entries are full screens and the POP_ entries are dialogs over them,
	/// again told apart only by which MainUIManager method opens them.
	/// </summary>
	public const string POP_GUILDCREATE = "prefabs/menuControl/PopGuildCreateGuidControl";
	public const string POP_GUILDICON = "prefabs/menuControl/PopGuildIconControl";
	public const string POP_GUILDJOIN = "prefabs/menuControl/PopGuildJoinControl";
	public const string MENU_GUILDMAIN = "prefabs/menuControl/UIGuildMainControl";
	public const string POP_GUILDBUYWORSHIP = "prefabs/menuControl/PopGuildBuyWorshipControl";
	public const string POP_GUILDGETWORSHIP = "prefabs/menuControl/PopGuildWorshipControl";
	public const string MENU_GUILDSETTING = "prefabs/menuControl/UIGuildSettingControl";
	public const string POP_GUILDREPORT = "prefabs/menuControl/PopGuildCreateReportControl";

	public const string MENU_GUILDBOSS = "prefabs/menuControl/UIGuildBossMainMenuControl";
	public const string POP_GUILDBOSS = "prefabs/menuControl/PopGuildBossControl";
	public const string POP_GUILDBOSSJOIN = "prefabs/menuControl/PopGuildBossJoinControl";
	public const string POP_GUILDBOSSREWARD = "prefabs/menuControl/PopGuildBossRewardControl";
	public const string POP_GUILDBOSSRANK = "prefabs/menuControl/PopGuildBossRankControl";
	public const string POP_GUILDBOSSRIVAL = "prefabs/menuControl/PopGuildBossRivalControl";
	//预览奖励
	public const string POP_MAINREWARDSHOW = "prefabs/menuControl/PopMainRewardShowControl";
}
