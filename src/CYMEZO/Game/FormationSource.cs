/*
 * Describes one troop formation as a protobuf-net record. It lists which slot positions can be
 * filled, the attribute bonuses the formation grants, and the level that unlocks it. The
 * description is loaded and saved through TranslationHelper under the key "D". SourceStatus and
 * SourceVersion are for the editor only and are not serialized.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;
using DrasaNia.Framework;

namespace CYMEZO.Game
{
	[ProtoContract]
	public class FormationSource : ICommonRequirement, ISource, ILanguage
	{
		/// <summary>
		/// Creates the slot, text and attribute lists so they are never null, even when the data
		/// leaves them out.
		/// </summary>
		public FormationSource()
		{
			this.SlotList = new List<int>();
            this.TextList = new List<TagText>();
            this.AttributeTable = new List<AttributeValue>();
		}

		//阵型编号
		[ProtoMember(1),  SourceField(Title="阵型编号")]
		public int FormationID { get; set; }

		//名称
		[ProtoMember(2), SourceField(Title = "名称")]
		public string Name { get; set; }

		//文字列表
		[ProtoMember(3), SourceField(Title="文字列表", Type=typeof(TagText), SerializeType=SerializeType.ISourceEntityList)]
		public List<TagText> TextList { get; set; }

		//可上阵位置
		[ProtoMember(4), SourceField(Title="可上阵位置")]
		public List<int> SlotList { get; set; }

		//增强属性
		[ProtoMember(5), SourceField(Title = "增强属性", Type = typeof(AttributeValue), SerializeType = SerializeType.ISourceEntityList)]
		public List<AttributeValue> AttributeTable { get; set; }

		//解锁等级
		[ProtoMember(6),  SourceField(Title="解锁等级")]
		public int RequireLevel{ get; set; }


		//编号
		public int SourceID { get { return this.FormationID; } set { this.FormationID = value; } }

		//名称
		public string SourceName { get { return this.Name; } }

        //状态
        [SourceField(Order = 0, Title="发布状态")]
        public SourceStatus SourceStatus { get; set; }

        /// <summary>
        /// 表格的版本号
        /// </summary>
        public int SourceVersion { get; set; }

		//初始化编辑器
		public void Initialize() { }

		//描述
		public string Description
		{
			// Uses the same "D" key as the other tables, so the text is looked up per record
			// through TranslationHelper.
			get { return TranslationHelper.LoadText(this, "D"); }
			set { TranslationHelper.SaveText(this, "D", value); }
		}

	}
}
