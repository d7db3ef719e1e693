/*
 * Runs the shop window. It loads three prefabs (the panel, a hero-head template and an
 * equipment-icon template) and starts working only once all three have arrived. A per-frame Update
 * first runs any pending reload, then once a second drives the free and black-market opening
 * windows and countdowns and re-queries the normal shop when its refresh time passes. Server
 * replies arrive through observer methods: a shop update rebuilds the item grid, and a purchase
 * result rebuilds it and may show a chest reward. Row objects are pooled per shop: clearData parks
 * them in the cache roots and initList takes them back out.
 */
using System;
using UnityEngine;
using System.Collections;
using COTK;
using COTK.Controllers;
using System.Collections.Generic;
using model;
using utils;
using model.hero;
using ui;
using CYMEZO.Game;
using CYMEZO.UIData;
using DrasaNia.Framework;
using System.Linq;
public class PopShopMenuManager : PopManager {
    /// <summary>
    /// Tab indices; every lookup uses tab index + 1 as the ShopID, so 0 normal = shop 1, 1 free =
    /// 2, 2 black = 3, 3 arena = 4, 4 tower = 5.
    /// </summary>
    public const int TABLIST_NORMAL = 0;
    public const int TABLIST_FREE = 1;
    public const int TABLIST_BLACK = 2;
    public const int TABLIST_ARENA = 3;
    public const int TABLIST_TOWER = 4;
    protected const string PANEL_PREFAB = "PopShopMenu";
    protected const string HEROITEM_PREFAB = "heroHeadPrefab";
    protected const string EQUIPMERGEITEM_PREFAB = "equipItemPrefab";
    
    /// <summary>
    /// Indices into the UIRefrence.objs array on each shop row prefab; transToGameobject and
    /// clearData address the row's parts only through these.
    /// </summary>
    protected const int ITEM_LABELNAME = 0;
    protected const int ITEM_LABELDESC = 1;
    protected const int ITEM_IMGRES = 2;
    protected const int ITEM_LABELRES = 3;
    protected const int ITEM_ICONPOS = 4;
    protected const int ITEM_IMGSOLDOUT = 5;
    protected const int ITEM_LABELNUM = 6;
    protected const int ITEM_ICONCHINA = 7;
    protected const int ITEM_BTNKICK = 8;
	
    protected int currentTabIndex = 0;
    protected HeroHeadPrefab heroList;
    protected GameObject[] heroItems;
    protected GameObject[] equipMergeItems;
    protected EquipItemPrefab equipMergeList;
    
    protected GameObject[] shopIcons;
    protected ShopIconPrefab shopIconList;
    
    protected GameObject windowPanel;
    protected PopShopMenu panelmenu;
    private List<string> vipDesc = new List<string>();
	
    /// <summary>
    /// Update does nothing until MenuLoaded, ItemLoaded and HeadLoaded are all set by the three
    /// instantiation callbacks.
    /// </summary>
    private bool MenuLoaded = false;
    private bool ItemLoaded = false;
    private bool HeadLoaded = false;
    private bool ShopLoaded = false;
    /// <summary>
    /// Set to request a full initData on the next Update tick, after the panel is ready or after a
    /// tab change.
    /// </summary>
    private bool needRefresh = false;
	
    /// <summary>
    /// True while the black market was last seen open; starting true makes the first tick that
    /// finds it closed rebuild the list once to show the closed hint.
    /// </summary>
    private bool isBlackShopOpened = true;
    /// <summary>
    /// True while the free shop was last seen available; a change from true to false triggers one
    /// reload through needRefresh.
    /// </summary>
    private bool isFreeShopOpened = false;
    
    /// <summary>
    /// Gates the normal shop's automatic re-query so only one request is in flight until
    /// queryResult sets it back.
    /// </summary>
    private bool NormalNeedRfresh = true;
    
    /// <summary>
    /// Open buy-confirmation popup, kept so it can be closed on a purchase result, on an automatic
    /// normal refresh and on destory.
    /// </summary>
    private PopShopBuyManager shopBuyMgr;
    
    /// <summary>
    /// VIP page shown in the VIP description area, kept between 0 and GlobalVar.MaxVIPLevel by the
    /// arrow handlers.
    /// </summary>
    private int vipIndex;
    
    /// <summary>
    /// Time.time of the last countdown pass, so the timer block runs about once per second rather
    /// than every frame.
    /// </summary>
    private float lastTime = 0;
	
    /// <summary>
    /// Arguments of the last confirmed purchase (sale, shop), reused by onBuyAgain to send the same
    /// purchase again.
    /// </summary>
    private List<object> shopArgs;

    /**
     * 打开商店，会根据不同的商店类型打开不同的Tab，可传参数进行选择打开
     */
    public override void open(object arg) {
        // Registers this instance with the notifier so the [Observer] methods receive shop,
        // purchase and currency events; destory unbinds it.
        ClientNotifier.Instance().Bind<PopShopMenuManager>(this);
        // The optional argument is a list whose first entry is the tab index as a string, e.g. "2"
        // opens the black market; with no argument the last tab is kept.
        if (arg != null) {
            List<object> args = (List<object>)arg;
            if (args[0] != null) {
                string type = (string)args[0];
                this.currentTabIndex = int.Parse(type);
            }
        }
        // Prefab paths and their callbacks are paired by position, so both arrays must keep the
        // same order.
        string[] uiPathList = {PANEL_PREFAB,HEROITEM_PREFAB,EQUIPMERGEITEM_PREFAB};
        OnInstantiateOver[] overList = {onPanelInstantiated,onHeroItemInstantiated,onEquipItemInstantiated};
        //加载prefab
        UIManager.getInstance().openUI(uiPathList, onOpenCompleted,overList,anchor,true);
    }

    /**
     * 销毁商店
     */
    public override void destory(object arg) {
        // Also closes the buy popup and the prefab template holders before the panel, and clears
        // the grids so pooled rows are parked before the panel goes.
        UIDataManager.getInstance().setFreeShopComing(false);
        ClientNotifier.Instance().Unbind<PopShopMenuManager>(this);
        if (shopBuyMgr != null) {
            shopBuyMgr.close(null);
        }
        if (heroList) {
            heroList.close();
        }
        if (equipMergeList) {
            equipMergeList.close();
        }
        if (shopIconList) {
            shopIconList.close();
        }
        if (panelmenu != null) {
            clearData();
            panelmenu.close();
        }
        GameObject.Destroy(this.gameObject);
    }

    /// <summary>
    /// Closes the panel but keeps this manager alive; reopen later calls open(null), so the current
    /// tab is kept.
    /// </summary>
    public override void hide(object arg) {
        if (panelmenu != null) {
            clearData();
            panelmenu.close();
        }
    }

    public override void reopen(object arg) {
        open(null);
    }

    private void Update() {
        // Nothing here touches panelmenu until all three prefabs are loaded.
        if (MenuLoaded && ItemLoaded && HeadLoaded) {
            if (this.needRefresh) {
                this.initData();
                this.needRefresh = false;
            }
            // The countdown pass uses server time, not local time, for every opening and expiry
            // comparison.
            if (Time.time - lastTime > 1) {
                lastTime = Time.time;
                Shop curShop = LocalCache.Gamer.ShopList.Find(s => s.Data.ShopID == currentTabIndex + 1);
                ShopSource curShopSource = SourceCache<ShopSource>.GetSource(currentTabIndex + 1);
                DateTime startTime = getStartTime(currentTabIndex);
                DateTime endTime = getEndTime(currentTabIndex);
                if (curShopSource != null) {
                    // Free shop: unavailable when the player has no entry for it or server time is
                    // past its expiry from getServerExpireTime.
                    if (curShopSource.ShopID == 2) {
                        // Only the change from available to unavailable requests a reload, so
                        // initData is not re-run every second while the shop stays closed.
                        if (curShop == null || LocalCache.Server.ServerTime.CompareTo(getServerExpireTime(curShop, curShopSource)) > 0) {
                            if (isFreeShopOpened) {
                                this.needRefresh = true;
                                isFreeShopOpened = false;
                            }
                        } else {
                            isFreeShopOpened = true;
                            TimeSpan lastSpan = getServerExpireTime(curShop, curShopSource) - LocalCache.Server.ServerTime;
                            // Players at or above the shop's VIP level see the daily renewal hour
                            // instead of a countdown, since for them getServerExpireTime never
                            // expires.
                            if (LocalCache.Gamer.VIPLevel >= curShopSource.VIPLevel) {
                                panelmenu.setFreeTime(TxtConstants.TXT_FREESHOP);
                                utils.NGUItools.ShowGameObject(panelmenu.HintFreeRfresh,true);
                                // An hour of 0 is shown as 24, so a midnight renewal reads "24:00"
                                // rather than "0:00".
                                int renewHour = GlobalVar.DailyRenewHour;
                                if (renewHour == 0) {
                                    renewHour = 24;
                                }
                                panelmenu.setFreeRefreshHint(renewHour + ":00");
                                utils.NGUItools.ShowGameObject(panelmenu.HintFreeLastTime,false);
                            } else {
                                utils.NGUItools.ShowGameObject(panelmenu.HintFreeRfresh,false);
                                utils.NGUItools.ShowGameObject(panelmenu.HintFreeLastTime,true);
                                panelmenu.setFreeTime(TimeSpanHelpers.FormatHHDDSS(lastSpan));
                            }
                        }
                    } else if (curShopSource.ShopID == 3) {
                        // Black market is closed when outside today's start/end window, when the
                        // player has no entry for it or when the entry has expired.
                        if (LocalCache.Server.ServerTime.CompareTo(startTime) < 0 || LocalCache.Server.ServerTime.CompareTo(endTime) > 0
                            || curShop == null || LocalCache.Server.ServerTime.CompareTo(getServerExpireTime(curShop, curShopSource)) > 0) {
                            // initList is called once when the black market closes so the grid
                            // gives way to the closed hint.
                            if (isBlackShopOpened) {
                                this.initList();
                                isBlackShopOpened = false;
                            }
                            // Counts down to today's opening; once today's opening has passed it
                            // counts to tomorrow's, e.g. start 20:00, now 23:00 after closing,
                            // gives 21 hours.
                            TimeSpan openSpan = startTime - LocalCache.Server.ServerTime;
                            if (LocalCache.Server.ServerTime.CompareTo(startTime) > 0) {
                                startTime = startTime.AddDays(1);
                                openSpan = startTime - LocalCache.Server.ServerTime;
                            }
                            panelmenu.setBlackOpenTime(TimeSpanHelpers.FormatHHDDSS(openSpan));
                        } else {
                            if (!isBlackShopOpened) {
                                this.needRefresh = true;
                            }
                            isBlackShopOpened = true;
                            TimeSpan lastSpan;
                            // While inside today's window the countdown runs to the window's end.
                            if (LocalCache.Server.ServerTime.CompareTo(endTime) <= 0) {
                                lastSpan = endTime - LocalCache.Server.ServerTime;
                            } else {
                                lastSpan = getServerExpireTime(curShop, curShopSource) - LocalCache.Server.ServerTime;
                            }
                            if (LocalCache.Gamer.VIPLevel >= curShopSource.VIPLevel) {
                                utils.NGUItools.ShowGameObject(panelmenu.HintBlackRfresh,true);
                                int renewHour = GlobalVar.DailyRenewHour;
                                if (renewHour == 0) {
                                    renewHour = 24;
                                }
                                panelmenu.setBlackRefreshHint(renewHour + ":00");
                                utils.NGUItools.ShowGameObject(panelmenu.HintBlackLastTime,false);
                                panelmenu.setBlackTime(TxtConstants.TXT_FREESHOP);
                            } else {
                                utils.NGUItools.ShowGameObject(panelmenu.HintBlackRfresh,false);
                                utils.NGUItools.ShowGameObject(panelmenu.HintBlackLastTime,true);
                                panelmenu.setBlackTime(TimeSpanHelpers.FormatHHDDSS(lastSpan));
                            }
                        }
                    } else if (curShopSource.ShopID == 1 && this.NormalNeedRfresh && curShop != null) {
                        if (LocalCache.Server.ServerTime.CompareTo(curShop.NextRefreshTime) > 0) {
                            if (shopBuyMgr != null) {
                                shopBuyMgr.close(null);
                                shopBuyMgr = null;
                            }
                            WaitingManager.getInstance().StartConnecting();
                            // NormalNeedRfresh is cleared so later ticks do not send more queries;
                            // queryResult sets it again when the reply lands.
                            DataSender.QueryShop(currentTabIndex + 1, true);
                            this.NormalNeedRfresh = false;
                        }
                    }
                }
            }
        }
    }

    private void onOpenCompleted(GameObject go) {
    }

    private void onPanelInstantiated(GameObject window) {
        this.windowPanel = window;
        if (windowPanel != null) {
            // The panel is placed at z -3000 under the anchor.
            windowPanel.transform.localPosition = new Vector3(0, 0, -3000);
            panelmenu = windowPanel.GetComponent<PopShopMenu>();
            panelmenu.registerTabButton(this.onTabClick);
            panelmenu.registerCloseButton(this.onCloseClick);
            panelmenu.registerItemButton(this.onItemClick);
            panelmenu.registerRefreshButton(this.onRereshClick);
            panelmenu.registerLeftButton(this.onLeftClick);
            panelmenu.registerRightButton(this.onRightClick);
            panelmenu.registerChargeButton(this.onChargeClick);
            // Timers start blank and the free/black hint and menu roots start hidden; initList or
            // the Update countdowns decide which of them to show.
            panelmenu.setFreeTime(string.Empty);
            panelmenu.setBlackTime(string.Empty);
            panelmenu.setNormalTime(string.Empty);
            panelmenu.setArenaTime(string.Empty);
            panelmenu.setFreeVipChargeHint(LanguageCache.Get("TXT_SHOPNOTOPEN1"));
            panelmenu.setBlackVipChargeHint(LanguageCache.Get("TXT_SHOPNOTOPEN2"));
            NGUItools.ShowGameObject(panelmenu.rootBlackHint,false);
            NGUItools.ShowGameObject(panelmenu.rootBlackMenu,false);
            NGUItools.ShowGameObject(panelmenu.rootFreeHint,false);
            NGUItools.ShowGameObject(panelmenu.rootFreeMenu,false);
            NGUItools.ShowGameObject(panelmenu.HintFreeRfresh,false);
            NGUItools.ShowGameObject(panelmenu.HintFreeLastTime,false);
            NGUItools.ShowGameObject(panelmenu.HintBlackRfresh,false);
            NGUItools.ShowGameObject(panelmenu.HintBlackLastTime,false);
            panelmenu.showShop(currentTabIndex);
            // Setting needRefresh here makes the first Update after all prefabs load run initData
            // for the opening tab.
            MenuLoaded = true;
            this.needRefresh = true;
        }
    }

    private void onHeroItemInstantiated(GameObject heroItem) {
        if (heroItem != null) {
            heroList = heroItem.GetComponent<HeroHeadPrefab>();
            heroItems = heroList.atlasPrefab;
            HeadLoaded = true;
        }
    }

    private void onEquipItemInstantiated(GameObject equipItem) {
        if (equipItem != null) {
            equipMergeList = equipItem.GetComponent<EquipItemPrefab>();
            equipMergeItems = equipMergeList.atlasPrefab;
            ItemLoaded = true;
        }
    }

    private void initData() {
        if (panelmenu != null) {
            // Parks all rows before the tab switch, then fills the four currency labels from the
            // local gamer cache.
            this.clearData();
            this.panelmenu.showTab(currentTabIndex);
            int gold = GamerHelper.GetGameValue(LocalCache.Gamer, GameValueType.Money);
            int arenaPoint = GamerHelper.GetGameValue(LocalCache.Gamer, GameValueType.PvPToken);
            int towerToken = GamerHelper.GetGameValue(LocalCache.Gamer, GameValueType.TowerToken);
            this.panelmenu.setGemNum(string.Empty + LocalCache.Gamer.RMB);
            this.panelmenu.setMoneyNum(string.Empty + gold);
            this.panelmenu.setArenaPointNum(string.Empty + arenaPoint);
            this.panelmenu.setTowerPointNum(string.Empty + towerToken);
            ShopSource curShop = SourceCache<ShopSource>.GetSource(currentTabIndex + 1);
            // Outside the black market's window the list is built locally (showing the closed
            // hint) and no server query is sent.
            if (curShop.ShopID == 3) {
                DateTime startTime = getStartTime(currentTabIndex);
                DateTime endTime = getEndTime(currentTabIndex);
                if (LocalCache.Server.ServerTime.CompareTo(startTime) < 0 || LocalCache.Server.ServerTime.CompareTo(endTime) > 0) {
                    this.initList();
                    this.panelmenu.gameObject.SetActive(false);
                    this.panelmenu.gameObject.SetActive(true);
                    return;
                }
            }
            // Starts the waiting indicator; queryResult stops it when the ShopUpdate event
            // arrives. Tabs 0, 3 and 4 pass false to QueryShop, tabs 1 and 2 pass true.
            WaitingManager.getInstance().StartConnecting();
 			if(currentTabIndex == 0 || currentTabIndex == 3 || currentTabIndex == 4){
            	DataSender.QueryShop(currentTabIndex+1,false);
			}
			else{
	            DataSender.QueryShop(currentTabIndex + 1, true);
 			}

        }
    }

    /// <summary>
    /// Observer handlers below refresh single currency labels and ignore events that arrive before
    /// the panel exists.
    /// </summary>
    [Observer(NotifyType.GamerChangeRMB)]
    public void onGamerChangeRMB(GameEvent evt) {
        if (this.panelmenu == null) {
            return;
        }
        this.panelmenu.setGemNum(string.Empty + LocalCache.Gamer.RMB);
    }

    [Observer(NotifyType.GamerChangeMoney)]
    public void onGamerChangeMoney(GameEvent evt) {
        if (this.panelmenu == null) {
            return;
        }
        int gold = GamerHelper.GetGameValue(LocalCache.Gamer, GameValueType.Money);
        this.panelmenu.setMoneyNum(string.Empty + gold);
    }

    /// <summary>
    /// One game-value change event updates both the arena and the tower token labels, since the
    /// event does not say which value changed.
    /// </summary>
    [Observer(NotifyType.GamerChangeGameValue)]
    public void onGamerChangeArenaPoint(GameEvent evt) {
        if (this.panelmenu == null) {
            return;
        }
        int arenaPoint = GamerHelper.GetGameValue(LocalCache.Gamer, GameValueType.PvPToken);
        this.panelmenu.setArenaPointNum(string.Empty + arenaPoint);
        int towerToken = GamerHelper.GetGameValue(LocalCache.Gamer, GameValueType.TowerToken);
        this.panelmenu.setTowerPointNum(string.Empty + towerToken);
    }

    /**
     * 计算商店开始时间
     */
    private DateTime getStartTime(int currentTabIndex) {
        ShopSource curShopSource = SourceCache<ShopSource>.GetSource(currentTabIndex + 1);
        // currentDatetime
        DateTime currentDatetime = LocalCache.Server.ServerTime.Date;
        TimeSpan daysDifference = LocalCache.Server.ServerTime - currentDatetime;
        currentDatetime.AddDays(daysDifference.Days);
        int minutes = 0;
        // StartTime from the shop data is read as minutes after midnight of the server day, e.g.
        // 1200 gives 20:00.
        minutes = curShopSource.StartTime;
        // Free and black shops open at midnight for players at or above the shop's VIP level.
        if ((curShopSource.ShopID == 2 && LocalCache.Gamer.VIPLevel >= curShopSource.VIPLevel)
            || (curShopSource.ShopID == 3 && LocalCache.Gamer.VIPLevel >= curShopSource.VIPLevel)) {
            minutes = 0;
        }
        return currentDatetime.AddMinutes(minutes);
    }

    /**
     * 计算商店结束时间
     */
    private DateTime getEndTime(int currentTabIndex) {
        ShopSource curShopSource = SourceCache<ShopSource>.GetSource(currentTabIndex + 1);
        // currentDatetime
        DateTime currentDatetime = LocalCache.Server.ServerTime.Date;
        TimeSpan daysDifference = LocalCache.Server.ServerTime - currentDatetime;
        currentDatetime.AddDays(daysDifference.Days);
        int minutes = 1;
        // EndTime is likewise minutes after midnight of the server day.
        minutes = curShopSource.EndTime;
        // For VIP players of the free or black shop the end is 518400000 minutes (360000 days)
        // ahead, so the "after end" checks in Update and initList do not trip.
        if ((curShopSource.ShopID == 2 && LocalCache.Gamer.VIPLevel >= curShopSource.VIPLevel)
            || (curShopSource.ShopID == 3 && LocalCache.Gamer.VIPLevel >= curShopSource.VIPLevel)) {
            minutes = 518400000;
        }
        return currentDatetime.AddMinutes(minutes);
    }

    /// <summary>
    /// Shows the VIP page for vipIndex: the title is "VIP" plus the index and the text comes from
    /// the language key "VIP_" plus the index.
    /// </summary>
    private void refreshVip() {
        string vip = "VIP" + this.vipIndex;
        string vipDesc = LanguageCache.Get("VIP_" + this.vipIndex);
        // Turns literal backslash-n sequences in the language text into real line breaks.
        vipDesc = vipDesc.Replace("\\n", "\n");
        panelmenu.setVipDesc(vipDesc);

        panelmenu.setVipName(vip);
    }

    /// <summary>
    /// Reply to QueryShop: stops the waiting indicator, re-arms the normal shop's automatic refresh
    /// and rebuilds the current tab.
    /// </summary>
    [Observer(NotifyType.ShopUpdate)]
    public void queryResult(GameEvent evt) {
        WaitingManager.getInstance().StopConnecting();
        this.NormalNeedRfresh = true;
        this.initList();
    }

    /// <summary>
    /// Rebuilds the grid of the current tab from the cached Shop entry, reusing parked row objects
    /// where it can.
    /// </summary>
    private void initList() {
        if (panelmenu != null) {
            UIGrid layout = panelmenu.shopGrid[currentTabIndex];
            // All tabs' rows go back to the cache first, so only the current tab's grid is filled
            // afterwards.
            this.clearData();
            Shop curShop = LocalCache.Gamer.ShopList.Find(s => s.Data.ShopID == currentTabIndex + 1);
            ShopSource curShopSource = SourceCache<ShopSource>.GetSource(currentTabIndex + 1);

            DateTime startTime = getStartTime(currentTabIndex);
            DateTime endTime = getEndTime(currentTabIndex);
            // Free shop: when unavailable only the hint root is shown and no rows are built.
            if (curShopSource.ShopID == 2) {
                if (curShop == null || (curShop != null && LocalCache.Server.ServerTime.CompareTo(getServerExpireTime(curShop, curShopSource)) > 0)) {
                    utils.NGUItools.ShowGameObject(panelmenu.rootFreeHint,true);
                    utils.NGUItools.ShowGameObject(panelmenu.rootFreeMenu,false);
                    return;
                } else {
                    utils.NGUItools.ShowGameObject(panelmenu.rootFreeHint,false);
                    utils.NGUItools.ShowGameObject(panelmenu.rootFreeMenu,true);
                }
            } else if (curShopSource.ShopID == 3) {
                // Black market: same closed test as in Update; when closed only the hint root is
                // shown.
                if (LocalCache.Server.ServerTime.CompareTo(startTime) < 0 || LocalCache.Server.ServerTime.CompareTo(endTime) > 0
                    || curShop == null || (curShop != null && LocalCache.Server.ServerTime.CompareTo(getServerExpireTime(curShop, curShopSource)) > 0)) {
                    utils.NGUItools.ShowGameObject(panelmenu.rootBlackHint,true);
                    utils.NGUItools.ShowGameObject(panelmenu.rootBlackMenu,false);
                    return;
                } else {
                    utils.NGUItools.ShowGameObject(panelmenu.rootBlackHint,false);
                    utils.NGUItools.ShowGameObject(panelmenu.rootBlackMenu,true);
                }
            }
            
            // Past this point the shop entry is used directly, so for the normal, arena and tower
            // shops the gamer's shop list is expected to hold an entry.
            List<ShopSale> shopSaleList = curShop.SaleList;
            UIScrollView parent = panelmenu.shopPanel[currentTabIndex].transform.GetComponent<UIScrollView>();
            
            foreach (ShopSale shopSale in shopSaleList) {
                Transform obj = null;
                // Takes the first parked row; transToGameobject moves it into the grid, so the
                // next iteration sees the next parked row. The cache is indexed by ShopID - 1,
                // which matches the tab index used by clearData.
                if (panelmenu.rootCache[curShopSource.ShopID - 1].transform.childCount > 0) {
                    obj = panelmenu.rootCache[curShopSource.ShopID - 1].transform.GetChild(0);
                } else {
                    // When the cache is empty a new row is cloned from the shop's row template.
                    obj = (GameObject.Instantiate(panelmenu.shopItem[curShopSource.ShopID-1]) as GameObject).transform;
                }
                obj.gameObject.SetActive (true);
                UIDragScrollView dragScrollView = obj.GetComponent<UIDragScrollView>();
                dragScrollView.scrollView = parent;
                transToGameobject(shopSale, obj, layout, curShopSource);
                NGUITools.MarkParentAsChanged(obj.gameObject);
            }
            // The grid is repositioned once after all rows are added.
            layout.repositionNow = true;
            // Normal, arena and tower shops show their NextRefreshTime; free and black markets get
            // their times from Update.
            if (curShopSource.ShopID == 1) {
                panelmenu.setNormalTime(TimeSpanHelpers.FormatHHDDSS(curShop.NextRefreshTime));
            } else if (curShopSource.ShopID == 4) {
                panelmenu.setArenaTime(TimeSpanHelpers.FormatHHDDSS(curShop.NextRefreshTime));
            } else if (curShopSource.ShopID == 5) {
                panelmenu.setTowerTime(TimeSpanHelpers.FormatHHDDSS(curShop.NextRefreshTime));
            }
        }
    }

    /// <summary>
    /// Effective expiry of a free or black-market entry: VIP players at or above the shop's level
    /// never expire, nor does a black-market entry with ExpireTime DateTime.MinValue; otherwise the
    /// entry's own ExpireTime.
    /// </summary>
    private DateTime getServerExpireTime(Shop shopItem, ShopSource shop) {
        if (shop.ShopID == 2 && LocalCache.Gamer.VIPLevel >= shop.VIPLevel) {
            return DateTime.MaxValue;
        }
        if (shop.ShopID == 3 && LocalCache.Gamer.VIPLevel >= shop.VIPLevel) {
            return DateTime.MaxValue;
        }
        if (shop.ShopID == 3 && shopItem.ExpireTime == DateTime.MinValue) {
            return DateTime.MaxValue;
        }
        if (shop.ShopID == 2 && shopItem.ExpireTime == DateTime.MaxValue) {
            return DateTime.MaxValue;
        }

        return shopItem.ExpireTime;
    }

    /// <summary>
    /// Fills one row for a sale and attaches it to the grid; only ShopSale input is handled.
    /// </summary>
    protected void transToGameobject(object obj, Transform cacheObj, UIGrid grid, ShopSource shop) {
        if (obj is ShopSale) {
            Transform label = cacheObj;
            ShopSale shopSale = (ShopSale)obj;
            UIButtonMessageWithArg btn = label.GetComponent<UIButtonMessageWithArg>();
            // The sale index as a string becomes the click argument that onItemClick parses back.
            btn.args = shopSale.Index + string.Empty;
            UIRefrence uiRef = label.GetComponent<UIRefrence>();
            // Old icons under the icon anchor are destroyed before the new one is added, since the
            // row may be a reused one.
            if(uiRef.objs[ITEM_ICONPOS].transform.childCount > 0){
                for(int i = 0; i < uiRef.objs[ITEM_ICONPOS].transform.childCount; i ++){
                    Transform child = uiRef.objs[ITEM_ICONPOS].transform.GetChild(i);
                    GameObject.Destroy(child.gameObject);
                }
            }
            GameObject icon = null;
            ItemSource itemSource = ItemHelper.getItemSource(shopSale.ItemID);
            // Heroes use a clone of the first hero-head template with its collider disabled, so
            // clicks go to the row.
            if (itemSource.IsHero) {
                icon = GameObject.Instantiate(heroItems[0]) as GameObject;
                HeroHeadComponent heroHead = icon.GetComponent<HeroHeadComponent>();
                HeroContainer hero = HeroUtils.convertToHeroContainer(itemSource.HeroID, 0, 0, null, itemSource.ItemID);
                heroHead.setHero(hero);
                heroHead.setLabel(string.Empty, Color.white);
                heroHead.collider.enabled = false;
                uiRef.objs[ITEM_LABELNAME].GetComponent<UILabel>().text = hero.Hero.Data.Name;
                uiRef.objs[ITEM_LABELDESC].GetComponent<UILabel>().text = string.Empty;
                // Black-market rows show "stack/limit", with the limit taken from the player's VIP
                // level; other shops show "x" plus the sale number.
                if (shop.ShopID == 3) {
                    heroHead.levelInfo.GetComponent<UILabel>().text = shopSale.Stack + "/" + Calculation.Instance().GetBlackMarketStackNumber(LocalCache.Gamer.VIPLevel);
                } else {
                    heroHead.levelInfo.GetComponent<UILabel>().text = "x" + shopSale.Number;
                    heroHead.levelInfo.localScale = new Vector3(1.5f,1.5f,1.5f);
                }
            } else {
                Item itemObj = ItemHelper.createItem(itemSource.ItemID,1);
                // Chests get no icon object, only a sprite, when the row prefab has the extra
                // chest slots.
                if (itemSource.IsChest && uiRef.objs.Length > ITEM_ICONCHINA) {
                    // Sprite suffix is rarity minus 2, capped at 3: rarity 4 gives "china2",
                    // rarity 7 gives "china3".
                    int value = Mathf.Min(((int)itemSource.Rarity - 2),3);
                    uiRef.objs[ITEM_ICONCHINA].GetComponent<UISprite>().spriteName = "china" + value;
                    uiRef.objs[ITEM_LABELNUM].GetComponent<UILabel>().text = shopSale.Stack + string.Empty;
                    uiRef.objs[ITEM_BTNKICK].GetComponent<UIButtonMessageWithArg>().args = shopSale.Index + string.Empty;
                } else {
                    // Non-chest items use a clone of the first equipment-icon template.
                    icon = GameObject.Instantiate(equipMergeItems[0]) as GameObject;
                    EquipItemComponent equipItem = icon.GetComponent<EquipItemComponent>();
                    equipItem.setEquipItem(itemObj, 5);
                    if ((shop.ShopID == 3)) {
                        equipItem.setLabel(shopSale.Stack + "/" + Calculation.Instance().GetBlackMarketStackNumber(LocalCache.Gamer.VIPLevel), Color.white);
                    } else {
                        equipItem.setLabel("x" + shopSale.Number, Color.white);
                        equipItem.quantityInfo.localScale = new Vector3(1.5f,1.5f,1.5f);
                    }
                    equipItem.setNameLabel(string.Empty, Color.white);
                    equipItem.collider.enabled = false;
                }
                uiRef.objs[ITEM_LABELNAME].GetComponent<UILabel>().text = itemObj.Data.Name;
                uiRef.objs[ITEM_LABELDESC].GetComponent<UILabel>().text = string.Empty;
            }
            // The cost icon sprite is looked up in MenuData.ResName by the cost type's integer
            // value.
            uiRef.objs[ITEM_IMGRES].GetComponent<UISprite>().spriteName = MenuData.ResName[(int)shopSale.CostType];
            uiRef.objs[ITEM_LABELRES].GetComponent<UILabel>().text = shopSale.CostValue + string.Empty;


            // Bought rows disable clicks (and the black market's extra button), show the sold-out
            // image and grey the whole row.
            if (shopSale.HasBought) {
                if (shop.ShopID == 3) {
                uiRef.objs[ITEM_BTNKICK].collider.enabled = false;

                }
                label.collider.enabled = false;
                uiRef.objs[ITEM_IMGSOLDOUT].SetActive(true);
                NGUItools.SpriteChangeToGrey(label.gameObject, true);
                // The sold-out image is set back to white after the grey pass over the row so it
                // stays visible.
                NGUItools.SpriteChangeToColor(uiRef.objs[ITEM_IMGSOLDOUT], Color.white, true);

            } else {
                if (shop.ShopID == 3) {
                    uiRef.objs[ITEM_BTNKICK].collider.enabled = true;
                }
                uiRef.objs[ITEM_IMGSOLDOUT].SetActive(false);
                label.collider.enabled = true;
                NGUItools.SpriteChangeToColor(label.gameObject, Color.white, true);
            }
            // Moving the row under the grid removes it from the cache root, which the pooling loop
            // in initList relies on.
            label.parent = grid.transform;
            label.localScale = new Vector3(1, 1, 1);
            if (icon != null) {
                icon.transform.parent = uiRef.objs[ITEM_ICONPOS].transform;
                icon.transform.localPosition = Vector3.zero;
                icon.transform.localScale = new Vector3(1, 1, 1);
                NGUITools.MarkParentAsChanged(icon);
            }
        }
    }

    private void clearData() {
        // Parks every row of every tab: grid i's rows go to rootCache[i] inactive, with their
        // icons destroyed.
        for (int i = 0; i < panelmenu.shopGrid.Length; i++) {
            UIGrid inner = panelmenu.shopGrid[i];
        
            if (inner.transform.childCount > 0) {
                // The loop ends because each row is reparented to the cache, which lowers the
                // grid's child count.
                while (inner.transform.childCount > 0) {
                    Transform obj = inner.transform.GetChild(0);
                    UIRefrence uiRef = obj.GetComponent<UIRefrence>();
                    // destory icon childern
                        if(uiRef.objs[ITEM_ICONPOS].transform.childCount > 0){
                            for(int j = 0; j < uiRef.objs[ITEM_ICONPOS].transform.childCount; j ++){
                                Transform child = uiRef.objs[ITEM_ICONPOS].transform.GetChild(j);
                                GameObject.Destroy(child.gameObject);
                            }
                        }
                    // hide item
                    obj.parent = panelmenu.rootCache[i].transform;
                    obj.gameObject.SetActive (false);
                    NGUITools.MarkParentAsChanged(obj.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Opens the main menu's gem purchase.
    /// </summary>
    private void onChargeClick(object arg) {
        UIDataManager.getInstance().getMainMenu().OnBuyGemClick(null);
    }

    /// <summary>
    /// Looks up the clicked sale by the index string set in transToGameobject, in the current tab's
    /// shop.
    /// </summary>
    private void onItemClick(object arg) {
        if (arg == null) {
            return;
        }
        int index = int.Parse((string)arg);
        Shop curShop = LocalCache.Gamer.ShopList.Find(s => s.Data.ShopID == currentTabIndex + 1);
        ShopSale shopItem = curShop.SaleList.Find(s => s.Index == index);
        ItemSource itemSource = ItemHelper.getItemSource(shopItem.ItemID);

        // Chests skip the confirmation popup and buy at once; other goods open the buy popup with
        // onConfirmClick as its confirm callback.
        if (itemSource.IsChest) {
            List<object> list = new List<object>();
            list.Add(shopItem);
            list.Add(curShop);
            this.onConfirmClick(list);
        }
        else
        {
            List<object> list = new List<object>();
            list.Add(shopItem);
            list.Add(curShop);
            list.Add(new OnEvent(this.onConfirmClick));
            this.shopBuyMgr =(PopShopBuyManager) MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/PopShopBuyMenuControl",list, false, false);
        }
    }

    /// <summary>
    /// Stops with a message once the shop's daily refresh count reaches
    /// GlobalVar.MaxShopDailyRefreshTimes.
    /// </summary>
    private void onRereshClick(object arg) {
        Shop curShop = LocalCache.Gamer.ShopList.Find(s => s.Data.ShopID == currentTabIndex + 1);
        if (curShop.DailyRefreshTimes >= GlobalVar.MaxShopDailyRefreshTimes) {
            MessageBoxManager.getInstance().Choose(TxtConstants.TXT_ATTENTION, LanguageCache.Get("Exception_ShopRefreshTimeIsMax"),
                               TxtConstants.TXT_YES, TxtConstants.TXT_NO, null, null, null,1,null,null);
            return;
        }
        // The resource-buy popup receives the confirm callback, the price as a string, the prompt
        // text and the refresh cost type as an int, in that order.
        List<object> list = new List<object>();
        list.Add(new OnEvent(this.onRereshSender));
        list.Add(Calculation.Instance().GetShopRefreshPrice(curShop) + string.Empty);
        list.Add(TxtConstants.TXT_BUYREFRESHSHOP);
        list.Add((int)curShop.Data.RefreshCostType);
        MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/PopMainResourceBuyControl", list, false, false);
    }

    private void onRereshSender(object arg) {
        Shop curShop = LocalCache.Gamer.ShopList.Find(s => s.Data.ShopID == currentTabIndex + 1);
        // Recomputes the price and checks the player's resources before asking the server to
        // refresh the current shop.
        if (UIDataManager.getInstance().getMainMenu().checkHaveEnoughResource(Calculation.Instance().GetShopRefreshPrice(curShop),curShop.Data.RefreshCostType,true)) {
            WaitingManager.getInstance().StartConnecting();
            DataSender.RefreshShop(currentTabIndex + 1);
        }
    }

    private void onCloseClick(object arg) {
        this.close(null);
    }

    /// <summary>
    /// The tab argument is the tab index as a string.
    /// </summary>
    private void onTabClick(object arg) {
        if (arg != null) {
            string type = (string)arg;
            int index = int.Parse(type);
            this.showTablist(index);
        }
    }

    protected void showTablist(int index) {
        if (panelmenu != null) {
            // Clicking the tab already shown does nothing; otherwise the next Update reloads
            // through initData.
            if (this.currentTabIndex == index) {
                return;
            }
            this.currentTabIndex = index;
            this.updateTablist(index);
        }
    }

    protected void updateTablist(int index) {
        if (panelmenu != null) {
            this.needRefresh = true;
        }
    }

    private void onConfirmClick(object arg) {
        if (arg == null) {
            return;
        }
        // Stored so a chest reward popup can repeat the same purchase through onBuyAgain.
        shopArgs = (List<object>)arg;
        ShopSale shopItem = (ShopSale)shopArgs[0];
        Shop curShop = (Shop)shopArgs[1];
        // The resource check may show its own prompt; nothing is sent when it fails.
        if (UIDataManager.getInstance().getMainMenu().checkHaveEnoughResource(shopItem.CostValue, shopItem.CostType, true)) {
            WaitingManager.getInstance().StartConnecting();
            Debug.Log("Local value" + GamerHelper.GetGameValue(LocalCache.Gamer, shopItem.CostType) + " type: " + shopItem.CostType);
            // Logs the spend with the balance expected afterwards from local values, e.g. 500 held
            // and a cost of 120 gives 380.
            StatisticTools.CostVirtualCurrency("shopBuy", shopItem.CostValue , GamerHelper.GetGameValue(LocalCache.Gamer, shopItem.CostType) - shopItem.CostValue , shopItem.CostType);
            DataSender.BuyShopItem(curShop.Data.ShopID, shopItem.Index);
        }
    }

    [Observer(NotifyType.ShopBuyItem)]
    public void buyResult(GameEvent evt) {
        // Event arguments are shop ID, sale index and the bought item, in that order.
        int shopID = (int)evt.getArgs()[0];
        int itemIndex = (int)evt.getArgs()[1];
        Item buyItem = (Item)evt.getArgs()[2];
        Shop curShop = LocalCache.Gamer.ShopList.Find(s => s.Data.ShopID == shopID);
        ShopSale shopItem = curShop.SaleList.Find(s => s.Index == itemIndex);
        ItemSource itemSource = ItemHelper.getItemSource(shopItem.ItemID);
        WaitingManager.getInstance().StopConnecting();
        
        // Chest purchases open the reward popup, which gets the stack counts and the black-market
        // limit and can buy again through onBuyAgain.
        if (itemSource.IsChest) {
            List<object> args = new List<object>();
            args.Add(buyItem);
            args.Add(null);
            args.Add(itemSource.Rarity);
            args.Add(new OnEvent(onBuyAgain));
            args.Add(shopItem.Stack);
            args.Add(Calculation.Instance().GetBlackMarketStackNumber(LocalCache.Gamer.VIPLevel));
            MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/PopShopRewardControl", args, false, false);
        }
        
        if (shopBuyMgr != null) {
            shopBuyMgr.close(null);
        }
        // Rebuilds the tab so the bought sale shows as sold out.
        this.initList();
        
    }

    /// <summary>
    /// Repeats the last purchase with the same sale and shop objects.
    /// </summary>
    private void onBuyAgain(object arg) {
        this.onConfirmClick(this.shopArgs);
    }


    /// <summary>
    /// Arrows step through VIP pages within 0 to GlobalVar.MaxVIPLevel.
    /// </summary>
    private void onLeftClick(object arg) {
        if (this.vipIndex > 0) {
            this.vipIndex--;
            this.refreshVip();
        }
    }

    private void onRightClick(object arg) {
        if (this.vipIndex < GlobalVar.MaxVIPLevel) {
            this.vipIndex++;
            this.refreshVip();
        }
    }

}
