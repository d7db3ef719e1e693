/*
 * Keeps LocalCache.SpecialActivityList in step with the server and forwards daily gacha data. The
 * list query replaces the whole list, while a single-activity query swaps in one entry by
 * SpecialActivityID; both raise the same update notification with no arguments. The gacha handlers
 * store nothing and only pass the deserialized data to listeners.
 */
namespace COTK
{
using System.Collections.Generic;
using CYMEZO.Game;
using DrasaNia.Framework;

public static class SpecialActivityDispatcher
{

	public static void QuerySpecialActivityList (Message msg)
	{
		var list = SerializationHelper.Deserialize<List<SpecialActivity>> (msg.Obj.Get<byte[]> (0));
		LocalCache.SpecialActivityList = list;
		ClientNotifier.Instance ().NotifyAll (NotifyType.SpecialActivityUpdate, null);
	}

	public static void QuerySpecialActivity (Message msg)
	{
		var activity = SerializationHelper.Deserialize<SpecialActivity>(msg.Obj.Get<byte[]>(0));
		// Requires the list query to have set SpecialActivityList first. Removing by ID before
		// adding keeps one entry per activity.
		LocalCache.SpecialActivityList.RemoveAll(sa => sa.SpecialActivityID == activity.SpecialActivityID);
		LocalCache.SpecialActivityList.Add (activity);
		ClientNotifier.Instance ().NotifyAll (NotifyType.SpecialActivityUpdate, null);
	}

	public static void QueryDailyGacha (Message msg)
	{
		var dailyGachaDataList = SerializationHelper.Deserialize<List<DailyGachaData>> (msg.Obj.Get<byte[]> (0));
		var ev = new model.GameEvent ();
		ev.addArgs (dailyGachaDataList);
		ClientNotifier.Instance ().NotifyAll (NotifyType.SpecialActivityQueryDailyGacha, ev);
	}

	public static void DailyGacha (Message msg)
	{
		var dailyGachaData = SerializationHelper.Deserialize<DailyGachaData> (msg.Obj.Get<byte[]> (0));
		var ev = new model.GameEvent ();
		ev.addArgs (dailyGachaData);
		ClientNotifier.Instance ().NotifyAll (NotifyType.SpecialActivityDailyGacha, ev);
	}
}

}
