/*
 * Event-battle menu whose setters write straight into its labels, and whose reward list can be
 * refilled. The close, battle and back handlers each call UIButtonTools.onButtonCancel first, then
 * invoke the callback stored by the matching regist method. A handler skips the callback when none
 * is registered, but it still logs.
 */
using System.Collections.Generic;
using UnityEngine;
using CYMEZO.Game;

public class UIActiveBattleMenu : UIComponent
{
	protected OnEvent buttonCloseClick;
	protected OnEvent buttonBackClick;
	protected OnEvent buttonBattleClick;

    public GameObject listItem;
    public UIGrid listGrid;
	public UIRewardsList rewardList;
	public GameObject ImgTime;
	public GameObject[] btnCampaign;

	public UILabel labelActive;
	public UILabel labelName;
	public UILabel labelDesc;
	public UILabel labelTime;
	public UILabel labelRemainTimes;
	public UILabel labelCost;
    public UITable heroTable;
    public UILabel labelCondition;
	public UILabel labelRequireLevel;
	public GameObject rootTime;
	public GameObject rootLevel;

    public void setCondition(string txt)
	{
		labelCondition.text = txt;
	}

	public void setRequireLevel(string txt)
	{
		labelRequireLevel.text = txt;
	}

	public void setActiveTxt(string txt)
	{
		labelActive.text = txt;
	}

	/// <summary>
	/// Clears before showing so that rewards from an earlier display never mix in. Nothing happens
	/// when rewardList is not assigned.
	/// </summary>
	public void ShowRewards(List<Item> items)
	{
		if(rewardList!=null)
		{
			rewardList.ClearRewards();
			rewardList.ShowRewards(items);
		}
	}

	public void setName(string txt)
	{
		labelName.text = txt;
	}

	public void setDesc(string txt)
	{
		labelDesc.text = txt;
	}

	public void setTime(string txt)
	{
		labelTime.text = txt;
	}

    public void setRemainTimes(string txt)
    {
        labelRemainTimes.text = txt;
    }

    public void setCost(string txt)
    {
        labelCost.text = txt;
    }

	public void registBackClick(OnEvent buttonBackClick)
	{
		this.buttonBackClick = buttonBackClick;
	}
	
	public void registBattleClick(OnEvent buttonBattleClick)
	{
		this.buttonBattleClick = buttonBattleClick;
	}

	public void registCloseClick(OnEvent buttonCloseClick)
	{
		this.buttonCloseClick = buttonCloseClick;
	}

	/// <summary>
	/// Passes null to the callback and drops arg. onBattleClick, by contrast, forwards its arg
	/// unchanged.
	/// </summary>
	void onCloseClick(object arg)
	{
		UIButtonTools.onButtonCancel();
		// Rewards are cleared on close even when no close callback is registered.
		if(rewardList!=null)
		{
			rewardList.ClearRewards();
		}
		if (buttonCloseClick != null)
		{
			buttonCloseClick(null);
		}
		Debug.Log("onCloseClick");
	}
	
	void onBattleClick(object arg)
	{
        UIButtonTools.onButtonCancel();
        if (buttonBattleClick != null)
		{
			buttonBattleClick(arg);
		}
		Debug.Log("onBattleClick");
	}
	
	void onBackClick()
	{
        UIButtonTools.onButtonCancel();
        if (buttonBackClick != null)
		{
			buttonBackClick(null);
		}
		Debug.Log("onBackClick");
	}
}
