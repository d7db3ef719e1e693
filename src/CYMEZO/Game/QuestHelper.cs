/*
 * The gamer's quests of one type in display order (QuestSource.SortOrder), and those of them whose
 * objectives are all reached (ready to hand in).
 */
using System.Collections.Generic;
using System.Linq;

namespace CYMEZO.Game
{
    public static class QuestHelper
    {
        public static List<QuestProgress> GetQuestList(LocalGamer gamer, QuestType type)
        {
            return gamer.QuestList.Where(q => q.Data != null && q.Data.Type == type).OrderBy(q => q.Data.SortOrder).ToList();
        }

        public static List<QuestProgress> GetFinishedQuestList(LocalGamer gamer, QuestType type)
        {
            return GetQuestList(gamer, type).FindAll(q => ObjectiveHelper.HasCompleted(q));
        }
    }
}
