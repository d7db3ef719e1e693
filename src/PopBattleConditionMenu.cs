/*
 * Fills a battle-detail pop-up with the battle's name, description, cost, formation name, a
 * portrait icon, the player's team, up to three rule lines marked met or unmet, and the possible
 * drops. Portraits taken from ComponentCache are recorded in recycle lists when they are created.
 * OnUIClose, which open registers, then clears the reward list, pops the window and returns those
 * objects to the pool, so the next opening starts empty. isDropSet makes setDropList take effect
 * only once per opening, because only RecycleHeroes resets it. Button presses reach handlers
 * registered from outside, always with a null argument and only while the window counts as opened.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using COTK.Utils;
using CYMEZO.Game;
using ui;

public class PopBattleConditionMenu : UIComponent
{

	protected OnEvent buttonCloseClick;
	protected OnEvent buttonChallengeClick;
	protected OnEvent buttonChangeClick;
	
	public	UIPanel   root;
	public	UILabel   LabelDesc;
	public	UILabel   LabelCostNum;
	public  UILabel   LabelName;
	public  UILabel	  LabelFormationName;
	
	public	GameObject IconPos;
	public	GameObject ResIcon;
	
	public	GameObject rootLimit;
	
	public	GameObject goButton;
	
	public  UIGrid FormationGrid;
	
	/// <summary>
	/// Formation portraits; they are the same objects as heroToShowFormation and are kept for
	/// pooling.
	/// </summary>
	private List<GameObject> heroToRecycle = new List<GameObject>() ;
	/// <summary>
	/// Holds the portrait that setIcon takes from the pool.
	/// </summary>
	private List<GameObject> heroItemToRecycle = new List<GameObject>() ;
	
	private List<GameObject> ItemToRecycle = new List<GameObject>() ;
	
	public  GameObject commonBG;
	public  GameObject midBG;
	
	public  UIGrid DropGrid;
	
	/// <summary>
	/// Display order of the formation portraits; entry i shows formation entry i.
	/// </summary>
	private List<GameObject> heroToShowFormation = new List<GameObject>() ;
	
	public TweenPosition bottomTween;
	
	public UIPanel   listPanel;

	private bool isDropSet= false;

	public UIRewardsList rewardList;

	public override void open()
	{
		UIPopManager.getInstence().pushWindows(root);
		// Puts the list panel one depth above the root panel so that it draws on top.
		listPanel.depth = root.depth+1;
		AddOnCloseComplete(OnUIClose);
		
		base.open();
	}
	
	private void OnUIClose()
	{
		rewardList.ClearRewards();
		UIPopManager.getInstence().popWindows(root);
		RecycleHeroes();
	}
	
	private void RecycleHeroes()
	{
		// Each object is set back to white, scale one and inactive before pooling; the icon
		// portrait is also un-greyed. The grids are then detached and the lists emptied, so a
		// later SetFormation takes fresh portraits.
		foreach(GameObject obj in heroToRecycle)
		{
			utils.NGUItools.SpriteChangeToColor(obj,Color.white);
			obj.transform.localScale = Vector3.one;
			obj.SetActive(false);
			ComponentCache.GetInstance().Pool<HeroHeadComponent>(obj);
		}
		
		foreach(GameObject obj in heroItemToRecycle)
		{
			utils.NGUItools.SpriteChangeToColor(obj,Color.white);
			obj.transform.localScale = Vector3.one;
			obj.SetActive(false);
			obj.GetComponent<HeroHeadComponent>().setGrey(false);
			ComponentCache.GetInstance().Pool<HeroHeadComponent>(obj);
		}
		
		foreach(GameObject obj in ItemToRecycle)
		{
			utils.NGUItools.SpriteChangeToColor(obj,Color.white);
			obj.transform.localScale = Vector3.one;
			obj.SetActive(false);
			obj.GetComponent<EquipItemComponent>().setGrey(false);
			ComponentCache.GetInstance().Pool<EquipItemComponent>(obj);
		}
		
		isDropSet = false;
		FormationGrid.transform.DetachChildren();
		DropGrid.transform.DetachChildren();

		heroItemToRecycle.Clear();
		heroToRecycle.Clear();
		ItemToRecycle.Clear();
		heroToShowFormation.Clear();
	}
	
	public	void	registerChangeClick(OnEvent buttonChangeClick)
	{
		this.buttonChangeClick = buttonChangeClick;
	}
	public	void	registerChallengeClick(OnEvent buttonChallengeClick)
	{
		this.buttonChallengeClick = buttonChallengeClick;
	}
	public	void	registerCloseClick(OnEvent buttonCloseClick)
	{
		this.buttonCloseClick = buttonCloseClick;
	}
	
	private void onChangeClick(object arg) 
	{
		if ( !isOpenedUI() )
			return;

		UIButtonTools.onButtonClick();
		if ( buttonChangeClick != null)
		{
			buttonChangeClick(null);
		}
		Debug.Log("onChangeClick");
	}
	private void onChallengeClick(object arg) 
	{
		if ( !isOpenedUI() )
			return;

		UIButtonTools.onButtonClick();
	
		if ( buttonChallengeClick != null)
		{
			buttonChallengeClick(null);
		}
		Debug.Log("onChallengeClick");
	}
	private void onCloseClick(object arg) 
	{	
		if ( !isOpenedUI() )
			return;

		UIButtonTools.onButtonCancel();
		
		if ( buttonCloseClick != null)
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
	
	
	public void SetGoButtonEnable(bool goEnable)
	{
		if(goEnable)
		{
			utils.NGUItools.SpriteChangeToColor(goButton,Color.white);
		}
		else
		{
			utils.NGUItools.SpriteChangeToGrey(goButton);
		}
	}
	
	public void SetFormation(List<KeyValuePair<model.hero.HeroContainer,bool>> formation)
	{
		// Takes only as many new portraits as the formation has beyond those already held, and
		// never holds more than five. For example, with 3 held and 6 heroes, count is 3 but the
		// loop stops after adding 2.
		int count = formation.Count-heroToRecycle.Count;
		while(count>0 && heroToRecycle.Count <5)
		{
			count--;		
			HeroHeadComponent obj = ComponentCache.GetInstance().Take<HeroHeadComponent>(FormationGrid.gameObject,string.Empty);
			heroToRecycle.Add(obj.gameObject);
			heroToShowFormation.Add(obj.gameObject);
		}
		
		int index = 0;
		foreach(GameObject obj in heroToShowFormation)
		{		
			HeroHeadComponent com = obj.GetComponent<HeroHeadComponent>();
			// A portrait with a matching entry shows that hero, greyed when the entry's bool is
			// false. Portraits beyond the formation's length are hidden.
			if(formation.Count>index)
			{
				obj.SetActive(false);
				obj.SetActive(true);
				
				model.hero.HeroContainer hero = formation[index].Key;
				com.setHero(hero);
				
				if(!formation[index].Value)
				{
					com.setGrey(true);
				}
				else
				{
					com.setGrey(false);
				}
			}
			else
			{
				obj.SetActive(false);
			}

			index++;
			
		}
		
		// Every portrait is reparented under the grid at 0.7 scale, then repositionNow lays them
		// out.
		foreach(GameObject obj in heroToShowFormation)
		{			
			obj.transform.parent = FormationGrid.transform;	
			obj.transform.localScale = new Vector3(0.7f,0.7f,0.7f);
			obj.transform.localPosition = Vector3.zero;			
		}

		FormationGrid.repositionNow = true;
	}
	
	public void SetRules(List<CampaignRule> totalRules,List<CampaignRule> matchedRules)
	{
		// Each child of rootLimit is a rule row with a label at position 0 and a sprite at
		// position 1. All rows are blanked first.
		UIRefrence refrence = rootLimit.GetComponent<UIRefrence>();
		
		for(int i = 0 ; i < refrence.objs.Length;i++)
		{
			UIRefrence itemRefrence = refrence.objs[i].GetComponent<UIRefrence>();
			itemRefrence.objs[0].GetComponent<UILabel>().text = string.Empty;
			itemRefrence.objs[1].GetComponent<UISprite>().spriteName = string.Empty;
		}
		
		int index = 0;
		// There are always three slots. A slot with no rule gets a new CampaignRule whose
		// description is still written, and the loop stops early if fewer than three rows exist.
		for(int i = 0 ; i < 3 ;i++)
		{			
			CampaignRule rule = new CampaignRule();
			if(totalRules!= null && totalRules.Count > i)
			{
				rule = totalRules[i];
			}
			
			UIRefrence itemRefrence = refrence.objs[index].GetComponent<UIRefrence>();
			itemRefrence.objs[0].GetComponent<UILabel>().text = RuleHelper.GetDescription(rule);

			// A matched rule turns white with the "ok" sprite. An unmatched one turns red and gets
			// "gantan" only when a real rule fills the slot, so an empty slot has red text and no
			// sprite.
			if(matchedRules != null && matchedRules.Contains(rule))
			{
				itemRefrence.objs[0].GetComponent<UILabel>().color = Color.white;
				itemRefrence.objs[1].GetComponent<UISprite>().spriteName="ok";
			}
			else
			{
				itemRefrence.objs[0].GetComponent<UILabel>().color = Color.red;
				if(totalRules!= null && totalRules.Count > i)
				{
					itemRefrence.objs[1].GetComponent<UISprite>().spriteName="gantan";
				}
			}
			
			index++;

			if(index>=refrence.objs.Length)
				break;
		}
	}
	
	public void showMidGrid(bool isShow)
	{
		if(isShow)
		{
			// Swaps the backgrounds and moves the tween's object straight to its end or start
			// position without animating.
			commonBG.SetActive(false);
			midBG.SetActive(true);
			bottomTween.transform.localPosition = 	bottomTween.to;
			
			
		}
		else
		{
			commonBG.SetActive(true);
			midBG.SetActive(false);
			bottomTween.transform.localPosition = 	bottomTween.from;
			
		}
	}
	
	public void setDropList(List<ItemDrop> heroDropItems, List<ItemDrop> equipDropItems , List<int> dropList)
	{
		// A second call before the window closes is ignored, even when the lists differ.
		if(isDropSet)
		{
			return;
		}
		isDropSet = true;

		List<Item> itemList = new List<Item>();
		// Hero drops and equipment drops are each reduced to one item per ItemID, with count 1, in
		// first-seen order, and heroes come first. For example, hero IDs 5, 5, 7 give two items.
		if(heroDropItems != null)
		{
			List<int> IDPool = new List<int>();
			foreach(ItemDrop bag in heroDropItems)
			{
				if(!IDPool.Contains(bag.ItemID))
				{
					IDPool.Add(bag.ItemID);
					
					Item item = ItemHelper.createItem(bag.ItemID,1);
					itemList.Add(item);
				}
			}
		}

		if(equipDropItems != null)
		{
			List<int> IDPool = new List<int>();
			foreach(ItemDrop bag in equipDropItems)
			{
				if(!IDPool.Contains(bag.ItemID))
				{
					IDPool.Add(bag.ItemID);
					
					Item item = ItemHelper.createItem(bag.ItemID,1);				
					itemList.Add(item);
				}
			}
		}
		
		if( rewardList != null)
		{
			rewardList.ClearRewards();
			rewardList.ShowRewards(itemList);
		}
	}
	
	public void setIcon(model.hero.HeroContainer icon)
	{
		// Reuses a portrait already under IconPos; otherwise one is taken from the pool and
		// recorded for recycling.
		HeroHeadComponent comp = null;
		
		if(IconPos.transform.childCount>0)
		{
			comp = IconPos.transform.GetChild(0).gameObject.GetComponent<HeroHeadComponent>();
		}
		else
		{
			comp = ComponentCache.GetInstance().Take<HeroHeadComponent>(IconPos,string.Empty);
            heroItemToRecycle.Add(comp.gameObject);
		}
		
        List<HeroHeadComponent.HeroHeadPart> hideFlags = new List<HeroHeadComponent.HeroHeadPart>();
        hideFlags.Add(HeroHeadComponent.HeroHeadPart.commonBG);
        comp.setHeadWithArgs(icon, hideFlags);
		// Detaching and reparenting leaves this portrait as IconPos's only child, at the local
		// origin and scale one.
		IconPos.transform.DetachChildren();
		comp.transform.parent = IconPos.transform;
		comp.transform.localPosition = Vector3.zero;
		comp.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
	}
}
