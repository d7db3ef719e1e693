/*
 * A buff configuration row holds the buff's ID, name, texts, the hero IDs it lists, attribute
 * bonuses, a skill-level bonus and a skill-link percentage. It implements ISource by aliasing
 * SourceID to BuffID and SourceName to Name. Description is handled through TranslationHelper
 * under the key "D" rather than kept as a field. Initialize does nothing, so the rows are used in
 * the order they are stored.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using DrasaNia.Framework;

namespace CYMEZO.Game
{
    /// <summary>
    /// Only the seven ProtoMember properties are serialized. Description, SourceStatus and
    /// SourceVersion are left out of the protobuf data.
    /// </summary>
    [ProtoContract]
    public class BuffSource : ILanguage, ISource
    {
        /// <summary>
        /// The three lists start empty, so a new row has no null collections for the editor to
        /// fill.
        /// </summary>
        public BuffSource()
        {
            HeroList = new List<int>();
            AttributeList = new List<AttributeValue>();
            TextList = new List<TagText>();
        }

        /// <summary>
        /// 技能增益编号
        /// </summary>
        [ProtoMember(1)]
        [SourceField(Title = "增益")]
        public int BuffID { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        [ProtoMember(2)]
        [SourceField(Title = "名称")]
        public string Name { get; set; }

        /// <summary>
        /// 文本列表
        /// </summary>
        [ProtoMember(3)]
        [SourceField(Title = "文字列表", SerializeType = SerializeType.ISourceEntityList, Type = typeof(TagText))]
        public List<TagText> TextList { get; set; }

        /// <summary>
        /// 英雄列表
        /// </summary>
        [ProtoMember(4)]
        [SourceField(Title = "英雄列表")]
        public List<int> HeroList { get; set; }

        /// <summary>
        /// 属性增益列表
        /// </summary>
        [ProtoMember(5)]
        [SourceField(Title = "属性增益", SerializeType = SerializeType.ISourceEntityList, Type = typeof(AttributeValue))]
        public List<AttributeValue> AttributeList { get; set; }

        /// <summary>
        /// 技能等级增益
        /// </summary>
        [ProtoMember(6)]
        [SourceField(Title = "技能等级增益")]
        public int SkillLevel { get; set; }

        /// <summary>
        /// 技能连动概率
        /// </summary>
        [ProtoMember(7)]
        [SourceField(Title = "技能连动概率")]
        public int SkillLinkPercent { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Description
        {
            get
            {
                // Reads text tagged "D" for this buff from TranslationHelper.
                return TranslationHelper.LoadText(this, "D");
            }
            set
            {
                // Writes through TranslationHelper under the same "D" tag, so the getter and
                // setter stay paired.
                TranslationHelper.SaveText(this, "D", value);
            }
        }

        /// <summary>
        /// 来源ID
        /// </summary>
        public int SourceID
        {
            get
            {
                // SourceID is another name for BuffID, and writing it changes BuffID.
                return BuffID;
            }

            set
            {
                BuffID = value;
            }
        }

        /// <summary>
        /// 来源名称
        /// </summary>
        public string SourceName
        {
            get
            {
                return Name;
            }
        }

        /// <summary>
        /// 是否已发布
        /// </summary>
        [SourceField(Order = 0, Title = "发布状态")]
        public SourceStatus SourceStatus { get; set; }

        /// <summary>
        /// SourceVersion is neither serialized nor edited with the row.
        /// </summary>
        public int SourceVersion { get; set; }

        /// <summary>
        /// 初始化配置
        /// </summary>
        public void Initialize()
        {

        }
    }
}
