/*
 * One unit to be placed in a battle: its mob ID, level, rank, skills, starting HP, side, kind and
 * the map (scene) it stands on. Built from a server hero (BattleHeroInfo) or a spawn.
 */
using System.Collections.Generic;
using CYMEZO.Game;
using model;

namespace COTK.Models
{
    public class UnitData
    {
        public int ID;
        public int level = 1;
        public int Rank;
        /// <summary>
        /// HP the unit starts with; 0 leaves it at full health.
        /// </summary>
        public int initHP;
        public int SceneID;
        public GameSide side;
        public Enumerations.BattleUnitType unitType;
        public bool isHero;
        public List<MobSkill> skills = new List<MobSkill>();
        public List<Item> equips = new List<Item>();
        /// <summary>
        /// Loot this unit drops when beaten.
        /// </summary>
        public List<Item> loots = new List<Item>();
        public bool isLeader;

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
