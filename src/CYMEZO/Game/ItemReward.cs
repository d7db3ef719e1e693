/*
 * Represents an item granted as a reward: item ID, count and tradability. It is serialized through
 * protobuf and as a caret-separated string, has a constructor that copies those three values from
 * an Item, and looks up its display name from SourceCache.
 */
using System.Text;
using DrasaNia.Framework;
using ProtoBuf;

namespace CYMEZO.Game 
{
    /// <summary>
    /// 物品奖励
    /// </summary>
    [ProtoContract]
    public class ItemReward: ISourceEntity
    {
        /// <summary>
        /// 物品奖励
        /// </summary>
        public ItemReward(){}
        public ItemReward(Item item)
        {
            // Only ID, count and tradability are copied, and no other state on the Item is carried
            // over.
            ItemID = item.ItemID;
            Number = item.Number; 
            IsTradable = item.IsTradable;
        }

        /// <summary>
        /// 道具编号
        /// </summary> 
        [ProtoMember(1)]
        public int ItemID { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        [ProtoMember(2)]
        public int Number { get; set; }

        /// <summary>
        /// 允许转让
        /// </summary>
        [ProtoMember(3)]
        public bool IsTradable { get; set; }

        /// <summary>
        /// 道具名称
        /// </summary>
        public string Name
        {
            get
            {
                ItemSource source = SourceCache<ItemSource>.GetSource(ItemID);
                // An unknown item ID gives an empty string, not null.
                return source != null ? source.Name : string.Empty;
            }
        }

        #region 实现接口
        
        /// <summary>
        /// 序列化
        /// </summary>
        public string Serialize()
        {
            StringBuilder builder = new StringBuilder();

            // The output is ItemID^Number^IsTradable, with the bool written as True or False, as
            // in "1001^5^True".
            builder.Append(ItemID).Append("^");
            builder.Append(Number).Append("^");
            builder.Append(IsTradable);

            return builder.ToString();
        }

        /// <summary>
        /// 反序列化
        /// </summary>
        public void Deserialize(string data)
        {
            string[] paramArray = StringHelper.SplitTrim(data, "^");

            ItemID = paramArray.GetInt(0, 0);
            Number = paramArray.GetInt(1, 0);
            // The fields are read in the order Serialize writes them, with 0, 0 and false given as
            // the fallbacks for the three parts.
            IsTradable = paramArray.GetBool(2, false);
        }
        #endregion
    }
}
