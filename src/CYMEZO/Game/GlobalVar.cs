/*
 * Game-wide settings shared by client and server: level caps, timers in seconds, daily limits,
 * prices in RMB (gems) and the chat channel keys. ChannelGuild is a format filled with the guild
 * ID. UpdateArenaTime is the hour of the daily arena reward, DailyRenewHour the hour at which
 * daily counters renew, GuildBossQuicklyKillTime the hours after a boss's creation that count as
 * a quick kill.
 */
namespace CYMEZO.Game
{
    public static class GlobalVar
    {
        public const int MaxVIPLevel = 10;
        public const int MaxGamerLevel = 100;

        public const int EnergyRestoreDuration = 300;
        public const int BuyRestoreEnergy = 60;
        public const int DailyRenewHour = 0;
        public const int InitialHeroSlotNumber = 30;

        public const int MaxArenaWinTimes = 5;
        public const int MaxArenaLoseTimes = 3;
        public const int MaxArenaHistoryRecordNumber = 20;
        public const int UpdateArenaTime = 21;

        public const string ChannelWorld = "World";
        public const string ChannelGuild = "Guild_{0}";
        public const int MaxChatMessageQueueLength = 50;
        public const int MaxChatWhisperQueueLength = 50;
        public const int ChatMessageInterval = 10;
        public const int SendMessagePrice = 2;

        public const int ToplimitInitialValue = 30;
        public const int CreateGuildRMBValue = 200;
        public const int DailyMaxLikeTimes = 3;
        public const int GuildLikeRequireLevelBase = 5;
        public const int GuildBossDailyFreeTimes = 3;
        public const int GuildBossCleanCooldownCostSelf = 20;
        public const double GuildBossQuicklyKillTime = 2;

        public const int CostGamerChangeName = 100;
        public const int AutoCampaignRMBCost = 1;
        public const int AutoLegendRequireVipLevel = 4;
        public const int MaxShopDailyRefreshTimes = 10;
    }
}
