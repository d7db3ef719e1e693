/*
 * Shows the player's heroes in a recycled scroll list so the player can put one into a single
 * formation slot, found by a line index and a column. open takes a background, either one passed
 * in or one it opens itself. The background callback pauses the main camera, hides the main menu
 * bars and schedules openMain, which opens the list window and the tab/sort panel. Their callbacks
 * wire up the buttons and build the list through refreshHeroList, which filters and orders the
 * heroes and lets transToGameobject style each recycled head. Choosing a hero edits the shared
 * formation list in place and closes with it; destory undoes the camera and bar changes.
 */
using UnityEngine;
using ui;
using model;
using CYMEZO;
using CYMEZO.Game;
using CYMEZO.UIData;
using System.Collections.Generic;
using System;
using model.hero;
using System.Linq;

public class HeroFormationListManager:NUIManager
{
    protected const string UI_PREFAB = "heroList";
    protected const string BG_PREFAB = "UIFullBG";
    protected const string PANEL_PREFAB = "UIHeroFormationList";

    protected HeroList menu;
    protected UIHeroGalleryList panelMenu;
    protected RecycleList heroList;
    protected GameObject window;
    protected GameObject windowPanel;
    protected GameObject windowBG;
    /// <summary>
    /// Every head handed out by transToGameobject, kept so closeMenu can detach its listeners;
    /// replaced by an empty list on each refreshHeroList.
    /// </summary>
    protected List<GameObject> listHeroBtn = new List<GameObject>();

    protected HeroContainer selectHero;
    protected OnEvent heroMatSelect;
    protected PopHeroSortManager HeroSortMgr;
    /// <summary>
    /// Column of the slot being filled; together with wayType, the line index, it finds the slot's
    /// FormationHero entry.
    /// </summary>
    protected int idx;
    protected int wayType;
    protected List<FormationHero> formation;//当前编辑的_Matrix中对应的位置
    protected string selectHeroName = string.Empty;
    protected List<HeroContainer> HeroSortedList;
    /// <summary>
    /// Unique ID of the hero already in the target slot, if any; that hero stays selectable and
    /// gets the working label.
    /// </summary>
    protected Guid selectHeroID;

    /// <summary>
    /// Tab indices as sent by the panel's tab buttons; refreshHeroList filters TAB_LI, TAB_MING and
    /// TAB_ZHI to Strength, Agility and Intelligence prime types.
    /// </summary>
    protected static readonly int TAB_ALL = 0;
    protected static readonly int TAB_LI = 1;
    protected static readonly int TAB_MING = 2;
    protected static readonly int TAB_ZHI = 3;
    protected static readonly int TAB_MAT = 4;

    protected int currentTabIndex = TAB_ALL;
    protected HeroSortType sortType = HeroSortType.STARLEVEL;
    protected TweenPosition listEfx;

    protected bool needRefresh = false;
    protected bool MenuLoaded = false;
    protected bool ListLoaded = false;
    /// <summary>
    /// Scroll position saved in hide and restored by refreshHeroList, so a reopened list comes back
    /// where it was; showTab clears it.
    /// </summary>
    protected RecycleListPosition lastPos;


    protected void onOpenCompleted(GameObject go) {
    }

    protected void onInstantiated(GameObject window)
    {
        this.window = window;
		if(this.window != null)
		{
	    this.window.transform.localPosition=new Vector3(-51, -55, 0);
		menu = this.window.GetComponent<HeroList>();

        // refreshHeroList also reads panelMenu, so onPanelInstantiated must already have set it.
        refreshHeroList();
		}
    }

    protected virtual void refreshHeroList() {
        if (!panelMenu.btnSort.active)
        {
            panelMenu.btnSort.SetActive(true);
        }
        
        for (int i = 0; i < panelMenu.tabButton.Length;i++ )
        {
            if (i == TAB_MAT)
            {
                panelMenu.tabButton[i].SetActive(false);
            }
			else if(panelMenu.tabButton[i] != null)
			{
                panelMenu.tabButton[i].SetActive(true);
			}
        }
        
		RecycleList newHeroList = window.GetComponentInChildren<RecycleList>();
		listHeroBtn = new List<GameObject>();
        // Only HeroType.Hero entries are listed, in the order of the cached hero list, which
        // OnSortDoneClick sorts.
        HeroSortedList = LocalCache.Gamer.HeroList.FindAll(h => h.Hero.Data.Type == HeroType.Hero);
		newHeroList.setTransformFunction(transToGameobject);
        //存在于阵法中的英雄移到列表头部
        if (formation.Count > 0)
        {
            // Stable split: heroes in the formation come first, then the rest, and each group
            // keeps its sort order. E.g. sorted A,B,C,D with C and A placed gives A,C,B,D.
            List<HeroContainer> tempList = new List<HeroContainer>();
            tempList.AddRange(HeroSortedList.Where(h => formation.Find(f => f.HeroUniqueID == h.Hero.UniqueID) != null));
            tempList.AddRange(HeroSortedList.Where(h => formation.Find(f => f.HeroUniqueID == h.Hero.UniqueID) == null));
            HeroSortedList = tempList;
        }
        // The tab filter runs after the reordering, so placed heroes stay on top within every tab.
        if (currentTabIndex == TAB_LI)
		{
			HeroSortedList = HeroSortedList.FindAll(h => h.Hero.Mob.PrimeType == PrimeType.Strength && h.Hero.Data.Type == HeroType.Hero).ToList();
		}
		else if (currentTabIndex == TAB_MING)
		{
			HeroSortedList = HeroSortedList.FindAll(h => h.Hero.Mob.PrimeType == PrimeType.Agility && h.Hero.Data.Type == HeroType.Hero).ToList();
		}
		else if (currentTabIndex == TAB_ZHI)
		{
			HeroSortedList = HeroSortedList.FindAll(h => h.Hero.Mob.PrimeType == PrimeType.Intelligence && h.Hero.Data.Type == HeroType.Hero).ToList();
		}
		else if (currentTabIndex == TAB_MAT)
		{
		    HeroSortedList = HeroSortedList.FindAll(h => h.Hero.Data.Type != HeroType.Hero).ToList();
		}

        heroList = newHeroList;
		heroList.setContent(HeroSortedList);
        // The position is applied after setContent so that it acts on the new content.
        if (lastPos != null) {
            heroList.SetPosition(lastPos);
        }
    }

    protected void onPanelInstantiated(GameObject window) {
        windowPanel = window;
		if(windowPanel != null)
		{
	    panelMenu=windowPanel.GetComponent<UIHeroGalleryList>();
		// Registers the sort, close and tab handlers, then highlights the remembered tab so a
		// reopened panel matches currentTabIndex.
		panelMenu.registerSortClick(OnSortClick);
		panelMenu.registerCloseClick(close);
		panelMenu.registerTabButton( onTabClick);
		panelMenu.showTab(currentTabIndex);
		}
	}

	protected void onBgInstantiated(GameObject windowBG)
	{
		this.windowBG = windowBG;
		if(this.windowBG != null)
		{
	    UIFullBGMenu menu = this.windowBG.GetComponent<UIFullBGMenu>();
		
		// These three changes are undone in destoryList; reopenList runs this method again, so
		// they are reapplied each time the screen returns.
		GameManager.getInstance().pauseMainCamera();
        CYMEZO.UIData.UIDataManager.getInstance().getMainMenu().setOtherBarVisiable(false);
        CYMEZO.UIData.UIDataManager.getInstance().getMainMenu().setHeadBarVisiable(false);
        // openMain runs through Invoke with zero delay rather than being called from inside this
        // callback.
        Invoke("openMain",0);
		}
    }

    protected virtual void openMain() {
        string[] prefab = {PANEL_PREFAB,UI_PREFAB};
        OnInstantiateOver[] callbacks = {onPanelInstantiated,onInstantiated};
        // Both prefabs open together; each callback is matched to its prefab by position in the
        // arrays.
        UIManager.getInstance().openUI(prefab,onOpenCompleted, callbacks, anchor, true);
    }

    public override void open(object arg) {
        openList(arg);
    }

    public override void reopen(object arg) {
        reopenList(arg);
    }

    protected void reopenList(object arg) {
        // Acts only if a background is kept; it re-enters the open chain at the background step,
        // rebuilding the list and the panel.
        if(windowBG != null)
            onBgInstantiated(windowBG);
    }

    public override void hide(object arg) {
        // Saves the scroll position before the heads are released, so refreshHeroList can restore
        // it later.
        lastPos = heroList.GetCurrentPosition();
        closeMenu();
        
        if(listEfx != null)
        {
            GameObject.Destroy(listEfx);
        }

    }


    /// <summary>
    /// arg is an object array: [0] line index, [1] column, [2] the formation list to edit, [3] an
    /// optional background GameObject; a null entry keeps the current value.
    /// </summary>
    protected virtual void openList(object arg) {
        GameObject Bg = null;
        if (arg != null) {
            object[] args = (object[])arg;
            if (args[0] != null)
            {
                wayType = (int)args[0];
            }
            if (args[1] != null)
            {
                idx = (int)args[1];
            }
            if (args[2] != null)
            {
                formation = (List<FormationHero>)args[2];
            }
            if (args[3] != null)
            {
                Bg = (GameObject)args[3];
            }
        }
        // Finds the hero already in the target slot so the list can mark it; with no match,
        // selectHeroID keeps its previous value.
        foreach (FormationHero fHero in formation)
        {
            if (fHero.LineIndex == wayType && fHero.Column == idx)
            {
                selectHeroID = fHero.HeroUniqueID;
                var selectHc = HeroHelper.GetHero(LocalCache.Gamer, selectHeroID);
                if (selectHc != null)
                    selectHeroName = selectHc.Hero.Data.Name;
                break;
            }
        }
        windowBG = Bg;
        if (windowBG == null)
        {
            string[] prefab = {BG_PREFAB};
            OnInstantiateOver[] callbacks = {onBgInstantiated};
            UIManager.getInstance().openUI(prefab,onOpenCompleted, callbacks, anchor, true);
        }
        else {
            // A background supplied by the caller is flagged so that destoryList leaves it open
            // for its owner.
            isHasBG = true;
            onBgInstantiated(windowBG);
        }
        
    }

    /// <summary>
    /// Recycle callback for RecycleList: takes a head from caches[0] and dresses it for the hero.
    /// It returns null when obj is not a HeroContainer or the cache is empty, and cacheIdx is
    /// always 0.
    /// </summary>
    protected virtual GameObject transToGameobject(object obj, Queue<GameObject>[] caches, out int cacheIdx) {
        cacheIdx = 0;
        if (obj is HeroContainer) {
            cacheIdx = 0;
            Queue<GameObject> caching = caches[0];
            if (caching.Count > 0) {
                GameObject head = caching.Dequeue();
                HeroContainer hc = (HeroContainer)obj;
                head.GetComponent<HeroHeadComponent>().setHero(hc);
                // Case 1: a hero placed in another slot is greyed, cannot be clicked and is
                // labelled as working; a long press still opens its details.
                if (formation.Find(h => h.HeroUniqueID == hc.Hero.UniqueID && h.HeroUniqueID!=selectHeroID) != null)
                {
                    head.GetComponent<HeroHeadComponent>().setGrey(true);
                    head.GetComponent<HeroHeadComponent>().setClickListener(null);
                    head.GetComponent<HeroHeadComponent>().setLongPressListener(heroInfoClick);
                    head.GetComponent<HeroHeadComponent>().setDesc(TxtConstants.TXT_HEROWORKING, Color.green);
                }
                //已在阵法中同名的英雄
                else if (formation.Find(h => h.HeroUniqueID != selectHeroID && HeroHelper.GetHero(LocalCache.Gamer, h.HeroUniqueID) != null &&
                    HeroHelper.GetHero(LocalCache.Gamer, h.HeroUniqueID).Hero.Data.Name.Equals(hc.Hero.Data.Name)) != null)
                {
                    // Case 2: another placed hero, not the slot's current one, has the same name,
                    // so this head is greyed and unclickable with no label. E.g. with X in this
                    // slot and Y elsewhere, a second copy of Y is blocked while X stays
                    // selectable.
                    head.GetComponent<HeroHeadComponent>().setGrey(true);
                    head.GetComponent<HeroHeadComponent>().setClickListener(null);
                    head.GetComponent<HeroHeadComponent>().setLongPressListener(heroInfoClick);
                    head.GetComponent<HeroHeadComponent>().setDesc(string.Empty, Color.green);
                }
                else
                {
                    // Case 3: selectable; the slot's current occupant also gets the working label,
                    // so picking it again keeps it in place.
                    head.GetComponent<HeroHeadComponent>().setGrey(false);
                    head.GetComponent<HeroHeadComponent>().setClickListener(heroButtonClick);
                    head.GetComponent<HeroHeadComponent>().setLongPressListener(heroInfoClick);
                    if (hc.Hero.UniqueID == selectHeroID)
                    {
                        head.GetComponent<HeroHeadComponent>().setDesc(TxtConstants.TXT_HEROWORKING, Color.green);
                    }
                    else
                    {
                        head.GetComponent<HeroHeadComponent>().setDesc(string.Empty, Color.green);
                    }
                }
                // The nation icon is shown only when the stored sort is COUNTRY.
                if (UIDataManager.getInstance().getHeroSort() == HeroSortType.COUNTRY)
                {
                    head.GetComponent<HeroHeadComponent>().showNation(true);
                }
                // The same head object is reused for many items, so it is added only once.
                if (!listHeroBtn.Contains(head))
                {
                    listHeroBtn.Add(head);
                }
                return head;
            }
        }

        return null;
    }

    protected virtual void OnSortClick(object arg)
    {
		// Popup args: an empty selection list, the done callback and 0.
		List<int> sel = new List<int>();
		List<object> clbList = new List<object>();
		clbList.Add(sel);
		clbList.Add((OnEvent)OnSortDoneClick);
		clbList.Add(0);
        HeroSortMgr = (PopHeroSortManager)MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/heroSortMenuControl", clbList, false,false);
    }

    protected virtual void OnSortDoneClick(object arg)
    {
		if(HeroSortedList != null && arg != null)
		{
	    // arg is a sort type number as text, cast to HeroSortType.
	    int s = int.Parse((string)arg);
		sortType = (HeroSortType)s;
		// Sorts the cached hero list itself, and onInstantiated then rebuilds from that list, so
		// the new order shows; the stored choice also drives the nation check in
		// transToGameobject.
		HeroHelper.SortHeroList(LocalCache.Gamer, sortType, true);
		UIDataManager.getInstance().setHeroSort(sortType);
		onInstantiated(window);
		}
    }

    protected void heroInfoClick(object arg) {
		if(arg == null)
			return;
		
	    HeroContainer hc = (HeroContainer)arg;
		
		// Entries with a HeroID of 0 or less open no details window.
		if (hc.Hero.HeroID <= 0)
	    {
			
	        return;
	    }

        menuHeroInfo3DByContainer(hc, windowBG);
    }

    protected void menuHeroInfo3DByContainer(HeroContainer heroContainer, GameObject menubg)
	{
        // Window args: the hero, the background to reuse, null and true.
        List<object> clbList = new List<object>();
		clbList.Add(heroContainer);
		clbList.Add(menubg);
		clbList.Add(null);
		clbList.Add(true);

        MainUIManager.getInstence().pushWindows("prefabs/menuControl/heroInfoControl",clbList);
    }

    protected virtual void closeMenu() {
        if (listEfx != null)
        {
            GameObject.Destroy(listEfx);
        }
        
        // Each head loses its listeners and hero before the list is cleared, so later taps on a
        // recycled head do nothing.
        foreach (GameObject hero in listHeroBtn) {
            hero.GetComponent<HeroHeadComponent>().setLongPressListener(null);
            hero.GetComponent<HeroHeadComponent>().setClickListener(null);
            hero.GetComponent<HeroHeadComponent>().setHero(null);
        }
        listHeroBtn.Clear();

        if (HeroSortMgr != null)
        {
            HeroSortMgr.close(null);
        }
        if (panelMenu != null) {
            
            panelMenu.close();
        }
        
        if (menu != null) {
            
            menu.close();
        }
    }

    protected virtual void destoryList(object arg) {
        closeMenu();
        
        // Only a background this screen opened itself is closed; one passed in by the caller stays
        // open.
        if (!isHasBG&&windowBG!=null) {
            UIFullBGMenu bgMenu = windowBG.GetComponent<UIFullBGMenu>();
            bgMenu.close();
        }
                
        // Reverses what onBgInstantiated set up.
        GameManager.getInstance().restoreMainCamera();
        UIDataManager.getInstance().getMainMenu().setOtherBarVisiable(true);
        UIDataManager.getInstance().getMainMenu().setHeadBarVisiable(true);
        if (gameObject != null) {
            GameObject.Destroy(gameObject);
        }
    }

    public override void destory(object arg) {
        destoryList(arg);
    }

    protected void onTabClick(object arg) {
        if (arg != null) {
            int type =  int.Parse((string)arg);
            // Clicking the current tab does nothing, so the scroll position is kept.
            if (type == currentTabIndex) {
                return;
            }
            currentTabIndex = type;
            showTab();
        }
    }

    private void showTab() {
        panelMenu.showTab(currentTabIndex);
        // A new tab starts from the list's default position.
        lastPos = null;
        refreshHeroList();
    }

    protected void heroButtonClick(object arg) {
        HeroContainer hero = (HeroContainer)arg;
        bool hasSelected = false;

        // If the slot already has an entry, only its hero ID is replaced, so the formation count
        // stays the same.
        foreach (FormationHero fHero in formation)
        {
            if (fHero.LineIndex == wayType && fHero.Column == idx)
            {
                fHero.HeroUniqueID = hero.Hero.UniqueID;
                hasSelected = true;
                break;
            }
        }

        // A new entry is added only below capacity; at capacity the method returns and the screen
        // stays open.
        if (!hasSelected)
        {
			//列表人数超标
			if(formation.Count >= HeroHelper.GetFormationCapacity(LocalCache.Gamer))
				return;
			
            FormationHero heroLocation = new FormationHero();
            heroLocation.LineIndex = wayType;
            heroLocation.Column = idx;
            heroLocation.HeroUniqueID = hero.Hero.UniqueID;
            formation.Add(heroLocation);
        }
        // formation is the same list instance received in open, so the caller's list is already
        // changed; it is also passed to close.
        close(formation);
    }
   
}
