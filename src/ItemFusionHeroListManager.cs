/*
 * Shows the player's heroes that share the chosen hero's ID so one can be picked as fusion
 * material. openList unpacks the caller's arguments and opens or reuses a background,
 * refreshHeroList filters the heroes into a RecycleList, and the list calls transToGameobject to
 * fill each pooled head. Heroes in a formation group or already in the material list are greyed
 * with a label; only the rest answer taps, which pass the hero to the stored callback and close
 * the window.
 */
using System;
using System.Collections.Generic;
using model;
using model.hero;
using ui;
using UnityEngine;

using Object = UnityEngine.Object;
using view.ui;
using DrasaNia.Framework;
using CYMEZO.Game;
using COTK.Utils;

public class ItemFusionHeroListManager : HeroFormationListManager
{
	HeroContainer hero;
	OnEvent onHeroSetClick;

	System.Collections.Generic.List<ItemFusionData> matList;

	/// <summary>
	/// arg is read as a list of four slots: hero, material list, tap callback and background
	/// object; a null slot leaves that field as it was.
	/// </summary>
	protected override void openList (object arg)
	{
		GameObject bg = null;
		if (arg != null) {
			List<object> param = (List<object>)arg;
			if (param[0] != null) {
				hero = (HeroContainer)param [0];
			}
			if (param [1] != null) {
				matList = (System.Collections.Generic.List<ItemFusionData>)param [1];
			}
			if (param [2] != null) {
				onHeroSetClick = (OnEvent)param [2];
			}

			if (param [3] != null) {
				bg = (GameObject)param [3];
			}
		}
		windowBG = bg;

		// Without a passed background, one is opened through UIManager; a passed one is reused
		// directly and marked with isHasBG.
		if (windowBG == null) {
			UIManager.getInstance ().openUI (new string[] { BG_PREFAB }, onOpenCompleted, new ui.OnInstantiateOver[] { onBgInstantiated }, anchor, true);
		} else {
			isHasBG = true;
			onBgInstantiated (windowBG);
		}
	}

	protected override void refreshHeroList()
	{
		// Sort and tab buttons are hidden, since this list always shows one fixed set of heroes.
		if(panelMenu.btnSort.active)
		{
			panelMenu.btnSort.SetActive(false);
		}
		for(int i = 0; i < panelMenu.tabButton.Length; ++i)
		{
			if(panelMenu.tabButton[i] != null && panelMenu.tabButton[i].active)
			{
				panelMenu.tabButton[i].SetActive(false);
			}
		}
		RecycleList rl = window.GetComponentInChildren<RecycleList> ();
		listHeroBtn = new List<GameObject>();
		// Matching on HeroID rather than UniqueID keeps every copy of the same kind, the chosen
		// hero included.
		HeroSortedList = LocalCache.Gamer.HeroList.FindAll((HeroContainer h) => {
			return h.Hero.HeroID == hero.Hero.HeroID;
		});
		rl.setTransformFunction (new CacheSelector (transToGameobject));
		heroList = rl;
		heroList.setContent (HeroSortedList);
		if (lastPos != null) {
			heroList.SetPosition (lastPos);
		}
	}

	/// <summary>
	/// Only cache slot 0 is used; if it is empty, or obj is not a HeroContainer, null is returned.
	/// </summary>
	protected override GameObject transToGameobject(object obj, System.Collections.Generic.Queue<GameObject>[] caches, out int cacheIdx)
	{
		cacheIdx = 0;
		if (obj is HeroContainer) {			
			cacheIdx = 0;
			Queue<GameObject> cachedObj = caches [0];
			if (cachedObj.Count > 0) {
				GameObject rt = cachedObj.Dequeue ();
				HeroContainer hc = (HeroContainer)obj;
				rt.GetComponent<HeroHeadComponent>().setHero(hc);
				List<FormationGroup> fgList = LocalCache.Gamer.FormationGroupList.FindAll((FormationGroup f) => {
					return CollectionHelper.Has(f.HeroList,(FormationHero he)=>{
						return he.HeroUniqueID == hc.Hero.UniqueID;
					});
				});
				if(fgList.Count > 0){
					// Negative group numbers are keyed as 100 for sorting, and the first group
					// after sorting sets the label: a positive number shows that team, anything
					// else the arena-team text.
					fgList.Sort(new SortComparator<FormationGroup,int>((FormationGroup q)=>{
						return q.Group < 0 ? 100 : q.Group;},false));
					if(fgList[0].Group > 0){
						rt.GetComponent<HeroHeadComponent>().setDesc(TxtConstants.TXT_FORMATIONTEAM+fgList[0].Group,Color.green);
					}else{
						rt.GetComponent<HeroHeadComponent>().setDesc(TxtConstants.TXT_FORMATIONARENATEAM,Color.green);
					}
					rt.GetComponent<HeroHeadComponent>().setGrey(true);	
					rt.GetComponent<HeroHeadComponent>().setClickListener(null);
					rt.GetComponent<HeroHeadComponent>().setLongPressListener(heroInfoClick);
				}
				else if(CollectionHelper.Has(matList,(ItemFusionData h)=>{
						return h.container!=null && h.container.Hero.UniqueID == hc.Hero.UniqueID;
				})){
					rt.GetComponent<HeroHeadComponent>().setDesc(TxtConstants.TXT_BE_USED,Color.green);
					rt.GetComponent<HeroHeadComponent>().setGrey(true);
					rt.GetComponent<HeroHeadComponent>().setClickListener(null);
					rt.GetComponent<HeroHeadComponent>().setLongPressListener(heroInfoClick);
				}else{
					rt.GetComponent<HeroHeadComponent>().setGrey(false);
					rt.GetComponent<HeroHeadComponent>().setClickListener(heroButtonClick);
					rt.GetComponent<HeroHeadComponent>().setLongPressListener(heroInfoClick);
				}
				// A reused head object is recorded once only.
				if (!listHeroBtn.Contains(rt)) {
					listHeroBtn.Add(rt);
				}
				return rt;
			}
		}
		return null;
	}



	/// <summary>
	/// The tapped hero goes to the callback, and the window closes even when no callback was given.
	/// </summary>
	protected void heroButtonClick(object arg){
		HeroContainer hc = (HeroContainer)arg;
		if (onHeroSetClick != null) {
			onHeroSetClick.Invoke(hc);
		}
		close(null);
	}


}
