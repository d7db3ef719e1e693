/*
 * The client's flattened copy of the logged-in gamer (LocalCache.Gamer). GamerDispatcher builds
 * it from the login reply with an object initializer; the other dispatchers and the screens then
 * read and change it in place. Lists the login reply does not carry start empty. RMB is read from
 * ValueList, VIPLevel from VIPData, MaxEnergy from the level, and the current formation group is
 * the GroupID the login reply sends.
 */
using System;
using System.Collections.Generic;
using DrasaNia.Framework;
using model.hero;

namespace CYMEZO.Game
{
    public class LocalGamer
    {
        public Guid GamerID;
        public string Name;
        public string Code;
        public Gender Gender;
        public int Level;
        public int Exp;
        public int Energy;
        public DateTime NextEnergyRestoreTime;
        public int MaxHeroSlotNumber;
        public int ModifyNameTimes;
        public int tutorialStep;
        public int GroupID;

        public int DailyBuyEnergyTimes;
        public int DailyAutoCampaignTimes;
        public int DailyBuyMoneyTimes;
        public int DailyChatTimes;
        public int DailySignRewardTimes;
        public int DailyOnlineRewardTimes;
        public int ContinueSignDay;
        public int LastSignDay;
        public int ContinuousLoginDay;
        public int TodayOnlineTime;
        public int TotalOnlineTime;
        public int NextOnlineRewardTime;
        public int TotalApplyTimes;

        public int ArenaRank;
        public int ArenaWin;
        public int ArenaLose;
        public int ArenaDailyChallengeTime;
        public int ArenaDailyBuyTime;
        public DateTime ArenaNextChallengeTime;
        public DateTime LastChallengeTime;
        public List<ArenaGamerDisplay> ArenaOpponentList = new List<ArenaGamerDisplay>();
        public List<ArenaChallengeHistory> ArenaChallengeHistoryList = new List<ArenaChallengeHistory>();

        public bool mailInit;
        public Passport Passport;

        /// <summary>
        /// Read through GameValueHelper: Get returns 0 for a type with no entry, and Change adds
        /// the entry on its first change. For example, an empty list gives RMB 0, and Change(RMB,
        /// 500) then makes it 500.
        /// </summary>
        public List<GameValue> ValueList = new List<GameValue>();
        public List<QuestProgress> QuestList = new List<QuestProgress>();
        public List<int> QuestHistoryList = new List<int>();
        public List<Item> ItemList = new List<Item>();
        public List<HeroContainer> HeroList = new List<HeroContainer>();
        public List<FormationGroup> FormationGroupList = new List<FormationGroup>();
        /// <summary>
        /// CampaignHelper searches this list directly. Entries with null Data never match a battle
        /// ID lookup, and GetCampaignLast takes the highest CampaignID among Normal entries.
        /// </summary>
        public List<CampaignHistory> CampaignHistoryList = new List<CampaignHistory>();
        public List<LegendHistory> LegendHistoryList = new List<LegendHistory>();
        public List<MailRecord> MailList = new List<MailRecord>();
        public List<Reward> RewardList = new List<Reward>();
        public List<RewardHistory> RewardHistoryList = new List<RewardHistory>();
        public List<Shop> ShopList = new List<Shop>();
        public List<Gacha> GachaList = new List<Gacha>();
        public List<SocialGamer> BlackList = new List<SocialGamer>();
        /// <summary>
        /// HeroHelper.RenewWiki only raises an entry's status and adds missing heroes, so entries
        /// here are never lowered.
        /// </summary>
        public List<HeroWiki> HeroWikiList = new List<HeroWiki>();

        /// <summary>
        /// Created with the object, so VIPLevel can be read before any VIP data is assigned.
        /// </summary>
        public GamerVIPData VIPData = new GamerVIPData();
        public GamerSpecialActivityData SpecialActivityData = new GamerSpecialActivityData();
        public GamerTowerData TowerData = new GamerTowerData();
        public GamerGuildData GuildData = new GamerGuildData();
        /// <summary>
        /// Guild, unlike the lists, has no initializer and stays null until assigned.
        /// </summary>
        public Guild Guild;

        /// <summary>
        /// Read-only: to spend or gain gems, change ValueList, for example
        /// ValueList.Change(GameValueType.RMB, -cost), and RMB follows on the next read.
        /// </summary>
        public int RMB
        {
            get { return GameValueHelper.Get(ValueList, GameValueType.RMB); }
        }

        public int VIPLevel
        {
            get { return VIPData.Level; }
        }

        /// <summary>
        /// Recomputed from Level on every read, so it follows a level-up at once; Energy itself is
        /// a separate field that nothing here limits to this value.
        /// </summary>
        public int MaxEnergy
        {
            get { return Calculation.Instance().GetMaxEnergy(Level); }
        }

        /// <summary>
        /// Just an alias: assigning GroupID is how the current formation is changed.
        /// </summary>
        public int CurrentFormationID
        {
            get { return GroupID; }
        }
    }
}
