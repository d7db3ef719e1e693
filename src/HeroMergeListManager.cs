/*
 * Reuses the hero list screen to pick one hero for a merge. The open argument is unpacked into the
 * merge hero, a selection callback and an optional background, then passed to the base opening
 * flow. Only HeroType.Hero entries are listed. A tap reports the hero through the callback and
 * closes the screen, while a long press opens the info screen through the base tap handler.
 */
using ui;
using UnityEngine;
using System;
using CYMEZO.Game;
using System.Collections.Generic;
using System.Linq;

using DrasaNia.Framework;

using COTK.Utils;

using model;
using model.hero;

public class HeroMergeListManager : HeroListManager
{

	#region UI Init
	protected HeroContainer mergeHero;
	protected OnEvent heroSelectClick;

	protected override void onInstantiated(GameObject window)
	{
		this.window = window;
		if (this.window != null) {
			this.window.transform.localPosition = new Vector3 (80, -100, 0);
			this.menu = (HeroList)this.window.GetComponent<HeroList> ();
			RecycleList rl =window.GetComponentInChildren<RecycleList>();
			rl.setTransformFunction(new CacheSelector(this.transToGameobject));
			this.heroList = rl;
			this.listHeroBtn = new List<GameObject>();

			// FindAll builds a new list, so the gamer's list is left as it is. ListLoaded and
			// needRefresh are not set here, so Update never calls initData for this screen.
			HeroSortedList = LocalCache.Gamer.HeroList.FindAll (h => h.Hero.Data.Type == HeroType.Hero);
			heroList.setContent(HeroSortedList);

			addEfx();
		}
	}

	protected override void openList (object arg)
	{
		GameObject wbg=null;
		if (arg!=null) {
			// arg must be an object array with at least three slots; a null slot leaves that field
			// unchanged.
			object[] objs = (object[])arg;
			if (objs [0] != null) {
				mergeHero=(HeroContainer)objs [0];
			}
			if (objs [1] != null) {
				heroSelectClick=(OnEvent)objs [1];
			}
			if (objs [2] != null) {
				wbg=(GameObject)objs [2];
			}
		}
	
		base.openList (wbg);
	}
	#endregion UI Init

	#region UI Callback
	
	//recycleList Function
	protected override GameObject transToGameobject(object obj, Queue<GameObject>[] caches, out int cacheIdx)
	{
		cacheIdx = 0; 
		if (obj is HeroContainer) {
			cacheIdx = 0;
			Queue<GameObject> q = caches [0];
			if (q.Count > 0) {
				GameObject o = q.Dequeue ();
				HeroContainer h = (HeroContainer)obj;
				o.GetComponent<HeroHeadComponent> ().setHero (h);
				o.GetComponent<HeroHeadComponent> ().setClickListener (this.heroButtonClick);
				o.GetComponent<HeroHeadComponent> ().setLongPressListener (this.heroInfoClick);
				if (!this.listHeroBtn.Contains (o)) {
					this.listHeroBtn.Add (o);
				}
				return o;
			}
		}
		return null;
	}
	protected void heroInfoClick (object arg)
	{
		// Calls the base handler directly, so a long press opens hero info instead of selecting
		// the hero.
		base.heroButtonClick (arg);
	}

	protected override void heroButtonClick (object arg)
	{
		// The screen closes even when no selection callback was given.
		if (heroSelectClick != null) {
			heroSelectClick(arg);
		}
		close(null);
	}
	
	#endregion UI Callback
}
