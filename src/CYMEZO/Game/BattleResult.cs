/*
 * Protobuf report of a finished battle, keyed by a Guid. It carries the outcome status, star
 * level, revive counts, combo skill usage, tower hero HP, hero state, energy and remaining guild
 * boss HP.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using DrasaNia.Framework;

namespace CYMEZO.Game
{
    [ProtoContract]
    public class BattleResult
    {
        /// <summary>
        /// A Guid here, unlike the Int32 BattleID on BattleInfo.
        /// </summary>
        [ProtoMember(1)]
        public Guid BattleID;
        [ProtoMember(2)]
        public BattleResultStatus ResultStatus;
        [ProtoMember(3)]
        public List<Int32> HeroWikiList = new List<Int32>();
        [ProtoMember(4)]
        public Int32 ReviveTimes;
        [ProtoMember(5)]
        public Int32 StarLevel;
        [ProtoMember(6)]
        public Int32 RMBReviveTimes;
        [ProtoMember(7)]
        public List<BattleComboSkillRecord> ComboSkillRecordList = new List<BattleComboSkillRecord>();
        [ProtoMember(8)]
        public List<TowerHero> TowerHeroList = new List<TowerHero>();
        [ProtoMember(9)]
        public List<BattleHeroInfo> HeroInfoList = new List<BattleHeroInfo>();
        [ProtoMember(10)]
        public Int32 Energy;
        [ProtoMember(11)]
        public Int32 GuildBossRestHP;

        /// <summary>
        /// True only for BattleResultStatus.Win; every other status counts as not won.
        /// </summary>
        public Boolean HasWin
        {
            get { return this.ResultStatus == BattleResultStatus.Win; }
        }
    }
}
