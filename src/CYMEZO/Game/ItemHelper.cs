/*
 * Game rules on item lists shared by client and server (the screens' helper is the global
 * ItemHelper): tidying a bag, finding an item by its bag slot, putting an item in the bag (and in
 * the list of changes when one is kept) and turning item rewards into items.
 */
using System.Collections.Generic;
using System.Linq;

namespace CYMEZO.Game
{
    public static class ItemHelper
    {
        /// <summary>
        /// Drops used-up stacks and items that the static data no longer knows.
        /// </summary>
        public static void CleanUp(List<Item> itemList)
        {
            itemList.RemoveAll(i => i.Number <= 0 || i.Data == null);
        }

        public static Item GetItemBySlotKey(this List<Item> itemList, int slotKey)
        {
            return itemList.Find(i => i.SlotKey == slotKey);
        }

        public static void AddItem(this List<Item> itemList, Item item, List<Item> changeList)
        {
            itemList.Add(item);
            if (changeList != null)
            {
                changeList.Add(item);
            }
        }

        public static List<Item> ToItemList(this List<ItemReward> rewardList)
        {
            return rewardList.Select(r => new Item(r.ItemID, r.Number) { IsTradable = r.IsTradable }).ToList();
        }
    }
}
