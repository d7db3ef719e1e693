/*
 * Represents a stack of one item type in a slot, optionally carrying equipment data, and resolves
 * its static ItemSource lazily. An item counts as equipment exactly when EquipData is set.
 * ItemUseHistory counts daily use per item category.
 */
using System.Collections.Generic;
using DrasaNia;
using ProtoBuf;
using DrasaNia.Framework;

namespace CYMEZO.Game
{
    [ProtoContract]
    public class Item
    {
        [ProtoMember(1)]
        public int SlotKey;
        [ProtoMember(2)]
        public int ItemID { get; set; }
        [ProtoMember(3)]
        public int Number { get; set; }
        [ProtoMember(4)]
        public ItemEquipData EquipData;
        /// <summary>
        /// InitializeLuck and IsTradable carry no ProtoMember, so they are not written when the
        /// item is serialized.
        /// </summary>
        public double InitializeLuck;
        [ProtoMember(5)]
        public int HeroLevel = 1;
        [ProtoMember(6)]
        public int HeroRank = 1;
        public bool IsTradable;

        public Item() { }

        /// <summary>
        /// Both value constructors set SlotKey to -1, while the parameterless one that protobuf-net
        /// uses leaves it at 0.
        /// </summary>
        public Item(int itemID, int number = 1)
        {
            ItemID = itemID;
            Number = number;
            SlotKey = -1;
        }

        public Item(ItemSource item, int number = 1)
        {
            // A null source leaves ItemID at 0, so Data stays null for that item.
            if (item != null)
                ItemID = item.ItemID;

            Number = number;
            SlotKey = -1;
        }

        private ItemSource _item;
        public ItemSource Data
        {
            get
            {
                if (!SourceHelper.ValidateSource(_item) && ItemID > 0)
                    _item = SourceCache<ItemSource>.GetSource(ItemID);

                return _item;
            }
        }
        public bool IsEquip { get { return EquipData != null; } }
        public bool IsMaxStack
        {
            get
            {
                // An item with no static data is treated as a full stack. Otherwise, 99 of an item
                // whose MaxStackNumber is 99 counts as full.
                if (Data == null)
                    return true;

                return Number >= Data.MaxStackNumber;
            }
        }
    }

    [ProtoContract]
    public class ItemEquipData
    {
        [ProtoMember(1)]
        public int PowerUpLevel;
        [ProtoMember(2)]
        public List<AttributeValue> AttributeList = new List<AttributeValue>();
    }

    [ProtoContract]
    public class ItemUseHistory
    {
        [ProtoMember(1)]
        public int CategoryID;
        [ProtoMember(2)]
        public int DailyNumber;
    }
}
