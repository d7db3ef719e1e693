/*
 * Shows the guild boss pop-up: the boss's hero line-up, a de-duplicated drop reward list, a health
 * bar and buttons whose actions are supplied by the caller. The caller registers callbacks through
 * the register methods and fills the labels, icon, formation and drop list through the setters.
 * Opening the window pushes its panel onto UIPopManager and hooks OnUIClose. On close, the window
 * pops itself, clears the rewards and returns every pooled hero head to ComponentCache. The pooled
 * heads are tracked in lists so that a later open starts from an empty grid.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CYMEZO.Game;
using utils;
using model;
using model.hero;
using ui;

public class PopGuildBossMenu : UIComponent
{
		/// <summary>
		/// Caller-supplied actions for each button. A handler does nothing beyond its sound and log
		/// while the matching field is still null.
		/// </summary>
		protected OnEvent buttonCloseClick;
		protected OnEvent buttonChallengeClick;
		protected OnEvent buttonChangeClick;
		protected OnEvent buttonHintPress;
		protected OnEvent buttonHintRelease;
		protected OnEvent buttonBuyClick;

		public UIPanel root;
		public UILabel LabelDesc;
		public UILabel LabelCostNum;	
		public UILabel LabelName;	
		public UILabel LabelFormationName;	
		public UILabel LabelEffect;	
		public UILabel LabelLevel;	
		public UISprite ImgCost;
		public UISprite ImgReward;	
	
		public GameObject btnHint;
		public GameObject btnBuy;
		public GameObject IconPos;
		public GameObject ResIcon;
		public GameObject rootLimit;
		public GameObject goButton;
		
		public UIGrid FormationGrid;
		
		public GameObject commonBG;
		public GameObject midBG;
		
		public UIGrid DropGrid;
		public UIPanel listPanel;
		
		/// <summary>
		/// Makes setDropList build the reward list only once per open. It is reset in
		/// RecycleHeroes.
		/// </summary>
		private bool isDropSet;
		public UIRewardsList rewardList;

		public UILabel labelFastTime;
		public UILabel labelHP;
		public UISlider sliderHP;
		
		public GameObject FastTime;
		
		
	/// <summary>
	/// The reward list panel is set one depth above the root panel so that it draws over the
	/// window.
	/// </summary>
	public override void open()
	{
		ui.UIPopManager.getInstence ().pushWindows (root);
		listPanel.depth = root.depth + 1;
		AddOnCloseComplete(OnUIClose);
		transform.localPosition = new Vector3(0, 0, -3000);
		base.open ();
	}
	
	/// <summary>
	/// heroToRecycle and heroToShowFormation hold the same formation heads, and heroItemToRecycle
	/// holds the boss icon head. Every head in these lists was taken from ComponentCache and must
	/// be pooled again on close.
	/// </summary>
	private List<GameObject> heroToRecycle = new List<GameObject>();
	private List<GameObject> heroItemToRecycle = new List<GameObject>();
	private List<GameObject> ItemToRecycle = new List<GameObject>();
	
	private List<GameObject> heroToShowFormation = new List<GameObject>();
	
	/// <summary>
	/// Runs after the close animation completes, because open registered it with
	/// AddOnCloseComplete.
	/// </summary>
	private void OnUIClose()
	{
		rewardList.ClearRewards();
		
		ui.UIPopManager.getInstence ().popWindows (root);
		
		RecycleHeroes();
	}
	
	/// <summary>
	/// Restores each pooled object's tint, scale and grey state before pooling it, so the next user
	/// of the object gets a plain head. The grids are then detached so they no longer lay out
	/// objects that now belong to the pool.
	/// </summary>
	private void RecycleHeroes()
	{
		foreach(var tp in heroToRecycle)
		{
			NGUItools.SpriteChangeToColor (tp, Color.white, true);
			tp.transform.localScale = Vector3.one;
			tp.SetActive (false);
			tp.GetComponent<HeroHeadComponent> ().setGrey(false);
			ui.ComponentCache.GetInstance ().Pool<HeroHeadComponent> (tp);
		}

		foreach(var tp in heroItemToRecycle)
		{
			NGUItools.SpriteChangeToColor (tp, Color.white, true);
			tp.transform.localScale = Vector3.one;
			tp.SetActive (false);
			tp.GetComponent<HeroHeadComponent> ().setGrey(false);
			ui.ComponentCache.GetInstance ().Pool<HeroHeadComponent> (tp);
		}
		
		foreach(var tp in ItemToRecycle)
		{
			NGUItools.SpriteChangeToColor (tp, Color.white, true);
			tp.transform.localScale = Vector3.one;
			tp.SetActive (false);
			tp.GetComponent<EquipItemComponent> ().setGrey(false);
			ui.ComponentCache.GetInstance ().Pool<EquipItemComponent> (tp);
		}
		
		// Clearing the flag lets the next open build the drop list again.
		isDropSet = false;
		
		FormationGrid.transform.DetachChildren ();
		DropGrid.transform.DetachChildren();

		heroItemToRecycle.Clear();
		heroToRecycle.Clear();
		ItemToRecycle.Clear();
		heroToShowFormation.Clear();
	}
	
	public void registerBuyClick(OnEvent buttonBuyClick)
	{
		this.buttonBuyClick = buttonBuyClick;
	}
	
	public void registerHintPressClick(OnEvent buttonHintPress)
	{
		this.buttonHintPress = buttonHintPress;
	}
	
	public void registerHintReleaseClick(OnEvent buttonHintRelease)
	{
		this.buttonHintRelease = buttonHintRelease;
	}
	
	public void registerChangeClick(OnEvent buttonChangeClick)
	{
		this.buttonChangeClick = buttonChangeClick;
	}
	
	public void registerChallengeClick(OnEvent buttonChallengeClick)
	{
		this.buttonChallengeClick = buttonChallengeClick;
	}
	
	public void registerCloseClick(OnEvent buttonCloseClick)
	{
		this.buttonCloseClick = buttonCloseClick;
	}
	
	/// <summary>
	/// Every button handler ignores input unless the window is open, and passes null to its
	/// callback. The close handler uses the cancel sound call and the others use the click call.
	/// </summary>
	private void onBuyClick(object arg)
	{
		if (!isOpenedUI())
        {
            return;
        }
		
		UIButtonTools.onButtonClick();
		
		if (buttonBuyClick != null)
        {
            buttonBuyClick(null);
        }
        Debug.Log("onBuyClick");
	}
	
	private void onHintPress(object arg)
	{
		if (!isOpenedUI())
        {
            return;
        }
		
		UIButtonTools.onButtonClick();
		
		if (buttonHintPress != null)
        {
            buttonHintPress(null);
        }
        Debug.Log("onHintPress");
	}
	
	private void onHintRelease(object arg)
	{
		if (!isOpenedUI())
        {
            return;
        }
		
		UIButtonTools.onButtonClick();
		
		if (buttonHintRelease != null)
        {
            buttonHintRelease(null);
        }
        Debug.Log("onHintRelease");
	}
	
	private void onChangeClick(object arg)
	{
		if (!isOpenedUI())
        {
            return;
        }
		
		UIButtonTools.onButtonClick();
		
		if (buttonChangeClick != null)
        {
            buttonChangeClick(null);
        }
        Debug.Log("onChangeClick");
	}
	
	private void onChallengeClick(object arg)
	{
		if (!isOpenedUI())
        {
            return;
        }
		
		UIButtonTools.onButtonClick();
		
		if (buttonChallengeClick != null)
        {
            buttonChallengeClick(null);
        }
        Debug.Log("onChallengeClick");
	}
	
	private void onCloseClick(object arg)
	{
		if (!isOpenedUI())
        {
            return;
        }
		
		UIButtonTools.onButtonCancel();
		
		if (buttonCloseClick != null)
        {
            buttonCloseClick(null);
        }
        Debug.Log("onCloseClick");
	}
	
	public void setDescName(string desc)
	{
		LabelDesc.text = desc;
	}
	
	public void setCostNum(string num)
	{
		LabelCostNum.text = num;
	}
	
	public void setFormationName(string power)
	{
		LabelFormationName.text = power;
	}
	
	public void setName(string name)
	{
		LabelName.text = name;
	}
	
	public void setEffect(string effect)
	{
		LabelEffect.text = effect;
	}
	
	public void setLevel(string level)
	{
		LabelLevel.text = level;
	}
	
	public void setFastTime(string time)
	{
		labelFastTime.text = time;
	}
	
	/// <summary>
	/// hp is a fraction from 0 to 1. For example, 0.5 moves the slider to half and writes "50%".
	/// </summary>
	public void setSliderHP(float hp)
	{
		sliderHP.value = hp;
		labelHP.text = hp * 100 + "%";
	}
	
	/// <summary>
	/// Only the button's tint changes here, white when enabled and grey when disabled. The
	/// challenge handler itself does not check this state.
	/// </summary>
	public void SetGoButtonEnable(bool goEnable)
	{
		if (goEnable)
		{
			NGUItools.SpriteChangeToColor (goButton, Color.white, true);
		}
		else
		{
			NGUItools.SpriteChangeToGrey (goButton, true);
		}
	}
	
	/// <summary>
	/// Heads from earlier calls are reused. New heads are taken from the pool only for the
	/// shortfall, and the total is capped at five. For example, a 3-hero formation on an empty
	/// window takes 3 heads. A later 5-hero formation takes 2 more. A 7-hero formation stops at 5
	/// heads, so the last two entries are not shown.
	/// </summary>
	public void SetFormation(List<KeyValuePair<HeroContainer, bool>> formation) 
	{
		List<GameObject> tmpHeroToRecycle = new List<GameObject>();
		
		int counts = formation.Count - heroToRecycle.Count;
		while(counts > 0 && heroToRecycle.Count < 5)
		{
			counts--;
			HeroHeadComponent tmp = ui.ComponentCache.GetInstance().Take<HeroHeadComponent>(FormationGrid.gameObject, string.Empty);
			heroToRecycle.Add(tmp.gameObject);
			heroToShowFormation.Add(tmp.gameObject);
		}
		
		int index = 0;
		foreach(var tp in heroToShowFormation)
		{
			HeroHeadComponent tmpHeroComponent = tp.GetComponent<HeroHeadComponent>();
			// Heads beyond the formation's length are hidden rather than pooled. The value false
			// in a pair greys out that hero.
			if(formation.Count > index)
			{
				// Turning the object off and on again makes Unity run its disable and enable
				// handling before the new hero is set.
				tp.SetActive(false);
				tp.SetActive(true);
	
				HeroContainer heroContainer = formation[index].Key;
				tmpHeroComponent.setHero(heroContainer);
				if (! formation[index].Value)
				{
					tmpHeroComponent.setGrey(true);
				}
				else
				{
					tmpHeroComponent.setGrey(false);
				}
			}
			else
			{
				tp.SetActive(false);
			}
			index ++;
		}
		
		foreach(var tmp in heroToShowFormation)
		{
			tmp.transform.parent = FormationGrid.transform;
			tmp.transform.localScale = new Vector3(0.7f,0.7f,0.7f);
			tmp.transform.localPosition = Vector3.zero;
		}
		// The grid lays out its children on its next update.
		FormationGrid.repositionNow = true;
	}
	
	/// <summary>
	/// Hero drops come first and equipment drops after them, each as a count of 1. Duplicate item
	/// IDs are dropped within each list only, so an ID found in both lists appears twice. Either
	/// list may be null.
	/// </summary>
	public void setDropList(List<ItemDrop> heroDropItems, List<ItemDrop> equipDropItems){
		if(isDropSet){
			return;
		}
		isDropSet = true;
		List<Item> rewards = new List<Item> ();
 		if(heroDropItems != null)
		{
			List<int> tmp1 = new List<int>();
			foreach(ItemDrop itemDrop in heroDropItems)
			{
				if(tmp1.Contains(itemDrop.ItemID)){
					continue;
				}
				tmp1.Add(itemDrop.ItemID);
				ItemReward rew = new ItemReward();
				rew.ItemID = itemDrop.ItemID;
				rew.Number =1;
				Item item = ItemHelper.createItem(itemDrop.ItemID,1);
				rewards.Add(item);
			}
		}
		
		if(equipDropItems!= null)
		{
			List<int> tmp2 = new List<int>();
			foreach(ItemDrop itemDrop in equipDropItems)
			{
				if(tmp2.Contains(itemDrop.ItemID)){
					continue;
				}
				tmp2.Add(itemDrop.ItemID);
				ItemReward rew = new ItemReward();
				rew.ItemID = itemDrop.ItemID;
				rew.Number =1;
				Item item = ItemHelper.createItem(itemDrop.ItemID,1);
				rewards.Add(item);
			}
		}
		
		if(rewardList!=null){
			rewardList.ClearRewards();
			rewardList.ShowRewards(rewards);
		}
	}
	
	/// <summary>
	/// If IconPos already has a child, that head is reused. Otherwise a head is taken from the pool
	/// and tracked for recycling.
	/// </summary>
	public void setIcon(HeroContainer icon)
	{
		HeroHeadComponent tmp = null;
		if(IconPos.transform.childCount >0){
        	tmp = IconPos.transform.GetChild(0).gameObject.GetComponent<HeroHeadComponent>();
		}else{
			tmp = ui.ComponentCache.GetInstance().Take<HeroHeadComponent>(IconPos, string.Empty);
			heroItemToRecycle.Add(tmp.gameObject);
		}
		
				// Only the common background part is shown with the head.
				List<HeroHeadComponent.HeroHeadPart> tmpShowParts = new List<HeroHeadComponent.HeroHeadPart>();
		tmpShowParts.Add(HeroHeadComponent.HeroHeadPart.commonBG);
		tmp.setHeadWithArgs(icon, tmpShowParts);

		// Detaching every child and re-parenting only this head leaves exactly one head under
		// IconPos.
		IconPos.transform.DetachChildren();
		tmp.transform.parent = IconPos.transform;
		tmp.transform.localPosition = Vector3.zero;
		tmp.transform.localScale = new Vector3(1,1,1);
	}
	
}
