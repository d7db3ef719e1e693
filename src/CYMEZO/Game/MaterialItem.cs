/*
 * Represents one material requirement of a recipe, made of an item ID and a count. It is stored
 * through protobuf and as a dollar-separated string for the editor, and the item's display name is
 * looked up from SourceCache on demand.
 */
using System;
using System.Linq;
using System.Text;
using DrasaNia.Framework;
using ProtoBuf;

namespace CYMEZO.Game 
{
    /// <summary>
    /// 素材
    /// </summary>
    [ProtoContract]
    public class MaterialItem: ISourceEntity
    { 
        public MaterialItem(){}

        /// <summary>
        /// 素材
        /// </summary>
        [ProtoMember(1)]
        [SourceField(Title = "素材ID")]
        public int ItemID { get;set; }

        /// <summary>
        /// 数量
        /// </summary>
        [ProtoMember(2)]
        [SourceField(Title = "数量")]
        public int Number { get; set; }

        #region 实现接口
        
        /// <summary>
        /// 序列化
        /// </summary>
        public string Serialize()
        {
            StringBuilder builder = new StringBuilder();
            
            // The format is ItemID, a dollar sign, then Number, so item 3001 needed 4 times gives
            // "3001$4". This type separates with $, while the other entries in these models use ^.
            builder.Append(ItemID).Append("$");
            builder.Append(Number);

            return builder.ToString();
        }

        /// <summary>
        /// 反序列化
        /// </summary>
        public void Deserialize(string data)
        {
            String[] paramArray = StringHelper.SplitTrim(data, "$");

            // The two parts are read in the order Serialize writes them, with 0 as the fallback
            // value for each.
            ItemID = paramArray.GetInt(0, 0);
            Number = paramArray.GetInt(1, 0);
        }
        
        #endregion

        /// <summary>
        /// 素材名称
        /// </summary>
        public string ItemName
        {
            get
            {
                ItemSource target = SourceCache<ItemSource>.GetSource(ItemID);
                // An item ID with no cached item yields an empty string instead of null.
                return target != null ? target.Name : string.Empty;
            }
        } 
    }
}
