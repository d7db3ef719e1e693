/*
 * Protobuf record for one hero placed in battle: grid position by line index and column, mob ID,
 * level, rank, equipment, skills, leader flag and HP.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace CYMEZO.Game
{
    [ProtoContract]
    public class BattleHeroInfo
    {
        [ProtoMember(1)]
        public Int32 LineIndex;
        [ProtoMember(2)]
        public Int32 Column;
        [ProtoMember(3)]
        public Int32 MobID;
        [ProtoMember(4)]
        public Int32 Level;
        [ProtoMember(5)]
        public Int32 Rank;
        [ProtoMember(6)]
        public List<Item> EquipList = new List<Item>();
        [ProtoMember(7)]
        public List<MobSkill> SkillList = new List<MobSkill>();
        /// <summary>
        /// BattleGamer.SimpleHeroInfoList copies this flag.
        /// </summary>
        [ProtoMember(8)]
        public Boolean IsLeader;
        [ProtoMember(9)]
        public Int32 HP;
    }
}
