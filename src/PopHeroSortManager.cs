/*
 * Opens the hero sort menu with a filter list, a sort callback and a starting menu index, all read
 * from a list argument. After the prefab is instantiated, the menu switches to that index and then
 * receives the filter. Choosing a sort closes the pop-up and forwards the click argument to the
 * callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ui;
using utils;
using model;
using CYMEZO.Game;


public class PopHeroSortManager : PopManager
{
	protected const string UI_PREFAB = "PopHeroSortMenu";
	
	protected GameObject window;
	protected PopHeroSortMenu menu;

	protected OnEvent buttonHeroSortClick;

	
    /// <summary>
    /// Menu indices; currentIndex stays at MENU_NORMAL (0) when the argument supplies none.
    /// </summary>
    private static readonly int MENU_NORMAL = 0;
	private static readonly int MENU_GALLERY = 1;
	private static readonly int MENU_SELL = 2;
		
	private List<int> MenuFilter = new List<int>();

	private int currentIndex = MENU_NORMAL;
	
	public override void open(System.Object arg)
	{
		if (arg!=null)
		{
			List<object> objs=(List<object>)arg;
			if (objs[0]!=null)
			{
				MenuFilter = (List<int>)objs[0];
			}
			if (objs[1]!=null)
			{
				buttonHeroSortClick = (OnEvent)objs[1];
			}
			if (objs[2] != null)
			{
				currentIndex = (int)objs[2];
			}
		}
		UIManager.getInstance().openUI(new string[]{UI_PREFAB}, 
			this.onOpenCompleted, new OnInstantiateOver[]{this.onInstantiated}, this.anchor,true);
	}

	public override void destory(System.Object arg)
	{
		if (menu != null)
		{
			menu.close();
		}
		GameObject.Destroy(this.gameObject);
	}
	
	void onOpenCompleted(GameObject go)
	{
		
	}

	void initData()
	{
		if (menu != null)
		{
			menu.switchMenu(currentIndex);
			menu.UpdateMenuFilter(MenuFilter);
		}
	}

	void onInstantiated(GameObject window)
	{
		this.window = window;
		if (this.window != null)
		{
			menu = this.window.GetComponent<PopHeroSortMenu>();
			menu.registerSortClick(onSortClick);
			menu.registerCloseClick(onCloseClick);
			initData();
		}
	}
	
	void onSortClick(System.Object arg)
	{
		close(null);
		if (buttonHeroSortClick!=null)
		{
			buttonHeroSortClick(arg);
		}
	}
	
	/// <summary>
	/// Unlike onSortClick, closing never calls buttonHeroSortClick.
	/// </summary>
	void onCloseClick(System.Object arg)
	{
		if (menu!=null)
		{
			close(null);
		}
	}
}
