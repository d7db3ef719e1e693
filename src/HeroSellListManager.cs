/*
 * The hero sell screen (heroSellMenuControl): HeroListManager's list, of the gamer's heroes that no
 * line-up holds (GetRestHeroList, as the material lists), beside the sell panel (UISellHeroList)
 * instead of the gallery panel. Tapping a head marks it for sale (the head turns grey) or unmarks it,
 * and the panel shows what the marked heroes sell for. Confirm opens the sell confirmation pop-up
 * with the marked heroes; its confirm sends them, joined by ';' like the other hero lists sent to the
 * server, and the HeroSell reply redraws the list from LocalCache.
 */
using System.Collections.Generic;
using System.Linq;
using COTK;
using COTK.Controllers;
using CYMEZO.Game;
using model;
using model.hero;
using ui;
using UnityEngine;

public class HeroSellListManager : HeroListManager
{
	protected const string SELL_PANEL_PREFAB = "UISellHeroList";

	protected UISellHeroList sellMenu;
	protected List<HeroContainer> sellList = new List<HeroContainer>();

	protected override void openList(object arg)
	{
		if (arg != null)
		{
			windowBG = (GameObject)arg;
			isHasBG = true;
			onSellBgInstantiated(windowBG);
		}
		else
		{
			UIManager.getInstance().openUI(new string[] { BG_PREFAB }, onOpenCompleted, new OnInstantiateOver[] { onSellBgInstantiated }, anchor, true);
		}
	}

	protected override void reopenList(object arg)
	{
		if (windowBG != null)
		{
			onSellBgInstantiated(windowBG);
		}
	}

	void onSellBgInstantiated(GameObject windowBG)
	{
		this.windowBG = windowBG;
		if (this.windowBG != null)
		{
			GameManager.getInstance().pauseMainCamera();
			CYMEZO.UIData.UIDataManager.getInstance().getMainMenu().setOtherBarVisiable(false);
			CYMEZO.UIData.UIDataManager.getInstance().getMainMenu().setHeadBarVisiable(false);
			Invoke("openSellMain", 0);
		}
	}

	void openSellMain()
	{
		UIManager.getInstance().openUI(new string[] { UI_PREFAB, SELL_PANEL_PREFAB }, onOpenCompleted,
			new OnInstantiateOver[] { onInstantiated, onSellPanelInstantiated }, anchor, true);
	}

	void onSellPanelInstantiated(GameObject window)
	{
		windowPanel = window;
		if (windowPanel != null)
		{
			sellMenu = windowPanel.GetComponent<UISellHeroList>();
			sellMenu.registerCloseClick(close);
			sellMenu.registerSortClick(OnSortClick);
			sellMenu.registerInfoClick(onInfoClick);
			sellMenu.registerGalleryClick(onGalleryClick);
			sellMenu.registerConfirmClick(onConfirmClick);
			MenuLoaded = true;
		}
	}

	protected override void initData()
	{
		sellList.Clear();
		heroList.setContent(LocalCache.Gamer.GetRestHeroList());
		sellMenu.setRes(0);
	}

	protected override GameObject transToGameobject(object obj, Queue<GameObject>[] caches, out int cacheIdx)
	{
		GameObject go = base.transToGameobject(obj, caches, out cacheIdx);
		if (go != null)
		{
			go.GetComponent<HeroHeadComponent>().setGrey(sellList.Contains((HeroContainer)obj));
		}
		return go;
	}

	protected override void heroButtonClick(object arg)
	{
		if (arg == null)
			return;
		HeroContainer hero = (HeroContainer)arg;
		if (!sellList.Remove(hero))
		{
			sellList.Add(hero);
		}
		GameObject head = listHeroBtn.Find(h => h.GetComponent<HeroHeadComponent>().getHero() == hero);
		if (head != null)
		{
			head.GetComponent<HeroHeadComponent>().setGrey(sellList.Contains(hero));
		}
		sellMenu.setRes(getSellMoney());
	}

	int getSellMoney()
	{
		return sellList.Sum(h => h.Hero.GetSellPrice());
	}

	void onConfirmClick(object arg)
	{
		if (sellList.Count == 0)
			return;
		object[] args = new object[] { new OnEvent(onSellConfirm), new List<HeroContainer>(sellList), getSellMoney() };
		MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/PopHeroSellControl", args, false, false);
	}

	void onSellConfirm(object arg)
	{
		ClientNotifier.Instance().Bind<HeroSellListManager>(this);
		WaitingManager.getInstance().StartConnecting();
		DataSender.SellHero(string.Join(";", sellList.Select(h => h.Hero.UniqueID.ToString())));
	}

	[Observer(NotifyType.HeroSell)]
	public void onHeroSell(GameEvent evt)
	{
		ClientNotifier.Instance().Unbind<HeroSellListManager>(this);
		WaitingManager.getInstance().StopConnecting();
		sellList.Clear();
		heroList.setContent(LocalCache.Gamer.GetRestHeroList());
		sellMenu.setRes(0);
	}

	protected override void closeMenu()
	{
		ClientNotifier.Instance().Unbind<HeroSellListManager>(this);
		base.closeMenu();
		if (sellMenu != null)
		{
			sellMenu.close();
		}
	}
}
