/*
 * Protobuf bag of battle-specific parameters carried by BattleInfo.Var: campaign and legend
 * campaign IDs, target, revive count, tower heroes with HP, energy, and guild boss and boss state.
 * Which fields matter depends on the battle type.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace CYMEZO.Game
{
    [ProtoContract]
    public class BattleInfoVar
    {
        [ProtoMember(1)]
        public Int32 CampaignID;
        [ProtoMember(2)]
        public Guid TargetID;
        [ProtoMember(3)]
        public Int32 LegendCampaignID;
        [ProtoMember(4)]
        public Int32 DailyReviveTimes;
        [ProtoMember(5)]
        public List<TowerHero> TowerHeroList = new List<TowerHero>();
        [ProtoMember(6)]
        public Int32 Energy;
        [ProtoMember(7)]
        public Guid GuildBossID;
        [ProtoMember(8)]
        public Boolean GuildBossEnableCheer;
        [ProtoMember(9)]
        public Int32 BossID;
        [ProtoMember(10)]
        public Int32 CurrentHP;
    }
}
