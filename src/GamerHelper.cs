/*
 * Reads and adjusts the local gamer's values, and works out which special activities are open and
 * how many of their rewards are waiting to be claimed. The activity IDs come from fixed lists, and
 * the named getters pick entries from those lists by position. An activity counts as running when
 * the server time lies between getStartTime and getEndTime, both bounds inclusive. A reward counts
 * as claimable when it appears in the gamer's pending RewardList. The same file also works out the
 * cost of a gacha draw from its free timer and discount.
 */
using COTK;
using System;
using System.Collections.Generic;
using System.Linq;
using CYMEZO.Game;
using CYMEZO.UIData;
using DrasaNia.Framework;
using UnityEngine;

public static class GamerHelper
{
	public static int GetGameValue(this LocalGamer gamer, GameValueType valueType)
	{
		if (valueType == GameValueType.Energy)
		{
			return gamer.Energy;
		}
		return GameValueHelper.Get(gamer.ValueList, valueType);
	}

	/// <summary>
	/// Money, RMB and RMBTradable are left unchanged here. Energy changes a field directly. Every
	/// other type adjusts its matching ValueList entry and is silently skipped when the gamer has
	/// no entry for it.
	/// </summary>
	public static void ChangeGameValue(this LocalGamer gamer, GameValueType valueType, int changeValue)
	{
		switch (valueType)
		{
		case GameValueType.Money:
		case GameValueType.RMB:
		case GameValueType.RMBTradable:
			break;
		case GameValueType.Energy:
			gamer.Energy += changeValue;
			break;
		default:
		{
			GameValue gameValue = gamer.ValueList.Find((GameValue v) => v.Type == valueType);
			if (gameValue != null)
			{
				gameValue.Value += changeValue;
			}
			break;
		}
		}
	}

	/// <summary>
	/// Collects pending reward groups from every activity that is not in any of the special ID
	/// lists. It returns an empty list when the activity list, the gamer or the reward list is
	/// null.
	/// </summary>
	public static List<SpecialActivityGroup> getActivityReward(this LocalGamer gamer)
	{
		List<SpecialActivityGroup> list = new List<SpecialActivityGroup>();
		if (LocalCache.SpecialActivityList == null || LocalCache.Gamer == null || LocalCache.Gamer.RewardList == null)
		{
			return list;
		}
		List<int> aList = getAllSPActivityIDGroup();
		List<SpecialActivity> list2 = LocalCache.SpecialActivityList.ToList();
		list2 = list2.FindAll((SpecialActivity a) => !aList.Contains(a.SpecialActivityID));
		// A group is kept only if its RewardID is among the gamer's pending rewards.
		for (int count = list2.Count, i = 0; i < count; i++)
		{
			SpecialActivity specialActivity = list2[i];
			List<SpecialActivityGroup> list3 = specialActivity.Data.GroupList.FindAll((SpecialActivityGroup g) => LocalCache.Gamer.RewardList.Find((Reward r) => r.RewardID == g.RewardID) != null);
			if (list3.Count > 0)
			{
				foreach (SpecialActivityGroup item in list3)
				{
					list.Add(item);
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Each getter returns a new list, so a caller may change the list it gets back. The named
	/// getters below read these lists by index, so reordering an entry changes which ID they
	/// return.
	/// </summary>
	public static List<int> getSPOpenActivityIDGroup()
	{
		return new List<int>
		{
			14,
			15,
			16
		};
	}

	public static int getSPLimitGachaID()
	{
		return 21;
	}

	public static List<int> getSPActivityIDGroup()
	{
		return new List<int>
		{
			7,
			8,
			10,
			17,
			9
		};
	}

	/// <summary>
	/// Concatenates the lists in the order 7, 8, 10, 17, 9, 14, 15, 16, 21.
	/// </summary>
	public static List<int> getAllSPActivityIDGroup()
	{
		List<int> list = new List<int>();
		list.AddRange(getSPActivityIDGroup());
		list.AddRange(getSPOpenActivityIDGroup());
		list.Add(getSPLimitGachaID());
		return list;
	}

	/// <summary>
	/// Index 1 of the open group, which is 15.
	/// </summary>
	public static int getDailyChargeSPActivityID()
	{
		List<int> sPOpenActivityIDGroup = getSPOpenActivityIDGroup();
		return sPOpenActivityIDGroup[1];
	}

	/// <summary>
	/// Index 2 of the open group, which is 16.
	/// </summary>
	public static int getOpenLoginSPActivityID()
	{
		List<int> sPOpenActivityIDGroup = getSPOpenActivityIDGroup();
		return sPOpenActivityIDGroup[2];
	}

	/// <summary>
	/// Index 0 of the main group, which is 7.
	/// </summary>
	public static int getLoginSPActivityID()
	{
		List<int> sPActivityIDGroup = getSPActivityIDGroup();
		return sPActivityIDGroup[0];
	}

	/// <summary>
	/// Index 2 of the main group, which is 10. The order 7, 8, 10, 17, 9 is not sorted, so the
	/// index matters.
	/// </summary>
	public static int getChargeSPActivityID()
	{
		List<int> sPActivityIDGroup = getSPActivityIDGroup();
		return sPActivityIDGroup[2];
	}

	/// <summary>
	/// Index 1 of the main group, which is 8.
	/// </summary>
	public static int getGachaSPActivityID()
	{
		List<int> sPActivityIDGroup = getSPActivityIDGroup();
		return sPActivityIDGroup[1];
	}

	/// <summary>
	/// Returns 0 for an index past the end. A negative index still throws.
	/// </summary>
	public static int getSPOpenActivityID(int index)
	{
		List<int> sPOpenActivityIDGroup = getSPOpenActivityIDGroup();
		if (index >= sPOpenActivityIDGroup.Count)
		{
			return 0;
		}
		return sPOpenActivityIDGroup[index];
	}

	public static int getSPActivityID(int index)
	{
		List<int> sPActivityIDGroup = getSPActivityIDGroup();
		if (index >= sPActivityIDGroup.Count)
		{
			return 0;
		}
		return sPActivityIDGroup[index];
	}

	/// <summary>
	/// Uses ContinuousLoginDay directly as an index into the groups and clamps it to the last
	/// group. For example, with 5 groups and day 7 the index becomes 4. The result is 1 only while
	/// the activity is running and that group's reward has not reached its daily or total cap.
	/// </summary>
	public static int getLoginSPActivityRewardNum()
	{
		int num = LocalCache.Gamer.ContinuousLoginDay;
		int loginSPActivityID = getLoginSPActivityID();
		SpecialActivity specialActivity = LocalCache.SpecialActivityList.Find((SpecialActivity s) => s.SpecialActivityID == loginSPActivityID);
		int result = 0;
		if (specialActivity != null && LocalCache.Server.ServerTime.CompareTo(specialActivity.getEndTime()) <= 0 && LocalCache.Server.ServerTime.CompareTo(specialActivity.getStartTime()) >= 0)
		{
			int count = specialActivity.Data.GroupList.Count;
			if (num >= count)
			{
				num = count - 1;
			}
			RewardSource source = SourceCache<RewardSource>.GetSource(specialActivity.Data.GroupList[num].RewardID);
			if (specialActivity.Data.GroupList[num] != null && !checkRewardAlreadyGet(specialActivity.Data.GroupList[num].RewardID, needCheckTotal: true))
			{
				result = 1;
			}
		}
		return result;
	}

	public static int getGachaSPActivityRewardNum()
	{
		DateTime daliyGachaTime = UIDataManager.getInstance().getDaliyGachaTime();
		int result = 0;
		if ((daliyGachaTime - LocalCache.Server.ServerTime).TotalSeconds < 0)
		{
			result = 1;
		}
		return result;
	}

	/// <summary>
	/// Returns 0 when the activity's source is hidden. Otherwise it counts claimable groups while
	/// the activity is running.
	/// </summary>
	public static int getChargeSPActivityRewardNum()
	{
		int result = 0;
		int chargeSPActivityID = getChargeSPActivityID();
		SpecialActivitySource specialActivitySource = SourceCache<SpecialActivitySource>.GetSourceList().ToList().Find((SpecialActivitySource a) => a.SpecialActivityID == chargeSPActivityID);
		if (!specialActivitySource.IsDisplay)
		{
			return 0;
		}
		SpecialActivity specialActivity = LocalCache.SpecialActivityList.Find((SpecialActivity s) => s.SpecialActivityID == chargeSPActivityID);
		if (specialActivity != null && LocalCache.Server.ServerTime.CompareTo(specialActivity.getEndTime()) <= 0 && LocalCache.Server.ServerTime.CompareTo(specialActivity.getStartTime()) >= 0)
		{
			result = getPrograssSPActivityRewardNum(specialActivity);
		}
		return result;
	}

	public static int getDailyChargeSPActivityRewardNum()
	{
		int result = 0;
		int dailyChargeSPActivityID = getDailyChargeSPActivityID();
		SpecialActivitySource specialActivitySource = SourceCache<SpecialActivitySource>.GetSourceList().ToList().Find((SpecialActivitySource a) => a.SpecialActivityID == dailyChargeSPActivityID);
		if (!specialActivitySource.IsDisplay)
		{
			return 0;
		}
		SpecialActivity specialActivity = LocalCache.SpecialActivityList.Find((SpecialActivity s) => s.SpecialActivityID == dailyChargeSPActivityID);
		if (specialActivity != null && LocalCache.Server.ServerTime.CompareTo(specialActivity.getEndTime()) <= 0 && LocalCache.Server.ServerTime.CompareTo(specialActivity.getStartTime()) >= 0)
		{
			result = getPrograssSPActivityRewardNum(specialActivity);
		}
		return result;
	}

	/// <summary>
	/// Same as the charge count, but the result is reduced to 0 or 1.
	/// </summary>
	public static int getOpenLoginSPActivityRewardNum()
	{
		int result = 0;
		int openLoginSPActivityID = getOpenLoginSPActivityID();
		SpecialActivitySource specialActivitySource = SourceCache<SpecialActivitySource>.GetSourceList().ToList().Find((SpecialActivitySource a) => a.SpecialActivityID == openLoginSPActivityID);
		if (!specialActivitySource.IsDisplay)
		{
			return 0;
		}
		SpecialActivity specialActivity = LocalCache.SpecialActivityList.Find((SpecialActivity s) => s.SpecialActivityID == openLoginSPActivityID);
		if (specialActivity != null && LocalCache.Server.ServerTime.CompareTo(specialActivity.getEndTime()) <= 0 && LocalCache.Server.ServerTime.CompareTo(specialActivity.getStartTime()) >= 0)
		{
			result = getPrograssSPActivityRewardNum(specialActivity);
		}
		return (result > 0) ? 1 : 0;
	}

	/// <summary>
	/// For each group, finds the objective with the same Group and the gamer's progress for the
	/// same Group and activity. Groups with no progress are skipped. remain is MaxStatus minus the
	/// first objective's Status, floored at 0, and forced to 0 when there are no objectives or
	/// Status is negative. A group counts only when remain is 0 and its reward is pending. For
	/// example, MaxStatus 100 with Status 60 gives remain 40, so the group is not counted, while
	/// Status 120 gives 0, so it is counted.
	/// </summary>
	public static int getPrograssSPActivityRewardNum(SpecialActivity sp)
	{
		int result = 0;
		if (sp != null)
		{
			SpecialActivitySource specialActivitySource = SourceCache<SpecialActivitySource>.GetSourceList().ToList().Find((SpecialActivitySource a) => a.SpecialActivityID == sp.SpecialActivityID);
			if (!specialActivitySource.IsDisplay)
			{
				return 0;
			}
			int count = sp.Data.GroupList.Count;
			List<SpecialActivityGroup> groupList = sp.Data.GroupList;
			GamerSpecialActivityData specialActivityData = LocalCache.Gamer.SpecialActivityData;
			foreach (SpecialActivityGroup item in groupList)
			{
				SpecialActivityGroup group = item;
				RewardSource source = SourceCache<RewardSource>.GetSource(group.RewardID);
				Objective objective = sp.Data.ObjectiveList.Find((Objective o) => o.Group == group.Group);
				SpecialActivityProgress specialActivityProgress = specialActivityData.ProgressList.Find((SpecialActivityProgress s) => s.Group == group.Group && sp.SpecialActivityID == s.SourceID);
				int remain = objective.MaxStatus;
				if (specialActivityProgress == null)
				{
					continue;
				}
				if (specialActivityProgress.ObjectiveList.Count <= 0)
				{
					remain = 0;
				}
				else
				{
					remain = Mathf.Max(0, objective.MaxStatus - specialActivityProgress.ObjectiveList[0].Status);
					if (specialActivityProgress.ObjectiveList[0].Status < 0)
					{
						remain = 0;
					}
				}
				if (remain <= 0 && checkRewardCanGet(source.RewardID))
				{
					result++;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Returns null both when the activity is absent and when the server time is outside its
	/// window.
	/// </summary>
	public static SpecialActivity getSpecialActivity(int id)
	{
		SpecialActivity specialActivity = LocalCache.SpecialActivityList.Find((SpecialActivity s) => s.SpecialActivityID == id);
		if (specialActivity != null && LocalCache.Server.ServerTime.CompareTo(specialActivity.getEndTime()) <= 0 && LocalCache.Server.ServerTime.CompareTo(specialActivity.getStartTime()) >= 0)
		{
			return specialActivity;
		}
		return null;
	}

	/// <summary>
	/// Unlike the other counters, this one checks no time window. It reads group 1 from the static
	/// source rather than from the runtime data, and returns 1 when that group's reward is pending.
	/// </summary>
	public static int getLimitGachaSPActivityRewardNum()
	{
		int result = 0;
		int sPLimitGachaID = getSPLimitGachaID();
		SpecialActivitySource specialActivitySource = SourceCache<SpecialActivitySource>.GetSourceList().ToList().Find((SpecialActivitySource a) => a.SpecialActivityID == sPLimitGachaID);
		if (specialActivitySource == null || !specialActivitySource.IsDisplay)
		{
			return 0;
		}
		SpecialActivity specialActivity = LocalCache.SpecialActivityList.Find((SpecialActivity s) => s.SpecialActivityID == sPLimitGachaID);
		if (specialActivity == null)
		{
			return 0;
		}
		SpecialActivityGroup specialActivityGroup = specialActivitySource.GroupList.Find((SpecialActivityGroup g) => g.Group == 1);
		if (specialActivityGroup == null)
		{
			return 0;
		}
		int rewardID = specialActivityGroup.RewardID;
		if (checkRewardCanGet(rewardID))
		{
			result = 1;
		}
		return result;
	}

	/// <summary>
	/// Progress for group 2 takes precedence over group 1. The result is 0 when there is no group 1
	/// progress, and in every case the first objective's Status is used.
	/// </summary>
	public static int getLimitGachaSPActivityScore()
	{
		int result = 0;
		int sPLimitGachaID = getSPLimitGachaID();
		SpecialActivity sp = LocalCache.SpecialActivityList.Find((SpecialActivity a) => a.SpecialActivityID == sPLimitGachaID);
		if (sp == null)
		{
			return 0;
		}
		Objective objective = sp.Data.ObjectiveList.Find((Objective o) => o.Group == 1);
		SpecialActivityProgress specialActivityProgress = LocalCache.Gamer.SpecialActivityData.ProgressList.Find((SpecialActivityProgress p) => p.SourceID == sp.SpecialActivityID && p.Group == 1);
		SpecialActivityProgress specialActivityProgress2 = LocalCache.Gamer.SpecialActivityData.ProgressList.Find((SpecialActivityProgress p) => p.SourceID == sp.SpecialActivityID && p.Group == 2);
		if (specialActivityProgress == null)
		{
			result = 0;
		}
		else if (specialActivityProgress2 == null)
		{
			result = specialActivityProgress.ObjectiveList[0].Status;
		}
		else
		{
			result = specialActivityProgress2.ObjectiveList[0].Status;
		}
		return result;
	}

	/// <summary>
	/// With a null activity the window spans from MinValue to MaxValue.
	/// </summary>
	public static DateTime getStartTime(this SpecialActivity sp)
	{
		if (sp == null)
		{
			return DateTime.MinValue;
		}
		return sp.StartTime;
	}

	/// <summary>
	/// One second is taken off because callers compare with &lt;= 0. For example, with an EndTime
	/// of 12:00:00 this returns 11:59:59, so a server time of exactly 12:00:00 counts as closed.
	/// </summary>
	public static DateTime getEndTime(this SpecialActivity sp)
	{
		if (sp == null)
		{
			return DateTime.MaxValue;
		}
		return sp.EndTime.AddSeconds(-1.0);
	}

	/// <summary>
	/// Checks no time window. The gacha activity counts as open whenever a daily gacha time below
	/// MaxValue is set, even with no runtime entry or a hidden source. Every other activity needs
	/// both a runtime entry and a displayed source.
	/// </summary>
	public static bool checkSpecialActivityisOpen(int spID)
	{
		SpecialActivitySource specialActivitySource = SourceCache<SpecialActivitySource>.GetSourceList().ToList().Find((SpecialActivitySource a) => a.SpecialActivityID == spID);
		SpecialActivity specialActivity = LocalCache.SpecialActivityList.Find((SpecialActivity a) => a.SpecialActivityID == spID);
		if (specialActivitySource == null)
		{
			return false;
		}
		if (specialActivitySource.SpecialActivityID == getGachaSPActivityID() && UIDataManager.getInstance().getDaliyGachaTime() < DateTime.MaxValue)
		{
			return true;
		}
		if (specialActivity != null && specialActivitySource.IsDisplay)
		{
			return true;
		}
		return false;
	}

	public static int getLimitGachaRewardID()
	{
		return 271;
	}

	/// <summary>
	/// Returns false when the reward source or the history entry is missing. With needCheckTotal
	/// false, any history entry counts as already got. With it true, the result is true only when a
	/// positive daily or total cap has been reached. For example, MaxDailyNumber 1 with DailyNumber
	/// 1 gives true, while a cap of 0 means no limit.
	/// </summary>
	public static bool checkRewardAlreadyGet(int rewardID, bool needCheckTotal = true)
	{
		RewardSource source = SourceCache<RewardSource>.GetSource(rewardID);
		if (source == null)
		{
			return false;
		}
		RewardHistory rewardHistory = LocalCache.Gamer.RewardHistoryList.Find((RewardHistory r) => r.RewardID == rewardID);
		if (rewardHistory != null)
		{
			if (needCheckTotal)
			{
				if (source.MaxDailyNumber > 0 && rewardHistory.DailyNumber >= source.MaxDailyNumber)
				{
					return true;
				}
				if (source.MaxTotalNumber > 0 && rewardHistory.TotalNumber >= source.MaxTotalNumber)
				{
					return true;
				}
			}
			else
			{
				return true;
			}
		}
		return false;
	}

	public static bool checkRewardCanGet(int rewardID)
	{
		Reward reward = LocalCache.Gamer.RewardList.Find((Reward r) => r.RewardID == rewardID);
		if (reward != null)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Sorts by DeblockID in ascending order and returns the first entry whose required level
	/// equals the gamer's current level exactly. It returns null when none matches.
	/// </summary>
	public static DeblockSource checkLevelUpUnlock()
	{
		List<DeblockSource> list = SourceCache<DeblockSource>.GetSourceList().ToList();
		list.Sort(new COTK.Utils.SortComparator<DeblockSource, int>((DeblockSource q) => q.DeblockID));
		return list.FirstOrDefault((DeblockSource d) => d.RequireGamerLevel == LocalCache.Gamer.Level);
	}

	/// <summary>
	/// Returns 1 when any pending reward belongs to a LevelUpReward source.
	/// </summary>
	public static int checkLevelUpRewardCanGet()
	{
		int result = 0;
		List<RewardSource> srcList = SourceCache<RewardSource>.GetSourceList().ToList().FindAll((RewardSource r) => r.Type == RewardType.LevelUpReward);
		List<Reward> list = LocalCache.Gamer.RewardList.FindAll((Reward r) => srcList.Has((RewardSource s) => s.RewardID == r.RewardID));
		if (list.Count > 0)
		{
			result = 1;
		}
		return result;
	}

	public static int GetGroupID(string gameScene)
	{
		return 0;
	}

	public static void SaveGroupID(string gameScene)
	{
	}

	/// <summary>
	/// A free draw that is due makes the whole call cost 0, whatever the value of times. While
	/// DailyTimes is below DiscountTimes, the discounted price is cut to an int and applied to
	/// every draw in the call. For example, CostValue 300 with Discount 0.8 gives 240 per draw, so
	/// 10 draws cost 2400.
	/// </summary>
	public static int GetRealCost(this Gacha gacha, int times)
	{
		if (gacha == null || gacha.Data == null)
		{
			return 0;
		}
		if (gacha.Data.FreeGachaInterval > 0 && LocalCache.Server.ServerTime.CompareTo(gacha.NextFreeTime) >= 0)
		{
			return 0;
		}
		int num = gacha.Data.CostValue;
		if (gacha.DailyTimes < gacha.DiscountTimes)
		{
			num = (int)(gacha.Data.CostValue * gacha.Discount);
		}
		return num * times;
	}
}
