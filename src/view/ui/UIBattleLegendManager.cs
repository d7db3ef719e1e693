/*
 * Shows the legend dungeon list and opens the chosen dungeon. open takes an optional dungeon ID
 * string and an optional background object. Without a background it first opens the full-screen
 * background, whose callback pauses the main camera, hides the menu bars and then opens the list
 * prefab. Once the list exists, Update builds the rows a couple of frames later, after a hero wiki
 * query if that list is empty or this is the first gallery visit. Clicking an open row pushes the
 * dungeon window, while hide and destory return pooled rows and restore the camera and bars.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using model;
using model.hero;
using DrasaNia.Framework;
using CYMEZO.Game;
using COTK.Controllers;
using utils;
using global::ui;
using COTK.Utils;
using CYMEZO.UIData;

namespace view.ui{
	 public class UIBattleLegendManager : NUIManager{
		protected const string UI_PREFAB = "UIBattleLegendList";
		protected const string BG_PREFAB = "UIFullBG";
		protected RecycleList itemList;
		protected UIBattleLegendList menu;
		protected GameObject window;
		protected OnEvent itemCallBack;
		protected GameObject windowBG;
		/// <summary>
		/// Dungeon to enter as soon as the list finishes opening; -1 means none.
		/// </summary>
		private int legendPrefixID = -1;
		private List<GameObject> Items = new List<GameObject>();
		private List<GameObject> Heros = new List<GameObject>();
		
		/// <summary>
		/// Indexes into each row's UIRefrence.objs array, so they must match the order of objects
		/// set on the row.
		/// </summary>
		private static readonly int ITEM_NAME 				= 0;
		private static readonly int ITEM_LV 				= 1;
		private static readonly int ITEM_CONDITION 			= 2;
		private static readonly int ITEM_TIMES 				= 3;
		private static readonly int ITEM_POS 				= 4;
		private static readonly int ITEM_LOCK 				= 5;
		private static readonly int ITEM_ROOT_UNLOCK 		= 6;
		private static readonly int ITEM_ROOT_LOCK 			= 7;
		private static readonly int ITEM_GRID				= 8;
		private static readonly int ITEM_DESC				= 9;

		protected RecycleListPosition lastPos;
		
		/// <summary>
		/// Enters the requested dungeon as if its row were clicked, then resets the ID so the jump
		/// happens only once.
		/// </summary>
		void onOpenCompleted(GameObject go){
			if(legendPrefixID >= 0){
				onItemClick(""+legendPrefixID);
				legendPrefixID = -1;
			}
		}
		void onInstantiated(GameObject window){
			this.window = window;
			if(this.window != null){
				menu = this.window.GetComponent<UIBattleLegendList>();
				menu.registItemClick(onItemClick);
				menu.registCloseClick(close);
				
				// Rows read hero data, so in this case the build waits for HeroWikiDone. Binding
				// here routes that query's notification to this instance.
				if(LocalCache.Gamer.HeroWikiList.Count <= 0 || UIDataManager.getInstance().CheckIsFirstInGallery())
				{
					UIDataManager.getInstance().SetFirstInGallery(false);
					WaitingManager.getInstance().StartConnecting();
					COTK.ClientNotifier.Instance().Bind<UIBattleLegendManager>(this);
					DataSender.QueryHeroWikiList();
					return;
				}
				else
				{
					frameCount = Time.frameCount;
				}
			}
		}


		/// <summary>
		/// Answers the hero wiki query: unbinds from further notifications, stops the waiting
		/// indicator and schedules the list build.
		/// </summary>
		[COTK.Observer(COTK.NotifyType.HeroWikiQuery)]
		public void HeroWikiDone(GameEvent evt)
		{
			COTK.ClientNotifier.Instance().Unbind<UIBattleLegendManager>(this);
			WaitingManager.getInstance().StopConnecting();
			frameCount = Time.frameCount;
		}

		/// <summary>
		/// Frame on which a list build was requested; -1 means none is pending.
		/// </summary>
		private int frameCount = -1;
		void Update()
		{
			if(menu != null)
			{
				// Builds once at least two frames have passed: if requested on frame 100, initList
				// runs on frame 102.
				if(frameCount != -1 && frameCount < Time.frameCount - 1)
				{
					initList();
					frameCount = -1;
				}
			}
		}

		List<GameObject> listItems = new List<GameObject>();
		private void initList(){
			if(menu != null)
			{
				// Returns rows from an earlier build to the cache, so getCacheChild reuses them
				// instead of stacking duplicates.
				NGUItools.freeCacheChildern(menu.listRoot.gameObject,menu.CacheRoot);
				
				List<LegendSource> legendSources = DrasaNia.Framework.SourceCache<LegendSource>.GetSourceList().ToList();
				
				// A negative SortOrder keeps a dungeon out of the list.
				legendSources = legendSources.FindAll(l=>{ return l.SortOrder >= 0;}).ToList<LegendSource>();
				legendSources.Sort(new SortComparator<LegendSource,int>(q=>q.SortOrder, false));
				
				// Find returns 0 when the ID is absent, so a result above 0 means the dungeon is
				// in the entrance list. Open dungeons come first, and each group keeps the
				// SortOrder order.
				List<LegendSource> openList = legendSources.FindAll(l=>{ return COTK.Utils.LegendHelper.GetLegendEntrance().Find(id=>{ return id == l.LegendID;}) > 0;}).ToList();
				List<LegendSource> unopenList = legendSources.FindAll(l=>{ return COTK.Utils.LegendHelper.GetLegendEntrance().Find(id=>{ return id == l.LegendID;}) <= 0;}).ToList();

				List<LegendSource> _legendSources = new List<LegendSource>();
				foreach(LegendSource s in openList){
					_legendSources.Add(s);
				}
				foreach(LegendSource s in unopenList){
					_legendSources.Add(s);
				}

				foreach(LegendSource source in _legendSources){
					GameObject clone = NGUItools.getCacheChild(menu.CacheRoot,menu.listItem);
					clone.transform.parent = menu.listRoot.transform;
					clone.transform.localPosition = Vector3.zero;
					clone.transform.localScale = Vector3.one;
					transToGameobject(source,clone);
					NGUITools.MarkParentAsChanged(clone);
				}
				menu.listRoot.repositionNow = true;
			}
		}

		protected GameObject transToGameobject(object obj, GameObject cache){
			if(obj is LegendSource){
				GameObject res = cache;
				LegendSource source = (LegendSource)obj;

				// Uses hero 1 when RequireHeroID is 0 or less; this hero feeds both the portrait
				// and the unlock text.
				int heroID = 1;
				if(source.RequireHeroID > 0)
				{
					heroID = source.RequireHeroID;
				}
				HeroContainer heroC = HeroUtils.convertToHeroContainer(heroID,0,0,null,0);
				res.GetComponent<UIDragScrollView>().scrollView = menu.root.GetComponent<UIScrollView>();
				UIRefrence uiRef = res.GetComponent<UIRefrence>();
				
				// Same presence test as initList: above 0 means the dungeon is open.
				int temp = COTK.Utils.LegendHelper.GetLegendEntrance().Find(id=>{ return id == source.LegendID;});
				
				if(temp > 0){//如果该副本已开放
					res.GetComponent<UIButtonMessageWithArg>().args = source.LegendID + "";
					uiRef.objs[ITEM_ROOT_UNLOCK].GetComponent<UIButtonMessageWithArg>().args = source.LegendID + "";
				}else{
					// Locked rows carry -1, which onItemClick ignores.
					res.GetComponent<UIButtonMessageWithArg>().args = -1 + "";
					uiRef.objs[ITEM_ROOT_UNLOCK].GetComponent<UIButtonMessageWithArg>().args = -1 + "";
				}
				
				uiRef.objs[ITEM_NAME].GetComponent<UILabel>().text = source.Name;
				uiRef.objs[ITEM_LV].GetComponent<UILabel>().text = source.RequireLevel + "";
				uiRef.objs[ITEM_CONDITION].GetComponent<UILabel>().text = TxtConstants.TXT_GET
											+ "[ffff00]" 
											+heroC.Hero.Data.StarLevel 
											+ TxtConstants.TXT_LEGENDUNLOCKHEROSTAR1
											+ heroC.Hero.Data.StarLevel 
											+ TxtConstants.TXT_LEGENDUNLOCKHEROSTAR2 
											+heroC.Hero.Data.Name
											+ "[-]"
											+ TxtConstants.TXT_OPEN;
				LegendHistory lh = LocalCache.Gamer.LegendHistoryList.Find(h=>{return h.LegendID == source.LegendID;});
				// Remaining resets are the VIP allowance minus today's uses: an allowance of 3
				// with 1 used shows 2. With no history, the full allowance shows.
				int times = Calculation.Instance().GetLegendResetTime(LocalCache.Gamer.VIPLevel);
				if(lh == null){
					uiRef.objs[ITEM_TIMES].GetComponent<UILabel>().text = times + "";
				}else{
					uiRef.objs[ITEM_TIMES].GetComponent<UILabel>().text = (times - lh.DailyResetTimes) + "";
				}
				
				HeroHeadComponent heroHead = null;
				List<HeroHeadComponent.HeroHeadPart> list = new List<HeroHeadComponent.HeroHeadPart>();
				list.Add(HeroHeadComponent.HeroHeadPart.commonBG);
				// Reuses the portrait left by an earlier build of this cached row; otherwise takes
				// one from the component cache.
				if(uiRef.objs[ITEM_POS].transform.childCount > 0)
				{
					Transform _heroHead = uiRef.objs[ITEM_POS].transform.GetChild(0);
					heroHead = _heroHead.GetComponent<HeroHeadComponent>();
					heroHead.setHeadWithArgs(heroC,list);
				}
				else
				{
					heroHead = global::ui.ComponentCache.GetInstance().Take<HeroHeadComponent>(uiRef.objs[ITEM_POS],"");
					heroHead.transform.localPosition = Vector3.zero;
					heroHead.transform.localScale = Vector3.one;
					heroHead.setHeadWithArgs(heroC,list);
				}
				// The portrait's collider is switched off so it does not take taps meant for the
				// row.
				heroHead.gameObject.collider.enabled = false;

				if(temp > 0){
					uiRef.objs[ITEM_ROOT_LOCK].SetActive(false);
					uiRef.objs[ITEM_ROOT_UNLOCK].SetActive(true);
					uiRef.objs[ITEM_ROOT_UNLOCK].GetComponent<UIDragScrollView>().scrollView = menu.root.GetComponent<UIScrollView>();
					
					// Open but above the player's level: the row is greyed, made unclickable and
					// shows the lock marker.
					if(source.RequireLevel > LocalCache.Gamer.Level){
						uiRef.objs[ITEM_LOCK].SetActive(true);
						res.SpriteChangeToGrey(false);
						uiRef.objs[ITEM_ROOT_UNLOCK].SpriteChangeToGrey(false);
						res.collider.enabled = false;
						uiRef.objs[ITEM_ROOT_UNLOCK].collider.enabled = false;
						heroHead.setGrey(true);
					}else{
						uiRef.objs[ITEM_LOCK].SetActive(false);
						res.SpriteChangeToColor(Color.white,false);
						uiRef.objs[ITEM_ROOT_UNLOCK].SpriteChangeToColor(Color.white,false);
						res.collider.enabled = true;
						uiRef.objs[ITEM_ROOT_UNLOCK].collider.enabled = true;
						heroHead.setGrey(false);
					}
					List<Item> items = COTK.Utils.LegendHelper.GetLegendCampaignsDropItems(source, source.LegendID);
					
					res.GetComponent<UIRewardsList>().ShowRewards(items);

					// Tracked so closeMenu can clear the rewards shown on this row.
					if(!listItems.Contains(res)){
						listItems.Add(res);
					}
					
				}else{
					// Not open: only the locked root shows, and its drag view is set so the list
					// still scrolls when dragged from it.
					uiRef.objs[ITEM_ROOT_LOCK].SetActive(true);
					uiRef.objs[ITEM_ROOT_LOCK].GetComponent<UIDragScrollView>().scrollView = menu.root.GetComponent<UIScrollView>();
					uiRef.objs[ITEM_ROOT_UNLOCK].SetActive(false);
					res.SpriteChangeToGrey(true);
				}
				
				uiRef.objs[ITEM_DESC].GetComponent<UILabel>().text = source.Description;
				return res;
			}
			return null;
		}

		/// <summary>
		/// The argument is a dungeon ID string; int.Parse throws if it is not a number.
		/// </summary>
		private void onItemClick(object arg){
			string legendID = (string)arg;
			int _legendID = int.Parse(legendID);
			//调出下一层界面
			if(_legendID < 0){
				return;
			}else{
				// Records the dungeon as the last position before pushing its window; reopen
				// clears this again.
				Redirection lp = new Redirection();
				lp.Type = CYMEZO.Game.RedirectionType.Legend;
				lp.ID = _legendID +"";
				UIDataManager.getInstance().setLastPos(lp);

				// The dungeon window receives the ID and the same background.
				List<object> list = new List<object>();
				list.Add(_legendID);
				list.Add(windowBG);
				MainUIManager.getInstence().pushWindows("prefabs/menuControl/legendControl", list);
			}
		}
		
		public override void open(object arg)
		{
			// list[0] is the dungeon ID string, empty for none; list[1] is a background to reuse.
			if(arg != null){
				List<object> list = (List<object>)arg;
				if(list[0] != null){
					string _legendPrefixID = (string)list[0];
					if(_legendPrefixID.Equals("")){
						legendPrefixID = -1;
					}else
						legendPrefixID = int.Parse(_legendPrefixID);
				}
				if(list[1] != null){
					windowBG = (GameObject)list[1];
				}
			}
			
			if(windowBG == null){
				UIManager.getInstance().openUI(new string[]{BG_PREFAB},onOpenBGCompleted,new OnInstantiateOver[]{onBgInstantiated}, 
						anchor, true);
			}else{
				// isHasBG stops destory from closing a background that was passed in.
				isHasBG = true;
				reopen(null);
			}
		}
		void onOpenBGCompleted(GameObject go){
		}
		private void openList(){
			UIManager.getInstance().openUI(new string[]{UI_PREFAB},onOpenCompleted,new OnInstantiateOver[]{onInstantiated}, 
			anchor, true);
		}
		/// <summary>
		/// Unlike hide, this also closes a background the manager opened itself and destroys the
		/// manager object.
		/// </summary>
		public override void destory(object arg)
		{
			closeMenu();
			if(!isHasBG && windowBG != null){
				UIFullBGMenu fullBGMenu = windowBG.GetComponent<UIFullBGMenu>();
				fullBGMenu.close();
			}
			GameManager.getInstance().restoreMainCamera();
			UIDataManager.getInstance().getMainMenu().setOtherBarVisiable(true);
			UIDataManager.getInstance().getMainMenu().setHeadBarVisiable(true);
			GameObject.Destroy(gameObject);
		}
		/// <summary>
		/// Returns every row and pooled component so the next build starts from the cache, then
		/// closes and deactivates the list.
		/// </summary>
		private void closeMenu(){
			if(menu != null){
				NGUItools.freeCacheChildern(menu.listRoot.gameObject,menu.CacheRoot);
			}
			foreach(GameObject go in Heros){
				global::ui.ComponentCache.GetInstance().Pool<HeroHeadComponent>(go);
				go.transform.localScale = Vector3.one;
			}
			Heros.Clear();
			foreach(GameObject go in Items){
				global::ui.ComponentCache.GetInstance().Pool<EquipItemComponent>(go);
				go.transform.localScale = Vector3.one;
			}
			Items.Clear();
			foreach(GameObject go in listItems){
				go.GetComponent<UIRewardsList>().ClearRewards();
			}
			listItems.Clear();
			if(menu != null){
				menu.close();
				menu.gameObject.SetActive(false);
			}
		}
		public override void reopen(object arg)
		{
			UIDataManager.getInstance().setLastPos(null);
			reopenList(arg);
		}
		
		/// <summary>
		/// Keeps the background and the manager. Clearing frameCount cancels any list build still
		/// waiting in Update.
		/// </summary>
		public override void hide(object arg)
		{
			frameCount = -1;
			closeMenu();
			GameManager.getInstance().restoreMainCamera();
			UIDataManager.getInstance().getMainMenu().setOtherBarVisiable(true);
			UIDataManager.getInstance().getMainMenu().setHeadBarVisiable(true);
		}
		/// <summary>
		/// Reuses an existing background by running its instantiate callback directly, so the
		/// camera and bars are set the same way as on first open.
		/// </summary>
		protected void reopenList(object arg){
			if(windowBG != null){
				onBgInstantiated(windowBG);
			}else{
				UIManager.getInstance().openUI(new string[]{BG_PREFAB},onOpenBGCompleted,new OnInstantiateOver[]{onBgInstantiated}, 
						anchor, true);
			}
		}
		private void onBgInstantiated(GameObject windowBG){
			this.windowBG = windowBG;
			if(this.windowBG != null){
				UIFullBGMenu fullBGMenu = this.windowBG.GetComponent<UIFullBGMenu>();
				GameManager.getInstance().pauseMainCamera();
				UIDataManager.getInstance().getMainMenu().setOtherBarVisiable(false);
				UIDataManager.getInstance().getMainMenu().setHeadBarVisiable(false);

				// The list always opens after the background, through Invoke with zero delay
				// rather than from inside this callback.
				Invoke("openList",0.0f);
				
			}
		}
}

}
