/*
 * Describes one hero fusion group as a protobuf-net record. It holds a list of item drops, the
 * star level of the material heroes, whether the fusion raises star level, and a cost. SourceID
 * reads and writes HeroForgeGroupID, and SourceName returns Name. SourceStatus and SourceVersion
 * are for the editor only and are not serialized.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using DrasaNia.Framework;

namespace CYMEZO.Game
{
	[ProtoContract]
	public class HeroForgeGroupSource : ISource
	{
        /// <summary>
        /// Creates DropList so that it is an empty list rather than null when the stored data
        /// leaves tag 3 out.
        /// </summary>
        public HeroForgeGroupSource()
		{
            this.DropList = new List<ItemDrop>();
		}	

		//融合组编号
		[ProtoMember(1), SourceField(Title="融合组编号")]
		public int HeroForgeGroupID { get; set; }

		//组名称
		[ProtoMember(2), SourceField(Title="组名称")]
		public string Name { get; set; }

		//掉落列表
		[ProtoMember(3), SourceField(Title = "掉落列表", Type = typeof(ItemDrop), SerializeType = SerializeType.ISourceEntityList)]
		public List<ItemDrop> DropList { get; set; }

        //素材星级
        [ProtoMember(4), SourceField(Title = "素材星级")]
        public int StarLevel { get; set; }

        //是否升星
        [ProtoMember(5), SourceField(Title = "是否升星")]
        public bool IsAdvance { get; set; }

        //融合费用
        [ProtoMember(6), SourceField(Title = "融合费用")]
        public int Cost { get; set; }
		
		//来源编号
		public int SourceID { get { return this.HeroForgeGroupID; } set { this.HeroForgeGroupID = value; } }
		
		//来源名称
		public string SourceName { get { return this.Name; } }
        
        //状态
        [SourceField(Order = 0, Title="发布状态")]
        public SourceStatus SourceStatus { get; set; }

        /// <summary>
        /// 表格的版本号
        /// </summary>
        public int SourceVersion { get; set; }
		
		//初始化编辑器
		public void Initialize() {}
	}
	
}
