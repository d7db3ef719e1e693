/*
 * A player shop holds its shop ID, the goods on sale with stock, a next-refresh time (MaxValue by
 * default), an expiry time and refresh counters. Its ShopSource config is looked up lazily by ID.
 * Each ShopSale counts as bought once its Stack reaches zero or below, so a negative Stack also
 * reads as bought.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using DrasaNia.Framework;

namespace CYMEZO.Game
{
	/// <summary>
	/// 杂货铺
	/// </summary>
	/// <remarks>
	/// 角色商店将定期刷新，而服务器商店将会一段时间后消失
	/// </remarks>
	[ProtoContract]
	public class Shop
	{
		/// <summary>
		/// 杂货铺ID
		/// </summary>
		[ProtoMember(1)]
		public int ShopID;

		/// <summary>
		/// 出售的货物
		/// </summary>
		[ProtoMember(2)]
		public List<ShopSale> SaleList = new List<ShopSale>();

		/// <summary>
		/// 下次刷新时间
		/// </summary>
		[ProtoMember(3)]
		public DateTime NextRefreshTime = DateTime.MaxValue;

		/// <summary>
		/// 过期时间（DateTime.MaxValue表示标准商店永久不过期） 
		/// </summary>
		[ProtoMember(4)]
		public DateTime ExpireTime;

		/// <summary>
		/// 刷新值
		/// </summary>
		[ProtoMember(5)]
		public int RefreshValue;

		/// <summary>
		/// 每日刷新次数
		/// </summary>
		[ProtoMember(6)]
		public int DailyRefreshTimes;

		/// <summary>
		/// 数据
		/// </summary>
		ShopSource _data;

		/// <summary>
		/// 数据
		/// </summary>
		public ShopSource Data {
			// The lookup goes to SourceCache only when ShopID is positive and the held _data fails
			// ValidateSource. _data is not serialized, so the first read after loading always
			// looks it up again.
			get {
				if (!_data.ValidateSource() && ShopID > 0) {
					_data = SourceCache<ShopSource>.GetSource(ShopID);
				}
				// With ShopID 0 or less, this returns whatever _data holds without any lookup.
				return _data;
			}
		}
	}

	/// <summary>
	/// 商店出售品
	/// </summary>
	[ProtoContract]
	public class ShopSale
	{
		/// <summary>
		/// 索引
		/// </summary>
		[ProtoMember(1)]
		public int Index;

		/// <summary>
		/// 物品编号
		/// </summary>
		[ProtoMember(2)]
		public int ItemID;

		/// <summary>
		/// 货币类型
		/// </summary>
		[ProtoMember(3)]
		public GameValueType CostType;

		/// <summary>
		/// 货币量
		/// </summary>
		[ProtoMember(4)]
		public int CostValue;

		/// <summary>
		/// 库存量
		/// </summary>
		[ProtoMember(6)]
		public int Stack;

		/// <summary>
		/// 进货量
		/// </summary>
		[ProtoMember(7)]
		public int Number;

		/// <summary>
		/// 是否已购买
		/// </summary>
		public bool HasBought { get { return Stack <= 0; } }
	}
}
