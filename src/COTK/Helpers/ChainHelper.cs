/*
 * Chains (team combos) are BuffSource rows listing hero IDs: a chain is triggered when every hero
 * it lists is in the team. Battle units are known by mob ID, so membership tests map the unit's
 * mob ID to its hero ID first. A chain's type (its icon) is 3 when it links skills, 2 when it
 * raises skill levels, else 1 (attribute bonuses).
 */
using System.Collections.Generic;
using System.Linq;
using CYMEZO.Game;
using DrasaNia.Framework;

namespace COTK.Helpers
{
    public static partial class ChainHelper
    {
        public static List<BuffSource> GetTriggeredChain(List<int> heroIDs)
        {
            return SourceCache<BuffSource>.GetSourceList().Where(b => b.HeroList.Count > 0 && b.HeroList.All(heroIDs.Contains)).ToList();
        }

        public static bool IsHeroInBuff(BuffSource buff, int mobID)
        {
            return buff.HeroList.Contains(MobIDTransfer.MobID2HeroID(mobID));
        }

        public static int GetChainType(BuffSource buff)
        {
            if (buff.SkillLinkPercent > 0)
            {
                return 3;
            }
            return buff.SkillLevel > 0 ? 2 : 1;
        }

        public static List<string> HeroIDToName(List<int> heroIDs)
        {
            return heroIDs.Select(id => SourceCache<HeroSource>.GetSource(id)).Where(h => h != null).Select(h => h.Name).ToList();
        }
    }
}
