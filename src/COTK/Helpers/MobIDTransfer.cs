/*
 * Battle units carry mob IDs; the hero a mob stands for is the HeroSource whose MobID it is
 * (0 when no hero has it).
 */
using System.Linq;
using CYMEZO.Game;
using DrasaNia.Framework;

namespace COTK.Helpers
{
    public static class MobIDTransfer
    {
        public static int MobID2HeroID(int mobID)
        {
            HeroSource hero = SourceCache<HeroSource>.GetSourceList().FirstOrDefault(h => h.MobID == mobID);
            return hero != null ? hero.HeroID : 0;
        }

        public static int GetHeroID(BattleHeroInfo info)
        {
            return MobID2HeroID(info.MobID);
        }
    }
}
