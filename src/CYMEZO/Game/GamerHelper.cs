/*
 * Game rules on the server-shaped Gamer record (the screens' helper is the global GamerHelper).
 */
namespace CYMEZO.Game
{
    public static class GamerHelper
    {
        /// <summary>
        /// The avatar is the hero ID of the leader of the given formation group, as text ("1203");
        /// empty when the group has no leader.
        /// </summary>
        public static string GetAvatar(Gamer gamer, int group)
        {
            FormationGroup formation = gamer.PvEData.FormationGroupList.Find(g => g.Group == group);
            FormationHero leader = formation == null ? null : formation.HeroList.Find(h => h.IsLeader);
            Hero hero = leader == null ? null : gamer.PvEData.HeroList.Find(h => h.UniqueID == leader.HeroUniqueID);
            return hero == null ? string.Empty : hero.HeroID.ToString();
        }
    }
}
