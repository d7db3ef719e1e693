/*
 * Handles server replies about items. Equipping adds the item to a hero's EquipList. Selling and
 * forging look up the affected item, or its ItemSource definition, and pass it to listeners
 * through a GameEvent.
 */
using COTK;
using model;
using System;
using CYMEZO.Game;
using DrasaNia.Framework;

namespace COTK
{
    public static class ItemDispatcher
    {
        /// <summary>
        /// The hero ID comes from Str slot 0, and an unknown ID ends the handler early with no
        /// notification.
        /// </summary>
        public static void EquipItem(Message msg)
        {
            Guid heroID = msg.Str.GetGuid(0);
            Item item = SerializationHelper.Deserialize<Item>(msg.Obj.Get<byte[]>(0));

            LocalGamer gamer = LocalCache.Gamer;

            var heroContainer = gamer.GetHero(heroID);

            if (heroContainer == null) return;

            heroContainer.Hero.EquipList.Add(item);

            GameEvent e = new GameEvent();
            e.addArgs(heroContainer);
            e.addArgs(item);

            ClientNotifier.Instance().NotifyAll(NotifyType.ItemEquip, e);
        }

        /// <summary>
        /// The item is found through its slot key in the cached ItemList and sent as the event
        /// argument.
        /// </summary>
        public static void SellItem(Message msg)
        {
            int slotKey = msg.Int.Get<int>(0);
            int coins = msg.Int.Get<int>(1);

            LocalGamer gamer = LocalCache.Gamer;
            Item item = gamer.ItemList.GetItemBySlotKey(slotKey);

            GameEvent e = new GameEvent();
            e.addArgs(item);

            ClientNotifier.Instance().NotifyAll(NotifyType.ItemSell, e);
        }

        /// <summary>
        /// The integer from Int slot 0 is an ItemSource ID, resolved through SourceCache; the
        /// definition itself is the event argument.
        /// </summary>
        public static void ForgeItem(Message msg)
        {
            int buyDefSourceID = msg.Int.Get<int>(0);

            LocalGamer gamer = LocalCache.Gamer;

            ItemSource itemSource = SourceCache<ItemSource>.GetSource(buyDefSourceID);

            GameEvent e = new GameEvent();
            e.addArgs(itemSource);

            ClientNotifier.Instance().NotifyAll(NotifyType.ItemForge, e);
        }
    }
}
