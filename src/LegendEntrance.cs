/*
 * One node of a legend map. The map holder gives it its campaign (LegendCampaignID and source) and
 * sets whether it is enabled (unlocked), attackable (not yet fought) and its chest open. A tap on
 * an enabled, attackable node opens the challenge pop-up with the campaign's rules, battle, cost
 * and drops, hands the pop-up to OnPopMenu, and the pop-up's challenge enters the legend campaign
 * with the current formation. EntranceID is the campaign's Order on this map; PreID the order of
 * the node that must be fought first (below 0: none), both set on the map prefab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CYMEZO.Game;
using COTK.Controllers;

public class LegendEntrance : MonoBehaviour
{
	public int EntranceID;
	public int PreID = -1;
	public int LegendCampaignID;
	public Action<GameObject> OnPopMenu;

	private LegendCampaignSource source;
	private bool isEnable;
	private bool attackable;
	private bool boxOpen;

	public void SetLegendCampaignSource(LegendCampaignSource source)
	{
		this.source = source;
	}

	public void SetEnable(bool enable)
	{
		isEnable = enable;
	}

	public bool IsEnable()
	{
		return isEnable;
	}

	public void SetAttackable(bool attackable)
	{
		this.attackable = attackable;
	}

	public void SetBoxOpen(bool open)
	{
		boxOpen = open;
	}

	public void PlayBoxOpenAnime(Action onOpened)
	{
		SetBoxOpen(true);
		if (onOpened != null)
		{
			onOpened();
		}
	}

	void OnClick()
	{
		if (!isEnable || !attackable || source == null)
		{
			return;
		}
		PopBattleConditionManager pop = MainUIManager.getInstence().createPopWindows(MenuConstants.POP_BATTLECONDITION) as PopBattleConditionManager;
		if (pop == null)
		{
			return;
		}
		pop.SetLegendInfo(source.RuleList, source.BattleID, source.Name, source.Description, source.Cost);
		pop.setDropList(source.ItemDropList.getHeroDrops(), source.ItemDropList.getItemDrops(), new List<int>());
		int campaignID = LegendCampaignID;
		pop.registerChallengeClick(() =>
		{
			WaitingManager.getInstance().StartConnecting();
			DataSender.EnterLegend(campaignID, LocalCache.Gamer.CurrentFormationID);
		});
		if (OnPopMenu != null)
		{
			OnPopMenu(pop.gameObject);
		}
	}
}
