/*
 * Shows the heroes and equipment a battle can drop in a pop-up with one button. UpdateHeroList and
 * UpdateEquipList each clear their list, keep only the first drop for each ItemID and show one
 * item per ID. Hero items take their level from the drop's Var text, or level 1 when Var is empty.
 * The center button passes null to the registered handler while the window is open, and closing
 * clears both lists and pops the window.
 */
using System;
using COTK.Utils;

using UnityEngine;
using System.Collections.Generic;
using CYMEZO.Game;
using ui;

public class PopBattleDropMenu : UIComponent
{
	public	GameObject	buttonCenter;
	public	UIPanel		root;
	public	UIPanel[]	listPanel;
	
	public UIRewardsList heroUIList;
	public UIRewardsList equipUIList;
	
	protected OnEvent 	buttonCenterClick;
	
	public override void open()
	{
		UIPopManager.getInstence().pushWindows(root);
		foreach(UIPanel panelItem in listPanel)
		{
			// Inner panels sit two depths above the root so that they draw over it.
			panelItem.depth = 2+root.depth;
		}
		
		base.open();
	}
	
	public override void onOpenComplete()
	{
		base.onOpenComplete();
	}
	
	public override void onCloseComplete()
	{
		UIPopManager.getInstence().popWindows(root);
		heroUIList.ClearRewards();
		equipUIList.ClearRewards();
		base.onCloseComplete();
	}

	private void onCenterButtonClick()
	{
		if ( !isOpenedUI() )
			return;

		UIButtonTools.onButtonClick();
		
		if(buttonCenterClick != null)
		{
			buttonCenterClick(null);
		}
	}
	
	public	void	registCenterButtonClick(OnEvent onClick)
	{
		this.buttonCenterClick = onClick;
	}

	public void UpdateHeroList(List<ItemDrop> heroRewards)
	{
		heroUIList.ClearRewards();
		
		if(heroRewards != null)
		{
			List<Item> itemList = new List<Item>();
			List<int> IDPool = new List<int>();
			foreach(ItemDrop bag in heroRewards)
			{
				if(!IDPool.Contains(bag.ItemID))
				{
					IDPool.Add(bag.ItemID);
					
					Item item = new Item(bag.ItemID,1);
					if(!string.IsNullOrEmpty(bag.Var))
					{
						// int.Parse throws if Var is not a whole number.
						item.HeroLevel = int.Parse(bag.Var);
					}
					else
					{
						item.HeroLevel = 1;
					}
					itemList.Add(item);
				}
			}
			
			heroUIList.ShowRewards(itemList);
		}
	}

	
	public void UpdateEquipList(List<ItemDrop> equipRewards)
	{
		equipUIList.ClearRewards();
		
		if(equipRewards != null)
		{
			List<Item> itemList = new List<Item>();
			List<int> IDPool = new List<int>();
			foreach(ItemDrop bag in equipRewards)
			{
				if(!IDPool.Contains(bag.ItemID))
				{
					IDPool.Add(bag.ItemID);
					
					Item item = new Item(bag.ItemID,1);		
					
					itemList.Add(item);
				}
			}
			
			equipUIList.ShowRewards(itemList);
		}
	}

}
