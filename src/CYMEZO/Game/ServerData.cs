/*
 * Server-wide state is kept as protobuf contracts: one ServerData root holds lists of activities,
 * campaign entries, announcements, admin permissions, timed shops and quests, bans, top-up rewards
 * and records, gacha pools and guild boss IDs, plus a ServerVar block of tunables such as
 * drop-rate adjustments. The ProtoMember tag numbers form the stored format, so reusing or
 * renumbering one would misread saved data. AllowDEBUGList has no ProtoMember, so it is never
 * written or restored with the rest. ServerShop and ServerQuest pair a config ID with a
 * local-clock time window and look up their config row lazily through SourceCache.
 */
using System.Collections.Generic;
using ProtoBuf;
using System;
using DrasaNia.Framework;

namespace CYMEZO.Game {
	/// <summary>
	/// 服务器数据
	/// </summary>
	[ProtoContract]
	public class ServerData {
		/// <summary>
		/// 活动列表
		/// </summary>
		[ProtoMember(1)]
		public List<Activity> ActivityList = new List<Activity>();

		/// <summary>
		/// 战报列表
		/// </summary>
		[ProtoMember(2)]
		public List<CampaignEntry> CampaignEntryList = new List<CampaignEntry>();

		/// <summary>
		/// 特殊活动列表
		/// </summary>
		[ProtoMember(3)]
		public List<SpecialActivity> SpecialActivityList = new List<SpecialActivity>();

		/// <summary>
		/// 最后一次刷新时间
		/// </summary>
		[ProtoMember(4)]
		public DateTime LastRenewTime = DateTime.MinValue;

		/// <summary>
		/// 公告列表
		/// </summary>
		[ProtoMember(5)]
		public List<Announcement> AnnouncementList = new List<Announcement>();

		/// <summary>
		/// 公告版本
		/// </summary>
		[ProtoMember(6)]
		public int AnnouncementVersion = 0;

		/// <summary>
		/// 管理权限列表
		/// </summary>
		[ProtoMember(7)]
		public List<GamePermission> PermissionList = new List<GamePermission>();

		/// <summary>
		/// 服务器商店列表
		/// </summary>
		[ProtoMember(8)]
		public List<ServerShop> ShopList = new List<ServerShop>();

		/// <summary>
		/// 停封列表
		/// </summary>
		[ProtoMember(9)]
		public List<BanInfo> BanList = new List<BanInfo>();

		/// <summary>
		/// 变量
		/// </summary>
		[ProtoMember(10)]
		public ServerVar Var = new ServerVar();

		/// <summary>
		/// 充值奖励列表
		/// </summary>
		[ProtoMember(11)]
		public List<ChargeReward> ChargeRewardList = new List<ChargeReward>();

		/// <summary>
		/// 重置充值奖励的Key
		/// </summary>
		[ProtoMember(12)]
		public Guid ChargeRewardResetKey = Guid.Empty;

		/// <summary>
		/// 充值日志列表
		/// </summary>
		[ProtoMember(13)]
		public List<string> ChargeLogList = new List<string>();

		/// <summary>
		/// 每日卡池列表
		/// </summary>
		[ProtoMember(14)]
		public List<DailyGachaData> DailyGachaList = new List<DailyGachaData>();

		/// <summary>
		/// 卡池列表
		/// </summary>
		[ProtoMember(15)]
		public List<ServerGachaData> GachaList = new List<ServerGachaData>();

		/// <summary>
		/// 服务器任务列表
		/// </summary>
		[ProtoMember(16)]
		public List<ServerQuest> QuestList = new List<ServerQuest>();

		/// <summary>
		/// 服务器充值列表
		/// </summary>
		[ProtoMember(17)]
		public List<ServerChargeData> ChargeDataList = new List<ServerChargeData>();

		/// <summary>
		/// 公会地下城列表
		/// </summary>
		[ProtoMember(18)]
		public List<int> GuildBossList = new List<int>();

		/// <summary>
		/// 允许使用测试模式的名单
		/// </summary>
		public List<string> AllowDEBUGList = new List<string>();
	}

	/// <summary>
	/// 服务器变量
	/// </summary>
	[ProtoContract]
	public class ServerVar {
		/// <summary>
		/// 升级技能时提高概率点数
		/// </summary>
		[ProtoMember(1)]
		public int UpgradeSkillIncreaseChance1 = 0;
		/// <summary>
		/// 升级技能时提高概率点数
		/// </summary>
		[ProtoMember(2)]
		public int UpgradeSkillIncreaseChance2 = 0;

		/// <summary>
		/// 当前公会数量
		/// </summary>
		[ProtoMember(4)]
		public int GuildCount = 0;

		/// <summary>
		/// 调整掉率列表
		/// </summary>
		[ProtoMember(3)]
		public List<ServerDropRate> DropRateList = new List<ServerDropRate>();
	}

	/// <summary>
	/// 服务器商店
	/// </summary>
	[ProtoContract]
	public class ServerShop {
		/// <summary>
		/// 商店编号
		/// </summary>
		[ProtoMember(1)]
		public int ShopID;

		/// <summary>
		/// 出现时间
		/// </summary>
		[ProtoMember(2)]
		public DateTime StartTime;

		/// <summary>
		/// 终止时间
		/// </summary>
		[ProtoMember(3)]
		public DateTime EndTime;

		/// <summary>
		/// 数据
		/// </summary>
		ShopSource _data;

		/// <summary>
		/// 数据
		/// </summary>
		public ShopSource Data {
			// The config row is fetched from SourceCache only when ValidateSource reports the held
			// value as not valid and ShopID is positive; otherwise the stored _data is returned
			// unchanged.
			get {
				// With a ShopID of 0 or less, no lookup is done, so whatever _data already holds
				// is returned.
				if (!_data.ValidateSource() && ShopID > 0) {
					// The fetched row is kept in _data, so later reads skip the cache while
					// ValidateSource still accepts it. _data has no ProtoMember, so it is not
					// serialized and is filled again after loading.
					_data = SourceCache<ShopSource>.GetSource(ShopID);
				}
				return _data;
			}
		}

		/// <summary>
		/// 是否到期
		/// </summary>
		public bool HasExpired {
			// The check uses local time and is inclusive: at exactly EndTime the shop counts as
			// expired. An EndTime left at its default DateTime.MinValue makes it expired from the
			// start.
			get { return DateTime.Now >= EndTime; }
		}
	}

	/// <summary>
	/// 服务器任务
	/// </summary>
	[ProtoContract]
	public class ServerQuest {
		/// <summary>
		/// 任务编号
		/// </summary>
		[ProtoMember(1)]
		public int QuestID;

		/// <summary>
		/// 出现时间
		/// </summary>
		[ProtoMember(2)]
		public DateTime StartTime;

		/// <summary>
		/// 终止时间
		/// </summary>
		[ProtoMember(3)]
		public DateTime EndTime;

		/// <summary>
		/// 数据
		/// </summary>
		QuestSource _data;

		/// <summary>
		/// 数据
		/// </summary>
		public QuestSource Data {
			// Same lazy lookup as ServerShop.Data, keyed on QuestID. The cache is consulted only
			// for a positive ID whose held value fails ValidateSource.
			get {
				if (!_data.ValidateSource() && QuestID > 0) {
					// The result is cached in the non-serialized _data field, so it is fetched
					// again after the record is loaded.
					_data = SourceCache<QuestSource>.GetSource(QuestID);
				}
				return _data;
			}
		}

		/// <summary>
		/// 是否到期
		/// </summary>
		public bool HasExpired {
			// The quest is expired from EndTime on (inclusive), by local time. An unset EndTime
			// (MinValue) means it is always expired.
			get { return DateTime.Now >= EndTime; }
		}
	}

	/// <summary>
	/// 服务器掉率
	/// </summary>
	[ProtoContract]
	public class ServerDropRate {

		/// <summary>
		/// 调整类型
		/// </summary>
		[ProtoMember(1)]
		public DropRateType Type;

		/// <summary>
		/// 调整物品编号
		/// </summary>
		[ProtoMember(2)]
		public int ID;

		/// <summary>
		/// 调整比例
		/// </summary>
		[ProtoMember(3)]
		public int ChangedRate;

		/// <summary>
		/// 调整轮次类型
		/// </summary>
		[ProtoMember(4)]
		public int ChangedLoop;

		/// <summary>
		/// 开始时间
		/// </summary>
		[ProtoMember(5)]
		public int StartTime;

		/// <summary>
		/// 结束时间
		/// </summary>
		[ProtoMember(6)]
		public int EndTime;

		/// <summary>
		/// 关联特殊活动编号
		/// </summary>
		[ProtoMember(7)]
		public int RelatedSpecialActivityID;
	}

	/// <summary>
	/// A server gacha pool entry. It names the pool, its normal, first-draw and VIP drop groups,
	/// the VIP level that VIP pool needs, and a discount rate with a count. Tags 1 to 8 are all
	/// serialized. Vars is a single string kept as is, with no parsing here.
	/// </summary>
	[ProtoContract]
	public class ServerGachaData {
		/// <summary>
		/// 卡池编号
		/// </summary>
		[ProtoMember(1)]
		public int GachaID;

		/// <summary>
		/// 抽取组编号
		/// </summary>
		[ProtoMember(2)]
		public int ItemDropGroupID;

		/// <summary>
		/// 第一次抽取组编号
		/// </summary>
		[ProtoMember(3)]
		public int FirstItemDropGroupID;

		/// <summary>
		/// 变量列表
		/// </summary>
		[ProtoMember(4)]
		public string Vars;

		/// <summary>
		/// VIP第一次抽取组编号
		/// </summary>
		[ProtoMember(5)]
		public int VIPItemDropGroupID;

		/// <summary>
		/// VIP最低等级需求
		/// </summary>
		[ProtoMember(6)]
		public int VIPGachaRequireVIPLevel;

		/// <summary>
		/// 折扣率
		/// </summary>
		[ProtoMember(7)]
		public double Discount;

		/// <summary>
		/// 折扣次数
		/// </summary>
		[ProtoMember(8)]
		public int DiscountTimes;
	}

	/// <summary>
	/// 管理器充值数据库
	/// </summary>
	[ProtoContract]
	public class ServerChargeData {
		/// <summary>
		/// 角色编号
		/// </summary>
		[ProtoMember(1)]
		public Guid GamerID;

		/// <summary>
		/// 充值金额
		/// </summary>
		[ProtoMember(2)]
		public int ChargeRMB;

		/// <summary>
		/// 充值时间
		/// </summary>
		[ProtoMember(3)]
		public DateTime ChargeTime;

		/// <summary>
		/// 是否已经退款
		/// </summary>
		[ProtoMember(4)]
		public bool HasRefund;
	}
}
