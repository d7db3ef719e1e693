/*
 * Game server stand-in, formation area: a formation group saved from the line-up screens
 * (SaveLegendFormation; SaveBattleFormation for the in-battle group -1). The request carries the
 * whole FormationGroup. It is kept when its formation is unlocked at the gamer's level and it holds
 * at most Calculation.GetFormationHeroMaxNumber(level) of the gamer's own heroes, each once, on
 * distinct slots that the formation opens (FormationSource.SlotList); the answer is FormationRenew.
 * Otherwise the client's copy no longer matches: the answer is Fail Unknown (the client's "data
 * unsync" box, which signs out) and the kept group stays as it was.
 */

namespace GameServer
{
    public static class FormationService
    {
        public static void Register(GameServerHost host)
        {
            host.Register(ServiceID.SaveLegendFormation, SaveFormation);
            host.Register(ServiceID.SaveBattleFormation, SaveFormation);
        }

        private static void SaveFormation(Request r)
        {
            Gamer gamer = r.Gamer;
            FormationGroup group = r.Object<FormationGroup>(1);
            FormationSource source = r.World.Sources.Get<FormationSource>(group.FormationID);
            List<int> slots = group.HeroList.Select(h => h.LineIndex * 3 + h.Column).ToList();
            List<Guid> heroes = group.HeroList.Select(h => h.HeroUniqueID).ToList();
            if (source == null || source.RequireLevel > gamer.CoreData.Level
                || heroes.Count > Calculation.Instance().GetFormationHeroMaxNumber(gamer.CoreData.Level)
                || slots.Distinct().Count() != slots.Count || !slots.All(source.SlotList.Contains)
                || heroes.Distinct().Count() != heroes.Count || !heroes.All(id => gamer.PvEData.HeroList.Exists(h => h.UniqueID == id)))
            {
                r.Fail(GameExceptionType.Unknown);
                return;
            }
            gamer.PvEData.FormationGroupList.RemoveAll(g => g.Group == group.Group);
            gamer.PvEData.FormationGroupList.Add(group);
            r.Reply(new Message { Type = (int)GameLogType.FormationRenew });
        }
    }
}
