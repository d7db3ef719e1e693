/*
 * Lets the player pick up to five material heroes for a merge. open takes the merge target, the
 * list picked so far, a callback and an optional background. Without a background it opens the
 * list, background and panel prefabs together; with one it opens only the list and panel, through
 * reopen. refreshHeroList rebuilds the rows from a copy of the gamer's heroes, filtered by the
 * current tab. transToGameobject marks rows already picked and greys out the merge target and any
 * hero in a formation. Taps toggle heroes in heroMatList, and confirm hands that list to the
 * callback before closing.
 */
using ui;
using UnityEngine;
using System;
using CYMEZO.Game;
using System.Collections.Generic;
using System.Linq;
using CYMEZO.UIData;

using DrasaNia.Framework;

using COTK.Utils;

using model;
using model.hero;

public class HeroMergeMatListManager : NUIManager
{
	#region UI Init
	
	protected const string UI_PREFAB = "heroList";
	protected const string BG_PREFAB = "UIFullBG";
	protected const string PANEL_PREFAB = "UIMatHeroList";

	protected HeroList menu;
	protected UIHeroGalleryList panelMenu;
	
	protected RecycleList heroList;
	protected GameObject window;
	protected GameObject windowPanel;
	protected GameObject windowBG;
	
	protected List<GameObject> listHeroBtn;
	
	// 排序manager
	protected PopHeroSortManager HeroSortMgr;
	// 排序列表
	protected List<HeroContainer> HeroSortedList;

	protected RecycleListPosition lastPos;

	// 材料武将列表
	protected List<HeroContainer> heroMatList;
	// 需要合并的武将
	protected HeroContainer mergeHero;
	// 武将点击事件
	protected OnEvent heroMatSelect;

	/// <summary>
	/// Tab indices are compared with the number parsed from the panel's tab button; TAB_ALL, like
	/// any unlisted index, applies no filter.
	/// </summary>
	private static readonly int TAB_ALL = 0;
	private static readonly int TAB_LI = 1;
	private static readonly int TAB_MING = 2;
	private static readonly int TAB_ZHI = 3;
	private static readonly int TAB_MAT = 4;
	private int currentTabIndex = TAB_ALL;
	/// <summary>
	/// Changed by the sort pop-up; here it only decides whether rows show their nation.
	/// </summary>
	private HeroSortType sortType = HeroSortType.STARLEVEL;

	protected void onOpenCompleted(GameObject go)
	{
	}

	protected virtual void onInstantiated(GameObject window)
	{
		this.window = window;
		if (this.window != null) {
			this.window.transform.localPosition = new Vector3 (-51, -55, 0);
			this.menu = (HeroList)this.window.GetComponent<HeroList> ();
			refreshHeroList ();
		}
	}

	protected virtual List<HeroContainer> getHeroList(){
		// ToList copies the list, so the tab filters below never change the gamer's own list.
		return LocalCache.Gamer.HeroList.ToList();
	}
	
	protected void refreshHeroList(){
		RecycleList rl =window.GetComponentInChildren<RecycleList>();
		
		listHeroBtn = new List<GameObject>();
		
		HeroSortedList = getHeroList();
		rl.setTransformFunction(new CacheSelector(this.transToGameobject));
		// Tabs 1 to 3 keep HeroType.Hero entries with the matching prime type, and tab 4 keeps
		// everything that is not HeroType.Hero.
		if(currentTabIndex == TAB_LI)
		{
			HeroSortedList = HeroSortedList.FindAll(h => (h.Hero.Mob.PrimeType == PrimeType.Strength) && h.Hero.Data.Type == HeroType.Hero).ToList();
		}
		else if(currentTabIndex == TAB_MING)
		{
			HeroSortedList = HeroSortedList.FindAll(h => (h.Hero.Mob.PrimeType == PrimeType.Agility) && h.Hero.Data.Type == HeroType.Hero).ToList();
		}
		else if(currentTabIndex == TAB_ZHI)
		{
			HeroSortedList = HeroSortedList.FindAll(h => (h.Hero.Mob.PrimeType == PrimeType.Intelligence) && h.Hero.Data.Type == HeroType.Hero).ToList();
		}
		else if(currentTabIndex == TAB_MAT)
		{
			HeroSortedList = HeroSortedList.FindAll(h => h.Hero.Data.Type != HeroType.Hero).ToList();
		}
		this.heroList = rl;
		this.heroList.setContent(HeroSortedList);
		// Restores the saved scroll position; showTab clears it so a new tab starts from the
		// list's default position.
		if (this.lastPos != null) {
			this.heroList.SetPosition (this.lastPos);
		}
	}
	
	protected void onPanelInstantiated(GameObject window) {
		this.windowPanel = window;
		if (this.windowPanel != null) {
			this.panelMenu = windowPanel.GetComponent<UIHeroGalleryList> ();
			panelMenu.registerConfirmClick (this.onConfirmClick);
			panelMenu.registerSortClick(this.OnSortClick);
			panelMenu.registerCloseClick (this.close);
			panelMenu.registerTabButton (this.onTabClick);
			// The panel opens on the remembered tab, so a reopen keeps the player's tab choice.
			panelMenu.showTab(currentTabIndex);
		}
	}
	
	protected void onBgInstantiated(GameObject windowBG) {
		this.windowBG = windowBG;
		if (this.windowBG != null) {
			UIFullBGMenu bg=this.windowBG.GetComponent<UIFullBGMenu> ();
			GameManager.getInstance().pauseMainCamera();
			
			UIDataManager.getInstance().getMainMenu().setOtherBarVisiable(false);
			UIDataManager.getInstance().getMainMenu().setHeadBarVisiable(false);
		}
	}
	
	public override void open (object arg)
	{
		this.openList (arg);
	}
	protected virtual void openList (object arg)
	{
		GameObject wbg=null;
		// When the caller passes a list, that same object is kept and changed by taps, so the
		// caller can see picks even without a confirm.
		heroMatList = new List<HeroContainer>();
		mergeHero = null;
		if (arg!=null) {
			object[] objs=(object[])arg;
			if (objs[0] != null) {
				mergeHero = (HeroContainer)objs[0];
			}
			if (objs[1] != null) {
				heroMatList = (List<HeroContainer>)objs[1];
			}
			if (objs[2] != null) {
				heroMatSelect = (OnEvent)objs[2];
			}
			if (objs[3] != null) {
				wbg=(GameObject)objs[3];
			}
		}
		
		
		// The gamer's list is sorted by level on every open, so the copy from getHeroList starts
		// in that order.
		HeroHelper.SortHeroList (LocalCache.Gamer, HeroSortType.LEVEL, false);
		
		windowBG = wbg;
		if (windowBG == null) {
			string[] prefabs = {UI_PREFAB,BG_PREFAB,PANEL_PREFAB};
			OnInstantiateOver[] overs = {onInstantiated,onBgInstantiated, onPanelInstantiated};
			UIManager.getInstance().openUI(prefabs, onOpenCompleted, overs, anchor, true);
		} else {
			isHasBG = true;
			// With a borrowed background, reopen runs the background step and opens only the list
			// and panel prefabs.
			this.reopen (this.windowBG);
			
		}
	}
	
	public override void reopen (object arg)
	{
		this.reopenList (arg);
	}
	
	protected void reopenList (object arg)
	{
		if (this.windowBG != null) {
			this.onBgInstantiated (this.windowBG);
			string[] prefabs = {UI_PREFAB,PANEL_PREFAB};
			OnInstantiateOver[] overs = {onInstantiated, onPanelInstantiated};
			UIManager.getInstance().openUI(prefabs, onOpenCompleted, overs, anchor, true);
		}
	}
	
	protected virtual void destoryList (object arg)
	{
		closeMenu ();
		if (!isHasBG) {
			if (windowBG != null) {
				UIFullBGMenu bg=windowBG.GetComponent<UIFullBGMenu> ();
				bg.close ();
			}
		}
		GameManager.getInstance().restoreMainCamera();
		
		UIDataManager.getInstance().getMainMenu().setOtherBarVisiable(true);
		UIDataManager.getInstance().getMainMenu().setHeadBarVisiable(true);
		
		if (this.gameObject!=null) {
			Destroy (this.gameObject);
		}
	}
	
	public override void destory (object arg)
	{
		this.destoryList (arg);
	}
	
	public override void hide (object arg)
	{
		closeMenu ();
	}
	protected void closeMenu(){
		{
			foreach (GameObject hbtn in listHeroBtn) {
				hbtn.GetComponent<HeroHeadComponent>().setClickListener(null);
				hbtn.GetComponent<HeroHeadComponent>().setLongPressListener(null);
				hbtn.GetComponent<HeroHeadComponent>().setHero(null);
			}
			listHeroBtn.Clear();
			if (HeroSortMgr != null) {
				HeroSortMgr.close(null);
			}
			if (panelMenu!=null){
				panelMenu.close();
			}
			if (this.menu != null) {
				this.menu.close ();
			}
		}
	}
		
	#endregion UI Init

	#region UI Callback

	//recycleList Function
	protected virtual GameObject transToGameobject(object obj, Queue<GameObject>[] caches, out int cacheIdx)
	{
		cacheIdx = 0; 
		if (obj is HeroContainer) {
			cacheIdx = 0;
			Queue<GameObject> q = caches [0];
			if (q.Count > 0) {
				GameObject o = q.Dequeue ();
				HeroContainer hc = (HeroContainer)obj;
				o.GetComponent<HeroHeadComponent> ().setHero (hc);
				o.GetComponent<HeroHeadComponent> ().setClickListener (this.heroButtonClick);
				o.GetComponent<HeroHeadComponent> ().setLongPressListener (this.heroInfoClick);
				if (!this.listHeroBtn.Contains (o)) {
					this.listHeroBtn.Add (o);
				}
				// Selection is set for every row, picked or not, because pooled heads keep the
				// state of the row they showed before.
				if (heroMatList.Contains(hc)){
					o.GetComponent<HeroHeadComponent> ().setSelected(true);
				}else{
					o.GetComponent<HeroHeadComponent> ().setSelected(false);
				}
				// The merge target is matched by UniqueID and loses its tap listener; the
				// long-press listener set above still opens its info.
				if (mergeHero!=null && mergeHero.Hero.UniqueID == hc.Hero.UniqueID){
					o.GetComponent<HeroHeadComponent> ().setGrey(true);
					o.GetComponent<HeroHeadComponent> ().setClickListener(null);
				}else{
					o.GetComponent<HeroHeadComponent> ().setGrey(false);
				}
				// Finds every formation group that holds this hero. For ordering, negative Group
				// numbers use the key 100. The first group after sorting sets the label: a
				// positive Group such as 2 gives TXT_FORMATIONTEAM followed by 2, and zero or a
				// negative number gives the arena text.
				List<FormationGroup> fg = LocalCache.Gamer.FormationGroupList.FindAll(f => CollectionHelper.Has(f.HeroList, p => p.HeroUniqueID == hc.Hero.UniqueID));
				if (fg.Count>0) {
					fg.Sort(new SortComparator<FormationGroup, int>(g => g.Group < 0 ? 100 : g.Group, false));
					if (fg.First ().Group > 0) {
						o.GetComponent<HeroHeadComponent> ().setDesc (TxtConstants.TXT_FORMATIONTEAM + fg.First ().Group, Color.green);
					} else {
						o.GetComponent<HeroHeadComponent> ().setDesc (TxtConstants.TXT_FORMATIONARENATEAM, Color.green);
					}
					// Heroes in any formation are greyed and cannot be tapped to be picked.
					o.GetComponent<HeroHeadComponent> ().setGrey (true);
					o.GetComponent<HeroHeadComponent> ().setClickListener (null);
				}
				if (sortType == HeroSortType.COUNTRY){
					o.GetComponent<HeroHeadComponent> ().showNation (true);
				}
				return o;
			}
		}
		return null;
	}

	protected void heroInfoClick (object arg)
	{
		if (arg == null)
			return;
		
		HeroContainer heroContainer = (HeroContainer)arg;
		if (heroContainer.Hero.Data.HeroID <= 0)
			return;
		this.menuHeroInfo3DByContainer (heroContainer,this.windowBG);
	}

	protected void menuHeroInfo3DByContainer (HeroContainer heroContainer, GameObject menubg)
	{
		List<object> obj = new List<object>();
		obj.Add (heroContainer);
		obj.Add (menubg);
		obj.Add (null);
		obj.Add (true);
		MainUIManager.getInstence().pushWindows("prefabs/menuControl/heroInfoControl", obj);
	}

	protected void OnSortClick (object arg)
	{
		List<int> typeIDList = new List<int>();
		List<object> obj = new List<object>();
		obj.Add (typeIDList);
		obj.Add (new OnEvent (OnSortDoneClick));
		obj.Add (0);
		HeroSortMgr = (PopHeroSortManager)MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/heroSortMenuControl", obj, false, false);
	}
	
	protected void OnSortDoneClick (object arg)
	{
		if (arg != null) {
			// The pop-up sends a numeric string that is cast to HeroSortType; int.Parse throws on
			// anything else. The gamer's list is sorted again and onInstantiated rebuilds the rows
			// with the current tab.
			int i=int.Parse ((string)arg);
			sortType = (HeroSortType)i;
			HeroHelper.SortHeroList (LocalCache.Gamer, sortType, true);
			onInstantiated (window);
		}
	}
	
	protected void onConfirmClick(object arg){
		if (this.heroMatSelect != null) {
			// Hands over the list object itself, holding at most five containers.
			this.heroMatSelect(this.heroMatList);
		}
		this.close (null);
	}
	
	protected void onTabClick (object arg)
	{
		if (arg != null) {
			int index = int.Parse ((string)arg);
			// Tapping the tab that is already shown does nothing, so the scroll position is not
			// reset.
			if (index == currentTabIndex){
				return;
			}else{
				currentTabIndex = index;
			}
			this.showTab();
		}
	}
	private void showTab(){
		panelMenu.showTab(currentTabIndex);
		lastPos = null;
		refreshHeroList ();
	}
	
	protected virtual void heroButtonClick (object arg)
	{
		if (arg == null)
			return;
		
		HeroContainer heroContainer = (HeroContainer)arg;
		if (heroContainer.Hero.HeroID <= 0)
			return;
		if (mergeHero!=null && mergeHero.Hero.UniqueID == heroContainer.Hero.UniqueID) {
			return;
		}
		// Finds the visible head showing this exact container, by reference; the tapped row is on
		// screen, so it is in listHeroBtn.
		GameObject hgo = listHeroBtn.Find (h => h.GetComponent<HeroHeadComponent> ().getHero () == heroContainer);
		// Deselecting is always allowed; a new pick is ignored once five heroes are picked, e.g. a
		// sixth tap on an unpicked hero leaves the list at five.
		if (heroMatList.Contains(heroContainer)){
			heroMatList.Remove(heroContainer);
			hgo.GetComponent<HeroHeadComponent> ().setSelected(false);
		}else{
			if (heroMatList.Count >= 5) {
				return;
			}
			hgo.GetComponent<HeroHeadComponent> ().setSelected(true);
			heroMatList.Add(heroContainer);
		}
	}
	#endregion UI Callback
}
