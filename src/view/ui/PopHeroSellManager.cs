/*
 * Confirms a hero sale by showing how many heroes are sold, a resource amount and a scrolling list
 * of those heroes. openUI stores the callback, the list and the amount, then requests the window
 * prefab and the list prefab. Each instantiate callback sets its loaded flag, and Update calls
 * initData once both are true. The recycle list builds its rows through transToGameobject, and
 * confirm closes the pop-up before passing the click on to the stored callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ui;
using utils;
using CYMEZO.Game;
using model.hero;
using DrasaNia.Framework;

namespace view.ui
{
	public class PopHeroSellManager : PopManager
	{
		protected const string UI_PREFAB = "PopSellHeroMenu";
		protected const string HEROITEM_PREFAB = "sellHeroList";
		
		protected PopHeroSellMenu menu;
		protected GameObject window;
		protected OnEvent confirmCallBack;
		
		public Transform parent;
		
		protected List<HeroContainer> heroSellList;
		
		protected int resNum;
		protected HeroList heroMenu;
		protected RecycleList heroList;
		
		protected bool HeadLoaded = false;
		
		protected bool MenuLoaded = false;
		protected bool needRefresh = false;

		protected void onOpenCompleted(GameObject go)
		{
			
		}

	    void Update()
		{
			if (needRefresh && MenuLoaded && HeadLoaded)
			{
				needRefresh = false;
				initData();
			}
		}
		
		protected void onInstantiated(GameObject window)
		{
			this.window = window;
			if (this.window != null)
			{
				menu = this.window.GetComponent<PopHeroSellMenu>();
				menu.registConfirmClick(onConfirmClick);
				menu.registCloseClick(close);
				MenuLoaded = true;
				needRefresh = true;
			}
		}
		
		protected void onHeroItemInstantiated(GameObject heroItem)
		{
			if (heroItem != null)
			{
				heroMenu = heroItem.GetComponent<HeroList>();
				RecycleList heroPre = heroItem.GetComponentInChildren<RecycleList>();
				heroPre.setTransformFunction(transToGameobject);
				heroList = heroPre;
				HeadLoaded = true;
			}
		}
		
		/// <summary>
		/// Row factory for the recycle list: only HeroContainer items get a row, always taken from
		/// cache queue 0, and null is returned when that queue is empty or the item is of another
		/// type. Grey shading and the click listener are reset on each reused row, so earlier state
		/// does not carry over.
		/// </summary>
		protected virtual GameObject transToGameobject(object obj, Queue<GameObject>[] caches, out int cacheIdx)
		{
			cacheIdx = 0;
			if (obj is HeroContainer)
			{
				cacheIdx = 0;
				Queue<GameObject> queue = caches[cacheIdx];
				if (queue.Count > 0)
				{
					GameObject go = queue.Dequeue();
					HeroContainer hero = (HeroContainer)obj;
					go.GetComponent<HeroHeadComponent>().setGrey(false);
					go.GetComponent<HeroHeadComponent>().setHero(hero);
					go.GetComponent<HeroHeadComponent>().setClickListener(null);
					return go;
				}
			}
			return null;
		}
		
		void onConfirmClick(System.Object arg)
		{
			close(null);
			if (confirmCallBack!=null)
			{
				confirmCallBack(arg);
			}
		}

		protected virtual void initData()
		{
			if (menu!=null)
			{
				menu.setResNum(resNum);
				menu.setSellNum(heroSellList.Count);
				initHeroList();
			}
		}
		
		protected void initHeroList()
		{
			if (heroMenu!=null && menu!=null)
			{
				heroList.setContent<HeroContainer>(heroSellList);
				
				// The list is reparented under the window's list slot, and its panel depth is set
				// 20 above the window root so NGUI draws the list on top of the window.
				heroMenu.transform.parent = menu.listItem.transform;
				heroMenu.transform.localPosition = Vector3.zero;
				
				UIPanel panel = heroMenu.transform.GetComponentInChildren<UIPanel>();
				panel.depth = menu.root.depth + 20;
			}
		}
		
		public virtual void openUI(OnEvent confirm,List<HeroContainer> heroSellList,int resNum)
		{
			confirmCallBack = confirm;
			
			this.heroSellList = heroSellList;
			
			this.resNum = resNum;
			UIManager.getInstance().openUI(new string[]{UI_PREFAB,HEROITEM_PREFAB},onOpenCompleted,
				new OnInstantiateOver[]{onInstantiated,onHeroItemInstantiated},this.anchor,true);
		}
		
		
		public override void open(System.Object arg)
		{
			OnEvent confirm=null;
			List<HeroContainer> heroSellList=new List<HeroContainer>();
			int resNum=0;
			if (arg!=null)
			{
				// Expects an object array of confirm callback, hero list and resource count; a
				// null arg leaves an empty list and 0, so the window shows zero heroes.
				object[] objs=(object[])arg;
				if (objs[0]!=null)
				{
					confirm = (OnEvent)objs[0];
				}
				if (objs[1]!=null)
				{
					heroSellList = (List<HeroContainer>)objs[1];
				}
				if (objs[2]!=null)
				{
					resNum = (int)objs[2];
				}
			}
			this.openUI(confirm,heroSellList,resNum);
		}
		
		public override void destory(System.Object arg)
		{
			if (heroMenu!=null)
			{
				// Detaches the list from the window's slot before closing, since initHeroList made
				// it a child of that slot.
				menu.listItem.transform.DetachChildren();
				heroMenu.close();
			}

			if (menu!=null)
			{
				menu.close();
			}
			
			GameObject.Destroy(gameObject);
		}
	}
}
