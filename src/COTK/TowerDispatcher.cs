/*
 * Replaces the cached gamer's TowerData with the server's copy when entering, resetting or
 * finishing a tower, and converts tower battle replies into LocalCache.battleData. Only opening a
 * chest edits the cached data in place, by setting CurrentRewardFloor, so it needs TowerData to be
 * present from an earlier enter or reset.
 */
namespace COTK
{
using System.Collections.Generic;
using CYMEZO.Game;
using DrasaNia.Framework;

public static class TowerDispatcher
{

	public static void EnterTower (Message msg)
	{
		var data = SerializationHelper.Deserialize<GamerTowerData> (msg.Obj.Get<byte[]> (0));
		var gamer = LocalCache.Gamer;
		gamer.TowerData = data;
		ClientNotifier.Instance ().NotifyAll (NotifyType.TowerEnter, null);
	}

	public static void EnterTowerBattle (Message msg)
	{
		var battleInfo = SerializationHelper.Deserialize<BattleInfo> (msg.Obj.Get<byte[]> (0));
		var gamer = LocalCache.Gamer;
		// LocalCache.battleData is shared with legend campaigns, and the latest battle reply
		// overwrites it.
		LocalCache.battleData = COTK.Helpers.BattleInfoHelper.TransformTo (battleInfo);
		ClientNotifier.Instance ().NotifyAll (NotifyType.TowerBattleEnter, null);
	}

	public static void ResetTower (Message msg)
	{
		var data = SerializationHelper.Deserialize<GamerTowerData> (msg.Obj.Get<byte[]> (0));
		var gamer = LocalCache.Gamer;
		gamer.TowerData = data;
		ClientNotifier.Instance ().NotifyAll (NotifyType.TowerReset, null);
	}

	public static void OpenTowerChest (Message msg)
	{
		var rewardFloor = msg.Int.Get<int> (0);
		var rewardItemList = SerializationHelper.Deserialize<List<Item>> (msg.Obj.Get<byte[]> (0));
		var rewardValueList = SerializationHelper.Deserialize<List<GameValue>> (msg.Obj.Get<byte[]> (1));
		var gamer = LocalCache.Gamer;
		// Only the reward floor is updated locally; the item and value rewards are passed to
		// listeners, not stored.
		gamer.TowerData.CurrentRewardFloor = rewardFloor;
		var ev = new model.GameEvent ();
		ev.addArgs (rewardItemList);
		ev.addArgs (rewardValueList);
		ClientNotifier.Instance ().NotifyAll (NotifyType.TowerOpenChest, ev);
	}

	public static void FinishTowerBattle (Message msg)
	{
		var win = msg.Bool.Get<bool> (0);
		var data = SerializationHelper.Deserialize<GamerTowerData> (msg.Obj.Get<byte[]> (0));
		var gamer = LocalCache.Gamer;
		gamer.TowerData = data;
		var ev = new model.GameEvent ();
		ev.addArgs (win);
		// A finished tower battle is reported as BattleCommited with the win flag, after the tower
		// data has been replaced.
		ClientNotifier.Instance ().NotifyAll (NotifyType.BattleCommited, ev);
	}
}

}
