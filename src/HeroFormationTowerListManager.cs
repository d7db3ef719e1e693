/*
 * Builds the pooled hero head items for the tower lineup picker and decides, for each hero,
 * whether it can be placed in the slot being edited. The checks run in a fixed order. A hero with
 * no HP left is greyed. A hero already placed in another slot is greyed and labelled as working. A
 * hero sharing its name with a hero in another slot is greyed. Any other hero is clickable. Long
 * press always opens hero info, even on greyed heads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using CYMEZO.Game;
using CYMEZO.UIData;
using model.hero;
using utils;
using model;

public class HeroFormationTowerListManager : HeroFormationListManager
{
	public HeroFormationTowerListManager()
	{
	}
	
	/// <summary>
	/// Only HeroContainer entries are drawn, always from pool queue 0; other objects, or an empty
	/// pool, return null.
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
				
				go.GetComponent<HeroHeadComponent>().setHero(hc) ;
				//---hp---
				if(hc.getCurrentHp() <= 0)
				{
					go.GetComponent<HeroHeadComponent>().setGrey(true);
					go.GetComponent<HeroHeadComponent>().setClickListener(null);
					go.GetComponent<HeroHeadComponent>().setLongPressListener(heroInfoClick);
				}
				else if(formation.Find(h => h.HeroUniqueID == hc.Hero.UniqueID && h.HeroUniqueID != selectHeroID) != null)
				{
					go.GetComponent<HeroHeadComponent>().setGrey(true);
					go.GetComponent<HeroHeadComponent>().setClickListener(null);
					go.GetComponent<HeroHeadComponent>().setLongPressListener(heroInfoClick);
					go.GetComponent<HeroHeadComponent>().setDesc(TxtConstants.TXT_HEROWORKING, Color.green);
				}
				else if(formation.Find(h => h.HeroUniqueID != selectHeroID && HeroHelper.GetHero(LocalCache.Gamer, h.HeroUniqueID) != null && 
					HeroHelper.GetHero(LocalCache.Gamer, h.HeroUniqueID).Hero.Data.Name.Equals(hc.Hero.Data.Name)) != null)
				{
					go.GetComponent<HeroHeadComponent>().setGrey(true);
					go.GetComponent<HeroHeadComponent>().setClickListener(null);
					go.GetComponent<HeroHeadComponent>().setLongPressListener(heroInfoClick);
					go.GetComponent<HeroHeadComponent>().setDesc(string.Empty, Color.green);
				}
				else
				{
					go.GetComponent<HeroHeadComponent>().setGrey (false) ;
					go.GetComponent<HeroHeadComponent>().setClickListener(heroButtonClick);
					go.GetComponent<HeroHeadComponent>().setLongPressListener(heroInfoClick);
					// The hero currently in the edited slot stays clickable but is still labelled
					// as working.
					if(hc.Hero.UniqueID == selectHeroID)
					{
						go.GetComponent<HeroHeadComponent>().setDesc(TxtConstants.TXT_HEROWORKING, Color.green);
					}
				}
				// The nation marker is only switched on here, when the list is sorted by country.
				if(UIDataManager.getInstance().getHeroSort() == HeroSortType.COUNTRY)
				{
					go.GetComponent<HeroHeadComponent>().showNation(true);
				}
				HeroUtils.showHeroHp(go.GetComponent<HeroHeadComponent>(), hc);
				// Pooled objects are reused, so the same head is recorded in listHeroBtn only
				// once.
				if(!listHeroBtn.Contains(go))
				{
					listHeroBtn.Add(go);
				}
				
				return go;
			}
		}
		
		return null;
	}
}
