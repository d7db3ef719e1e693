/*
 * Defines a shop as static data serialized with protobuf: its goods, display type, timed refresh
 * interval in minutes, manual refresh prices, VIP level, time window and refresh currency.
 * RefreshRMB holds the manual refresh prices as one comma-separated string. GetRefreshPrice parses
 * that string into the private refreshPriceList on its first call and reuses the list afterwards.
 * SourceID and SourceName alias ShopID and Name, while SourceStatus and SourceVersion are not part
 * of the protobuf payload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DrasaNia.Framework;
using ProtoBuf;

namespace CYMEZO.Game 
{
    /// <summary>
    /// 商店
    /// </summary>
    [ProtoContract]
    public class ShopSource: ISource
    {
        /// <summary>
        /// This is a lazily filled cache of the parsed RefreshRMB values. It has no ProtoMember, so
        /// after deserialization it is null and is rebuilt on the first price lookup.
        /// </summary>
        private List<int> refreshPriceList;

        public ShopSource()
        {
            // SaleList starts empty so a shop without goods can be iterated without a null check,
            // while the other members keep their defaults.
            SaleList = new List<ShopItem>();
        }

        /// <summary>
        /// 商店ID
        /// </summary>
        [SourceField(Title = "商店编号")]
        [ProtoMember(1)]
        public int ShopID { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        [SourceField(Title = "名称")]
        [ProtoMember(2)]
        public string Name { get; set; }

        /// <summary>
        /// 显示类型
        /// </summary>
        [SourceField(Title = "显示类型")]
        [ProtoMember(3)]
        public ShopDisplayType DisplayType { get; set;}


        /// <summary>
        /// 售卖列表
        /// </summary>
        [ProtoMember(4)]
        [SourceField(Title = "售卖列表", SerializeType = SerializeType.ISourceEntityList, Type = typeof(ShopItem))]
        public List<ShopItem> SaleList { get; set; }

        /// <summary>
        /// 刷新间隔
        /// </summary> 
        [ProtoMember(5)]
        [SourceField(Title = "刷新间隔", Note = "单位：分")]
        public int RefreshInterval { get; set; }

        /// <summary>
        /// 手动刷新价格
        /// </summary>
        [SourceField(Title = "刷新价格")]
        [ProtoMember(6)]
        public string RefreshRMB { get; set; }

        /// <summary>
        /// VIP等级
        /// </summary>
        [SourceField(Title = "VIP等级", Note = "VIP等级到了会永久显示")]
        [ProtoMember(7)]
        public int VIPLevel { get; set; }

        /// <summary>
        /// 起始时间
        /// </summary>
        [SourceField(Title = "起始时间")]
        [ProtoMember(8)]
        public int StartTime { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        [SourceField(Title = "结束时间")]
        [ProtoMember(9)]
        public int EndTime { get; set; }

        /// <summary>
        /// 刷新系数
        /// </summary>
        [ProtoMember(10)]
        [SourceField(Title = "刷新系数")]
        public double RefreshFactor { get; set; }

        /// <summary>
        /// 持续时间
        /// </summary>
        [SourceField(Title = "持续时间")]
        [ProtoMember(11)]
        public int Duration { get; set; }


        /// <summary>
        /// 刷新类型
        /// </summary>
        [ProtoMember(12)]
        [SourceField(Title = "刷新货币类型")]
        public GameValueType RefreshCostType { get; set; }

        #region 实现接口

        /// <summary>
        /// 序号
        /// </summary>
        public int SourceID
        {
            get { return ShopID; }
            // SourceID is an alias over ShopID, so writing it changes the shop ID itself.
            set { ShopID = value; }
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
        public void Initialize(){}

        #endregion

        #region 业务逻辑

        /// <summary>
        /// 用于定时刷新
        /// </summary>
        public bool EnableRefresh
        {
            // The interval is in minutes, as the field's note states, and a value of 0 or below
            // turns timed refresh off.
            get { return this.RefreshInterval > 0; }
        }

        /// <summary>
        /// 取得刷新货币
        /// </summary>
        public int GetRefreshPrice(int refreshTimes)
        {
            if (this.refreshPriceList == null)
            {
                // The string is parsed once, so "10,20,50" becomes 10, 20 and 50 in that order.
                // Later changes to RefreshRMB on the same object are not picked up, because the
                // list is no longer null.
                this.refreshPriceList = RefreshRMB.SplitTrim(",").Select(r => r.ToInt()).ToList();
            }
            // The parsed list is queried through Get, with refreshTimes as the argument.
            var result = this.refreshPriceList.Get(refreshTimes);
            return result;
        }
        #endregion
    }
}
