/*
 * Holds an owned hero instance with level, experience, equipment and skills, and resolves its
 * static HeroSource and the MobSource it points to. MaxLevel asks Calculation for the limit from
 * the hero ID, a mob ID and PowerLevel. HeroWiki records a wiki status for each hero.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;
using DrasaNia;
using DrasaNia.Framework;

namespace CYMEZO.Game
{
    [ProtoContract]
    public class Hero : IExpUser
    {
        [ProtoMember(1)]
        public Guid UniqueID;
        [ProtoMember(2)]
        public int HeroID;
        [ProtoMember(3)]
        public int Rank;
        [ProtoMember(4)]
        public int Level { get; set; }
        [ProtoMember(5)]
        public int Exp { get; set; }
        [ProtoMember(6)]
        public List<Item> EquipList = new List<Item>();
        [ProtoMember(7)]
        public List<MobSkill> SkillList = new List<MobSkill>();
        [ProtoMember(8)]
        public int Order;
        [ProtoMember(9)]
        public int PowerLevel;
        private HeroSource _data;
        public HeroSource Data
        {
            get
            {
                if (!SourceHelper.ValidateSource(_data) && HeroID > 0)
                    _data = SourceCache<HeroSource>.GetSource(HeroID);

                return _data;
            }
        }
        private MobSource _mob;
        /// <summary>
        /// Not a protobuf member; when positive it overrides the mob ID used by MaxLevel.
        /// </summary>
        public int TempMobID;
        public MobSource Mob
        {
            get
            {
                // The mob ID comes from Data, so this getter loads HeroSource first.
                if (!SourceHelper.ValidateSource(_mob) && Data.MobID > 0)
                    _mob = SourceCache<MobSource>.GetSource(Data.MobID);

                return _mob;
            }
        }
        public int MaxLevel
        {
            get { return Calculation.Instance().GetHeroMaxLevel(HeroID, TempMobID > 0 ? TempMobID : Mob.MobID, PowerLevel); }
        }
        public bool CanEvolve
        {
            // True when the hero's static data names an evolution target with an ID above zero.
            get { return this.Data.EvolveID > 0; }
        }
    }

    [ProtoContract]
    public class HeroWiki
    {
        [ProtoMember(1)]
        public int HeroID;
        [ProtoMember(2)]
        public WikiStatus Status;
    }
}
