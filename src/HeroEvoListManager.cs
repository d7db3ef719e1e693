/*
 * Fills a recycled scrolling list with the player's friend-controlled heroes that have an evolve
 * ID, and lets the caller pick one. openList takes the target hero, a selection callback and a
 * parent object from an argument array before the base class opens the list. transToGameobject
 * sets up each pooled head item with its hero, label and listeners. A tap passes the hero to the
 * callback and closes the list. A long press goes to the base class's click handling.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using model.hero;
using model;
using utils;
using model.hero.Consts;

public class HeroEvoListManager : HeroListManager {

	protected HeroContainer mergeHero;
	protected OnEvent heroSelectClick;

	public HeroEvoListManager():base() {

	}

	protected override void onInstantiated(GameObject window){
		this.window = window;
		if (this.window != null) {

			this.window.transform.localPosition = new Vector3(80, -100, 0);		

			this.menu = this.window.GetComponent<HeroList>();
			
			RecycleList instantiateList = window.GetComponentInChildren<RecycleList>();
			instantiateList.setTransformFunction(transToGameobject);
			this.heroList = instantiateList;
			this.listHeroBtn = new List<GameObject>();
			// The list is filtered once, when the window is instantiated, so it reflects the
			// cached hero list at that moment.
			this.HeroSortedList = LocalCache.Gamer.HeroList.FindAll(h=>h.Hero.Data.Type == ControlType.CONTROL_FRIEND&&h.Hero.Data.EvolveID>0);
			this.heroList.setContent(this.HeroSortedList);

			addEfx();
		}
	}

	protected override void openList(System.Object arg)
	{
		GameObject parent = null;
		if (arg != null) {
			// arg must be an object array with at least three entries: hero, callback, parent. A
			// null first or second entry keeps the value stored from an earlier open.
			object[] data = (object[])arg;
			if(data[0]!= null){
				this.mergeHero = (HeroContainer)data[0];
			}
			if(data[1]!= null){
				this.heroSelectClick = (OnEvent)data[1];
			}
			if(data[2] != null){
				parent = (GameObject)data[2];
			}
		}
		base.openList(parent);
	}
	
	protected override GameObject transToGameobject(object obj,Queue<GameObject>[] caches,out int cacheIdx){
		cacheIdx = 0;
		if(obj is HeroContainer){
			cacheIdx = 0;// type of gameobject inner item 0
			// Only cache 0 is used; when it is empty the method returns null and no item is built.
			Queue<GameObject> cache = caches[0];
			if (cache.Count > 0) {
					GameObject heroHead = cache.Dequeue();
					HeroContainer container = (HeroContainer)obj;
					heroHead.GetComponent<HeroHeadComponent>().setHero(container);
				// An under-levelled hero gets a red label and no click listener. A hero at max
				// level stays clickable, with a yellow label if materials are short.
				if (container.Hero.Level < container.Hero.MaxLevel) {
					heroHead.GetComponent<HeroHeadComponent>().setClickListener(null);
					heroHead.GetComponent<HeroHeadComponent>().setLabel(TxtConstants.TXT_LEVEL_NOT_ENOUGH_HH, Color.red);
				} else {
					if(Calculator.checkHeroEvoMaterial(container)){
						heroHead.GetComponent<HeroHeadComponent>().setLabel(container.Hero.Data.Name, Color.white);
					}
					else
					{	heroHead.GetComponent<HeroHeadComponent>().setLabel(TxtConstants.TXT_HEROFOOD_NOT_ENOUGH_HH, Color.yellow);
					}
					heroHead.GetComponent<HeroHeadComponent>().setClickListener(heroButtonClick);
				}
				heroHead.GetComponent<HeroHeadComponent>().setLongPressListener(heroInfoClick);
				// Pooled items come back through the cache, so the Contains check stops the same
				// object being recorded twice.
				if (!listHeroBtn.Contains(heroHead))
						listHeroBtn.Add(heroHead);
					return heroHead;
				}
		}
		return null;
	}

	protected void heroInfoClick(System.Object arg){
		base.heroButtonClick(arg);
	}


	protected override void heroButtonClick(System.Object arg)
	{
		if(this.heroSelectClick!= null){
			this.heroSelectClick((arg));
		}
		// The list closes even when no selection callback was supplied.
		close(null);
	}
}
