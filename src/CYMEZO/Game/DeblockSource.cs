/*
 * Describes one feature unlock as a protobuf-net record. It holds the player level and VIP level
 * needed, an unlock type, an icon, a Redirection target and localized texts. SourceID reads and
 * writes DeblockID, and SourceName returns Name. SourceStatus and SourceVersion have no
 * ProtoMember tag, so they stay out of the binary data.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using DrasaNia.Framework;

namespace CYMEZO.Game
{
	[ProtoContract]
	public class DeblockSource : ISource, ILanguage
    {
		/// <summary>
		/// Creates Redirection and TextList in advance so that neither is null when the stored data
		/// leaves tag 7 or tag 8 out.
		/// </summary>
		public DeblockSource()
		{
            this.Redirection = new Redirection();
            this.TextList = new List<TagText>();
		}	

		//编号
		[ProtoMember(1), SourceField(Title="功能解锁")]
		public int DeblockID{ get; set; }	
		
		//名称
		[ProtoMember(2), SourceField(Title="名称")]
		public string Name{ get; set; }

		//需求玩家等级
		[ProtoMember(3), SourceField(Title="需求玩家等级")]
		public int RequireGamerLevel { get; set; }

		//需求VIP等级
		[ProtoMember(4), SourceField(Title="需求VIP等级")]
		public int RequireVIPLevel { get; set; }

		//解锁类型
		[ProtoMember(5), SourceField(Title="解锁类型")]
		public DeblockType Type { get; set; }

		//解锁图标
		[ProtoMember(6), SourceField(Title="解锁图标")]
		public string Image { get; set; }

		//跳转至
		[ProtoMember(7), SourceField(Title="跳转至", Type=typeof(Redirection), SerializeType=SerializeType.ISourceEntity)]
		public Redirection Redirection { get; set; }

		//文字列表
		[ProtoMember(8), SourceField(Title="文字列表", Type=typeof(TagText), SerializeType=SerializeType.ISourceEntityList)]
		public List<TagText> TextList{ get; set; }
        		
		//来源编号
		public int SourceID { get { return this.DeblockID; } set { this.DeblockID = value; } }
		
		//来源名称
		public string SourceName { get { return this.Name; } }
       
        //状态
        [SourceField(Order = 0, Title = "发布状态")]
        public SourceStatus SourceStatus { get; set; }
        
        /// <summary>
        /// 表格的版本号
        /// </summary>
        public int SourceVersion { get; set; }
		
		//初始化编辑器
		public void Initialize() {}
	}
}
