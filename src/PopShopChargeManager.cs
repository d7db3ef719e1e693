/*
 * Drives the shop charge pop-up, which has a VIP tab and a second tab that shows either the
 * first-purchase reward or the list of currency packs. open asks UIManager for the panel prefab.
 * When it arrives, onPanelInstantiated wires the buttons and sets the ready flags, and the Unity
 * Update loop then runs initData, which picks the view and refreshes the VIP progress bar and
 * currency labels. The pack list is built one frame after initList asks for it. Rows are recycled
 * through the panel's rootCache, and reward icons on the VIP tab are borrowed from ComponentCache
 * and given back by freeCache. Purchases and claims go out through DataSender, and the Observer
 * methods react to the server's notifications once ClientNotifier has bound this manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DrasaNia;
using DrasaNia.Framework;
using COTK;
using COTK.Game;
using COTK.Controllers;
using ui;
using model;
using utils;
using CYMEZO.UIData;
using CYMEZO.Game;

public class PopShopChargeManager : PopManager
{
    /// <summary>
    /// Tab indexes, which are also used to index panelmenu.shopGrid and shopPanel; open and
    /// initData fold TABLIST_DIAMOND into TABLIST_NORMAL, and initData switches to the pack list on
    /// its own when no first-purchase reward is pending.
    /// </summary>
    public const int TABLIST_NORMAL = 0;
    public const int TABLIST_DIAMOND = 2;
    public const int TABLIST_VIP = 1;
    private List<string> vipDesc = new List<string>();
    /// <summary>
    /// Rebuilt by every showList call; onItemClick looks up the clicked pack here by its Index.
    /// </summary>
    private List<ShopSale> salelist = new List<ShopSale>();
    protected const string PANEL_PREFAB = "PopShopChargeMenu";
    /// <summary>
    /// Slot positions inside a shop row's UIRefrence.objs array; clearData uses slot 4
    /// (ITEM_ICONPOS) directly as a literal.
    /// </summary>
    protected const int ITEM_LABELNAME = 0;
    protected const int ITEM_LABELDESC = 1;
    protected const int ITEM_IMGRES = 2;
    protected const int ITEM_LABELRES = 3;
    protected const int ITEM_ICONPOS = 4;
    protected const int ITEM_IMGSOLDOUT = 5;
    protected const int ITEM_LABELLIMIT = 6;
    protected int currentTabIndex = 0;
    /// <summary>
    /// Frame on which initList asked for the pack list, or -1 when no build is pending; Update
    /// builds the list on a later frame.
    /// </summary>
    private int frameCount = -1;
    protected HeroHeadPrefab heroList;
    protected GameObject[] heroItems;
    protected GameObject[] equipMergeItems;
    protected EquipItemPrefab equipMergeList;
    protected GameObject[] shopIcons;
    protected ShopIconPrefab shopIconList;
    protected ChargeIconPrefab chargeIconList;
    protected GameObject[] chargeIcons;
    /// <summary>
    /// Reward ID of the claim in flight, or -1; getRewardDone ignores RewardGet events while it is
    /// -1.
    /// </summary>
    private int rewardCurrentID = -1;
    protected GameObject windowPanel;
    protected PopShopChargeMenu panelmenu;
    /// <summary>
    /// Pack indexes in display order; index 0 is the monthly membership row, and any other index is
    /// priced and sized through Calculation.GetPayAmount and GetRMB.
    /// </summary>
    int[] chargeItemIndex = new int[] { 0, 3, 4, 5, 6, 7, 1, 2 ,8};
    /// <summary>
    /// MenuLoaded and ShopLoaded both become true in onPanelInstantiated, and Update does nothing
    /// until then.
    /// </summary>
    private bool MenuLoaded = false;
    private bool ItemLoaded = false;
    private bool HeadLoaded = false;
    private bool ShopLoaded = false;
    /// <summary>
    /// Set by tab changes, purchase results and panel creation; Update clears it and calls
    /// initData, so repeated requests within a frame collapse into one refresh.
    /// </summary>
    private bool needRefresh = false;
    private PopShopBuyManager shopBuyMgr;
    /// <summary>
    /// VIP level being browsed on the VIP tab, kept between 0 and GlobalVar.MaxVIPLevel by the
    /// arrow handlers; open resets it to the player's own level.
    /// </summary>
    private int vipIndex;
    /// <summary>
    /// Hero heads and equip items taken from ComponentCache for the VIP reward list; freeCache must
    /// return them before the list is rebuilt or the manager goes away.
    /// </summary>
    private List<GameObject> cachedHead = new List<GameObject>();
    private List<GameObject> cachedItem = new List<GameObject>();
    

    /// <summary>
    /// arg, when given, is a List&lt;object&gt; whose first element is the tab index as a string,
    /// for example "1" for the VIP tab; reopen passes null, which keeps the previous tab.
    /// </summary>
    public override void open(object arg)
    {
        vipIndex = LocalCache.Gamer.VIPLevel;
        if (arg != null) {
            List<object> objList = (List<object>)arg;
            if (objList[0] != null) {
                string btnName = (string)objList[0];
                currentTabIndex = int.Parse(btnName);
                // A request for the pack tab is turned into the normal tab, so initData still
                // offers the first-purchase reward first and falls through to the pack list only
                // when that reward is absent or already claimed.
                if (currentTabIndex == TABLIST_DIAMOND) {
                    currentTabIndex = TABLIST_NORMAL;
                }
            }
        }
        string[] panelPrefab = new string[] { PANEL_PREFAB };
        OnInstantiateOver[] callback = new OnInstantiateOver[] { onPanelInstantiated };
        // Panel creation is asynchronous: onPanelInstantiated receives the instantiated window and
        // onOpenCompleted runs when opening finishes.
        UIManager.getInstance().openUI(panelPrefab, onOpenCompleted, callback, anchor, true);
    }

    /// <summary>
    /// Ungreys each borrowed head and item before pooling it, so the next user of the pool gets it
    /// in its normal colour, then clears both lists so nothing is pooled twice.
    /// </summary>
    private void freeCache()
    {
        foreach (GameObject g in cachedHead)
        {
            HeroHeadComponent comp = g.GetComponent<HeroHeadComponent>();
            comp.setGrey(false);
            ComponentCache.GetInstance().Pool<HeroHeadComponent>(g);
        }
        foreach (GameObject g in cachedItem)
        {
            EquipItemComponent comp = g.GetComponent<EquipItemComponent>();
            comp.setGrey(false);
            ComponentCache.GetInstance().Pool<EquipItemComponent>(g);
        }
        cachedHead.Clear();
        cachedItem.Clear();
    }

    /// <summary>
    /// Full teardown: unbinds the notification observers bound in onOpenCompleted, returns pooled
    /// icons, closes any buy sub-window and the panel, and destroys this manager's GameObject.
    /// </summary>
    public override void destory(object arg)
    {
        ClientNotifier.Instance().Unbind<PopShopChargeManager>(this);
        freeCache();
        if (shopBuyMgr != null)
        {
            shopBuyMgr.close(null);
        }
        if (panelmenu != null)
        {
            clearData();
            panelmenu.close();
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// Closes the panel and recycles the rows but keeps observers bound and this object alive, so
    /// reopen can open a fresh panel later.
    /// </summary>
    public override void hide(object arg)
    {
        if (panelmenu != null) {
            clearData();
            panelmenu.close();
        }
    }


    public override void reopen(object arg)
    {
        open(null);
    }


    /// <summary>
    /// Runs only after the panel and its icon atlases are loaded. A queued refresh is handled
    /// first, and then any pending pack-list build whose request frame is already in the past.
    /// </summary>
    void Update()
    {
        if (MenuLoaded && ShopLoaded) {
            if (needRefresh) {
                needRefresh = false;
                initData();
            }
            // frameCount < Time.frameCount delays the build by at least one frame after initList.
            if (frameCount != -1 && frameCount < Time.frameCount && currentTabIndex == TABLIST_DIAMOND)
            {
                showList();
                refreshGridList();
                frameCount = -1;
            }
        }
    }


   /// <summary>
   /// Observers are bound only once the UI has finished opening, so server notifications before
   /// that point do not reach this panel.
   /// </summary>
   private void onOpenCompleted(GameObject go)
    {
        ClientNotifier.Instance().Bind<PopShopChargeManager>(this);
    }

    /// <summary>
    /// Called with the instantiated window; registers every button callback on the
    /// PopShopChargeMenu and caches the shop and charge icon prefab arrays used by
    /// transToGameobject and initFirstCharge.
    /// </summary>
    private void onPanelInstantiated(GameObject window)
    {
        windowPanel = window;
        if (windowPanel != null) {
            windowPanel.transform.localPosition = new Vector3(0,0,-3000);
            panelmenu = windowPanel.GetComponent<PopShopChargeMenu>();
            panelmenu.registerTabButton(onTabClick);
            panelmenu.registerCloseButton(onCloseClick);
            panelmenu.registerItemButton(onItemClick);
			panelmenu.registerGotoChargeButton(onGoToChargeClick);
            panelmenu.registerLeftButton(onLeftClick);
            panelmenu.registerRightButton(onRightClick);
            panelmenu.registerVipButton(onVipClick);
            panelmenu.registerGetRewardButton(onGetReward);
            // Setting needRefresh here makes the first Update after creation call initData for the
            // current tab.
            MenuLoaded = true;
            needRefresh = true;
            shopIconList = panelmenu.getShopIcon().GetComponent<ShopIconPrefab>();
            shopIcons = shopIconList.atlasPrefab;
            ShopLoaded = true;
            chargeIconList = panelmenu.getChargeIcon().GetComponent<ChargeIconPrefab>();
            chargeIcons = chargeIconList.atlasPrefab;
        }
    }

    /// <summary>
    /// Chooses the content for currentTabIndex, then refreshes the VIP header, progress bar and gem
    /// and money labels, which are shown whatever the tab.
    /// </summary>
    private void initData()
    {
        if (panelmenu != null)
        {
            panelmenu.showTab(currentTabIndex);
            if (currentTabIndex == TABLIST_VIP) {
                refreshVip();
            }
            else if (currentTabIndex == TABLIST_DIAMOND) {
                initList();
            }
            else {
                // The first-purchase reward is the RewardSource of type ChargeRMB with
                // CompareValue 0; without one, the view falls through to the pack list.
                List<RewardSource> srcList = SourceCache<RewardSource>.GetSourceList().ToList();
                RewardSource rewardSrc = srcList.Find(r => r.CompareValue == 0 && r.Type == RewardType.ChargeRMB);
                if (rewardSrc == null) {
                    currentTabIndex = TABLIST_DIAMOND;
                    panelmenu.showTab(currentTabIndex);
                    initList();
                    return;
                }
                Reward reward = LocalCache.Gamer.RewardList.Find(r => r.RewardID == rewardSrc.RewardID);
                RewardHistory hisReward = LocalCache.Gamer.RewardHistoryList.Find(r => r.RewardID == rewardSrc.RewardID);
                // A history entry with no pending Reward means the first-purchase reward was
                // already claimed, so the pack list is shown; a pending reward, or no record at
                // all, shows the first-purchase view.
                if (reward == null && hisReward != null) {
                    currentTabIndex = TABLIST_DIAMOND;
                    panelmenu.showTab(currentTabIndex);
                    initList();
                }
                else {
                    initFirstCharge();
                }
            }
            // Progress uses the experience from the current level threshold to the next one.
            panelmenu.setVipLv(LocalCache.Gamer.VIPLevel + "");
            if (LocalCache.Gamer.VIPLevel < GlobalVar.MaxVIPLevel)
            {
                panelmenu.setVipMoreLevelNum((LocalCache.Gamer.VIPLevel + 1) + "");
                // Worked example: if GetLevelExp gives 100 for the current level and 300 for the
                // next, and the player has 150 exp, then expSum is 200, expraw is 50, 150 more is
                // needed, and the bar is at 0.25 showing "50/200". Mathf.Max keeps the lower
                // threshold from going below 0.
                int curExp = Mathf.Max(0,Calculation.Instance().GetLevelExp(LocalCache.Gamer.VIPLevel, ExpType.VIP));
                int vipExp = Calculation.Instance().GetLevelExp(LocalCache.Gamer.VIPLevel + 1, ExpType.VIP);
                int expSum = vipExp - curExp;
                int expraw = LocalCache.Gamer.VIPData.Exp - curExp;
                panelmenu.setVipMoreNum((expSum - expraw) + "");
                // setVipSliderNum is called twice, once with a float for the bar fill and once
                // with a string for its label.
                panelmenu.setVipSliderNum((float)expraw / (float)expSum);
                panelmenu.setVipSliderNum(expraw + "/" + expSum);
            }
            else
            {
                // At the maximum VIP level there is no next level, so the labels show dashes and
                // the bar is drawn full.
                panelmenu.setVipMoreLevelNum("-");
                panelmenu.setVipMoreNum("-");
                panelmenu.setVipSliderNum("-");
                panelmenu.setVipSliderNum(1f);
            }
            // Money is read from the player's value list, and 0 is shown when there is no Money
            // entry.
            GameValue goldValue = LocalCache.Gamer.ValueList.Find(p => p.Type == GameValueType.Money); 
            int moneyNum = 0; 
            if (goldValue != null)
                moneyNum = goldValue.Value;
            panelmenu.setGemNum(string.Empty + LocalCache.Gamer.RMB);
            panelmenu.setMoneyNum(string.Empty + moneyNum);
            
        }
    }

    /// <summary>
    /// Keeps the gem label in step with the player's RMB balance.
    /// </summary>
    [Observer (NotifyType.GamerChangeRMB)]
    public void onGamerChangeRMB(GameEvent evt)
    {
		panelmenu.setGemNum(string.Empty + LocalCache.Gamer.RMB);
    }

    [Observer (NotifyType.GamerChangeMoney)]
    public void onGamerChangeMoney(GameEvent evt)
    {		
        GameValue goldValue = LocalCache.Gamer.ValueList.Find(p => p.Type == GameValueType.Money);
        int moneyNum = 0;
        if (goldValue != null)
            moneyNum = goldValue.Value;

       panelmenu.setMoneyNum(string.Empty + moneyNum);
    }

    /// <summary>
    /// Builds the first-purchase view from the first charge icon prefab and hands it to the panel.
    /// </summary>
    private void initFirstCharge()
    {
        panelmenu.showVipDesc(false);
        GameObject newIconItem = Instantiate(chargeIcons[0]) as GameObject;
        ChargeIconComponent comp = newIconItem.GetComponent<ChargeIconComponent>();
        List<RewardSource> srcList = SourceCache<RewardSource>.GetSourceList().ToList();
        RewardSource rewardSrc = srcList.Find (r => r.CompareValue == 0 && r.Type == RewardType.ChargeRMB);
        Reward reward = LocalCache.Gamer.RewardList.Find(r => r.RewardID == rewardSrc.RewardID);
        RewardHistory hisReward = LocalCache.Gamer.RewardHistoryList.Find (r => r.RewardID == rewardSrc.RewardID);
        //show btn
        if (reward != null) {
            // The claim button appears only while the reward is pending in the player's
            // RewardList.
            panelmenu.showGetReward(true);
        }
        else {
            panelmenu.showGetReward(false);
        }
        comp.setIcon(1, 0);
        panelmenu.setFirstIcon(newIconItem);
    }

    /// <summary>
    /// The left arrow is hidden at level 0 and the right arrow at MaxVIPLevel, so browsing stays
    /// within range.
    /// </summary>
    private void refreshVip()
    {
        if (vipIndex == 0)
        {
            panelmenu.vipLeftBtn.SetActive(false);
            panelmenu.vipRightBtn.SetActive(true);
        }
        else if (vipIndex == GlobalVar.MaxVIPLevel)
        {
            panelmenu.vipLeftBtn.SetActive(true);
            panelmenu.vipRightBtn.SetActive(false);
        }
        else
        {
            panelmenu.vipLeftBtn.SetActive(true);
            panelmenu.vipRightBtn.SetActive(true);
        }
        panelmenu.showVipDesc(true);
        panelmenu.showVipBtn(false);
        string vipTitle = "VIP" + vipIndex;
        string vipContent = LanguageCache.Get("VIP_" + vipIndex);
        // Localised VIP text stores line breaks as a literal backslash-n, which is turned into a
        // real newline before display.
        vipContent = vipContent.Replace("\\n", "\n");
        panelmenu.setVipDesc(vipContent);
        panelmenu.setVipName(vipTitle);
        refreshData(vipIndex);
    }

    /// <summary>
    /// Shop update results from the server stop the waiting indicator and schedule a pack-list
    /// rebuild.
    /// </summary>
    [Observer(NotifyType.ShopUpdate)]
    public void queryResult(GameEvent evt)
    {
        WaitingManager.getInstance().StopConnecting();
        initList();
    }

    /// <summary>
    /// Recycles existing rows, rebuilds salelist from chargeItemIndex, and fills one row per pack
    /// with its price, gem name and any bonus text.
    /// </summary>
    private void showList()
    {
        if (panelmenu != null) {
            panelmenu.showVipDesc(true);
            panelmenu.showVipBtn(true);
            // The grid and scroll view are chosen by currentTabIndex, so this must run while the
            // pack tab is current.
            UIGrid panelGrid = panelmenu.shopGrid[currentTabIndex];
            clearData();
            salelist.Clear();

            // CostValue is the amount to pay for that pack index, as given by
            // Calculation.GetPayAmount.
            for (int i = 0; i < chargeItemIndex.Length; i++) {
                ShopSale sale = new ShopSale();
                sale = new ShopSale();
                sale.Index = chargeItemIndex[i];
                sale.CostType = GameValueType.RMBTradable;
                sale.CostValue = Calculation.Instance().GetPayAmount(sale.Index);
                salelist.Add(sale);
            }
            UIScrollView panelScrollView = panelmenu.shopPanel[currentTabIndex].transform.GetComponent<UIScrollView>();

            List<ChargeReward> charges = LocalCache.Gamer.VIPData.ChargeRewardList;

            // A ChargeReward with Index -1 and remaining Number is a bonus that applies to every
            // pack, and it takes priority over per-pack bonuses below.
            ChargeReward freeCount = charges.Find(r => r.Index == -1 && r.Number > 0);
            bool shouldSet = false;
            if (freeCount != null) {
                shouldSet = true;
            }

            foreach (ShopSale shopItem in salelist)
            {
                Transform cloneSource = null;
                // Rows parked under rootCache by clearData are reused before new ones are
                // instantiated; transToGameobject moves each row under the grid, so GetChild(0)
                // returns a different row next time.
                if (panelmenu.rootCache.transform.childCount > 0)
                {
                    cloneSource = panelmenu.rootCache.transform.GetChild(0);
                }
                else
                {
                    cloneSource = (Instantiate(panelmenu.shopItem) as GameObject).transform;
                }
                cloneSource.gameObject.SetActive(true);
                UIDragScrollView dragSV = cloneSource.GetComponent<UIDragScrollView>();
                dragSV.scrollView = panelScrollView;
                // Among the bonus entries for this pack that still have uses left, the one with
                // the highest Factor is kept.
                List<ChargeReward> chargeRef = charges.FindAll(r => r.Index == shopItem.Index && r.Number > 0).ToList<ChargeReward>();
                ChargeReward charge = null;
                
                if (chargeRef.Count > 0) {
                    foreach (ChargeReward c in chargeRef) {
                        if (charge == null) {
                            charge = c;
                        }
                        else {
                            if (charge.Factor < c.Factor) {
                                charge = c;
                            }
                        }
                    }
                }

                string extraDesc = string.Empty;
                string name = string.Empty;
                // Index 0 is the monthly membership row, which gets fixed title and description
                // texts instead of a gem amount.
                if (shopItem.Index > 0)
                {
                    int rmb = Calculation.Instance().GetRMB(shopItem.Index);
                    name = rmb + TxtConstants.TXT_GEM;
                    // With the all-packs bonus active, charge is nulled so the row shows no
                    // remaining-count label or badge.
                    if (shouldSet) {
                        charge = null;
                        // The bonus is the gems beyond the base amount, for example 600 gems with
                        // Factor 2.0 gives 600 extra, and with Factor 1.5 gives 300; the cast to
                        // int truncates any fraction.
                        rmb = (int)(rmb * (float)(freeCount.Factor - 1d));
                        extraDesc = TxtConstants.TXT_FREEGET  + rmb + TxtConstants.TXT_GEM;
                    }
                    else if (charge != null && charge.Number > 0) {
                        rmb = (int)(rmb * (float)(charge.Factor - 1d));
                        extraDesc = TxtConstants.TXT_FREEGET  + rmb + TxtConstants.TXT_GEM;
                    }
                }
                else
                {
                    extraDesc = TxtConstants.TXT_MONTHVIP;
                    name = TxtConstants.TXT_MONTHVIPTITLE;
                }             
                transToGameobject(shopItem, cloneSource, panelGrid, extraDesc, name, charge);
                NGUITools.MarkParentAsChanged(cloneSource.gameObject);
                if (shopItem.Index == 0)
                {
                    // While the membership still has more than three whole days left, its row is
                    // greyed and its collider disabled so it cannot be bought again; within three
                    // days it is coloured and clickable.
                    TimeSpan timespan = LocalCache.Gamer.VIPData.MonthVIPExpireTime - LocalCache.Server.ServerTime;
                    if (timespan.Days > 3)
                    {
                        NGUItools.SpriteChangeToGrey(cloneSource.gameObject, true);
                        cloneSource.gameObject.collider.enabled = false;
                    }
                    else
                    {
                        NGUItools.SpriteChangeToColor(cloneSource.gameObject, Color.white, true);
                        cloneSource.gameObject.collider.enabled = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only records the request frame; Update performs the actual build on a later frame.
    /// </summary>
    private void initList()
    {       
        if (panelmenu != null) {
            frameCount = Time.frameCount;
        }
    }

    /// <summary>
    /// Asks the UIGrid of the current tab to lay out its children again.
    /// </summary>
    private void refreshGridList(){
        if (panelmenu != null) {
            UIGrid panelGrid = panelmenu.shopGrid[currentTabIndex];
            if (panelGrid != null) {
                panelGrid.repositionNow = true;
            }
            
        }
    }

    /// <summary>
    /// Fills a pooled row for a ShopSale. Other object types are ignored.
    /// </summary>
    protected void transToGameobject(object obj, Transform cacheObj, UIGrid grid,
                                     string desc, string title, ChargeReward charge = null)
    {
        if (obj is ShopSale)
        {
            Transform cloneSource = cacheObj;
            ShopSale item = (ShopSale)obj;
            UIButtonMessageWithArg buttonMsg = cloneSource.GetComponent<UIButtonMessageWithArg>();
            // The button argument is the pack index as a string, which onItemClick parses back.
            buttonMsg.args = item.Index + string.Empty;
            UIRefrence objHolder = cloneSource.GetComponent<UIRefrence>();
            //load icon
            //remove prev
            if (objHolder.objs[ITEM_ICONPOS].transform.childCount > 0)
            {
                // Unity's Destroy takes effect at the end of the frame, so childCount stays the
                // same while this loop walks the old icons.
                for (int i = 0; i < objHolder.objs[ITEM_ICONPOS].transform.childCount; i++)
                {
                    Transform child = objHolder.objs[ITEM_ICONPOS].transform.GetChild(i);
                    Destroy(child.gameObject);
                }
            }
            GameObject newIconItem = null;
            ItemSource itemSrc = ItemHelper.getItemSource(item.ItemID);
            newIconItem = Instantiate(shopIcons[0]) as GameObject;
            ShopIconComponent comp = newIconItem.GetComponent<ShopIconComponent>();
            comp.setShopIcon(item, ITEM_IMGSOLDOUT);
            NGUITools.MarkParentAsChanged(newIconItem);
            if (newIconItem == null)
            {
                return;
            }
            objHolder.objs[ITEM_ICONPOS].transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
            newIconItem.transform.parent = objHolder.objs[ITEM_ICONPOS].transform;
            newIconItem.transform.localPosition = Vector3.zero;
            newIconItem.transform.localScale = new Vector3(1, 1, 1);
            //set data
            objHolder.objs[ITEM_LABELNAME].GetComponent<UILabel>().text = title;
            objHolder.objs[ITEM_LABELDESC].GetComponent<UILabel>().text = desc;
            objHolder.objs[ITEM_IMGRES].GetComponent<UISprite>().spriteName = MenuData.ResName[(int)item.CostType];
            objHolder.objs[ITEM_LABELRES].GetComponent<UILabel>().text = item.CostValue + string.Empty;
            // When a bonus with remaining uses exists, its count is shown and the ITEM_IMGSOLDOUT
            // image is placed at the row origin; otherwise that image is moved to z 30000.
            if (charge != null && charge.Number > 0)
            {
                objHolder.objs[ITEM_LABELLIMIT].GetComponent<UILabel>().text = charge.Number + string.Empty;
                objHolder.objs[ITEM_IMGSOLDOUT].transform.localPosition = Vector3.zero;
            }
            else
            {
                objHolder.objs[ITEM_IMGSOLDOUT].transform.localPosition = new Vector3(0,0,30000);
            }
            // Reparenting takes the row out of rootCache and puts it in the grid.
            cloneSource.parent = grid.transform;
            cloneSource.localScale = new Vector3(1, 1, 1);
        }
    }

    /// <summary>
    /// Moves every row in every tab grid back under rootCache for reuse, destroying the icons
    /// created for them.
    /// </summary>
    private void clearData()
    {
        for (int k = 0; k < panelmenu.shopGrid.Length; k++) {
            UIGrid grid = panelmenu.shopGrid[k];
            if (grid == null)
                continue;
            
        
            if (grid.transform.childCount > 0) {
                // Each pass reparents child 0 away from the grid, so childCount drops and the loop
                // ends once the grid is empty.
                while(grid.transform.childCount > 0) {
                    Transform cacheSource = grid.transform.GetChild(0);
                    UIRefrence objHolder = cacheSource.GetComponent<UIRefrence>();
                    //remove refrence
                    if (objHolder.objs[4].transform.childCount > 0)
                    {
                        for (int i = 0; i < objHolder.objs[4].transform.childCount; i++)
                        {
                            Transform child = objHolder.objs[4].transform.GetChild(i);
                            Destroy(child.gameObject);
                        }
                    }
                    cacheSource.parent = panelmenu.rootCache.transform;
                    cacheSource.transform.localPosition = Vector3.zero;
                    NGUITools.MarkParentAsChanged(cacheSource.gameObject);                   
                }
            }
        }
    }

    /// <summary>
    /// arg is the pack index string set on the row's button. The waiting indicator is stopped by
    /// the GamerBuyRMB or GamerBuyMonthVIP notification.
    /// </summary>
    private void onItemClick(object arg)
    {
        if (arg == null)
        {
            return;
        }
        int index = int.Parse((string)arg);
		WaitingManager.getInstance().StartConnecting();
	
		// salelist is rebuilt on every showList, so the clicked index is looked up in the current
		// list.
		ShopSale sale = salelist.Find(s => s.Index == index);
		string price = string.Empty;
		if (sale.Index > 0) {
            int rmb = Calculation.Instance().GetRMB(sale.Index);
			price = rmb + TxtConstants.TXT_GEM;
        }
        else
        {
            price = TxtConstants.TXT_MONTHVIPTITLE;
        }
		// The display subject and the index of the pack being bought are stored in VarHolder
		// before the charge request is sent.
		VarHolder.UserBuyItemSubject = price;
		VarHolder.CurrentPurchasingIndex = index;
		DataSender.ChargeRMB(index);
	
    }

    /// <summary>
    /// Also used after the first-purchase reward is closed, to move the player on to the packs.
    /// </summary>
    private void onGoToChargeClick(object arg)
    {
        showTablist(TABLIST_DIAMOND);
    }


    private void onRereshSender(object arg)
    {
    }

    private void onCloseClick(object arg)
    {
        close(null);
    }


    /// <summary>
    /// Tab buttons pass their index as a string.
    /// </summary>
    private void onTabClick(object arg)
    {
        if (arg != null)
        {
            string btnName = (string)arg;
            int index = int.Parse(btnName);
            showTablist(index);
        }
    }

    /// <summary>
    /// Does nothing if the tab is already current or the panel is not loaded; otherwise the switch
    /// happens on the next Update through needRefresh.
    /// </summary>
    protected void showTablist(int index)
    {
        if (panelmenu != null)
        {
            if (currentTabIndex == index)
            {
                return;
            }
            currentTabIndex = index;
            updateTablist(index);
        }
    }

    protected void updateTablist(int index)
    {
        if (panelmenu != null)
        {
            needRefresh = true;
        }
    }

    private void onConfirmClick(object arg)
    {
        if (arg == null)
        {
            return;
        }
        List<object> itemList = (List<object>)arg;
        ShopSale item = (ShopSale)(itemList[0]);
        Shop shop = (Shop)(itemList[1]);
        //检查资源是否足够
        if (UIDataManager.getInstance().getMainMenu().checkHaveEnoughResource(item.CostValue, item.CostType, false))
        {
			WaitingManager.getInstance().StartConnecting();
            DataSender.BuyShopItem(shop.Data.ShopID, item.Index);
        }
    }

    /// <summary>
    /// Both purchase confirmations stop the waiting indicator and refresh the view, so bonus counts
    /// and the membership row reflect the purchase.
    /// </summary>
    [Observer(NotifyType.GamerBuyMonthVIP)]
    public void chargeMonthVIPDone(GameEvent evt) {
        WaitingManager.getInstance().StopConnecting();
        needRefresh = true;
    }

    [Observer(NotifyType.GamerBuyRMB)]
    public void chargeRmbDone(GameEvent evt) {
        WaitingManager.getInstance().StopConnecting();
        needRefresh = true;
    }
    
    /// <summary>
    /// Listens to the same GamerChangeRMB notification as onGamerChangeRMB. The first event
    /// argument is taken as the RMB amount and shown in a reward box.
    /// </summary>
    [Observer(NotifyType.GamerChangeRMB)]
    public void buyResult(GameEvent evt)
    {
        // The reward box content list holds, in order, the values, no items, no close callback, 0
        // and the title text.
        int cost = (int)evt.getArgs()[0];
        List<GameValue> itemv = new List<GameValue>();
        GameValue itemresurce = new GameValue();
        itemresurce.Type = GameValueType.RMB;
        itemresurce.Value = cost;
        itemv.Add(itemresurce);
        List<object> content = new List<object>();
        content.Add(itemv);
        content.Add(null);
        content.Add(null);
        content.Add(0);
        content.Add(TxtConstants.TXT_GET);
        MainUIManager.getInstence().createPopWindows(
        "prefabs/menucontrol/rewardBoxControl", content, true, false);
        needRefresh = true;
    }

    /// <summary>
    /// Browses one VIP level down and redraws; nothing happens at level 0.
    /// </summary>
    private void onLeftClick(object arg)
    {
        if (vipIndex>0)
        {
            vipIndex--;
            refreshVip();
        }
    }

    private void onRightClick(object arg)
    {
        if (vipIndex < GlobalVar.MaxVIPLevel)
        {
            vipIndex++;
            refreshVip();
        }
    }

    private void onVipClick(object arg)
    {
        showTablist(TABLIST_VIP);
    }

    /// <summary>
    /// Sends a claim only when the first-purchase reward is pending, and records its ID so
    /// getRewardDone can match the reply.
    /// </summary>
    private void onGetReward(object arg) {
        List<RewardSource> srcList = SourceCache<RewardSource>.GetSourceList().ToList();

        RewardSource rewardSrc = srcList.Find (r => r.CompareValue == 0 && r.Type == RewardType.ChargeRMB);
        Reward reward = LocalCache.Gamer.RewardList.Find(r => r.RewardID == rewardSrc.RewardID);
        if (reward != null)
        {
            WaitingManager.getInstance().StartConnecting();
            rewardCurrentID = rewardSrc.RewardID;
            DataSender.GetReward(rewardSrc.RewardID);
        }
    }

    /// <summary>
    /// Shows the claimed reward's values and items in a reward box, passing onRewardClose as the
    /// callback, and clears rewardCurrentID so later RewardGet events are ignored.
    /// </summary>
    [Observer(NotifyType.RewardGet)]
    public void getRewardDone(GameEvent evt) {
        if (rewardCurrentID == -1)
        {
            return;
        }
        int rewardID = rewardCurrentID;
        WaitingManager.getInstance().StopConnecting();
        List<RewardSource> srcList = SourceCache<RewardSource>.GetSourceList().ToList();
        RewardSource rewardSrc = srcList.Find (r => r.RewardID == rewardID);
        List<object> param = new List<object>();
        param.Add(rewardSrc.RewardValueList);
        param.Add(rewardSrc.RewardItemRewardList);
        param.Add(new OnEvent (onRewardClose));
        param.Add(0);
        param.Add(TxtConstants.TXT_GET);
        MainUIManager.getInstence().createPopWindows(
        "prefabs/menucontrol/rewardBoxControl", param, true, false);
        rewardCurrentID = -1;
    }

    /// <summary>
    /// After the first-purchase reward box closes, the view switches to the pack tab.
    /// </summary>
    private void onRewardClose(object arg)
    {
        onGoToChargeClick(null);
    }

    /// <summary>
    /// Builds the level-up reward list for the given VIP level: one resItem per currency value,
    /// then one per hero reward, then one per other item reward, all passed to the panel in that
    /// order.
    /// </summary>
    protected void refreshData(int vip)
    {
        if (panelmenu != null) {
            // Pooled icons from the previous level are returned first, because the list is rebuilt
            // from scratch each time the level changes.
            freeCache();
            int sectionCnt = 0;
            RewardSource reward = SourceCache<RewardSource>.GetSourceList().ToList().Find(r => r.CompareValue == vip
                && r.Type == RewardType.VIPLevelUpReward);
            List<GameObject> prefabList = new List<GameObject>();
            // A level with no VIPLevelUpReward source gets an empty list and no reward hint.
            if (reward == null)
            {
                panelmenu.vipRewardHint.SetActive(false);
                panelmenu.updateList(prefabList);
                return;
            }

            if (reward.RewardValueList.Count > 0)
            {
                foreach (GameValue value in reward.RewardValueList)
                {
                    GameObject valueItem = Instantiate(panelmenu.resItem) as GameObject;
                    UISprite icon = valueItem.GetComponent<UISprite>();
                    icon.spriteName = MenuData.ResName[(int)value.Type];
                    UIRefrence refer = valueItem.GetComponent<UIRefrence>();
                    UILabel num = refer.objs[0].GetComponent<UILabel>();
                    num.text = "x" + value.Value;
                    prefabList.Add(valueItem);
                }
            }
            if (prefabList.Count > 0)
            {
                sectionCnt++;
            }

            if (reward.RewardItemRewardList.Count > 0)
            {
                List<GameObject> prefabListItem = new List<GameObject>();
                // Hero rewards use a pooled HeroHeadComponent placed in slot 1 of the resItem,
                // with the background sprite cleared; fragments hide the level display.
                List<ItemReward> heroRewards = ItemHelper.getHeroRewards(reward.RewardItemRewardList);
                if (heroRewards.Count > 0)
                {
                    foreach (ItemReward value in heroRewards)
                    {
                        GameObject valueItem = Instantiate(panelmenu.resItem) as GameObject;
                        UIRefrence refer = valueItem.GetComponent<UIRefrence>();
                        HeroHeadComponent headComp = ComponentCache.GetInstance().Take<HeroHeadComponent>(refer.objs[1], string.Empty);
                        GameObject item = headComp.gameObject;
                        cachedHead.Add(item);
                        HeroHeadComponent comp = item.GetComponent<HeroHeadComponent>();
                        model.hero.HeroContainer heroInfo = utils.HeroUtils.convertToHeroContainer(ItemHelper.getItemRewardRealID(value), 0, 0, null, value.ItemID);
                        comp.setHero(heroInfo);
                        if (heroInfo.type == ContainerType.HERO_FRAGMENT)
                        {
                            comp.levelInfo.gameObject.SetActive(false);
                        }
                        UISprite icon = valueItem.GetComponent<UISprite>();
                        icon.spriteName = string.Empty;
                        UILabel num = refer.objs[0].GetComponent<UILabel>();
                        num.text = "x" + value.Number;
                        item.transform.parent = refer.objs[1].transform;
                        item.transform.localPosition = Vector3.zero;
                        item.transform.localScale = Vector3.one;
                        prefabList.Add(valueItem);
                    }
                }
                sectionCnt++;
                prefabListItem.Clear();
                // Remaining item rewards use a pooled EquipItemComponent showing a single item,
                // and the reward count is shown in the label in slot 0.
                List<ItemReward> items = ItemHelper.getItemRewards(reward.RewardItemRewardList);
                if (items.Count > 0)
                {
                    foreach (ItemReward value in items)
                    {
                        GameObject valueItem = Instantiate(panelmenu.resItem) as GameObject;
                        UIRefrence refer = valueItem.GetComponent<UIRefrence>();
                        EquipItemComponent itemComp = ComponentCache.GetInstance().Take<EquipItemComponent>(refer.objs[1], string.Empty);
                        GameObject item = itemComp.gameObject;
                        cachedItem.Add(item);
                        EquipItemComponent comp = item.GetComponent<EquipItemComponent>();
                        CYMEZO.Game.Item itemIn = ItemHelper.createItem(ItemHelper.getItemRewardRealID(value), 1);
                        comp.setEquipItem(itemIn, 1);
                        comp.setLabel(string.Empty, Color.white);
                        UISprite bg = valueItem.GetComponent<UISprite>();
                        bg.spriteName = string.Empty;
                        UILabel num = refer.objs[0].GetComponent<UILabel>();
                        num.text = "x" + value.Number;
                        item.transform.parent = refer.objs[1].transform;
                        item.transform.localPosition = Vector3.zero;
                        item.transform.localScale = Vector3.one;
                        prefabList.Add(valueItem);
                    }
                }
                sectionCnt++;
            }
            // The hint is shown only when at least one reward entry was built.
            if (prefabList.Count > 0)
            {
                panelmenu.vipRewardHint.SetActive(true);
                panelmenu.updateList(prefabList);
            }
            else
            {
                panelmenu.vipRewardHint.SetActive(false);
            }
        }
    }
}
