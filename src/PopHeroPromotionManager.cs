/*
 * Shows a hero's rank and power before and after promotion, side by side with both heroes' head
 * icons. open takes a list holding the current and the promoted HeroContainer, then asks UIManager
 * for the menu prefab and the head-icon prefab, with the instantiate callbacks listed in the same
 * order as the prefab names. Rank and power text are filled as soon as the menu exists. The head
 * icons wait in Update until both prefabs have arrived, because they are cloned from the head
 * prefab's templates.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using ui;
using utils;
using model;
using model.hero;
using CYMEZO.Game;

public class PopHeroPromotionManager : PopManager
{
	protected const string UI_PREFAB = "PopHeroPromotionMenu";
	protected const string HEROITEM_PREFAB = "heroHeadPrefab";
	
	protected PopHeroPromotionMenu menu;
	protected GameObject window;
	
	/// <summary>
	/// Template objects taken from the head prefab; only the first entry is ever cloned.
	/// </summary>
	protected GameObject[] heroItems;
	protected HeroHeadPrefab heroList;
	
	protected bool needRefresh = false;
	
	protected bool MenuLoaded = false;
	protected bool HeadLoaded = false;
	
	private float lastTime=0;
	
	private HeroContainer hero;
	private HeroContainer toHero;
	
	public override void destory(System.Object arg)
	{
		if (heroList != null)
		{
			heroList.close();
		}
	
		if (menu != null)
		{
			menu.close();
		}
		
		GameObject.Destroy(gameObject);
	}
	
	public override void open(System.Object arg)
	{
		if (arg!=null)
		{
			List<System.Object> objs=(List<System.Object>)arg;
			if (objs[0]!=null)
			{
				hero = (HeroContainer)objs[0];
			}
			if (objs[1]!=null)
			{
				toHero = (HeroContainer)objs[1];
			}
		}
		UIManager.getInstance().openUI(new string[]{UI_PREFAB,HEROITEM_PREFAB},onOpenCompleted,
			new OnInstantiateOver[]{onInstantiated,onHeroItemInstantiated},this.anchor,true);
	}
	
	void onOpenCompleted(GameObject go)
	{
		
	}
	
	/// <summary>
	/// Polls every frame; needRefresh is cleared before initHead runs, so the two icons are built
	/// only once.
	/// </summary>
	void Update()
	{
		if (needRefresh && MenuLoaded && HeadLoaded)
		{
			needRefresh = false;
			initHead();
		}
	}

	void onInstantiated(GameObject window)
	{
		this.window = window;
		if (this.window != null)
		{
			menu = this.window.GetComponent<PopHeroPromotionMenu>();
			menu.registerCloseClick(close);
			MenuLoaded = true;
			needRefresh = true;
			initData();
		}
	}
	
	void onHeroItemInstantiated(GameObject heroItem)
	{
		if (heroItem != null)
		{
			heroList = heroItem.GetComponent<HeroHeadPrefab>();
			heroItems = heroList.atlasPrefab;
			HeadLoaded = true;
		}
	}
	
	void initData()
	{
		if (menu != null)
		{
			// Rank labels are looked up by key, so rank 3 reads the "RANK_3" entry.
			menu.setRank(LanguageCache.Get("RANK_" + hero.Hero.Rank));
			menu.setRankTo(LanguageCache.Get("RANK_" + toHero.Hero.Rank));
			menu.setRankImg(hero.Hero.Rank);
			menu.setRankToImg(toHero.Hero.Rank);
			int power = Calculation.Instance().CalculateHeroPower(hero.Hero);
			int toPower = Calculation.Instance().CalculateHeroPower(toHero.Hero);
			menu.setPower(power + "");
			menu.setPowerTo(toPower + "");
		}
	}
	
	void initHead()
	{
		if (menu != null)
		{
			int heroid=hero.Hero.HeroID;
			GameObject heroObj = GameObject.Instantiate(heroItems[0]) as GameObject;
			if (heroObj != null)
			{
				HeroHeadComponent heroCom = heroObj.GetComponent<HeroHeadComponent>();
				// Builds a fresh container from the hero ID alone, with zeros and null for the
				// other arguments, so the icon is drawn from the ID only.
				HeroContainer heroContainer = HeroUtils.convertToHeroContainer(heroid, 0, 0, null, 0);
				heroCom.setHeadWithArgs(heroContainer, null);
				// Collider off so the head icon takes no clicks.
				heroObj.collider.enabled = false;
			}
			
			heroid=toHero.Hero.HeroID;
			GameObject heroToObj = GameObject.Instantiate(heroItems[0]) as GameObject;
			if (heroToObj != null)
			{
				HeroHeadComponent heroCom = heroToObj.GetComponent<HeroHeadComponent>();
				HeroContainer heroContainer = HeroUtils.convertToHeroContainer(heroid, 0, 0, null, 0);
				heroCom.setHeadWithArgs(heroContainer, null);
				heroToObj.collider.enabled = false;
			}
			
			menu.setIcon(heroObj,heroToObj);
		}
	}
}
