/*
 * The quest menu forwards button presses to callbacks registered by its owner, and marks which tab
 * is selected. Each register method stores one callback, and each private handler plays the click
 * or cancel sound, calls the callback if one is set, and writes a log line. The achievement reward
 * handler plays no sound. showTabButton swaps tab sprites and colliders so that the selected tab
 * looks pressed and cannot be clicked again. The index constants and name prefixes are shared with
 * subclasses.
 */
using System.Collections.Generic;
using UnityEngine;
using model;
using COTK;
using COTK.Controllers;

using DrasaNia.Framework;
using CYMEZO.Game;
using DrasaNia;
/// <summary>
/// 所有的消息弹出式的窗口都应该从UIComponent继承，这个基类提供了弹出式窗口的动画，背景打开关闭等，以及一些快速获取基本UI资源的接口
/// </summary>

public class UIQuestMenu : UIComponent
{
	private int index = 0;
	protected OnEvent buttonCloseClick;
	protected OnEvent buttonFinishClick;
	protected OnEvent buttonForwardClick;
	protected OnEvent buttonRefreshClick;
	protected OnEvent buttonAcceptClick;
	protected OnEvent buttonQuitClick;
	protected OnEvent buttonTabClick;
	protected OnEvent buttonAchiveRewardClick;
	protected OnEvent buttonQuestClick;

	public GameObject[] rootTab;
	public GameObject[] listRoot;
	public GameObject[] listItem;
	public GameObject cacheRoot;
	public UIGrid[] gridRoot;
	public UIPanel root;
	public GameObject[] tabBtn;
	public GameObject HintLabel;//任务为空提示

	/// <summary>
	/// Entries 1 to 4 are repeated at 5 to 8, so index n and index n+4 give the same name.
	/// </summary>
	protected string[] rewardName = new string[]{string.Empty,"Money","RMB","Wine","icon_rmb","Money","RMB","Wine","icon_rmb"};
	/// <summary>
	/// Element 0 is the sprite for tabs that are not selected, element 1 the sprite for the
	/// selected tab.
	/// </summary>
	protected string[] btnName = new string[]{"label_on","label_down"};
	
	/// <summary>
	/// Index constants kept for subclasses; several share the same value, for example
	/// LISTQUEST_SLIDER and LISTQUEST_DATA are both 1.
	/// </summary>
	protected static int LISTQUEST_SLIDER = 1;
	protected static int LISTQUEST_STAR1 = 2;
	protected static int LISTQUEST_STAR2 = 3;
	protected static int LISTQUEST_STAR3 = 4;
	protected static int LISTQUEST_LABELDESC = 5;
	protected static int LISTQUEST_LABELNAME = 6;
	protected static int LISTQUEST_IMGREWARD1 = 7;
	protected static int LISTQUEST_IMGREWARD2 = 8;
	protected static int LISTQUEST_LABELREWARD1 = 9;
	protected static int LISTQUEST_LABELREWARD2 = 10;
	protected static int LISTQUEST_DATA = 1;
	protected static int LISTQUEST_BTNREWARD = 0;
	protected static int LISTQUEST_LABEL = 0;
	protected static string MAIN_PREFIX = "renwuming1";
	protected static string SUB_PREFIX = "renwu1"; 
	
	//临时修改，做引导修改
	public void registAchiveRewardClick(OnEvent buttonAchiveRewardClick)
	{
		this.buttonAchiveRewardClick = buttonAchiveRewardClick;
	}
	
	public void registQuestClick(OnEvent buttonQuestClick)
	{
		this.buttonQuestClick = buttonQuestClick;
	}
	
	public void registCloseClick(OnEvent buttonCloseClick)
	{
		this.buttonCloseClick = buttonCloseClick;
	}
	
	public void registFinishClick(OnEvent buttonFinishClick)
	{
		this.buttonFinishClick = buttonFinishClick;
	}
	
	public void registAcceptClick(OnEvent buttonAcceptClick)
	{
		this.buttonAcceptClick = buttonAcceptClick;
	}
	
	public void registQuitClick(OnEvent buttonQuitClick)
	{
		this.buttonQuitClick = buttonQuitClick;
	}
	
	public void registForwardClick(OnEvent buttonForwardClick)
	{
		this.buttonForwardClick = buttonForwardClick;
	}
	
	public void registRefreshClick(OnEvent buttonRefreshClick)
	{
		this.buttonRefreshClick = buttonRefreshClick;
	}
	
	public void registTabClick(OnEvent buttonTabClick)
	{
		this.buttonTabClick = buttonTabClick;
	}
	
	/// <summary>
	/// The callback always receives null, whatever argument the click passed in.
	/// </summary>
	private void onCloseClick(object arg)
	{
		utils.UIButtonTools.onButtonCancel();
		if (buttonCloseClick != null)
		{
			buttonCloseClick(null);
		}
		Debug.Log("onCloseClick");
	}
	
	
	/// <summary>
	/// Passes the click argument through unchanged.
	/// </summary>
	private void onGetAchiveRewardClick(object arg)
	{
		if (buttonAchiveRewardClick != null)
		{
			buttonAchiveRewardClick(arg);
		}
		Debug.Log("onGetAchiveRewardClick");
	}
	//由于任务图子层级不匹配
	private void onAcceptClick()
	{
		utils.UIButtonTools.onButtonClick();
		if (buttonAcceptClick != null)
		{
			buttonAcceptClick(null);
		}
		Debug.Log("onAcceptClick");
	}
	//由于任务图子层级不匹配
	private void onQuitClick()
	{
		utils.UIButtonTools.onButtonClick();
		if (buttonQuitClick != null)
		{
			buttonQuitClick(null);
		}
		Debug.Log("onQuitClick");
	}
	//由于任务图子层级不匹配
	private void onFinishClick()
	{
		utils.UIButtonTools.onButtonClick();
		if (buttonFinishClick != null)
		{
			buttonFinishClick(null);
		}
		Debug.Log("onFinishClick");
	}
	/// <summary>
	/// Like the other handlers that take an argument, this passes it to the callback untouched.
	/// </summary>
	private void onForwardClick(object arg)
	{
		utils.UIButtonTools.onButtonClick();
		if (buttonForwardClick != null)
		{
			buttonForwardClick(arg);
		}
		Debug.Log("onForwardClick:");
	}
	private void onRefreshClick(object arg)
	{
		utils.UIButtonTools.onButtonClick();
		if (buttonRefreshClick != null)
		{
			buttonRefreshClick(arg); 
		}
		Debug.Log("onRefreshClick:");
	}
	private void onTabClick(object arg)
	{
		utils.UIButtonTools.onButtonClick();
		if (buttonTabClick != null)
		{
			buttonTabClick(arg);
		}
		Debug.Log("onTabClick:");
	}
	
	private void onQuestClick(object arg)
	{
		utils.UIButtonTools.onButtonClick();
		if (buttonQuestClick != null)
		{
			buttonQuestClick(arg);
		}
		Debug.Log("onQuestClick:");
	}

	/// <summary>
	/// An index outside the tab range leaves every tab unselected and clickable.
	/// </summary>
	public void showTabButton(int index)
	{
		for (int i = 0; i < tabBtn.Length; i++)
		{
			UISprite tmpSprite = tabBtn[i].GetComponent<UISprite>();
			if (i == index)
			{
				tmpSprite.spriteName = btnName[1];
				// Disabling the collider keeps the current tab from firing another tab click.
				tabBtn[i].collider.enabled = false;
			}
			else
			{	
				tmpSprite.spriteName = btnName[0];
				tabBtn[i].collider.enabled = true;
			}
		}
	}
	
	public void showQuestDetail(QuestProgress quest)
	{
		
	}
	
	protected void showQuestReward(QuestSource questSource)
	{

	}
	
	public void setReward(int index, int type, string val)
	{
	}

	public void updateMenu(List<QuestProgress> questList, int index)
	{
	}
}
