/*
 * Keeps the cached gamer's blacklist in step with the server. A query replaces the whole list, and
 * a change either appends the given gamer or removes every entry with its GamerID. Both paths
 * raise BlackListUpdate with no arguments.
 */
using CYMEZO.Game;
using System.Collections.Generic;
using DrasaNia.Framework;

public static class SocialDispatcher
{
		public static void QueryBlackList (Message msg)
		{
				var list = SerializationHelper.Deserialize<List<SocialGamer>> (msg.Obj.Get<byte[]> (0));
				var gamer = LocalCache.Gamer;
				gamer.BlackList = list;
				COTK.ClientNotifier.Instance ().NotifyAll (COTK.NotifyType.BlackListUpdate, null);
		}

		public static void ChangeBlackList (Message msg)
		{
				var target = SerializationHelper.Deserialize<SocialGamer> (msg.Obj.Get<byte[]> (0));
				var add = msg.Bool.Get<bool> (0);
				if (add) {
						// Adding does not check for an existing entry, so repeated add replies
						// leave duplicates, which one removal then clears together.
						LocalCache.Gamer.BlackList.Add (target);
				} else {
						LocalCache.Gamer.BlackList.RemoveAll (sg => sg.GamerID == target.GamerID);
				}
				COTK.ClientNotifier.Instance ().NotifyAll (COTK.NotifyType.BlackListUpdate, null);
		}
}
