/*
 * Defines a named, protobuf-serialized group of item drops and the ItemDrop entry type it holds.
 * Items, campaigns and legends all point at a group through an ItemDropGroupID field. Each
 * ItemDrop round-trips through a caret-separated string. On every read of Name or Level, it looks
 * up its item in SourceCache, and for hero items also the hero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DrasaNia.Framework;
using ProtoBuf;

namespace CYMEZO.Game
{
    [ProtoContract]
    public class ItemDropGroupSource : ISource
    {
        /// <summary>
        /// DropList starts empty rather than null, so a new group can be filled without checks.
        /// </summary>
        public ItemDropGroupSource()
        {
            DropList = new List<ItemDrop>();
        }
        #region ISource 成员

        [SourceField(Title = "掉落组编号")]
        [ProtoMember(1)]
        public int ItemDropGroupID
        {
            get;
            set;
        }

        [SourceField(Title = "组名称")]
        [ProtoMember(2)]
        public string Name
        {
            get;
            set;
        }

        [SourceField(Title = "掉落列表", SerializeType = SerializeType.ISourceEntityList, Type = typeof(ItemDrop))]
        [ProtoMember(3)]
        public List<ItemDrop> DropList
        {
            get;
            set;
        }

        [SourceField(Title = "是否能交易")]
        [ProtoMember(4)]
        public bool IsTradable
        {
            get;
            set;
        }

        /// <summary>
        /// Writes through to ItemDropGroupID, so both always hold the same value.
        /// </summary>
        public int SourceID
        {
            get
            {
                return ItemDropGroupID;
            }
            set
            {
                ItemDropGroupID = value;
            }
        }

        public string SourceName
        {
            get
            {
                return Name;
            }
        }

        [SourceField(Order = 0, Title = "发布状态")]
        public SourceStatus SourceStatus
        {
            get;
            set;
        }

        public int SourceVersion
        {
            get;
            set;
        }

        public void Initialize()
        {
        }

        #endregion
    }

    [ProtoContract]
    public class ItemDrop : IRandom
    {
        public ItemDrop()
        {
        }
        #region IRandom 成员

        [ProtoMember(1)]
        public int ItemID
        {
            get;
            set;
        }

        [ProtoMember(2)]
        public int ItemDropGroupID
        {
            get;
            set;
        }

        [ProtoMember(3)]
        public int MinNumber
        {
            get;
            set;
        }

        [ProtoMember(4)]
        public int MaxNumber
        {
            get;
            set;
        }

        [ProtoMember(5)]
        public int Chance
        {
            get;
            set;
        }

        [ProtoMember(6)]
        public string Var
        {
            get;
            set;
        }

        [ProtoMember(7)]
        public int ChanceModifier
        {
            get;
            set;
        }
        #endregion

        #region ISourceEntity 成员
        public string Serialize()
        {
            // Writes the fields in a fixed order joined by carets. For example, item 5001, group
            // 12, 1 to 3 copies, chance 2500, no Var and modifier 0 give "5001^12^1^3^2500^^0". A
            // null Var appends nothing, which leaves an empty segment between the carets.
            StringBuilder result = new StringBuilder();
            result.Append(ItemID).Append("^");
            result.Append(ItemDropGroupID).Append("^");
            result.Append(MinNumber).Append("^");
            result.Append(MaxNumber).Append("^");
            result.Append(Chance).Append("^");
            result.Append(Var).Append("^");
            result.Append(ChanceModifier);
            return result.ToString();
        }



        public void Deserialize(string data)
        {
            // Splits with string.Split and reads by position, so the order must match Serialize.
            // An empty Var segment still keeps ChanceModifier at index 6.
            var segs = data.Split('^');
            ItemID = segs.GetInt(0,0);
            ItemDropGroupID = segs.GetInt(1,0);
            MinNumber = segs.GetInt(2,0);
            MaxNumber = segs.GetInt(3, 0);
            Chance = segs.GetInt(4, 0);
            Var = segs.Get(5);
            ChanceModifier = segs.GetInt(6, 0);
        }
        # endregion

        #region 扩展
        public string Name
        {
            get
            {
                var item = SourceCache<ItemSource>.GetSource(ItemID);
                return item != null ? item.Name : string.Empty;
            }
        }

        /// <summary>
        /// Returns the hero's StarLevel only when the item exists, is a hero item (HeroID above
        /// zero) and that hero exists; otherwise it returns 0. Both cache lookups run again on
        /// every read.
        /// </summary>
        public int Level
        {
            get
            {
                var item = SourceCache<ItemSource>.GetSource(ItemID);
                if (item != null)
                {
                    if(item.IsHero)
                    {
                        var hero = SourceCache<HeroSource>.GetSource(item.HeroID);
                        return hero != null ? hero.StarLevel : 0;
                    }
                }
                return 0;
            }
        }

        /// <summary>
        /// True for any Chance below 10000, e.g. 2500; a Chance of 10000 or more gives false.
        /// </summary>
        public bool RequireValidateChance
        {
            get
            {
                return Chance < 10000;
            }
        }
        #endregion
    }
}
