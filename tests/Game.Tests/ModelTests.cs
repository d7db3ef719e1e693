/*
 * Checks data-model rules directly, without the engine. Curves are built from text through
 * CurveValue.Deserialize. The tests cover a mob's HP across its level range, skill levelling from
 * experience, and campaign formation rules filtering heroes. Static tables are installed through
 * SourceCache, and lookups such as skill.Data read from them.
 */
using System.Collections.Generic;
using CYMEZO.Game;
using DrasaNia.Framework;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Rules of the data model that the jobs rest on. Tests that install static tables share the
    /// "StaticData" collection so they do not run at the same time.
    /// </summary>
    [Collection("StaticData")]
    public class ModelTests
    {
        private static CurveValue Curve(string text)
        {
            CurveValue curve = new CurveValue();
            curve.Deserialize(text);
            return curve;
        }

        [Fact]
        public void MobHpFollowsItsCurveFromLevelOneToItsCap()
        {
            // Under this curve with a cap of 10, the expected HP rises by 100 per level: 100 at
            // level 1, 400 at level 4 and 1000 at level 10.
            MobSource mob = new MobSource { MobID = 1, MaxLevel = 10, HPCurve = Curve("100^1000^1") };

            Assert.Equal(100, mob.GetHP(1));
            Assert.Equal(400, mob.GetHP(4));
            Assert.Equal(1000, mob.GetHP(10));
        }

        [Fact]
        public void SkillExpRaisesTheLevelOnlyUpToItsTotalLevel()
        {
            // Installing the table lets skill.Data for SkillID 7 resolve to this source, with its
            // TotalLevel of 3 and its experience curve.
            SourceCache<SkillSource>.InitializeSourceTable(new Dictionary<int, SkillSource>
            {
                { 7, new SkillSource { SkillID = 7, TotalLevel = 3, ExpCurve = Curve("0^200^1") } }
            }, 1);
            MobSkill skill = new MobSkill { SkillID = 7, Level = 1 };

            // With 150 experience, level 1 moves to 2 and not beyond under this curve.
            skill.GainExp(150, ExpType.Skill, skill.Data.ExpCurve);
            Assert.Equal(2, skill.Level);

            // Adding 500 brings the total to 650, which is more than the curve needs for level 3.
            // The level still stops at TotalLevel 3, while Exp keeps the whole sum of 150 + 500.
            skill.GainExp(500, ExpType.Skill, skill.Data.ExpCurve);
            Assert.Equal(3, skill.Level);
            Assert.Equal(650, skill.Exp);
        }

        [Fact]
        public void FormationRulesFlagHeroesAndTeam()
        {
            // A hero's gender comes from its mob, found by MobID: hero 1 maps to mob 11 (male) and
            // hero 2 maps to mob 12 (female).
            SourceCache<MobSource>.InitializeSourceTable(new Dictionary<int, MobSource>
            {
                { 11, new MobSource { MobID = 11, Gender = Gender.Male } },
                { 12, new MobSource { MobID = 12, Gender = Gender.Female } },
            }, 1);
            SourceCache<HeroSource>.InitializeSourceTable(new Dictionary<int, HeroSource>
            {
                { 1, new HeroSource { HeroID = 1, MobID = 11, StarLevel = 3, FactionType = FactionType.Shu } },
                { 2, new HeroSource { HeroID = 2, MobID = 12, StarLevel = 5, FactionType = FactionType.Wei } },
            }, 1);
            Hero shu = new Hero { HeroID = 1, Level = 10 };
            Hero wei = new Hero { HeroID = 2, Level = 10 };
            CampaignRule noWei = new CampaignRule { Type = CampaignRuleType.NoWei };
            CampaignRule female = new CampaignRule { Type = CampaignRuleType.AtLeastOneFemale };
            CampaignRule one = new CampaignRule { Type = CampaignRuleType.Number, Value = "1" };
            List<CampaignRule> matched;

            // The Shu and Wei heroes are filtered under three rules. The expected result keeps
            // only the Shu hero, because NoWei removes the Wei hero. Of the three rules, only
            // AtLeastOneFemale is reported in matched.
            List<Hero> passed = CampaignHelper.Filter(new List<CampaignRule> { noWei, female, one }, new List<Hero> { shu, wei }, out matched);

            Assert.Equal(new List<Hero> { shu }, passed);
            Assert.Equal(new List<CampaignRule> { female }, matched);
        }
    }
}
