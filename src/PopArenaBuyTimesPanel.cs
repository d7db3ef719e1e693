/*
 * Popup for buying extra arena attempts: it shows how many purchases remain today, the daily
 * maximum and the price of the next one. Its back, VIP and use buttons each close the popup first
 * and then call the matching callback supplied by the caller, if one was given.
 */
using System;
using System.Collections.Generic;
using COTK;
using UnityEngine;
using CYMEZO.Game;
using ui;

public class PopArenaBuyTimesPanel : PopManager
{
	protected const String UI_PREFAB = "PopArenaBuyTimes";
	protected PopArenaBuyTimes menu;
	protected GameObject window;
	protected bool needRefresh = false;
	protected bool MenuLoaded = false;
	
	private OnEvent buttonBackClick;
	private OnEvent buttonVipClick;
	private OnEvent buttonUseClick;
	
	public override void destory(object arg)
	{
		if (menu != null)
		{
			menu.close();
		}
		GameObject.Destroy(gameObject);
	}
	
	public override void open(object arg)
	{
		if (arg != null)
		{
			// The list needs at least three entries, the back, VIP and use callbacks in that
			// order; a null entry leaves that button without a callback.
			List<object> datalist = (List<object>)arg;
			if (datalist[0] != null) {
				buttonBackClick = (OnEvent)datalist[0];
			}
			if (datalist[1] != null) {
				buttonVipClick = (OnEvent)datalist[1];
			}
			if (datalist[2] != null) {
				buttonUseClick = (OnEvent)datalist[2];
			}
		}
		UIManager.getInstance().openUI(new String[]{UI_PREFAB}, new OnOpenComplete(onOpenCompleted), 
			new OnInstantiateOver[]{onInstantiated}, anchor);
	}
	private void onOpenCompleted(GameObject go)
	{
		
	}
	
	
	private void onInstantiated(GameObject window)
	{
		this.window = window;
		if (this.window != null)
		{
			menu = this.window.GetComponent<PopArenaBuyTimes>();
			menu.registerBackClick(new OnEvent(onBackClick));
			menu.registerUseClick(new OnEvent(onUseClick));
			menu.registerVipClick(new OnEvent(onVipClick));

			MenuLoaded = true;
			needRefresh = true;
			
			initData();
		}
	}
	
	private void initData()
	{
		if (menu != null) {
			int todayTimes = Calculation.Instance().GetArenaDailyBuyTimes(LocalCache.Gamer.VIPLevel);
			// Remaining purchases are the VIP level's daily allowance minus those made today; e.g.
			// an allowance of 5 with 2 bought shows 3 in white, while 5 or more bought shows 0 in
			// red.
			int todayNum = todayTimes - LocalCache.Gamer.ArenaDailyBuyTime;
			// The price depends on how many purchases were already made today.
			int cost = Calculation.Instance().GetArenaBuyCost(LocalCache.Gamer.ArenaDailyBuyTime);
			if (todayNum > 0) {
				menu.setTodayNum(todayNum + "", Color.white);
			}
			else {
				todayNum = 0;
				menu.setTodayNum(todayNum + "", Color.red);
			}
			menu.setTodayMaxNum(todayTimes + "");
			menu.setCost(cost + "", Color.white);
			// The VIP hint shows only when no purchases are left.
			if (todayNum <= 0) {
				menu.showVip(true);
			}
			else {
				menu.showVip(false);
			}
			
		}
	}
	
	private void onBackClick(object arg) {
		close();
		if (buttonBackClick != null) {
			buttonBackClick(arg);
		}
	}
	
	private void onUseClick(object arg)
	{
		close();
		if (buttonUseClick != null) {
			buttonUseClick(arg);
		}
	}
	
	private void onVipClick(object arg) {
		close();
		if (buttonVipClick != null) {
			buttonVipClick(arg);
		}
	}
}
