/*
 * Pairs a rank with an equipment item for a hero's RankEquipList, stored as rank and item ID
 * joined by a dollar sign, e.g. rank 3 and item 2105 give "3$2105".
 */
using System.Linq;
using System.Text;
using DrasaNia.Framework;
using ProtoBuf;

namespace CYMEZO.Game
{
    [ProtoContract]
    public class  RankEquip : ISourceEntity
    {
        /// <summary>
        /// Caches the item for Data and is assigned only inside the Data getter.
        /// </summary>
        private ItemSource _data;
        public RankEquip()
        { }
        #region ISourceEntity 成员

        [ProtoMember(1)]
        public int Rank
        {
            get;
            set;
        }

        [ProtoMember(2)]
        public int ItemID
        {
            get;
            set;
        }

        public string EquipName
        {
            get
            {
                var item = SourceCache<ItemSource>.GetSource(ItemID);
                return item != null ? item.Name : string.Empty;
            }
        }

        public string Serialize()
        {
            StringBuilder result = new StringBuilder();
            result.Append(Rank).Append("$");
            result.Append(ItemID);
            return result.ToString();
        }

        public void Deserialize(string data)
        {
            var segs = data.SplitTrim("$");
            Rank = segs.GetInt(0,0);
            ItemID = segs.GetInt(1, 0);
        }

        #endregion

        #region 扩展

        public ItemSource Data
        {
            get
            {
                // Reloads from SourceCache whenever ValidateSource rejects the cached item and
                // ItemID is positive. With ItemID zero or less, the field is never assigned and
                // stays null.
                if (!_data.ValidateSource() && ItemID > 0)
                {
                    _data = SourceCache<ItemSource>.GetSource(ItemID);
                }
                return _data;
            }
        }
        #endregion
    }
}
