/*
 * Skill figures for the hero screens. A skill's cost at a level is the first value of the first
 * trigger of that SkillLevel row (0 when the row or value is missing: no cost shown). The level a
 * skill reaches with a total experience follows its experience curve as ExpHelper.GainExp does.
 * A battle skill's triggers are all passed when its source defines the level the skill is at (the
 * row its triggers are read from).
 */
using CYMEZO.Game;
using DrasaNia.Framework;

namespace COTK.Helpers
{
    public static class SkillHelper
    {
        public static int GetSkillCost(SkillSource source, int level)
        {
            SkillLevel skillLevel = source.SkillLevelList.Find(l => l.Level == level);
            if (skillLevel == null || skillLevel.TriggerList.Count == 0)
            {
                return 0;
            }
            return skillLevel.TriggerList[0].GetValueList().GetInt(0, 0);
        }

        public static bool IsTriggerAllPassed(model.skill.Skill skill)
        {
            MobSkill mobSkill = skill.mobSkill;
            return mobSkill != null && mobSkill.Data != null && mobSkill.Data.SkillLevelList.Exists(l => l.Level == mobSkill.Level);
        }

        public static int GetMobSkillLevel(MobSkill skill, int exp)
        {
            int level = skill.Level;
            while (level < skill.MaxLevel
                && exp >= Calculation.Instance().GetLevelExp(level + 1, ExpType.Skill, skill.Data.ExpCurve, skill.MaxLevel))
            {
                level++;
            }
            return level;
        }
    }
}
