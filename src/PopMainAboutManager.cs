/*
 * Opens the about pop-up by prefab name and closes it through its menu's close button; destory
 * closes the menu and destroys this manager.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using CYMEZO.Game;

public class PopMainAboutManager : PopManager
{
	public override void destory(object arg)
	{
		if (this.menu != null)
		{
			this.menu.close();
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// Uses the array form of openUI, with a single prefab and a single instantiation callback.
	/// </summary>
	public override void open(object arg)
	{
		ui.UIManager.getInstance().openUI(new string[]
		{
			PopMainAboutManager.UI_PREFAB
		}, new ui.OnOpenComplete(this.onOpenCompleted), new ui.OnInstantiateOver[]
		{
			new ui.OnInstantiateOver(this.onInstantiated)
		}, this.anchor, true);
	}

	private void onOpenCompleted(GameObject go)
	{
	}

	/// <summary>
	/// The about prefab is driven by a PopMainSettingMenu component, and only its close button is
	/// wired here.
	/// </summary>
	private void onInstantiated(GameObject window)
	{
		this.window = window;
		if (this.window != null)
		{
			this.menu = this.window.GetComponent<PopMainSettingMenu>();
			this.menu.registCloseClick(new OnEvent(this.close));
			this.MenuLoaded = true;
			this.needRefresh = true;
		}
	}

	protected const string UI_PREFAB = "PopMainAboutMenu";

	protected PopMainSettingMenu menu;

	protected GameObject window;

	protected bool needRefresh;

	protected bool MenuLoaded;

	private bool isSoundOn = true;
}
