/*
 * One unit to be placed in a battle: its mob ID, level, rank, skills, starting HP, side, kind and
 * the map (scene) it stands on. Built from a server hero (BattleHeroInfo) or a spawn.
 */
using System.Collections.Generic;
using CYMEZO.Game;
using model;
using ProtoBuf;

namespace COTK.Models
{
    [ProtoContract]
    public class UnitData
    {
        [ProtoMember(1)] public int ID;
        [ProtoMember(2)] public int level = 1;
        [ProtoMember(3)] public int Rank;
        /// <summary>
        /// HP the unit starts with; 0 leaves it at full health.
        /// </summary>
        [ProtoMember(4)] public int initHP;
        [ProtoMember(5)] public int SceneID;
        [ProtoMember(6)] public GameSide side;
        [ProtoMember(7)] public Enumerations.BattleUnitType unitType;
        [ProtoMember(8)] public bool isHero;
        [ProtoMember(10)] public List<MobSkill> skills = new List<MobSkill>();
        [ProtoMember(11)] public List<Item> equips = new List<Item>();
        /// <summary>
        /// Loot this unit drops when beaten.
        /// </summary>
        [ProtoMember(12)] public List<Item> loots = new List<Item>();
        [ProtoMember(9)] public bool isLeader;

        private UnitData()
        {
        }

        public UnitData(int id)
        {
            ID = id;
        }

        public UnitData(BattleHeroInfo info, bool isHero)
            : this(info.MobID)
        {
            this.isHero = isHero;
            level = info.Level;
            Rank = info.Rank;
            isLeader = info.IsLeader;
            if (info.SkillList != null)
                skills.AddRange(info.SkillList);
            if (info.EquipList != null)
                equips.AddRange(info.EquipList);
        }
    }
}
