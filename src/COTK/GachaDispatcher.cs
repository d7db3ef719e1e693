/*
 * Keeps the cached gamer's gacha list in step with the server and announces the changes to
 * listeners. A query replaces the whole list. A purchase merges one updated gacha by GachaID and
 * broadcasts it together with the items it granted.
 */
using System.Collections.Generic;
using CYMEZO.Game;
using DrasaNia.Framework;
using model;

namespace COTK
{
    public static class GachaDispatcher
    {
        /// <summary>
        /// Obj slot 0 holds the serialized gacha list, and it replaces gamer.GachaList outright
        /// rather than merging into it.
        /// </summary>
        public static void QueryGacha( Message msg )
        {
            List<Gacha> gachas = SerializationHelper.Deserialize<List<Gacha>>(CollectionHelper.Get<byte[]>(msg.Obj, 0));
            LocalGamer gamer = LocalCache.Gamer;
            gamer.GachaList = gachas;

            ClientNotifier.Instance().NotifyAll(NotifyType.GachaQuery, null);
        }
        /// <summary>
        /// Obj slot 0 holds the updated gacha and Obj slot 1 the serialized list of granted items.
        /// </summary>
        public static void BuyGacha(Message msg)
        {
            Gacha gacha = SerializationHelper.Deserialize<Gacha>(CollectionHelper.Get<byte[]>(msg.Obj, 0));
            List<Item> itemList = SerializationHelper.Deserialize<List<Item>>(CollectionHelper.Get<byte[]>(msg.Obj, 1));
            LocalGamer gamer = LocalCache.Gamer;
            // Passes the cached list, the new gacha and a match on GachaID to Merge, which needs
            // GachaList to have been set by an earlier query.
            CollectionHelper.Merge(gamer.GachaList, gacha, g => g.GachaID == gacha.GachaID);

            // Listeners read the event arguments by position: the gacha first, then the item list.
            GameEvent evt = new GameEvent();
            evt.addArgs(gacha);
            evt.addArgs(itemList);

            ClientNotifier.Instance().NotifyAll(NotifyType.GachaBuy, evt);
        }
    }
}
