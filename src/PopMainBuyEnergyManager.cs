/*
 * Shows how many energy purchases remain today, the cost of the next one and the energy it gives,
 * and offers a VIP upsell once no purchases remain. The buy and VIP buttons close the pop-up and
 * then call the callbacks passed to open.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using CYMEZO.Game;

public class PopMainBuyEnergyManager : PopManager
{
	public override void destory(object arg)
	{
		if (this.menu != null)
		{
			this.menu.close();
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public override void open(object arg)
	{
		if (arg != null)
		{
			// args[0] is the buy callback and args[1] the VIP callback; the list must hold at
			// least two entries.
			List<object> args = (List<object>)arg;
			if (args[0] != null)
			{
				this.buttonUseClick = (OnEvent)args[0];
			}
			if (args[1] != null)
			{
				this.buttonVipClick = (OnEvent)args[1];
			}
		}
		ui.UIManager.getInstance().openUI(new string[]
		{
			PopMainBuyEnergyManager.UI_PREFAB
		}, new ui.OnOpenComplete(this.onOpenCompleted), new ui.OnInstantiateOver[]
		{
			new ui.OnInstantiateOver(this.onInstantiated)
		}, this.anchor, true);
	}

	private void onOpenCompleted(GameObject go)
	{
	}

	private void onInstantiated(GameObject window)
	{
		this.window = window;
		if (this.window != null)
		{
			this.menu = this.window.GetComponent<PopArenaBuyTimes>();
			this.menu.registerBackClick(new OnEvent(this.onBackClick));
			this.menu.registerUseClick(new OnEvent(this.onUseClick));
			this.menu.registerVipClick(new OnEvent(this.onVipClick));
			this.MenuLoaded = true;
			this.needRefresh = true;
			this.initData();
		}
	}

	private void initData()
	{
		if (this.menu != null)
		{
			// Remaining buys are the daily allowance for the VIP level minus the buys already made
			// today, and the cost depends on those buys made today. Example: an allowance of 5
			// with 5 used gives 0 remaining, shown in red with the VIP offer visible; 3 used gives
			// 2, shown in white with no VIP offer.
			int today = Calculation.Instance().GetDailyBuyEnergyTimes(LocalCache.Gamer.VIPLevel);
			int remind = today - LocalCache.Gamer.DailyBuyEnergyTimes;
			int cost = Calculation.Instance().GetDailyBuyEnergyCost(LocalCache.Gamer.DailyBuyEnergyTimes);
			int restore = GlobalVar.BuyRestoreEnergy;
			if (remind > 0)
			{
				this.menu.setTodayNum(remind + "", Color.white);
			}
			else
			{
				this.menu.setTodayNum(remind + "", Color.red);
			}
			this.menu.setTodayMaxNum(today + "");
			this.menu.setCost(cost + "", Color.white);
			this.menu.setNum(restore + "", Color.white);
			if (remind <= 0)
			{
				this.menu.showVip(true);
			}
			else
			{
				this.menu.showVip(false);
			}
		}
	}

	private void onBackClick(object arg)
	{
		this.close(null);
	}

	private void onUseClick(object arg)
	{
		this.close(null);
		if (this.buttonUseClick != null)
		{
			// The buy callback always receives null, while the VIP callback receives the click
			// argument.
			this.buttonUseClick(null);
		}
	}

	private void onVipClick(object arg)
	{
		this.close(null);
		if (this.buttonVipClick != null)
		{
			this.buttonVipClick(arg);
		}
	}

	protected const string UI_PREFAB = "PopMainBuyEnergy";

	protected PopArenaBuyTimes menu;

	protected GameObject window;

	protected bool needRefresh;

	protected bool MenuLoaded;

	private OnEvent buttonUseClick;

	private OnEvent buttonVipClick;
}
