/*
 * After a merge, removes every hero from the cached hero list whose UniqueID appears in the
 * server's Guid list, then reports the main and target hero IDs through RecipeMerge.
 */
namespace COTK
{

using System;
using System.Collections.Generic;
using CYMEZO.Game;
using DrasaNia.Framework;

public static class RecipeDispatcher
{

	public static void Merge (Message msg)
	{
		var mainHeroID = msg.Int.Get<int>(0);
		var targetHeroID = msg.Int.Get<int>(1);
		var heroIDList = SerializationHelper.Deserialize<List<Guid>>(msg.Obj.Get<byte[]>(0));
		var gamer = LocalCache.Gamer;
		gamer.HeroList.RemoveAll(h => heroIDList.Has((Guid sid) => sid == h.Hero.UniqueID));
		var ev = new model.GameEvent();
		ev.addArgs(mainHeroID);
		ev.addArgs(targetHeroID);
		ClientNotifier.Instance().NotifyAll(NotifyType.RecipeMerge, ev);
	}



}

}
