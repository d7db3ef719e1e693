/*
 * Numbers every notification the client raises: connection state, player changes, battles, items,
 * quests, campaigns, mail, shop, heroes, formations, gacha, chat, arena, legend and tower runs,
 * rankings, rewards, guilds and guild bosses. Each member has an explicit value, running from 0 to
 * 127, so adding a member never shifts existing ones. A subsystem's values mostly sit together.
 */
namespace COTK
{
    public enum NotifyType {
        /// <summary>
        /// Connection and session states take 0 to 3, ahead of all game events.
        /// </summary>
        Relogin = 0,
        Reconnecting = 1,
        Reconneted = 2,
        Logout = 3,
        GamerCreate = 4,
        /// <summary>
        /// Player changes run 4 to 18; GamerQuerySign at 84 and CheckOnlineReward at 85 sit apart
        /// from the other player and online reward values.
        /// </summary>
        GamerLogin = 5,
        GamerGainExp = 6,
        GamerGainVIPExp = 7,
        GamerChangeEnergy = 8,
        GamerChangeRMB = 9,
        GamerChangeMoney = 10,
        GamerChangeGameValue = 11,
        GamerBuyMoney = 12,
        GamerSign = 13,
        GamerBuyMonthVIP = 14,
        GamerBuyRMB = 15,
        GamerChangeName = 16,
        GamerDailyRenew = 17,
        GamerQueryRoles = 18,
        GetExchangeReward = 19,
        GetOnlineReward = 20,
        RefreshOnlineRewardTime = 21,
        BattleRevive = 22,
        BattleCommited = 23,
        BattleLoaded = 24,
        ItemListUpdate = 25,
        ItemSell = 26,
        ItemEquip = 27,
        ItemForge = 28,
        QuestAccept = 29,
        QuestComplete = 30,
        QuestObjectiveRenew = 31,
        CampaignEnter = 32,
        CampaignAuto = 33,
        CampaignRenewHistory = 34,
        CampaignEntryListUpdate = 35,
        /// <summary>
        /// Mail list query, add, update and delete take 36 to 39.
        /// </summary>
        MailListQuery = 36,
        MailListAdd = 37,
        MailUpdate = 38,
        MailListDelete = 39,
        ShopUpdate = 40,
        ShopBuyItem = 41,
        HeroWikiQuery = 42,
        HeroAdd = 43,
        HeroMerge = 44,
        HeroSell = 45,
        HeroEvolve = 46,
        HeroUpgradeRank = 47,
        HeroBuyCapacity = 48,
        HeroFusion = 49,
        HeroBrk = 50,
        HeroUpgradeSkill = 51,
        FormationUpdate = 52,
        DefenseGroupUpdate = 53,
        GachaQuery = 54,
        GachaBuy = 55,
        ChatMessage = 56,
        AnnouncementListUpdate = 57,
        Announcement = 58,
        ArenaRefresh = 59,
        ArenaNew = 60,
        ArenaChallenge = 61,
        ArenaFinishChallenge = 62,
        ArenaBeChallenged = 63,
        ArenaCleanCooldown = 64,
        ArenaFinish = 65,
        ArenaRankUpdate = 66,
        LegendCampaignEnter = 67,
        LegendOpenCampaignChest = 68,
        LegendOpenChest = 69,
        LegendCampaignFinish = 70,
        LegendReset = 71,
        LegendAuto = 72,
        /// <summary>
        /// Ladder ranking is split: level, strength and detail at 73 to 75, charge and consume at
        /// 88 and 89.
        /// </summary>
        LadderUpdate_Level = 73,
        LadderUpdate_Strength = 74,
        LadderQueryDetail = 75,
        MainSceneLoadedOver = 76,
        SpecialActivityUpdate = 77,
        SpecialActivityQueryDailyGacha = 78,
        SpecialActivityDailyGacha = 79,
        RewardAdd = 80,
        RewardGet = 81,
        RewardRemoveDone = 82,
        RewardAddHistory = 83,
        GamerQuerySign = 84,
        CheckOnlineReward = 85,
        IAPValidateOver = 86,
        RegistSuccess = 87,
        LadderUpdate_Charge = 88,
        LadderUpdate_Consume = 89,
        /// <summary>
        /// Tower entry, battle, finish, reset and chest take 90 to 94.
        /// </summary>
        TowerEnter = 90,
        TowerBattleEnter = 91,
        TowerFinish = 92,
        TowerReset = 93,
        TowerOpenChest = 94,
        /// <summary>
        /// Message lists, whispers, the black list and daily chat counts take 95 to 99; ChatMessage
        /// itself is 56.
        /// </summary>
        MessageListUpdate = 95,
        WhisperListUpdate = 96,
        WhisperListCheckerUpdate = 97,
        BlackListUpdate = 98,
        DailyChatTimesUpdate = 99,
        RecipeMerge = 100,
        /// <summary>
        /// Guild management runs 101 to 118, then guild boss events take 119 to 127, the highest
        /// value.
        /// </summary>
        GuildCreate = 101,
        GuildJoinRequest = 102,
        QuitGuild = 103,
        QueryGuildList = 104,
        LikeGuildGamer = 105,
        GetLikeReward = 106,
        ApprovalJoinGuild = 107,
        ChangeAnnouncement = 108,
        QueryGuild = 109,
        JoinGuild = 110,
        QueryApply = 111,
        Dissolve = 112,
        Kick = 113,
        ChangeTitle = 114,
        ChangeGuildIcon = 115,
        TransferLeader = 116,
        UpdateGamerGuildData = 117,
        RefuseApply = 118,
        GuildBossQuery = 119,
        GuildBossQueryRewardList = 120,
        GuildBossQueryAssistList = 121,
        GuildBossQueryDamageList = 122,
        GuildBossStart = 123,
        GuildBossCheer = 124,
        GuildBossCleanCooldown = 125,
        GetBossReward = 126,
        EnterGuildBossBattle = 127,
    }
}
