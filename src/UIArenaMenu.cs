/*
 * Arena screen view (prefab UIArenaMenu) driven by view.ui.HeroArenaPanel: rank, team power, the
 * refresh cost or the challenge cooldown with its clearing cost, the rival, win-flag and loss-flag
 * grids (UIRefrence holders the panel fills), the reward chest and the player's formation heads.
 * Every button forwards to the callback its regist method stored; the rival buttons pass on their
 * argument (the rival's GamerID), the others pass null.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIArenaMenu : UIComponent
{
	protected OnEvent buttonCloseClick;
	protected OnEvent buttonFormationClick;
	protected OnEvent buttonRuleClick;
	protected OnEvent buttonRefreshClick;
	protected OnEvent buttonRivalClick;
	protected OnEvent buttonRankClick;
	protected OnEvent buttonRecordClick;
	protected OnEvent buttonCDClick;
	protected OnEvent buttonShopClick;

	public GameObject GridFlag;
	public GameObject GridRival;
	public GameObject GridWinFlag;
	public GameObject hintWin;
	public GameObject hintLose;
	public UISprite ImgRewardBox;

	public UILabel labelRank;
	public UILabel labelPower;
	public UILabel labelGemNum;
	public UILabel labelCDCost;
	public UILabel labelCDTime;
	public GameObject rootRefresh;
	public GameObject rootCD;
	public GameObject btnCleanCD;
	public UIGrid gridFormation;

	public void registCloseClick(OnEvent buttonCloseClick) { this.buttonCloseClick = buttonCloseClick; }
	public void registFormationClick(OnEvent buttonFormationClick) { this.buttonFormationClick = buttonFormationClick; }
	public void registRuleClick(OnEvent buttonRuleClick) { this.buttonRuleClick = buttonRuleClick; }
	public void registRefreshClick(OnEvent buttonRefreshClick) { this.buttonRefreshClick = buttonRefreshClick; }
	public void registRivalClick(OnEvent buttonRivalClick) { this.buttonRivalClick = buttonRivalClick; }
	public void registRankClick(OnEvent buttonRankClick) { this.buttonRankClick = buttonRankClick; }
	public void registRecordClick(OnEvent buttonRecordClick) { this.buttonRecordClick = buttonRecordClick; }
	public void registCDClick(OnEvent buttonCDClick) { this.buttonCDClick = buttonCDClick; }
	public void registShopClick(OnEvent buttonShopClick) { this.buttonShopClick = buttonShopClick; }

	public void setRankTxt(string rank) { labelRank.text = rank; }
	public void setPowerTxt(int power) { labelPower.text = power + string.Empty; }
	public void setGemNum(string num) { labelGemNum.text = num; }
	public void setCDCostTxt(string cost) { labelCDCost.text = cost; }
	public void setCDTimeTxt(string time) { labelCDTime.text = time; }

	/// <summary>
	/// During a cooldown the countdown replaces the refresh button; canClean shows the button
	/// that clears the cooldown.
	/// </summary>
	public void showCD(bool isCD, bool canClean)
	{
		rootCD.SetActive(isCD);
		rootRefresh.SetActive(!isCD);
		btnCleanCD.SetActive(canClean);
	}

	/// <summary>
	/// Replaces the formation heads with the given ones, laid out by the grid.
	/// </summary>
	public void updateFormation(List<GameObject> heads)
	{
		for (int i = gridFormation.transform.childCount - 1; i >= 0; i--)
		{
			Destroy(gridFormation.transform.GetChild(i).gameObject);
		}
		foreach (GameObject head in heads)
		{
			head.transform.parent = gridFormation.transform;
			head.transform.localPosition = Vector3.zero;
			head.transform.localScale = Vector3.one;
		}
		gridFormation.repositionNow = true;
	}

	void onCloseClick() { UIButtonTools.onButtonCancel(); if (buttonCloseClick != null) buttonCloseClick(null); }
	void onFormationClick() { UIButtonTools.onButtonClick(); if (buttonFormationClick != null) buttonFormationClick(null); }
	void onRuleClick() { UIButtonTools.onButtonClick(); if (buttonRuleClick != null) buttonRuleClick(null); }
	void onRefreshClick() { UIButtonTools.onButtonClick(); if (buttonRefreshClick != null) buttonRefreshClick(null); }
	void onRivalClick(object arg) { UIButtonTools.onButtonClick(); if (buttonRivalClick != null) buttonRivalClick(arg); }
	void onRankClick() { UIButtonTools.onButtonClick(); if (buttonRankClick != null) buttonRankClick(null); }
	void onRecordClick() { UIButtonTools.onButtonClick(); if (buttonRecordClick != null) buttonRecordClick(null); }
	void onCDClick() { UIButtonTools.onButtonClick(); if (buttonCDClick != null) buttonCDClick(null); }
	void onShopClick() { UIButtonTools.onButtonClick(); if (buttonShopClick != null) buttonShopClick(null); }
}
