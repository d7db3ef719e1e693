/*
 * Represents one entry in a shop's stock: the item, its price in a given currency, a chance value,
 * a refresh slot and a count. It is serialized through protobuf and as a six-part caret-separated
 * string, and Serialize and Deserialize must keep that order in step. The item's name and
 * definition are resolved from SourceCache on demand, and the definition is cached.
 */
using DrasaNia.Framework;
using System.Text;
using ProtoBuf;

namespace CYMEZO.Game 
{
    /// <summary>
    /// 商品
    /// </summary>
    [ProtoContract]
    public class ShopItem: IRandom, ISourceEntity
    { 
        public ShopItem() { }

        /// <summary>
        /// 道具编号
        /// </summary>
        [ProtoMember(1)]
        public int ItemID { get; set; }

        /// <summary>
        /// 货币类型
        /// </summary>
        [ProtoMember(2)]
        public GameValueType CostType { get; set; }

        /// <summary>
        /// 价格 
        /// </summary>
        [ProtoMember(3)]
        public int CostValue { get; set; }

        /// <summary>
        /// 概率
        /// </summary>
        [ProtoMember(4)]
        public int Chance { get; set; }

        /// <summary>
        /// 刷新位置
        /// </summary>
        [ProtoMember(5)]
        public int RefreshIndex { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        [ProtoMember(6)]
        public int Number { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get
            {
                ItemSource source = SourceCache<ItemSource>.GetSource(ItemID);
                // An unknown item ID gives an empty string. Unlike Data, this property looks the
                // item up on every read.
                return source != null ? source.Name : string.Empty;
            }
        }

        #region 实现接口
        /// <summary>
        /// 序列化编码
        /// </summary>
        public string Serialize()
        {
            StringBuilder builder = new StringBuilder();

            // For example, item 1001 sold for 50 of currency type 2, with chance 30, slot 1 and
            // count 5, gives "1001^2^50^30^1^5".
            builder.Append(ItemID).Append("^");
            // CostType is written as its integer value so every part of the string stays numeric,
            // and Deserialize casts it back.
            builder.Append((int)CostType).Append("^");
            builder.Append(CostValue).Append("^");
            builder.Append(Chance).Append("^");
            builder.Append(RefreshIndex).Append("^");
            builder.Append(Number);

            return builder.ToString();
        }

        /// <summary>
        /// 反序列化编码
        /// </summary>
        public void Deserialize(string data)
        {
            string[] paramArray = StringHelper.SplitTrim(data, "^");

            ItemID = paramArray.GetInt(0, 0);
            // The integer is cast straight back to GameValueType, and a missing part falls back to
            // 0, the enum value 0.
            CostType = (GameValueType)paramArray.GetInt(1, 0);
            CostValue = paramArray.GetInt(2, 0);
            Chance = paramArray.GetInt(3, 0);
            RefreshIndex = paramArray.GetInt(4, 0);
            Number = paramArray.GetInt(5, 0);
        }

        #endregion

        private ItemSource _item;

        /// <summary>
        /// 静态数据
        /// </summary>
        public ItemSource Data
        {
            get
            {
                // The cache is queried again whenever the held definition fails validation and
                // ItemID is positive. Otherwise the held reference is returned, which is null at
                // first.
                if (!SourceHelper.ValidateSource(_item) && ItemID > 0)
                {
                    _item = SourceCache<ItemSource>.GetSource(ItemID);
                }

                return _item;
            }
        }
    }
}
