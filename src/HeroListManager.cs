/*
 * Opens a hero list screen in stages. First it shows a full-screen background, or takes one the
 * caller supplies. Then it opens the list and the side panel together. Once both have loaded,
 * Update calls initData exactly once. The background step pauses the main camera and hides the
 * main-menu bars, and destoryList undoes both. Each list row takes a pooled head object from the
 * recycle list's first cache and wires it to heroButtonClick, which opens that hero's info screen.
 * listHeroBtn keeps every head handed out, so closeMenu can detach their listeners and heroes.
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

public class HeroListManager : NUIManager
{
	#region UI Init

	protected const string UI_PREFAB = "heroList";
	protected const string BG_PREFAB = "UIFullBG";
	protected const string PANEL_PREFAB = "UIHeroInfoListPanel";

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

	protected TweenPosition listEfx;
	
	/// <summary>
	/// Set only after the list prefab is ready; Update clears it once the panel has loaded too, so
	/// initData runs one time per open rather than every frame.
	/// </summary>
	protected bool needRefresh;

	protected  bool MenuLoaded;
	protected bool ListLoaded;

	protected RecycleListPosition lastPos;

	protected virtual void onOpenCompleted(GameObject go)
	{
	}
	protected virtual void Update ()
	{
		// The list and the panel report through separate callbacks in either order, so initData
		// waits until both flags are true and both widgets exist.
		if(needRefresh&&ListLoaded&&MenuLoaded){
			initData();
			needRefresh = false;
		}
	}

	public void SetMode()
	{

	}
	protected virtual void initData(){
	}

	protected virtual void onInstantiated(GameObject window)
	{
		this.window = window;
		if (this.window != null) {
			this.window.transform.localPosition = new Vector3 (-51, -55, 0);
			this.menu = (HeroList)this.window.GetComponent<HeroList> ();
			RecycleList rl =window.GetComponentInChildren<RecycleList>();
			rl.setTransformFunction(new CacheSelector(this.transToGameobject));
			this.heroList = rl;
			this.listHeroBtn = new List<GameObject>();

			// The row source is the gamer's own list object, so rows follow whatever order the
			// last sort left it in.
			HeroSortedList = LocalCache.Gamer.HeroList;
			heroList.setContent(HeroSortedList);

			addEfx();

			ListLoaded = true;
			needRefresh = true;
		}
	}

	protected void addEfx(){

	}

	protected void onPanelInstantiated(GameObject window) {
		this.windowPanel = window;
		if (this.windowPanel != null) {
			this.panelMenu = windowPanel.GetComponent<UIHeroGalleryList> ();
			panelMenu.registerSortClick(this.OnSortClick);
			panelMenu.registerCloseClick (this.close);
			MenuLoaded = true;
		}
	}

	protected void onBgInstantiated(GameObject windowBG) {
		this.windowBG = windowBG;
		if (this.windowBG != null) {
			UIFullBGMenu bg=this.windowBG.GetComponent<UIFullBGMenu> ();
			GameManager.getInstance().pauseMainCamera();

			UIDataManager.getInstance().getMainMenu().setOtherBarVisiable(false);
			UIDataManager.getInstance().getMainMenu().setHeadBarVisiable(false);

			// A zero-delay Invoke runs openMain on a later frame, not inside the background's own
			// instantiate callback.
			this.Invoke ("openMain", 0);
		}
	}

	private void openMain(){
		string[] prefabs = {UI_PREFAB,PANEL_PREFAB};
		OnInstantiateOver[] overs = {onInstantiated,onPanelInstantiated};
		UIManager.getInstance().openUI(prefabs, onOpenCompleted, overs, anchor, true);
	}

	protected virtual void openList (object arg)
	{
		// A non-null arg is a background GameObject the caller already owns; isHasBG records this
		// so destoryList does not close it.
		GameObject wbg=null;
		if (arg!=null) {
			wbg=(GameObject)arg;
		}

		windowBG = wbg;
		if (windowBG == null) {
			string[] prefabs = {BG_PREFAB};
			OnInstantiateOver[] overs = {onBgInstantiated};
			UIManager.getInstance ().openUI (prefabs, onOpenCompleted, overs, anchor, true);
		} else {
			isHasBG = true;
			this.onBgInstantiated (this.windowBG);
		}
	}

	public override void open (object arg)
	{
		this.openList (arg);
	}

	#endregion UI Init

	#region UI Action

	protected virtual void reopenList (object arg)
	{
		// Reopening replays only the background step, which pauses the camera again, hides the
		// bars and reopens the list and panel through openMain.
		if (this.windowBG != null) {
			this.onBgInstantiated (this.windowBG);
		}
	}

	public override void reopen (object arg)
	{
		this.reopenList (arg);
	}

	protected virtual void destoryList (object arg)
	{
		closeMenu ();
		// Only a background this manager opened itself is closed here; a borrowed one stays open
		// for its owner.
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
		// The scroll position is recorded before the widgets are closed.
		lastPos = heroList.GetCurrentPosition ();
		closeMenu ();
		if(listEfx != null)
		{
			Destroy (listEfx);
		}
	}
	#endregion UI Action

	#region UI Callback

	//recycleList Function
	protected virtual GameObject transToGameobject(object obj, Queue<GameObject>[] caches, out int cacheIdx)
	{
		// Every HeroContainer uses cache 0. The method returns null for any other item or when
		// that cache is empty. Grey is cleared because a pooled head may still show state from an
		// earlier row.
		cacheIdx = 0; 
		if (obj is HeroContainer) {
			cacheIdx = 0;
			Queue<GameObject> q = caches [0];
			if (q.Count > 0) {
				GameObject o = q.Dequeue ();
				HeroContainer h = (HeroContainer)obj;
				o.GetComponent<HeroHeadComponent> ().setGrey (false);
				o.GetComponent<HeroHeadComponent> ().setClickListener (this.heroButtonClick);
				o.GetComponent<HeroHeadComponent> ().setHero (h);
				// Pooled heads come back again and again, so the check keeps each one in
				// listHeroBtn only once for closeMenu.
				if (!this.listHeroBtn.Contains (o)) {
					this.listHeroBtn.Add (o);
				}
				return o;
			}
		}
		return null;
	}
		
	protected virtual void OnSortClick (object arg)
	{
		// The sort pop-up gets an empty type-ID list, the done callback and 0. The manager it
		// returns is kept so closeMenu can close it.
		List<int> typeIDList = new List<int>();
		List<object> obj = new List<object>();
		obj.Add (typeIDList);
		obj.Add (new OnEvent (OnSortDoneClick));
		obj.Add (0);
		HeroSortMgr = (PopHeroSortManager)MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/heroSortMenuControl", obj, false, false);
	}
		
	protected virtual void OnSortDoneClick (object arg)
	{
	}

	protected virtual void heroLongpressClick (object arg)
	{
	}
	protected virtual void heroButtonClick (object arg)
	{
		if (arg == null)
			return;

		HeroContainer heroContainer = (HeroContainer)arg;
		// Rows whose HeroID is zero or negative do not open an info screen.
		if (heroContainer.Hero.HeroID <= 0)
			return;
		this.menuHeroInfo3DByContainer (heroContainer,this.windowBG);
	}
	protected virtual void menuHeroInfo3DByContainer (HeroContainer heroContainer, GameObject menubg)
	{
		// The info screen is pushed with the hero, the background, null and false, in that order.
		List<object> obj = new List<object>();
		obj.Add (heroContainer);
		obj.Add (menubg);
		obj.Add (null);
		obj.Add (false);
		MainUIManager.getInstence().pushWindows("prefabs/menuControl/heroInfoControl", obj);
	}
	protected virtual void closeMenu(){
		ListLoaded = MenuLoaded = false;
		if(listEfx != null)
		{
			Destroy(listEfx);
		}
		// Clearing the listeners and the hero stops pooled heads from calling back into, or
		// holding, this screen after it closes.
		foreach (GameObject hbtn in listHeroBtn) {
			hbtn.GetComponent<HeroHeadComponent>().setLongPressListener(null);
			hbtn.GetComponent<HeroHeadComponent>().setClickListener(null);
			hbtn.GetComponent<HeroHeadComponent>().setHero(null);
		}
		listHeroBtn.Clear();
		if (HeroSortMgr != null) {
			HeroSortMgr.close(null);
		}
		if (panelMenu!=null){
			panelMenu.close();
		}
		if(menu != null)
		{
			menu.close();
		}
	}

	protected virtual void onInfoClick(object arg) {
		this.closeOnly(null);
		// The next screen gets the background only when it was borrowed; a background this manager
		// owns is not passed on.
		if (!isHasBG) {
			MainUIManager.getInstence ().pushWindows ("prefabs/menuControl/heroInfoMenuControl",null);
		} else {
			MainUIManager.getInstence ().pushWindows ("prefabs/menuControl/heroInfoMenuControl",windowBG);
		}
	}

	protected virtual void onSellClick(object arg) {
		this.closeOnly(null);
		if (!isHasBG) {
			MainUIManager.getInstence ().pushWindows ("prefabs/menuControl/heroSellMenuControl",null);
		} else {
			MainUIManager.getInstence ().pushWindows ("prefabs/menuControl/heroSellMenuControl",windowBG);
		}
	}

	protected virtual void onGalleryClick(object arg) {
		this.closeOnly(null);
		if (!isHasBG) {
			MainUIManager.getInstence ().pushWindows ("prefabs/menuControl/heroDexMenuControl",null);
		} else {
			MainUIManager.getInstence ().pushWindows ("prefabs/menuControl/heroDexMenuControl",windowBG);
		}
	}

	#endregion UI Callback
}
