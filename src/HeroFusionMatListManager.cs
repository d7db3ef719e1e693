/*
 * Picker for fusion materials. openList takes the caller's material list as its working list, so
 * each pick or unpick changes the caller's list directly. It also takes a selection callback, an
 * optional shared background and the maximum number of picks. Only heroes of category HERO from
 * the rest list are shown. A star rule greys or blocks heroes: five-star heroes never count,
 * four-star heroes do not count when five picks are allowed, and after the first pick only heroes
 * of that pick's star level count. transToGameobject applies the rule when a head is drawn, and
 * heroButtonClick applies it again when a head is clicked.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using CYMEZO.Game;
using model;
using model.hero;
using utils;
using ui;

public class HeroFusionMatListManager : HeroMergeMatListManager
{
	/// <summary>
	/// Filled from args[3] (3 or 5 from the fusion menu). If that argument is missing it keeps its
	/// previous value; at 0 no hero can be added.
	/// </summary>
	protected int maxNumber;
	
	public HeroFusionMatListManager() : base()
    {
    }
	
	protected override List<HeroContainer> getHeroList()
    {
		// 检测自己武将列表
		List<HeroContainer> originalList = HeroHelper.GetRestHeroList(LocalCache.Gamer);
		List<HeroContainer> newList = new List<HeroContainer>();
		foreach(HeroContainer h in originalList)
		{
			if(h.Hero.Data.Type == HeroCategoryEnum.HERO)
			{
				newList.Add(h);
            }
		}
		return newList;
	}
	
	/// <summary>
	/// Expects a four-entry array: material list, selection callback, background and maximum count.
	/// A null entry keeps the default. Each open starts with a fresh empty list and no mergeHero,
	/// unless a list is passed in.
	/// </summary>
	protected override void openList(object arg)
    {
		GameObject parent	= null;
		heroMatList = new List<HeroContainer>();
		mergeHero 	= null;
		
		if(arg != null)
		{
			object[] argList = (object[])arg;
			if(argList[0] != null)
			{
				heroMatList = (List<HeroContainer>)argList[0];
			}
			
			if(argList[1] != null)
			{
				heroMatSelect = (OnEvent) argList[1];
			}
			
			if(argList[2] != null)
			{
				parent = (GameObject) argList[2];
			}
			if(argList[3] != null)
			{
				maxNumber = (int)argList[3];
			}
		}
		
		// Without a background, the window, background and panel prefabs are loaded together. With
		// one, it is reused and isHasBG is set, so destoryList leaves it open.
		windowBG = parent;
		if (windowBG == null) {
			string[] assetPath 				= new string[3];
			assetPath[0]					= UI_PREFAB;
			assetPath[1]					= BG_PREFAB;
			assetPath[2]					= PANEL_PREFAB;
			
			OnInstantiateOver[] listenerArr	= new OnInstantiateOver[3];
			listenerArr[0]					= onInstantiated;
			listenerArr[1]					= onBgInstantiated;
			listenerArr[2]					= onPanelInstantiated;
			
			UIManager.getInstance ().openUI (assetPath, onOpenCompleted, listenerArr, anchor, true);
		} 
		else 
		{
			isHasBG = true;
			reopen (windowBG);
		}
	}
	
	//destroy window
	protected override void destoryList(object arg)
    {
        closeMenu();
		// The background is closed only when this window created it.
		if (!isHasBG && windowBG != null)
        {
            UIFullBGMenu bg	= windowBG.GetComponent<UIFullBGMenu>();
            bg.close();
		}
		GameManager.getInstance ().restoreMainCamera();
		if(gameObject != null) Destroy(gameObject);
	}
	
	/// <summary>
	/// A head is marked selected if its hero is in heroMatList. It is greyed if it is mergeHero,
	/// fails isValidStarLevel, or differs in star level from the first material. Example: after a
	/// 3-star first pick, a 2-star head is drawn grey.
	/// </summary>
	protected override GameObject transToGameobject(object obj, Queue<GameObject>[] caches, out int cacheIdx)
	{
		cacheIdx = 0;
		if(obj is HeroContainer)
		{
			cacheIdx = 0;
			Queue<GameObject> items = caches[0];
			if(items.Count > 0)
			{
				GameObject go = items.Dequeue();
				HeroContainer hc = (HeroContainer)obj;
				go.GetComponent<HeroHeadComponent>().setHero(hc);
					
				go.GetComponent<HeroHeadComponent>().setClickListener(heroButtonClick) ;
				go.GetComponent<HeroHeadComponent>().setLongPressListener(heroInfoClick);
					
				if(!listHeroBtn.Contains(go))
				{
					listHeroBtn.Add(go);
				}

				// if select hero, set selected
				if(heroMatList.Contains(hc))
				{
					go.GetComponent<HeroHeadComponent>().setSelected(true);
				}
				else
				{
					go.GetComponent<HeroHeadComponent>().setSelected(false);
				}

				// grey not select hero 
				if(mergeHero != null && mergeHero == hc)
				{
					go.GetComponent<HeroHeadComponent>().setGrey(true);
				}
				else
				{
					go.GetComponent<HeroHeadComponent>().setGrey(false);
				}

				int starLevel = hc.Hero.Data.StarLevel;
				if(!isValidStarLevel(starLevel))
				{
					go.GetComponent<HeroHeadComponent>().setGrey(true);
				}
				else
				{	//---starlevel限制
					if(heroMatList.Count != 0)
					{
						int cStarLevel = heroMatList[0].Hero.Data.StarLevel;
						if(starLevel != cStarLevel)
						{
							go.GetComponent<HeroHeadComponent>().setGrey(true);
						}
					}
				}
			
				return go;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Clicks are ignored for a null argument, a HeroID of 0 or below, mergeHero, an invalid star
	/// level, or a star level different from the first material's. A valid click toggles the hero
	/// in or out of heroMatList. Adding stops once maxNumber is reached.
	/// </summary>
	protected override void heroButtonClick(object arg)
    {
		if(arg == null)
		{
			return;
		}

		HeroContainer heroContainer = (HeroContainer) arg;
		if(heroContainer.Hero.HeroID <= 0)
		{
			return;
		}

		if(mergeHero != null && mergeHero == heroContainer)
		{
			return;
		}

		GameObject selectObj = listHeroBtn.Find(h => h.GetComponent<HeroHeadComponent>().getHero() == heroContainer);

		int starLevel = heroContainer.Hero.Data.StarLevel;
		if(!isValidStarLevel(starLevel))
		{
			return;
		}

		if(heroMatList.Count > 0 && starLevel != heroMatList[0].Hero.Data.StarLevel)
		{
			return;
		}

		// 进行武将的选择武将材料操作
		int count = heroMatList.Count;
		if(heroMatList.Contains(heroContainer))
		{
			heroMatList.Remove(heroContainer);
			selectObj.GetComponent<HeroHeadComponent>().setSelected(false);
		}
		else
		{
			if(heroMatList.Count >= maxNumber)
			{
				return;
			}

			selectObj.GetComponent<HeroHeadComponent>().setSelected(true);
			heroMatList.Add(heroContainer);
		}

		// The star rule depends only on heroMatList[0], and every material shares one star level.
		// So heads only need regreying when the list goes from empty to one pick or back to empty.
		// Example: the first 3-star pick greys every non-3-star head; removing the last pick
		// ungreys every valid head.
		if(heroMatList.Count == 0 || count == 0)
		{
			foreach(GameObject go in listHeroBtn)
			{
				HeroContainer hc = go.GetComponent<HeroHeadComponent>().getHero();
				int starLevelItem = hc.Hero.Data.StarLevel;
				// Heads with an invalid star level stay grey from when they were drawn.
				if(!isValidStarLevel(starLevelItem))
				{
				}
				else
				{
					go.GetComponent<HeroHeadComponent>().setGrey(false);
					if(heroMatList.Count != 0)
					{
						int cStarLevel = heroMatList[0].Hero.Data.StarLevel;
						if(starLevelItem != cStarLevel)
						{
							go.GetComponent<HeroHeadComponent>().setGrey(true);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// A level of 5 is always rejected. A level of 4 is rejected only when maxNumber is 5. Example:
	/// with maxNumber 3, level 4 is valid; with 5, it is not.
	/// </summary>
	protected bool isValidStarLevel(int level)
	{
		// 1、不是五星
		if(level == 5 || (level == 4 && maxNumber == 5))
		{
			return false;
		}

		return true;
	}
}
