/*
 * Tower version of the formation panel. Its table items wrap a pooled hero head in a widget that
 * can fade in. Replacing a hero or filling an empty slot opens the tower hero list window. That
 * window gets the slot's way type, slot position, the working newFormation and the shared
 * background. Clicking an empty slot mapped to a hero in groupIDs acts as a click on that hero.
 * Auto lineup draws from heroes ordered by power.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


using model.hero;
using COTK;
using model;
using ui;
using CYMEZO.Game;
using utils;

namespace view.ui
{
	public class HeroFormationTowerPanel : HeroFormationPanel
	{
		public HeroFormationTowerPanel ():base()
		{
		}
		
	    /// <summary>
	    /// A null argument does nothing. Otherwise the info window gets four arguments in order:
	    /// the hero, the shared background, null and false.
	    /// </summary>
	    protected override void onCancelHeroClick(object arg)
        {
            if(arg != null )
            {
                HeroContainer hc	= (HeroContainer)arg;

                List<object> args	= new List<object> ();
                args.Add(hc);
                args.Add(windowBG);
                args.Add(null);
                args.Add (false);

                MainUIManager.getInstence().pushWindows("prefabs/menuControl/heroInfoControl", args);
            }
        }
		
		/// <summary>
		/// The container carries a TweenAlpha. With needShow it fades from 0 to 1 over 0.5 seconds.
		/// Without it, it runs from 1 to 1, so nothing changes on screen. The tween is rewound and
		/// disabled, so it only moves when Play is called at the end.
		/// </summary>
		protected override GameObject initHeroTableItem (HeroContainer hcon, bool needShow)
		{
			GameObject go	= new GameObject();
			go.AddComponent<UIWidget>();
			TweenAlpha ta	= go.AddComponent<TweenAlpha> ();
			if (needShow)
			{
				ta.from	= 0f;
				ta.to	= 1f;
			}
			else
			{
				ta.from	= 1f;
				ta.to 	= 1f;
			}
			ta.duration = 0.5f;
			ta.ResetToBeginning ();
			ta.enabled = false;
			
			// The head comes from the hero list's pool at index 0. It is bound to the hero, shows
			// its HP and name, and is placed under the container shifted 2 units along x.
			GameObject temp = heroList.getCacheObj(0);
			if(temp != null)
			{
				HeroHeadComponent hhc = temp.GetComponent<HeroHeadComponent>();
				hhc.setHero(hcon);
				HeroUtils.showHeroHp(hhc, hcon);
				
				hhc.nameInfo.GetComponent<UILabel>().text = hcon.Hero.Data.Name;
				hhc.setClickListener(onHeroClick);
			}
			temp.transform.parent = go.transform;
			temp.transform.localPosition = new Vector3 (2f, 0f, 0f);
			temp.transform.localScale = Vector3.one;
			
			if (needShow)	ta.Play ();
			return go;
		}
		
		/// <summary>
		/// Finds the table item whose head shows this hero and reads its drag item's owner slot
		/// index. The loop does not stop early, so the last match wins. If nothing matches, the
		/// index stays 0.
		/// </summary>
		protected override void onChangeHeroClick(object arg)	//更换武将		
        {
			HeroContainer hcon	= (HeroContainer)arg;
			int index	= 0;
			for (int i = 0; i < heroTable.Count; i++) 
			{
				HeroHeadComponent head	= heroTable[i].GetComponentInChildren<HeroHeadComponent>();
				if ((HeroContainer)head.getHero() == hcon)
				{
					UIFormationDragItem drag	= heroTable[i].GetComponentInChildren<UIFormationDragItem>();
					index	= drag.ownerContainer.index;
				}
			}
			
			//---返回可替换的武将列表---
            UIFullBGMenu bg = windowBG.GetComponent<UIFullBGMenu>();
			// The background's back and close handlers are cleared before the list window is
			// pushed over it.
			bg.registBackClick(null);
			bg.registCloseClick(null);
            object[] args	= new object[4];
			// HeroUtils splits the combined slot index into way type and position, in the argument
			// order the list window reads them.
			args[0]	= HeroUtils.getFormWayType((int)index);
			args[1]	= HeroUtils.getFormIndex ((int)index);
            args[2] = newFormation;
            args[3] = windowBG;

            MainUIManager.getInstence().pushWindows("prefabs/menuControl/heroFormationTowerListControl", args);
        }
		
		/// <summary>
		/// arg is the slot index as a string. Nothing happens until oldFormation is set.
		/// </summary>
		protected override void onEmptyClick(object arg)	//添加新武将
        {
			if (oldFormation == null)	return;
			
			int index = int.Parse((string)arg);
			if(groupIDs.ContainsValue(index))
			{
				//添加武将
				Guid heroUniqueID	= Guid.NewGuid();
				foreach(Guid itemID in groupIDs.Keys)
				{
					if(groupIDs[itemID] == index)
					{
						heroUniqueID = itemID;
						break;
					}
				}
				// If the mapped hero is not found for the current gamer, the click does nothing.
				HeroContainer hero = HeroHelper.GetHero(LocalCache.Gamer, heroUniqueID);
				if(hero != null)
				{
					onHeroClick(hero);
				}
			}
			else
			{
				// An unmapped slot opens the same replacement list as onChangeHeroClick, computing
				// way type and position directly from the index.
				int fIndex		= HeroUtils.getFormIndex((int)index);
				int fType		= HeroUtils.getFormWayType((int)index);
				UIFullBGMenu bg	= windowBG.GetComponent<UIFullBGMenu>();
				bg.registBackClick(null);
				bg.registCloseClick(null);
				object[] args	= new object[4];
				args[0]	= fType;
				args[1]	= fIndex;
                args[2] = newFormation;
                args[3] = windowBG;

                MainUIManager.getInstence().pushWindows("prefabs/menuControl/heroFormationTowerListControl", args);
            }
		}
		
		/// <summary>
		/// Passes true to GetHerosByPower; the base panel decides how the returned list fills the
		/// lineup.
		/// </summary>
		protected override List<HeroContainer> getAutoList()	//获取自动上阵武将列表
		{
			List<HeroContainer> heroList	= HeroHelper.GetHerosByPower (LocalCache.Gamer, true);
			return heroList;
		}
	}
}
