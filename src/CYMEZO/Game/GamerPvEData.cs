/*
 * Protobuf PvE state for a player: energy and its restore schedule, energy purchases, campaign and
 * legend histories, owned heroes and slot cap, formation groups, hero wiki, a saved battle ID,
 * revive count and a group ID.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace CYMEZO.Game
{
    [ProtoContract]
    public class GamerPvEData
    {
        [ProtoMember(1)]
        public Int32 Energy;
        /// <summary>
        /// Defaults to the local time at construction.
        /// </summary>
        [ProtoMember(2)]
        public DateTime NextEnergyRestoreTime = DateTime.Now;
        [ProtoMember(3)]
        public Int32 DailyBuyEnergyTimes;
        [ProtoMember(4)]
        public List<CampaignHistory> CampaignHistoryList = new List<CampaignHistory>();
        [ProtoMember(6)]
        public List<Hero> HeroList = new List<Hero>();
        /// <summary>
        /// The slot cap starts at GlobalVar.InitialHeroSlotNumber when an instance is constructed.
        /// </summary>
        [ProtoMember(7)]
        public Int32 MaxHeroSlotNumber = GlobalVar.InitialHeroSlotNumber;
        [ProtoMember(8)]
        public List<FormationGroup> FormationGroupList = new List<FormationGroup>();
        [ProtoMember(9)]
        public List<HeroWiki> WikiList = new List<HeroWiki>();
        [ProtoMember(10)]
        public Guid SaveBattleID;
        [ProtoMember(11)]
        public List<LegendHistory> LegendHistoryList = new List<LegendHistory>();
        [ProtoMember(12)]
        public Int32 DailyReviveTimes;
        [ProtoMember(13)]
        public Int32 GroupID;
    }
}
