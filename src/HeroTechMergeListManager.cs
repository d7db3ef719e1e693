/*
 * The material picker of the skill (tech) merge (HeroTechMergeListControl): HeroMergeMatListManager's
 * picker, opened with the same first four arguments plus the skill being raised. Only heroes that can
 * feed that skill are listed, by the rule HeroHelper.GetAutoHeroSkillFeedList uses for the auto pick:
 * resting heroes whose skill of the same type is that skill, or skill items, never the target itself.
 */
using System.Collections.Generic;
using System.Linq;
using CYMEZO.Game;
using model.hero;

public class HeroTechMergeListManager : HeroMergeMatListManager
{
	protected MobSkill skill;

	protected override void openList(object arg)
	{
		if (arg != null)
		{
			skill = (MobSkill)((object[])arg)[4];
		}
		base.openList(arg);
	}

	protected override List<HeroContainer> getHeroList()
	{
		return LocalCache.Gamer.GetRestHeroList().Where(h =>
			(h.Hero.GetHeroSkillByType(skill.Data.Type) != null &&
			h.Hero.GetHeroSkillByType(skill.Data.Type).SkillID == skill.SkillID &&
			h.Hero.Data.Type == HeroType.Hero ||
			h.Hero.Data.Type == HeroType.Skill) && (mergeHero == null || h.Hero != mergeHero.Hero)).ToList();
	}
}
