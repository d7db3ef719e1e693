/*
 * Defines a crafting recipe as static data serialized with protobuf: the item it produces and how
 * many, the materials it consumes, a currency cost, and a display order. The constructor makes the
 * text list, material list and cost non-null. SourceID and SourceName alias RecipeID and Name,
 * while SourceStatus and SourceVersion have no ProtoMember and are not part of the protobuf
 * payload. The description lives in the translation store for this recipe rather than in a field.
 */
using System.Collections.Generic;
using DrasaNia.Framework;
using ProtoBuf;

namespace CYMEZO.Game 
{
    /// <summary>
    /// 配方
    /// </summary>
    [ProtoContract]
    public class RecipeSource: ILanguage, ISource
    { 
        /// <summary>
        /// 配方
        /// </summary>
        public RecipeSource()
        {
            TextList = new List<TagText>();
            // MaterialList and Cost start non-null, so a recipe with no materials or no charge
            // holds an empty list and an empty GameValue rather than null.
            MaterialList = new List<MaterialItem>();
            Cost = new GameValue();
        }

        /// <summary>
        /// 配方ID
        /// </summary>
        [ProtoMember(1)]
        [SourceField(Title = "配方ID")]
        public int RecipeID { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        [SourceField(Title = "名称")]
        [ProtoMember(2)]
        public string Name { get; set; }

        /// <summary>
        /// 文字列表
        /// </summary>
        [SourceField(Title="文字列表", SerializeType = SerializeType.ISourceEntityList, Type = typeof(TagText))]
        [ProtoMember(3)]
        public List<TagText> TextList { get; set; }

        /// <summary>
        /// 结果道具
        /// </summary>
        [ProtoMember(4)]
        [SourceField(Title = "合成物品")]
        public int TargetItem { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        [ProtoMember(5)]
        [SourceField(Title = "合成数量")]
        public int Number { get; set; }

        /// <summary>
        /// 材料列表
        /// </summary>
        [SourceField(Title = "材料列表", SerializeType = SerializeType.ISourceEntityList, Type = typeof(MaterialItem))]
        [ProtoMember(6)]
        public List<MaterialItem> MaterialList { get; set; }

        /// <summary>
        /// 消耗货币
        /// </summary>
        [SourceField(Title = "消耗货币", SerializeType = SerializeType.ISourceEntity, Type=typeof(GameValue))]
        [ProtoMember(7)]
        public GameValue Cost { get; set; }

        /// <summary>
        /// 序号
        /// </summary>
        [ProtoMember(8)]
        [SourceField(Title = "序号")]
        public int OrderBy { get; set; }

        #region 实现接口

        /// <summary>
        /// 序号
        /// </summary>
        public int SourceID
        {
            // SourceID is an alias over RecipeID, so writing it changes the recipe ID itself.
            get { return RecipeID; }
            set { RecipeID = value; }
        }

        /// <summary>
        /// 名称
        /// </summary>
        public string SourceName
        {
            get { return Name; }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [SourceField(Order = 0, Title = "发布状态")]
        public SourceStatus SourceStatus { get; set;}

        /// <summary>
        /// 版本
        /// </summary>
        public int SourceVersion { get; set; }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Initialize()
        {
        }

        #endregion

        /// <summary>
        /// 描述
        /// </summary>
        public string Description
        {
            // The description is read and written through TranslationHelper under the key "D", so
            // changing that key loses track of descriptions saved earlier.
            get { return TranslationHelper.LoadText(this, "D"); }
            set { TranslationHelper.SaveText(this, "D", value); }
        }
    }
}
