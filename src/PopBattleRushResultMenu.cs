/*
 * Rush-result pop-up that shows money and experience totals and two reward lists, heroes and
 * equipment, each with a placeholder label shown when it is empty. updateItem fills both lists and
 * plays their slide animations one after the other. The isPlaying flag blocks the center button
 * until the second animation finishes. Closing calls updateItem(null) to empty the lists for the
 * next use.
 */
using UnityEngine;
using System.Collections.Generic;
using DrasaNia;
using CYMEZO.Game;

public class PopBattleRushResultMenu : UIComponent {

	public UILabel moneyLabel;
	public UILabel expLabel;
	public UILabel heroNone;
	public UILabel equipNone;
	public UIRewardsList heroUIList;
	public UIRewardsList equipUIList;

	/// <summary>
	/// Set true when updateItem starts the slide animations and reset only in the callback that
	/// ends the equipment slide.
	/// </summary>
	private bool isPlaying = false;
	
	public UIPanel root;
	public UIPanel[] listPanel;
	
	protected OnEvent buttonCenterClick;
	
	public override void onOpenComplete()
	{
		ui.UIPopManager.getInstence().pushWindows(this.root);
		
		foreach(UIPanel ui in listPanel)
		{
			// Each list panel is drawn two depth steps above the root panel, so NGUI renders the
			// lists over the window background.
			ui.depth = 2+root.depth;
		}

		base.onOpenComplete();
	}
	
	public override void onCloseComplete()
	{
		ui.UIPopManager.getInstence().popWindows(this.root);
		// Passing null clears both lists and shows both placeholders without starting any
		// animation.
		this.updateItem(null);
	
		base.onCloseComplete();
	}
	
	private void onCenterButtonClick()
	{
		// The click is ignored while the reward animations are playing.
		if(!isPlaying)
		{
			UIButtonTools.onButtonClick();
			
			if(buttonCenterClick != null)
			{
				this.buttonCenterClick(null);
			}
		}
	}
	
	public void registCenterButtonClick(OnEvent onClick)
	{
		this.buttonCenterClick = onClick;
	}

	public void setMoney(int money)
	{
		moneyLabel.text = money.ToString();
	}

	public void setExp(int exp)
	{
		expLabel.text= exp.ToString();
	}

	public void updateItem(List<CYMEZO.Game.ItemReward> ItemRewards)
	{
		heroUIList.ClearRewards();
		equipUIList.ClearRewards();
		// Both placeholders start visible, so null or empty input leaves them showing.
		heroNone.gameObject.SetActive(true);
		equipNone.gameObject.SetActive(true);
		if(ItemRewards != null)
		{
			List<ItemReward> heroRewards = ItemHelper.getHeroRewards(ItemRewards);
			if(heroRewards.Count>0)
			{
				heroNone.gameObject.SetActive(false);
			}
			else
			{
				heroNone.gameObject.SetActive(true);
			}
			List<Item> heroitems = new List<Item>();
			foreach (ItemReward info in heroRewards)
			{
				// Each item is built with count 1 and then given the reward's actual Number.
				Item it = new Item(info.ItemID,1);
				it.Number = info.Number;
				heroitems.Add(it);
			}
			
			List<ItemReward> itemRewards = ItemHelper.getItemRewards(ItemRewards);
			if(itemRewards.Count>0)
			{
				equipNone.gameObject.SetActive(false);
            }
			else
			{
				equipNone.gameObject.SetActive(true);
			}
            List<int> qq = new List<int>();
            foreach (ItemReward reward in itemRewards)
            {
                qq.Add(reward.ItemID);
            }
            List<Item> itemrewards = ItemHelper.analyseRewardItems(itemRewards);

			heroUIList.ShowRewards(heroitems);
			equipUIList.ShowRewards(itemrewards);
			// The equipment slide starts only from the hero slide's completion callback, so the
			// button stays blocked across both animations.
			isPlaying = true;
            heroUIList.SlideShow(() =>
            {
                equipUIList.SlideShow(() =>
                {
                    isPlaying = false;
                });
            });
        }
    }

    /// <summary>
    /// Plays only the equipment slide and clears isPlaying when it ends.
    /// </summary>
    void cva()
    {
        equipUIList.SlideShow(() =>
        {
            isPlaying = false;
        });
    }
}
