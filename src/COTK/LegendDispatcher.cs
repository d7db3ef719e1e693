/*
 * Applies server replies about legends and their campaigns to the cached gamer's
 * LegendHistoryList, then raises a notification for the interface. Handlers find a record before
 * creating one, so there is one LegendHistory per LegendID and one LegendCampaignHistory per
 * campaign ID, and a reply may arrive before any history exists. Campaign IDs are mapped to their
 * legend through SourceCache<LegendCampaignSource>. Entering a campaign also replaces the shared
 * LocalCache.battleData that the battle screens read.
 */
namespace COTK
{
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CYMEZO.Game;
using DrasaNia.Framework;

public static class LegendDispatcher
{

	/// <summary>
	/// BattleLoaded is raised only after LocalCache.battleData holds the converted battle, while
	/// LegendCampaignEnter goes out first and carries just the campaign ID.
	/// </summary>
	public static void EnterLegendCampaign (Message msg)
	{
		var battleInfo = SerializationHelper.Deserialize<BattleInfo> (msg.Obj.Get<byte[]> (0));
		var gamer = LocalCache.Gamer;
		var ev = new model.GameEvent ();
		ev.addArgs (battleInfo.Var.LegendCampaignID);
		ClientNotifier.Instance ().NotifyAll (NotifyType.LegendCampaignEnter, ev);
		LocalCache.battleData = COTK.Helpers.BattleInfoHelper.TransformTo (battleInfo);
		ClientNotifier.Instance ().NotifyAll (NotifyType.BattleLoaded, null);
	}

	public static void FinishLegendCampaign (Message msg)
	{
		var legendCampaignID = msg.Int.Get<int> (0);
		var win = msg.Bool.Get<bool> (0);
		var finishedCount = msg.Int.Get<int> (1);
		var gamer = LocalCache.Gamer;
		var legendCampaign = SourceCache<LegendCampaignSource>.GetSource (legendCampaignID);
		// The legend history is created even when the battle was lost, so a loss still leaves an
		// empty record for the legend.
		var legendHistory = gamer.LegendHistoryList.Find (l => l.LegendID == legendCampaign.LegendID);
		if ( legendHistory == null )
		{
			legendHistory = new LegendHistory() { LegendID = legendCampaign.LegendID };
			gamer.LegendHistoryList.Add (legendHistory);
		}

		// Only a win records the campaign. FinishedCount is overwritten with the server's count
		// rather than incremented, so if the server sends 3, the value is 3 whatever it held
		// before, and a repeated reply does not count twice.
		if ( win )
		{
			var campaignHistory = legendHistory.CampaignHistoryList.Find (l => l.LegendCampaignID == legendCampaignID);
			if ( campaignHistory == null )
			{
				campaignHistory = new LegendCampaignHistory(){ LegendCampaignID = legendCampaignID };
				legendHistory.CampaignHistoryList.Add (campaignHistory);
			}

			legendHistory.FinishedCount = finishedCount;
		}

		var ev = new model.GameEvent ();
		ev.addArgs (win);
		ClientNotifier.Instance ().NotifyAll (NotifyType.LegendCampaignFinish, ev);
	}

	public static void OpenLegendCampaignChest (Message msg)
	{
		var legendCampaignID = msg.Int.Get<int> (0);
		var rewardItemList = SerializationHelper.Deserialize<List<Item>> (msg.Obj.Get<byte[]> (0));
		var gamer = LocalCache.Gamer;
		var legendCampaign = SourceCache<LegendCampaignSource>.GetSource (legendCampaignID);
		var legendHistory = gamer.LegendHistoryList.Find (l => l.LegendID == legendCampaign.LegendID);
		// Without a legend history the rewarded flag is not stored anywhere, yet the reward list
		// is still sent to listeners.
		if (legendHistory != null)
		{
			var campaignHistory = legendHistory.CampaignHistoryList.Find (l => l.LegendCampaignID == legendCampaignID);
			if ( campaignHistory == null )
			{
				campaignHistory = new LegendCampaignHistory () { LegendCampaignID = legendCampaignID };
				legendHistory.CampaignHistoryList.Add (campaignHistory);
			}

			campaignHistory.HasRewarded = true;
		}

		var ev = new model.GameEvent ();
		ev.addArgs (rewardItemList);
		ClientNotifier.Instance ().NotifyAll (NotifyType.LegendOpenCampaignChest, ev);
	}

	public static void OpenLegendChest (Message msg)
	{
		var legendID = msg.Int.Get<int> (0);
		var rewardItemList = SerializationHelper.Deserialize<List<Item>> (msg.Obj.Get<byte[]> (0));
		var gamer = LocalCache.Gamer;
		var legendHistory = gamer.LegendHistoryList.Find (l => l.LegendID == legendID);
		// A missing history is not created here, so the flag and the DailyResetTimes increment are
		// both skipped, while LegendOpenChest still fires.
		if ( legendHistory != null )
		{
			legendHistory.HasRewarded = true;
			legendHistory.DailyResetTimes ++;
		}

		var ev = new model.GameEvent ();
		ev.addArgs (rewardItemList);
		ClientNotifier.Instance ().NotifyAll (NotifyType.LegendOpenChest, ev);
	}

	public static void ResetLegend (Message msg)
	{
		var legendHistory = SerializationHelper.Deserialize<LegendHistory> (msg.Obj.Get<byte[]> (0));
		var gamer = LocalCache.Gamer;
		// RemoveAll before Add swaps the whole history for the server's copy and keeps one entry
		// per LegendID.
		gamer.LegendHistoryList.RemoveAll (lh => lh.LegendID == legendHistory.LegendID);
		gamer.LegendHistoryList.Add (legendHistory);
		ClientNotifier.Instance ().NotifyAll (NotifyType.LegendReset, null);
	}

	public static void AutoLegend (Message msg)
	{
		var legendID = msg.Int.Get<int> (0);
		var rewardItemList = SerializationHelper.Deserialize<List<Item>> (msg.Obj.Get<byte[]> (0));
		var rewardValueList = SerializationHelper.Deserialize<List<GameValue>> (msg.Obj.Get<byte[]> (1));
		var gamer = LocalCache.Gamer;
		var legendHistory = gamer.LegendHistoryList.Find (l => l.LegendID == legendID);
		if ( legendHistory == null )
		{
			legendHistory = new LegendHistory(){ LegendID = legendID };
			gamer.LegendHistoryList.Add (legendHistory);
		}

		// The legend and every campaign of the legend without a history are marked rewarded. For
		// example, if the legend has campaigns A, B and C and only A has a history, B and C get
		// new records with HasRewarded set, and A's flag is left as it was.
		legendHistory.HasRewarded = true;
		List<LegendCampaignHistory> campaignList = legendHistory.CampaignHistoryList;
		// The query is lazy: each campaign is tested against campaignList when the loop reaches
		// it, and the loop adds records to that same list.
		IEnumerable<LegendCampaignSource> selectedCampaignSources = SourceCache<LegendCampaignSource>.GetSourceList().Where(
			c => c.LegendID == legendID && !campaignList.Exists(
				ch => ch.LegendCampaignID == c.LegendCampaignID
				)
			);
		foreach ( var campaignSource in selectedCampaignSources )
		{
			var campaignHistory = legendHistory.CampaignHistoryList.Find (l => l.LegendCampaignID == campaignSource.SourceID);
			if ( campaignHistory == null )
			{
				campaignHistory = new LegendCampaignHistory () { LegendCampaignID = campaignSource.SourceID };
				legendHistory.CampaignHistoryList.Add (campaignHistory);
			}

			campaignHistory.HasRewarded = true;
		}

		var ev = new model.GameEvent ();
		ev.addArgs (rewardItemList);
		ev.addArgs (rewardValueList);
		ClientNotifier.Instance ().NotifyAll (NotifyType.LegendAuto, ev);
	}
}

}
