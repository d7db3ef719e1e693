/*
 * A hero or monster as a battle unit: its UnitData (ID, level, rank, skills), HP, side, the
 * character that carries buffs and observers, its main (fury) skill with cooldown, and the
 * controller that runs its states. A HeroContainer outside battle holds one (built from the hero
 * ID with no root) so that screens can place its 3-D model with setRoot.
 */
using System.Collections.Generic;
using System.Linq;
using COTK.Controllers;
using CYMEZO.Game;
using model;
using model.skill;
using UnityEngine;

namespace COTK.Models
{
    public class HeroUnitModel : BaseUnitModel
    {
        public readonly int modelID;
        public readonly UnitData Data;
        public readonly Character character = new Character();
        private GameSide side = GameSide.attacker;
        private HeroController controller;
        private BattleUnitState state = BattleUnitState.IDLE;
        private Skill mainSkill;
        private float cdEndTime;

        public HeroUnitModel(int id, int modelID, int level, int rank, Transform root)
            : base(id, root)
        {
            this.modelID = modelID;
            Data = new UnitData(id);
            Data.level = level;
            Data.Rank = rank;
        }

        public int getID()
        {
            return id;
        }

        public void setRoot(Transform root)
        {
            this.root = root;
        }

        public override bool isActive()
        {
            return root != null && base.isActive();
        }

        public GameSide getGameSide()
        {
            return side;
        }

        public void setGameSide(GameSide side)
        {
            this.side = side;
            Data.side = side;
        }

        public HeroController getController()
        {
            return controller;
        }

        public void setController(HeroController controller)
        {
            this.controller = controller;
        }

        public BattleUnitState getState()
        {
            return state;
        }

        /// <summary>
        /// Records the state and has the controller enter it; entering SKILL starts the main
        /// skill's cooldown.
        /// </summary>
        public void setState(BattleUnitState state)
        {
            this.state = state;
            if (state == BattleUnitState.SKILL)
                cdEndTime = Time.time + TotalCDTime;
            if (controller != null)
                controller.changeState(state);
        }

        /// <summary>
        /// The unit's Normal skill, costing the fury of its level (SkillHelper.GetSkillCost); null
        /// when it has none.
        /// </summary>
        public void setMainSkill()
        {
            MobSkill normal = Data.skills.FirstOrDefault(s => s.Data != null && s.Data.Type == SkillType.Normal);
            mainSkill = normal == null ? null : new Skill(normal, COTK.Helpers.SkillHelper.GetSkillCost(normal.Data, normal.Level));
        }

        public Skill getMainSkill()
        {
            return mainSkill;
        }

        public int? getSkillCost()
        {
            return mainSkill == null ? (int?)null : mainSkill.getCost();
        }

        public int TotalCDTime
        {
            get { return mainSkill == null ? 0 : mainSkill.getCooldown(); }
        }

        public int GetRestCDTime()
        {
            return System.Math.Max(0, (int)System.Math.Ceiling(cdEndTime - Time.time));
        }

        public void NotifyAll(GameEvent evt)
        {
            character.NotifyAll(evt);
        }
    }
}
