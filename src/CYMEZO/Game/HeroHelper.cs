/*
 * Game rules on Hero records shared by client and server (the screens' helper is the global
 * HeroHelper): attribute values of a hero at its level with its equipment, the skills it has,
 * and the hero wiki (each hero's best known status).
 */
using System.Collections.Generic;

namespace CYMEZO.Game
{
    public static class HeroHelper
    {
        /// <summary>
        /// The mob's value at the hero's level (HP and the two attacks from its curves, the rest
        /// from its attribute table) plus the flat values of every equipped item of that type.
        /// </summary>
        public static int GetAttributeValue(this Hero hero, AttributeType type)
        {
            MobSource mob = hero.Mob;
            int value;
            switch (type)
            {
                case AttributeType.HitPoint:
                case AttributeType.MaxHitPoint:
                    value = mob.GetHP(hero.Level);
                    break;
                case AttributeType.PhysicalAttack:
                    value = mob.GetPhysicalDamage(hero.Level);
                    break;
                case AttributeType.SpellAttack:
                    value = mob.GetSpellDamage(hero.Level);
                    break;
                default:
                    value = AttributeHelper.GetValue(mob.AttributeTable, type).Value;
                    break;
            }
            foreach (Item item in hero.EquipList)
            {
                List<AttributeValue> table = item.EquipData != null && item.EquipData.AttributeList.Count > 0
                    ? item.EquipData.AttributeList : item.Data.AttributeTable;
                value += AttributeHelper.GetValue(table, type).Value;
            }
            return value;
        }

        /// <summary>
        /// The mob's skills in their order, each replaced by the hero's own entry (with its level
        /// and experience) when the hero has learnt it, followed by the hero's other skills.
        /// </summary>
        public static List<MobSkill> GetSkillList(this Hero hero)
        {
            List<MobSkill> list = new List<MobSkill>();
            foreach (MobSkill skill in hero.Mob.SkillList)
            {
                list.Add(hero.SkillList.Find(s => s.SkillID == skill.SkillID) ?? skill);
            }
            list.AddRange(hero.SkillList.FindAll(s => !list.Contains(s)));
            return list;
        }

        /// <summary>
        /// Raises the hero's wiki entry to status, adding the entry when missing; a status never
        /// falls back (a hero once owned stays Normal when met again as Grey).
        /// </summary>
        public static void RenewWiki(List<HeroWiki> wikiList, int heroID, WikiStatus status)
        {
            HeroWiki wiki = wikiList.Find(w => w.HeroID == heroID);
            if (wiki == null)
            {
                wikiList.Add(new HeroWiki { HeroID = heroID, Status = status });
            }
            else if (wiki.Status < status)
            {
                wiki.Status = status;
            }
        }

        public static void RenewWiki(List<HeroWiki> wikiList, List<int> heroIDList, WikiStatus status)
        {
            foreach (int heroID in heroIDList)
            {
                RenewWiki(wikiList, heroID, status);
            }
        }
    }
}
