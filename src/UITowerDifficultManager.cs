/*
 * Drives the tower difficulty screen (control prefab UITowerDifficultControl). Like the floor screen
 * it first gets a full-screen background, borrowed from the caller or opened here, then the panel.
 * The panel lists one row per TowerDifficulty with the one in the centre chosen; enter sends that
 * difficulty to the server, and the TowerEnter reply replaces this screen with the theme spin,
 * passing on a borrowed background.
 */
using System.Collections.Generic;
using System.Linq;
using COTK;
using COTK.Controllers;
using CYMEZO.Game;
using CYMEZO.UIData;
using DrasaNia.Framework;
using UnityEngine;
using model;
using ui;

public class UITowerDifficultManager : NUIManager
{
	protected const string PANEL_PREFAB = "UITowerDifficultMenu";
	protected const string BG_PREFAB = "UIFullBG";

	protected GameObject windowBG = null;
	protected UITowerDifficultMenu panelmenu = null;
	private List<TowerDifficulty> difficulties = new List<TowerDifficulty>();

	/// <summary>
	/// The argument, when given, must be a GameObject: it is taken as a background borrowed from
	/// the caller. With no background, one is opened here and onBgInstantiated continues once it is
	/// instantiated; with a borrowed one, isHasBG is set and the chain continues at once.
	/// </summary>
	public override void open(object arg)
	{
		if (arg != null)
		{
			windowBG = (GameObject)arg;
		}
		if (windowBG == null)
		{
			UIManager.getInstance().openUI(new string[1] { BG_PREFAB }, null, new OnInstantiateOver[1] { onBgInstantiated }, anchor, true);
		}
		else
		{
			isHasBG = true;
			onBgInstantiated(windowBG);
		}
	}

	private void openPanel()
	{
		UIManager.getInstance().openUI(new string[1] { PANEL_PREFAB }, null, new OnInstantiateOver[1] { onPanelInstantiated }, anchor, true);
	}

	void onBgInstantiated(GameObject windowBG)
	{
		this.windowBG = windowBG;
		if (this.windowBG != null)
		{
			// Invoke finds openPanel by its name after 0.01 seconds, so renaming that method
			// silently stops the panel from opening. The paused camera and the hidden bars are
			// restored in destory.
			Invoke("openPanel", 0.01f);
			GameManager.getInstance().pauseMainCamera();
			UIDataManager.getInstance().getMainMenu().setOtherBarVisiable(false);
			UIDataManager.getInstance().getMainMenu().setHeadBarVisiable(false);
		}
	}

	void onPanelInstantiated(GameObject window)
	{
		// With no panel, panelmenu stays null; hide and destory check for that before closing it.
		if (window == null)
			return;
		panelmenu = window.GetComponent<UITowerDifficultMenu>();
		panelmenu.registCloseClick(close);
		panelmenu.registEnterClick(onEnterClick);
		panelmenu.registShopClick(onShopClick);
		panelmenu.registRuleClick(onRuleClick);

		int maxTimes = Calculation.Instance().GetMaxTowerResetTimes(LocalCache.Gamer.VIPLevel);
		// Remaining resets are the VIP level's maximum minus the resets used today; for example, a
		// maximum of 3 with 1 used shows "2".
		panelmenu.setRemainTimes(maxTimes - LocalCache.Gamer.TowerData.DailyResetTimes + string.Empty);
		panelmenu.setHint(string.Empty);

		// The difficulties are the TowerDifficulty values (Unknown aside), named as the floor screen names them.
		difficulties = System.Enum.GetValues(typeof(TowerDifficulty)).Cast<TowerDifficulty>().Where(d => d != TowerDifficulty.Unknown).ToList();
		foreach (TowerDifficulty difficulty in difficulties)
		{
			// Rows are added in the order of difficulties, so row i stands for difficulties[i].
			// onEnterClick relies on this when it maps the centred row back to a difficulty.
			GameObject item = NGUITools.AddChild(panelmenu.gridRoot.gameObject, panelmenu.listItem);
			item.GetComponent<UIRefrence>().objs[1].GetComponent<UILabel>().text = LanguageCache.Get("TXT_TOWER_difficulty_" + (int)difficulty + "_name");
		}
		panelmenu.gridRoot.Reposition();
		panelmenu.centerRoot.CenterObjectByIndex(0);
	}

	void onEnterClick(object arg)
	{
		// The clamp keeps the centred index inside the list; for example, index 5 with 3
		// difficulties picks index 2.
		if (difficulties.Count == 0)
			return;
		int index = Mathf.Clamp(panelmenu.centerRoot.getCenterIndex(), 0, difficulties.Count - 1);
		// The binding must come before the request so that enterTowerDone receives the TowerEnter
		// reply; that handler unbinds again.
		ClientNotifier.Instance().Bind<UITowerDifficultManager>(this);
		WaitingManager.getInstance().StartConnecting();
		DataSender.EnterTower((int)difficulties[index]);
	}

	[Observer(NotifyType.TowerEnter)]
	public void enterTowerDone(GameEvent evt)
	{
		ClientNotifier.Instance().Unbind<UITowerDifficultManager>(this);
		WaitingManager.getInstance().StopConnecting();
		closeOnly(null);
		// The background goes on to the theme screen only when it was borrowed; otherwise null is
		// passed.
		MainUIManager.getInstence().pushWindows("prefabs/menuControl/UITowerThemeControl", isHasBG ? windowBG : null);
	}

	void onShopClick(object arg)
	{
		UIDataManager.getInstance().getMainMenu().onEnterTowerShop(null);
	}

	void onRuleClick(object arg)
	{}

	/// <summary>
	/// Hide closes the background whether it was borrowed or opened here, and clears isHasBG.
	/// reopen then opens a fresh one and reruns the chain.
	/// </summary>
	public override void hide(object arg)
	{
		ClientNotifier.Instance().Unbind<UITowerDifficultManager>(this);
		if (panelmenu != null)
			panelmenu.close();
		if (windowBG != null)
		{
			windowBG.GetComponent<UIFullBGMenu>().close();
			windowBG = null;
			isHasBG = false;
		}
	}

	public override void reopen(object arg)
	{
		UIManager.getInstance().openUI(new string[1] { BG_PREFAB }, null, new OnInstantiateOver[1] { onBgInstantiated }, anchor, true);
	}

	public override void destory(object arg)
	{
		ClientNotifier.Instance().Unbind<UITowerDifficultManager>(this);
		if (panelmenu != null)
			panelmenu.close();
		// A borrowed background is left open for its owner; only one opened here is closed.
		if (windowBG != null && !isHasBG)
		{
			windowBG.GetComponent<UIFullBGMenu>().close();
		}
		GameManager.getInstance().restoreMainCamera();
		UIDataManager.getInstance().getMainMenu().setOtherBarVisiable(true);
		UIDataManager.getInstance().getMainMenu().setHeadBarVisiable(true);
		GameObject.Destroy(this.gameObject);
	}
}
