/*
 * The chains a skill user takes part in among the chains its team triggers (battle units).
 */
using System.Collections.Generic;
using System.Linq;
using CYMEZO.Game;
using COTK.Models;

namespace COTK.Helpers
{
    public static partial class ChainHelper
    {
        public static List<BuffSource> GetChainInTeam(HeroUnitModel trigger, List<HeroUnitModel> team)
        {
            List<BuffSource> chains = GetTriggeredChain(team.Select(u => MobIDTransfer.MobID2HeroID(u.getID())).ToList());
            return chains.FindAll(c => IsHeroInBuff(c, trigger.getID()));
        }
    }
}
