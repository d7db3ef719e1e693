/*
 * Shows the hero gallery: hero sources with a positive DexIndex, in DexIndex order, appear as
 * heads in a recycled scrolling list, and tapping one opens that hero's info window. Opening is
 * staged. openList loads or reuses a full-screen background, and onBgInstantiated pauses the main
 * camera, hides the other bars and defers openMain through Invoke with zero delay. openMain then
 * loads the list and the button panel. transToGameobject fills pooled heads and tracks them in
 * listHeroBtn for closeMenu to release. hide keeps the scroll position for the next build, and
 * destory undoes the camera and bar changes.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using ui;
using CYMEZO.UIData;
using COTK;
using CYMEZO.Game;
using model.hero;
using utils;

/// <summary>
/// 英雄图鉴菜单界面控制管理器
/// </summary>
public class HeroDexListManager : ui.NUIManager
{
    protected const string UI_PREFAB = "heroList";
    protected const string BG_PREFAB = "UIFullBG";
    protected const string PANEL_PREFAB = "UIHeroGalleryListPanel";
    
    protected HeroList menu;
    protected UIHeroGalleryList panelMenu;
    /// <summary>
    /// Its rows are made by transToGameobject, which is registered in onInstantiated.
    /// </summary>
    protected RecycleList heroList;
    protected GameObject window;
    protected GameObject windowPanel;
    protected GameObject windowBG;
    /// <summary>
    /// Every head that transToGameobject has handed out, without duplicates, so closeMenu can
    /// detach listeners and heroes from all of them.
    /// </summary>
    protected List<GameObject> listHeroBtn;
    
    private model.hero.HeroDex heroDex;
    private TweenPosition listEfx;
    /// <summary>
    /// Set by hide; when present, the rebuilt list jumps to it instead of calling addEfx.
    /// </summary>
    protected RecycleListPosition lastPos;

    protected virtual void onOpenCompleted(UnityEngine.GameObject go)
    {
    }

    protected virtual void onInstantiated(GameObject window)
    {
        this.window = window;
        if (this.window != null)
        {
            this.window.transform.localPosition = new Vector3(80, -100, 0);
            menu = this.window.GetComponent<HeroList>();
            RecycleList heroList = window.GetComponentInChildren<RecycleList>();
            heroList.setTransformFunction(transToGameobject);
            this.heroList = heroList;

            listHeroBtn = new List<GameObject>();
            List<model.hero.HeroContainer> heros = new List<model.hero.HeroContainer>();
            // Sorted by DexIndex, then copied and filtered to DexIndex above 0, so sources at 0 or
            // below never appear. Each kept source becomes a display hero with zero Exp via
            // convertToHeroContainer.
            List<HeroSource> sourceList = DrasaNia.Framework.SourceCache<HeroSource>.GetSourceList() as List<HeroSource>;
            sourceList.Sort(new COTK.Utils.SortComparator<HeroSource, int>(
                (source) => { return source.DexIndex; }, false));
            List<HeroSource> heroSourceList = new List<HeroSource>(sourceList);
            heroSourceList = heroSourceList.FindAll(u => u.DexIndex > 0).ToList<HeroSource>();
            foreach (HeroSource hSource in heroSourceList)
            {
                if (hSource.DexIndex > -1)
                {
                    model.hero.HeroContainer hero = HeroUtils.convertToHeroContainer(hSource.HeroID, 0, 0);
                    heros.Add(hero);
                }
            }
            heroList.setContent(heros);
            // A position saved by hide is restored; only a first build calls addEfx.
            if (lastPos != null)
            {
                heroList.SetPosition(lastPos);
            }
            else
            {
                addEfx();
            }
        }
    }

    protected void addEfx()
    {
    }

    protected virtual void onPanelInstantiated(GameObject window)
    {
        this.windowPanel = window;
        if (this.windowPanel != null)
        {
            panelMenu = windowPanel.GetComponent<UIHeroGalleryList>();
            panelMenu.transform.localPosition = new Vector3(0, 0, 0);
            
            panelMenu.registerInfoClick(onInfoClick);
            panelMenu.registerSellClick(onSellClick);
            panelMenu.registerSortClick(OnSortClick);
            panelMenu.registerCloseClick(close);
        }
    }

    /// <summary>
    /// Runs for both a new and a reused background, from openList and reopenList, so every open or
    /// reopen pauses the main camera, hides the other bars and schedules openMain.
    /// </summary>
    protected void onBgInstantiated(GameObject windowBG)
    {
        this.windowBG = windowBG;
        if (this.windowBG != null)
        {
            UIFullBGMenu menu = this.windowBG.GetComponent<UIFullBGMenu>();
            model.GameManager.getInstance().pauseMainCamera();
            UIDataManager.getInstance().getMainMenu().setOtherBarVisiable(false);
            Invoke("openMain",0);
        }
    }

    void openMain()
    {
        string[] prefab = { UI_PREFAB, PANEL_PREFAB };
        OnInstantiateOver[] onInstances = { new OnInstantiateOver(onInstantiated), new OnInstantiateOver(onPanelInstantiated) };
        UIManager.getInstance().openUI(prefab,
            new OnOpenComplete(onOpenCompleted), onInstances, this.anchor, true);
    }

    /// <summary>
    /// The argument, if any, is a background from the caller. Without one, only the background
    /// prefab is loaded here and the list follows from its callback. With one, isHasBG is set and
    /// the background is set up directly.
    /// </summary>
    protected virtual void openList(object arg)
    {
        heroDex = UIDataManager.getInstance().getHeroDex();
        GameObject bg = null;
        if (arg != null)
        {
            bg = (GameObject)arg;
        }
        windowBG = bg;
        if (windowBG == null)
        {
            string[] prefab = { BG_PREFAB };
            OnInstantiateOver[] onInstances = { new OnInstantiateOver(onBgInstantiated) };
            UIManager.getInstance().openUI(prefab,
                new OnOpenComplete(onOpenCompleted), onInstances, this.anchor, true);
        }
        else
        {
            isHasBG = true;
            onBgInstantiated(windowBG);
        }
    }

    public override void open(object arg)
    {
        openList(arg);
    }

    /// <summary>
    /// Rebuilds only when a background is held; otherwise reopen does nothing.
    /// </summary>
    protected virtual void reopenList(object arg)
    {
        if (windowBG != null)
        {
            onBgInstantiated(windowBG);
        }
    }

    public override void reopen(object arg)
    {
        reopenList(arg);
    }

    /// <summary>
    /// Undoes the camera and bar changes made by onBgInstantiated. It closes the background only
    /// when this manager loaded it (isHasBG false), then destroys its own GameObject.
    /// </summary>
    protected virtual void destoryList(object arg)
    {
        closeMenu();
        model.GameManager.getInstance().restoreMainCamera();
        UIDataManager.getInstance().getMainMenu().setOtherBarVisiable(true);
        if (!isHasBG && windowBG != null)
        {
            UIFullBGMenu bg = windowBG.GetComponent<UIFullBGMenu>();
            bg.close();
        }
        if (gameObject != null)
        {
            UnityEngine.Object.Destroy(gameObject);
        }
    }

    public override void destory(object arg)
    {
        destoryList(arg);
    }

    /// <summary>
    /// The position is read before closeMenu releases the heads, and it is only restored by a later
    /// onInstantiated.
    /// </summary>
    public override void hide(object arg)
    {
        lastPos = heroList.GetCurrentPosition();
        closeMenu();
        if (listEfx != null)
        {
            UnityEngine.Object.Destroy(listEfx);
        }
    }
    
    /// <summary>
    /// Only HeroContainer items are handled, always from cache queue 0. A recycled head is reset to
    /// non-grey, gets heroButtonClick for both click and long press, and is labelled with its
    /// DexIndex, so 12 shows "No.12". An empty queue or any other item type gives null.
    /// </summary>
    protected virtual GameObject transToGameobject(System.Object obj, Queue<GameObject>[] caches, out int cacheIdx)
    {
        cacheIdx = 0;
        if (obj is HeroContainer)
        {
            cacheIdx = 0;
            Queue<GameObject> queue = caches[0];
            if (queue.Count > 0)
            {
                GameObject go = queue.Dequeue();
                HeroContainer mob = (HeroContainer)obj;
                go.GetComponent<HeroHeadComponent>().setGrey(false);
                go.GetComponent<HeroHeadComponent>().setClickListener(heroButtonClick);
                go.GetComponent<HeroHeadComponent>().setLongPressListener(heroButtonClick);
                go.GetComponent<HeroHeadComponent>().setHero(mob);
                go.GetComponent<HeroHeadComponent>().levelInfo.GetComponent<UILabel>().text = string.Format("No.{0}", mob.Hero.Data.DexIndex.ToString());
                if (!listHeroBtn.Contains(go))
                {
                    listHeroBtn.Add(go);
                }
                return go;
            }
        }
        return null;
    }

    private void OnEquipGalleryClick(object arg)
    {
        closeMenu();
        panelMenu = null;
        MainUIManager.getInstence().pushWindows("prefabs/menuControl/equipGalleryListMenuControl", windowBG);
    }

    private void OnSortClick(object arg)
    {
    }

    protected virtual void heroLongpressClick(object arg)
    {
    }

    /// <summary>
    /// Items with a HeroID of 0 or less open nothing; others open the info window over this
    /// gallery's background.
    /// </summary>
    protected virtual void heroButtonClick(object arg)
    {
        if (arg == null)
        {
            return;
        }
        model.hero.HeroContainer hero = (model.hero.HeroContainer)arg;
        
        if (hero.Hero.Data.HeroID <= 0)
        {
            return;
        }
        menuHeroInfo3DByContainer(hero, windowBG);
    }

    protected void menuHeroInfo3DByContainer(model.hero.HeroContainer heroContainer, GameObject menubg)
    {
        // heroInfoControl receives a positional list: hero, background, null, then true.
        List<System.Object> param = new List<System.Object>();
        param.Add(heroContainer);
        param.Add(menubg);
        param.Add(null);
        param.Add(true);
        MainUIManager.getInstence().pushWindows("prefabs/menuControl/heroInfoControl", param);
    }

    /// <summary>
    /// Clears click listeners and heroes from every tracked head and empties listHeroBtn, then
    /// closes the panel and list views if they exist.
    /// </summary>
    protected virtual void closeMenu()
    {
        if (listEfx != null)
        {
            UnityEngine.Object.Destroy(listEfx);
        }
        foreach (GameObject go in listHeroBtn)
        {
            go.GetComponent<HeroHeadComponent>().setClickListener(null);
            go.GetComponent<HeroHeadComponent>().setLongPressListener(null);
            go.GetComponent<HeroHeadComponent>().setHero(null);
        }
        listHeroBtn.Clear();
        if (panelMenu != null)
        {
            panelMenu.close();
        }
        if (menu != null)
        {
            menu.close();
        }
    }

    /// <summary>
    /// Closes this window with closeOnly and opens the info menu, passing the background on only
    /// when it came from a caller (isHasBG); the sell and gallery handlers below follow the same
    /// pattern.
    /// </summary>
    protected void onInfoClick(object arg)
    {
        closeOnly(null);
        if (!isHasBG)
        {
            MainUIManager.getInstence().pushWindows("prefabs/menuControl/heroInfoMenuControl", null);
        }
        else {
            MainUIManager.getInstence().pushWindows("prefabs/menuControl/heroInfoMenuControl", windowBG);
        }
    }

    protected void onSellClick(object arg)
    {
        closeOnly(null);
        if (!isHasBG)
        {
            MainUIManager.getInstence().pushWindows("prefabs/menuControl/heroSellMenuControl", null);
        }
        else {
            MainUIManager.getInstence().pushWindows("prefabs/menuControl/heroSellMenuControl", windowBG);
        }
    }

    protected void onGalleryClick(object arg)
    {
        closeOnly(null);
        if (!isHasBG)
        {
            MainUIManager.getInstence().pushWindows("prefabs/menuControl/heroDexMenuControl", null);
        }
        else
        {
            MainUIManager.getInstence().pushWindows("prefabs/menuControl/heroDexMenuControl", windowBG);
        }
    }
}
