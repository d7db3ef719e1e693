/*
 * Adds accepted quests to the gamer's active quest list. On completion it moves the quest's source
 * ID from the active list to QuestHistoryList, then notifies the interface.
 */
namespace COTK
{
using CYMEZO.Game;
using DrasaNia.Framework;

public static class QuestDispatcher
{

	public static void AcceptQuest (Message msg)
	{
		var quest = SerializationHelper.Deserialize<QuestProgress> (msg.Obj.Get<byte[]> (0));
		var gamer = LocalCache.Gamer;
		var questSrc = SourceCache<QuestSource>.GetSource (quest.SourceID);

		// Without a cached gamer the quest is not stored, but QuestAccept is still raised with it.
		if ( gamer != null )
			gamer.QuestList.Add (quest);
		var ev = new model.GameEvent ();
		ev.addArgs (quest);
		ClientNotifier.Instance ().NotifyAll (NotifyType.QuestAccept, ev);
	}

	public static void CompleteQuest (Message msg)
	{
		var questID = msg.Int.Get<int> (0);
		var gamer = LocalCache.Gamer;
		// Every active entry with that source ID is dropped, and the ID is appended to the history
		// even if it is already there.
		gamer.QuestList.RemoveAll (q => q.SourceID == questID);
		gamer.QuestHistoryList.Add (questID);
		var ev = new model.GameEvent ();
		ev.addArgs (questID);
		ClientNotifier.Instance ().NotifyAll (NotifyType.QuestComplete, ev);
	}
}



}
