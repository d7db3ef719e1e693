/*
 * A unit's skill in battle: the MobSkill it comes from, its fury cost and whether it can take
 * effect now.
 */
using CYMEZO.Game;

namespace model.skill
{
    public class Skill
    {
        public readonly MobSkill mobSkill;
        private readonly int cost;
        public bool affectable = true;

        public Skill(MobSkill mobSkill, int cost)
        {
            this.mobSkill = mobSkill;
            this.cost = cost;
        }

        public int getCost()
        {
            return cost;
        }

        public bool canAffect()
        {
            return affectable;
        }

        /// <summary>
        /// Cooldown in seconds, from the skill source.
        /// </summary>
        public int getCooldown()
        {
            return mobSkill != null && mobSkill.Data != null ? mobSkill.Data.Cooldown : 0;
        }
    }
}
