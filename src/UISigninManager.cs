/*
 * Drives a tabbed reward menu. It opens the UISigninMenu prefab, fills the selected tab from the
 * local gamer cache and the reward source tables, and sends claim or purchase requests through
 * DataSender. Server answers come back as notifier events to the Observer methods. These stop the
 * waiting indicator, open reward pop-ups and usually set needRefresh. Update rebuilds the current
 * tab once the menu is instantiated and needRefresh is set, repositions the online grid on a later
 * frame, and ticks the online countdown once per second. Pooled hero heads and equipment icons
 * taken while building are recorded in two lists and returned to the pool before every rebuild and
 * on destroy.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using CYMEZO.Game;
using COTK;
using COTK.Controllers;
using CYMEZO.UIData;
using System.Linq;
using DrasaNia.Framework;
using utils;
using model.hero;
using model;
using CYMEZO;

public class UISigninManager : NUIManager {
    protected const string UI_PREFAB = "UISigninMenu";

    /// <summary>
    /// Tab indices. They are compared with currentTabIndex and used to index menu.tabButton, and
    /// open or onTabClick supplies them.
    /// </summary>
    protected const int TAB_SIGNIN      = 0;
    protected const int TAB_ONLINE      = 1;
    protected const int TAB_REWARD      = 2;
    protected const int TAB_EXCHANGE    = 3;
    protected const int TAB_LEVEL       = 4;
    protected const int TAB_DAILYREWARD = 5;
    protected const int TAB_DAILYKICK   = 6;

    /// <summary>
    /// Indices into the UIRefrence.objs array of a reward icon made from menu.resItem: slot 0 holds
    /// the count label, and slot 1 is the parent for pooled hero or equipment icons.
    /// </summary>
    protected const int REWARDITEM_BUTTONGET        = 0;
    protected const int REWARDITEM_IMGBG            = 1;

    protected const int EXCHANGE_DESCLABEL          = 0;
    protected const int EXCHANGE_INPUTLABEL         = 1;
    protected const int EXCHANGE_BUTTONGET          = 2;

    /// <summary>
    /// Indices into the UIRefrence.objs array of each entry in menu.onlineItems, used by
    /// transToOnlineReward and refreshOnlineReward.
    /// </summary>
    protected const int ONLINE_REWARD               = 0;
    protected const int ONLINE_DESCLABEL            = 1;
    protected const int ONLINE_TIMELABEL            = 2;
    protected const int ONLINE_RESIMG               = 3;
    protected const int ONLINE_BUTTONGET            = 4;
    protected const int ONLINE_BUTTONSHOW           = 5;
    protected const int ONLINE_HINTSHOW             = 6;
    protected const int ONLINE_LIST                 = 7;
    protected const int ONLINE_GRID                 = 8;

	public UISigninManager() :base() {}
	
	protected GameObject window = null;
	protected UISigninMenu menu = null;
	protected PopIconMessagePanel iconBox = null;
	protected RewardBagIconPrefab bagIcon = null;
	
	/// <summary>
	/// The menu starts on the online tab when open receives no tab index. reopen passes null, so it
	/// keeps whatever tab was last shown.
	/// </summary>
	private int currentTabIndex = 1;
	
	/// <summary>
	/// needRefresh asks Update to run initTabView on its next frame. The three loaded flags are all
	/// set together in onInstantiated and gate that rebuild.
	/// </summary>
	protected bool needRefresh = false;
	protected bool MenuLoaded = false;
	protected bool HeadLoaded = false;
	protected bool ItemLoaded = false;
    
    private bool    isSigninInited  = false;
    private bool    isOnlineInited  = false;
    private bool    isRewardInited  = false;
    private bool    isExchangeInited = false;
    /// <summary>
    /// Time.time of the last countdown tick, so Update redraws the online timer at most once per
    /// second.
    /// </summary>
    private float   lastTime        = 0.0f;
    /// <summary>
    /// The onlineItems entry holding the reward that can be claimed next. transToOnlineReward sets
    /// it, initOnline clears it first, and Update runs the countdown only while it is non-null.
    /// </summary>
    private GameObject activeOnlineReward = null;

    /// <summary>
    /// Reward ID of a level-up claim in flight. -1 means none, so RewardGet ignores events not
    /// started from onGetLevelRewardClick.
    /// </summary>
    private int     rewardCurrentID = -1;
    /// <summary>
    /// Copy of a special activity reward taken before its claim is sent; refreshReward shows it
    /// when RewardRemoveDone arrives.
    /// </summary>
    private Reward  rewardCurrent = null;

    /// <summary>
    /// True only when the menu was opened on the sign-in tab. It picks the showSignin layout and
    /// allows the day highlight in initSign.
    /// </summary>
    private bool    isSignin        = false;

    /// <summary>
    /// Frame number recorded by initOnline; -1 means no grid reposition is pending.
    /// </summary>
    private int     frameCount      = -1;
    private GameObject efx          = null;

    private OnEvent closeCallBack   = null;
    private GameObject selectEfx    = null;

    /// <summary>
    /// Pooled components taken from ui.ComponentCache while building icons; freeAll hands them
    /// back.
    /// </summary>
    private List<GameObject>  equipmentCache = new List<GameObject>();
    private List<GameObject>  heroCache = new List<GameObject>();
    /// <summary>
    /// Returns every pooled hero head and equipment icon to ui.ComponentCache. Unit scale and
    /// non-grey state are restored first so the next user gets them in their default look. Both
    /// lists are then emptied so nothing is pooled twice.
    /// </summary>
    private void freeAll()
    {
        foreach (GameObject item in equipmentCache)
        {
            item.transform.localScale = Vector3.one;
            item.GetComponent<EquipItemComponent>().setGrey(false);
            ui.ComponentCache.GetInstance().Pool<EquipItemComponent>(item);
        }
        foreach (GameObject item in heroCache)
        {
            item.transform.localScale = Vector3.one;
            item.GetComponent<HeroHeadComponent>().setGrey(false);
            ui.ComponentCache.GetInstance().Pool<HeroHeadComponent>(item);
        }
        heroCache.Clear();
        equipmentCache.Clear();
    }
	
    /// <summary>
    /// Tab rebuilds wait until the menu is instantiated. The online timer runs only while the
    /// online tab shows an active reward.
    /// </summary>
    private void Update()
    {
        if (MenuLoaded && HeadLoaded && ItemLoaded)
        {
            if (needRefresh)
            {
                initTabView();
                needRefresh = false;
            }

            // initOnline stores the frame it ran in. Once Time.frameCount passes that value, the
            // online grid is repositioned one time and frameCount goes back to -1.
            if (frameCount != -1)
            {
                if (frameCount < Time.frameCount)
                {
                    frameCount = -1;
                    if (currentTabIndex == TAB_ONLINE)
                    {
                        menu.onlineGrid.repositionNow = true;
                    }
                }
            }
        }

        if (currentTabIndex == TAB_ONLINE && activeOnlineReward != null)
        {
            // Example: with lastTime 10.2, the next tick happens at Time.time 11.2 or later, so
            // the label updates about once a second instead of every frame.
            if (Time.time - lastTime >= 1.0f)
            {
                lastTime = Time.time;
                refreshOnlineReward();
            }
        }
    }

    /// <summary>
    /// When arg is given, it is a List&lt;object&gt; whose item 0 is a tab index and whose optional
    /// item 1 is an OnEvent called from destory. Binding to ClientNotifier first lets the Observer
    /// methods receive events; destory unbinds.
    /// </summary>
    public override void open(object arg)
    {
        ClientNotifier.Instance().Bind(this);

        if (arg != null)
        {
            List<object> list = (List<object>)arg;
            if (list[0] != null)
            {
                currentTabIndex = (int)list[0];
            }
            if (list.Count > 1)
            {
                if (list[1] != null)
                {
                    closeCallBack = (OnEvent)list[1];
                }
            }
        }

        // Only a menu opened straight on the sign-in tab counts as a sign-in visit. Switching tabs
        // later leaves isSignin unchanged.
        if (currentTabIndex == TAB_SIGNIN)
        {
            isSignin = true;
        }

        // onInstantiated sets menu and registers handlers, and onOpenCompleted builds the first
        // tab. initData and initTabView both do nothing while menu is null.
        ui.UIManager.getInstance().openUI(new string[] { UI_PREFAB }, onOpenCompleted, new ui.OnInstantiateOver[] { onInstantiated },
                                                                anchor,
                                                                true);
    }

    /// <summary>
    /// Tears down in order: stop receiving events, reset the sign-in scroll, and destroy the
    /// effects. Then return pooled icons and online grid children, close the pop-up and menu,
    /// invoke the caller's close callback, and destroy this manager's object.
    /// </summary>
    public override void destory(object arg) 
    {
        ClientNotifier.Instance().Unbind(this);
        
        // initSign scrolls with MoveRelative, which offsets from the current position, so the
        // position is reset here.
        menu.signinList.GetComponent<UIScrollView>().ResetPosition();

        if (selectEfx != null)
        {
            GameObject.Destroy(selectEfx);
        }

        if (efx != null)
        {
            GameObject.Destroy(efx);
        }

        freeAll();

        NGUItools.freeCacheChildern(menu.onlineGrid.gameObject, menu.cacheOnlineRoot);

        if (iconBox != null)
        {
            iconBox.close(null);
        }

        if (menu!= null)
        {
            menu.close();
        }

        if (closeCallBack != null)
        {
            closeCallBack(null);
        }

        GameObject.Destroy(gameObject);
    }

    /// <summary>
    /// Closes only the menu view. Bindings, pooled icons and this object remain until destory.
    /// </summary>
    public override void hide(object arg)
    {
        if (menu != null)
        {
            menu.close();
        }
    }

    /// <summary>
    /// Passing null keeps currentTabIndex and closeCallBack from the previous open.
    /// </summary>
    public override void reopen(object arg)
    {
        open(null); 
    }

    void initDailyReward()
    {
        if (menu != null)
        {
        }
    }

    void onGetDailyRewardClick(object arg)
    {
    }

    /// <summary>
    /// Forwards to the main menu's VIP screen; onGoChargeClick below does the same for the charge
    /// screen.
    /// </summary>
    void onGoVipClick(object arg)
    {
        UIDataManager.getInstance().getMainMenu().onVipClick(null);
    }

    void onGoChargeClick(object arg)
    {
        UIDataManager.getInstance().getMainMenu().OnChargeClick(null);
    }

    /// <summary>
    /// Fills the daily discounted purchase tab from the first sale of the shop with ID
    /// MenuData.KICK_SHOP. It runs after the shop query started in initTabView is answered in
    /// queryResult, and again after VIP experience gains or purchases.
    /// </summary>
    void initDailyKick()
    {
        if (menu != null)
        {
            var shop = LocalCache.Gamer.ShopList.Find(s => s.ShopID == MenuData.KICK_SHOP);
            ShopSale sale = shop.SaleList[0];
            var text = string.Format(TxtConstants.TXT_REWARD_KICK_TIME, LocalCache.Gamer.VIPLevel, sale.Stack);
            var target = menu.kickItem.GetComponent<UIRefrence>();
            // Stack is the number of purchases left. With some left, objs 4 and 1 show and label 1
            // gets the formatted VIP level and remaining count. With none left, objs 5 and 2 show
            // instead.
            if (sale.Stack > 0)
            {
                target.objs[4].SetActive(true);
                target.objs[1].SetActive(true);
                target.objs[5].SetActive(false);
                target.objs[2].SetActive(false);
                target.objs[1].GetComponent<UILabel>().text = text;
            }
            else
            {
                target.objs[4].SetActive(false);
                target.objs[1].SetActive(false);
                target.objs[5].SetActive(true);
                target.objs[2].SetActive(true);
            }
            var nextItem = menu.kickNextItem.GetComponent<UIRefrence>();
            int stack = Calculation.Instance().GetActiveShopStackNumber(LocalCache.Gamer.VIPLevel);
            int level = LocalCache.Gamer.VIPLevel;
            
            // Finds the first VIP level above the current one whose active-shop stack is larger.
            // Example: VIP 3 with stack 2, VIP 4 with 2 and VIP 5 with 3 stops at level 5, stack
            // 3. If no higher level gives more, level and stack keep the current VIP values.
            for (int i = LocalCache.Gamer.VIPLevel + 1; i <= GlobalVar.MaxVIPLevel; i++)
            {
                var ss = Calculation.Instance().GetActiveShopStackNumber(i);
                if (ss > stack)
                {
                    stack = ss;
                    level = i;
                    break;
                }
            }
            // The level in the next-level text is clamped to GlobalVar.MaxVIPLevel.
            var text2 = string.Format(TxtConstants.TXT_REWARD_KICK_NEXTTIME, Mathf.Min(level, GlobalVar.MaxVIPLevel), stack);   
            nextItem.objs[1].GetComponent<UILabel>().text = text2;
        }
    }

    /// <summary>
    /// Buys the first sale of the same shop. The waiting indicator started here is stopped by
    /// buyResult when ShopBuyItem arrives.
    /// </summary>
    void onConfirmClick(object arg)
    {
        var shop = LocalCache.Gamer.ShopList.Find(s => s.ShopID == MenuData.KICK_SHOP);
        ShopSale sale = shop.SaleList[0];
        WaitingManager.getInstance().StartConnecting();
        DataSender.BuyShopItem(shop.Data.ShopID, sale.Index);
    }

    /// <summary>
    /// A VIP experience gain can change the purchase allowance, so the kick tab is redrawn while it
    /// is shown.
    /// </summary>
    [Observer(NotifyType.GamerGainVIPExp)]
    public void gainExp(model.GameEvent evt)
    {
        if (currentTabIndex == TAB_DAILYKICK)
        {
            initDailyKick();
        }
    }

    /// <summary>
    /// Event args are the shop ID, the sale index and the bought Item. The shop is found by
    /// Data.ShopID and the sale by Index to read the item source.
    /// </summary>
    [Observer(NotifyType.ShopBuyItem)]
    public void buyResult(model.GameEvent evt)
    {
        var shopID = (int)evt.getArgs()[0];
        var itemIndex = (int)evt.getArgs()[1];
        var item = (Item)evt.getArgs()[2];
        
        var shop = LocalCache.Gamer.ShopList.Find(s => s.Data.ShopID == shopID);
        var sale = shop.SaleList.Find(s => s.Index == itemIndex);
        var src = ItemHelper.getItemSource(sale.ItemID);
        
        WaitingManager.getInstance().StopConnecting();

        // For a chest, the shop reward pop-up gets the item, its rarity and onBuyAgain for a
        // repeat purchase. It also gets the sale's remaining stack and the black-market stack for
        // the gamer's VIP level.
        if (src.IsChest && shop.ShopID == MenuData.KICK_SHOP)
        {
            var args = new List<object>();
            args.Add(item);
            args.Add(null);
            args.Add(src.Rarity);
            args.Add(new OnEvent(onBuyAgain));
            args.Add(sale.Stack);
            args.Add(Calculation.Instance().GetBlackMarketStackNumber(LocalCache.Gamer.VIPLevel));

            MainUIManager.getInstence().createPopWindows(@"prefabs/menucontrol/PopShopRewardControl", args, false, false);
        }

        if (currentTabIndex == TAB_DAILYKICK)
        {
            initDailyKick();
        }
    }
	
    void onGetDailyKickClick(object arg)
    {
        onConfirmClick(null);
    }

    /// <summary>
    /// Repeat purchase from the chest pop-up; it goes through the same request path as the tab's
    /// own button.
    /// </summary>
    void onBuyAgain(object arg)
    {
        onConfirmClick(null);
    }

    void onGoShopClick(object arg)
    {
        UIDataManager.getInstance().getMainMenu().menuCreateBlackShop(null);
    }

    /// <summary>
    /// Shows at most two online rewards: the one to claim now and the next one.
    /// DailyOnlineRewardTimes counts today's claims, and reward i is matched to the source whose
    /// CompareValue is i + 1.
    /// </summary>
    void initOnline()
    {
        if (menu != null)
        {
            activeOnlineReward = null;
            var receiveCount = LocalCache.Gamer.DailyOnlineRewardTimes;
            var rlist = SourceCache<RewardSource>.GetSourceList().ToList<RewardSource>();
            rlist = rlist.FindAll(r => r.Type == RewardType.OnlineReward);
            var count = rlist.Count;

            var displayCounts = 0;
            var first = true;
            // Example: with 2 claims and 5 rewards, i = 0 and 1 are skipped as claimed. i = 2
            // fills slot 0 as active, i = 3 fills slot 1 as pending, and i = 4 breaks out because
            // two slots are used. When every reward is claimed, no slot is filled.
            for (var i = 0; i < count; ++i)
            {
                var isActive = false;
                var isOpened = false;
                if (receiveCount < i)
                {
                }
                else if (receiveCount == i)
                {
                    isActive = true;
                }
                else
                {
                    isOpened = true;
                    continue;
                }

                if (displayCounts >= 2)
                {
                    break;
                }

                var rewardSrc = rlist.Find(r => r.CompareValue == i + 1);
                var trans = menu.onlineItems[displayCounts].transform;
                NGUITools.MarkParentAsChanged(trans.gameObject);
                transToOnlineReward(trans.gameObject, rewardSrc, isActive, isOpened, first, i);
                first = false;
                displayCounts ++;
            }

            // Slots that were not filled this time are hidden.
            for (var i = 0; i < menu.onlineItems.Length; ++i)
            {
                if (i < displayCounts)
                {
                    menu.onlineItems[i].SetActive(true);
                }
                else
                {
                    menu.onlineItems[i].SetActive(false);
                }
            }

            // The hint label shows only when no online reward is left to display.
            if (displayCounts > 0)
            {
                NGUItools.ShowGameObject(menu.OnlineHintLabel, false, 0);
            }
            else
            {
                NGUItools.ShowGameObject(menu.OnlineHintLabel, true, 0);
            }

            // Update uses this value to reposition the online grid on a later frame.
            frameCount = Time.frameCount;
            isOnlineInited = true;
        }
    }

    /// <summary>
    /// Sets up one online reward entry. Both buttons carry the reward ID as a string for
    /// onOnlineClick and onShowRewardClick, and the show button's sprite is named after the
    /// reward's index. Only the active entry becomes activeOnlineReward, shows its resource image
    /// and claim button, and gets a clickable claim collider. refreshOnlineReward then drives that
    /// button. A pending entry shows the next-reward hint.
    /// </summary>
    void transToOnlineReward(GameObject obj, RewardSource src, bool isActive, bool isOpened, bool isFirst, int index)
    {
        var target = obj.GetComponent<UIRefrence>();
        target.objs[ONLINE_BUTTONGET].GetComponent<UIButtonMessageWithArg>().args = src.RewardID + string.Empty;
        target.objs[ONLINE_BUTTONSHOW].GetComponent<UIButtonMessageWithArg>().args = src.RewardID + string.Empty;
        target.objs[ONLINE_BUTTONSHOW].GetComponent<UISprite>().spriteName = string.Empty + index;

        NGUItools.ShowGameObject(target.objs[ONLINE_RESIMG], false, 0);
        NGUItools.ShowGameObject(target.objs[ONLINE_BUTTONGET], false, 0);

        if (!isOpened)
        {
            if (isActive)
            {
                activeOnlineReward = obj;
                NGUItools.ShowGameObject(target.objs[ONLINE_RESIMG], true, 0);
                NGUItools.ShowGameObject(target.objs[ONLINE_BUTTONGET], true, 0);
                NGUItools.SpriteChangeToGrey(target.objs[ONLINE_BUTTONGET], false);
                target.objs[ONLINE_HINTSHOW].GetComponent<UILabel>().text = string.Empty;
            }
            else
            {
                NGUItools.SpriteChangeToGrey(target.objs[ONLINE_BUTTONGET], false);
                target.objs[ONLINE_HINTSHOW].GetComponent<UILabel>().text = TxtConstants.TXT_NEXTONLINEREWARDHINT;
            }
        }
        target.objs[ONLINE_BUTTONGET].collider.enabled = isActive;
        if (isFirst)
        {
            target.objs[ONLINE_DESCLABEL].GetComponent<UILabel>().text = TxtConstants.TXT_FIRSTONLINEREWARD;
        }
        else 
        {
            target.objs[ONLINE_DESCLABEL].GetComponent<UILabel>().text = TxtConstants.TXT_NEXTONLINEREWARD;
        }

        // The reward contents are read again by RewardID. One menu.resItem icon is then built per
        // currency value, hero reward and item reward, in that order.
        RewardSource reward = SourceCache<RewardSource>.GetSource(src.RewardID);
        List<GameObject> objs = new List<GameObject>();

        List<GameValue> valueList = reward.RewardValueList;
        if (valueList.Count > 0)
        {
            foreach (var value in valueList)
            {
                GameObject obj1 = Instantiate(menu.resItem) as GameObject;
                UISprite sprite = obj1.GetComponent<UISprite>();
                // ResName is indexed by the GameValueType number of the reward value.
                sprite.spriteName = MenuData.ResName[(int)value.Type];
                UIRefrence refrence1 = obj1.GetComponent<UIRefrence>();
                UILabel label = refrence1.objs[REWARDITEM_BUTTONGET].GetComponent<UILabel>();
                label.text = "x" + value.Value;
                objs.Add(obj1);
            }
        }

        List<ItemReward> rewardItemRewardList = reward.RewardItemRewardList;
        if (rewardItemRewardList.Count > 0)
        {
            List<GameObject> items = new List<GameObject>();
            List<ItemReward> heroRewards = ItemHelper.getHeroRewards(rewardItemRewardList);
            if (heroRewards.Count > 0)
            {
                foreach (var itemReward in heroRewards)
                {
                    GameObject obj1 = Instantiate(menu.resItem) as GameObject;
                    // Hero and equipment icons come from the component pool and are added to
                    // heroCache or equipmentCache, so freeAll can hand them back before the next
                    // rebuild.
                    GameObject hero = ui.ComponentCache.GetInstance().Take<HeroHeadComponent>(menu.gameObject, string.Empty).gameObject;
                    this.heroCache.Add(hero);
                    HeroHeadComponent headCompnent = hero.GetComponent<HeroHeadComponent>();
                    HeroContainer heroContainer = HeroUtils.convertToHeroContainer(ItemHelper.getItemRewardRealID(itemReward), 0, 0, null, itemReward.ItemID);
                    headCompnent.setHero(heroContainer);
                    headCompnent.levelInfo.gameObject.SetActive(false);
                    UISprite sprite = obj1.GetComponent<UISprite>();
                    sprite.spriteName = string.Empty;
                    UIRefrence refrence1 = obj1.GetComponent<UIRefrence>();
                    UILabel label = refrence1.objs[REWARDITEM_BUTTONGET].GetComponent<UILabel>();
                    label.text = "x" + itemReward.Number;
                    hero.transform.parent = refrence1.objs[REWARDITEM_IMGBG].transform;
                    hero.transform.localPosition = Vector3.zero;
                    hero.transform.localScale = Vector3.one;
                    objs.Add(obj1);
                }
            }
            items.Clear();
            List<ItemReward> itemRewards = ItemHelper.getItemRewards(rewardItemRewardList);
            if (itemRewards.Count > 0)
            {
                foreach (var itemReward in itemRewards)
                {
                    GameObject obj1 = Instantiate(menu.resItem) as GameObject;
                    GameObject equip = ui.ComponentCache.GetInstance().Take<EquipItemComponent>(menu.gameObject, string.Empty).gameObject;
                    this.equipmentCache.Add(equip);
                    EquipItemComponent headCompnent = equip.GetComponent<EquipItemComponent>();
                    Item item = ItemHelper.createItem(ItemHelper.getItemRewardRealID(itemReward), 1);
                    headCompnent.setEquipItem(item, 1);
                    headCompnent.setLabel(string.Empty, Color.white);
                    UISprite sprite = obj1.GetComponent<UISprite>();
                    sprite.spriteName = string.Empty;
                    UIRefrence refrence1 = obj1.GetComponent<UIRefrence>();
                    UILabel label = refrence1.objs[REWARDITEM_BUTTONGET].GetComponent<UILabel>();
                    label.text = "x" + itemReward.Number;
                    equip.transform.parent = refrence1.objs[REWARDITEM_IMGBG].transform;
                    equip.transform.localPosition = Vector3.zero;
                    equip.transform.localScale = Vector3.one;
                    objs.Add(obj1);
                }
            }
        }

        // Destroy takes effect only at the end of the frame, so DetachChildren also unparents the
        // old icons at once. The grid then holds only the new ones when repositionNow is handled.
        for (int i = 0; i < target.objs[ONLINE_GRID].transform.childCount; ++i)
        {
            Transform child = target.objs[ONLINE_GRID].transform.GetChild(i);
            Destroy(child.gameObject);
        }
        target.objs[ONLINE_GRID].transform.DetachChildren();

        foreach (var gameObj in objs)
        {
            gameObj.transform.parent = target.objs[ONLINE_GRID].transform;
            gameObj.transform.localPosition = Vector3.zero;
            gameObj.transform.localScale = Vector3.one;
            NGUITools.MarkParentAsChanged(gameObj);
        }
        target.objs[ONLINE_GRID].GetComponent<UIGrid>().repositionNow = true;
    }

    /// <summary>
    /// Runs once per second from Update for activeOnlineReward. Before the next reward time, the
    /// claim button shows with its collider off, the resource image shows, and the time label
    /// counts down in minutes and seconds. Once the time is reached, the button turns white and
    /// clickable and the image hides.
    /// </summary>
    void refreshOnlineReward()
    {
        var target = activeOnlineReward.GetComponent<UIRefrence>();
        if (LocalCache.Server.ServerTime.CompareTo(UIDataManager.getInstance().getNextOnlineReward()) < 0)
        {
            var span = UIDataManager.getInstance().getNextOnlineReward() - LocalCache.Server.ServerTime;
            NGUItools.ShowGameObject(target.objs[ONLINE_BUTTONGET], true, 0);
            NGUItools.SpriteChangeToGrey(target.objs[ONLINE_BUTTONGET], false);
            target.objs[ONLINE_BUTTONGET].collider.enabled = false;
            if (!target.objs[ONLINE_RESIMG].active)
            {
                target.objs[ONLINE_RESIMG].SetActive(true);
            }
            target.objs[ONLINE_TIMELABEL].GetComponent<UILabel>().text = TimeSpanHelpers.FormatMMSS(span);
        }
        else
        {
            NGUItools.SpriteChangeToColor(target.objs[ONLINE_BUTTONGET], Color.white, false);
            NGUItools.ShowGameObject(target.objs[ONLINE_BUTTONGET], true, 0);
            target.objs[ONLINE_BUTTONGET].collider.enabled = true;
            if (target.objs[ONLINE_RESIMG].active)
            {
                target.objs[ONLINE_RESIMG].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Marks the exchange tab as set up once. The code itself is read from menu.LabelExchange when
    /// the button is clicked.
    /// </summary>
    void initExchange()
    {
        if (menu != null)
        {
            if (isExchangeInited)
            {
                return;
            }
            isExchangeInited = true;
        }
    }

    void freeRewardCache()
    {
        if (menu != null)
        {
            
        }
    }
	
	/// <summary>
	/// Shows either a claimable level-up reward or the next one still to reach. Claimable rewards
	/// are level-up sources that also appear in the gamer's RewardList. A source already in
	/// RewardHistoryList is passed over when choosing the next target.
	/// </summary>
	void initLevel()
	{
        if (menu != null)
        {
            var rlist = SourceCache<CYMEZO.Game.RewardSource>.GetSourceList().ToList().FindAll(r => r.Type == RewardType.LevelUpReward);
            // Sources are ordered by CompareValue, the level shown in the labels, and the
            // claimable list later uses the same ordering. The first entry after sorting is the
            // one displayed.
            rlist.Sort(new COTK.Utils.SortComparator<CYMEZO.Game.RewardSource, int>(q => q.CompareValue, false));
            RewardSource reward = null;
            
            // CollectionHelper.Has keeps gamer rewards whose RewardID matches any level-up source.
            var rewards = LocalCache.Gamer.RewardList.FindAll(r => CollectionHelper.Has(rlist, s => s.RewardID == r.RewardID));
            
            UIRefrence getRewardTarget = menu.btnGetLvReward.GetComponent<UIRefrence>();

            // With a claimable reward, the get button is enabled and pulses. Both buttons carry
            // its ID, and its level is displayed with the open hint.
            if (rewards != null && rewards.Count > 0)
            {
                var rlistTemp = new List<RewardDataItem>();
                foreach (var result in rewards)
                {
                    var rt = new RewardDataItem(result);
                    rlistTemp.Add(rt);
                }
                
                rlistTemp.Sort(new COTK.Utils.SortComparator<RewardDataItem, int>(q => q.source.CompareValue, false));

                menu.btnGetLvReward.collider.enabled = true;
                menu.btnGetLvReward.GetComponent<TweenScale>().enabled = true;
                menu.btnGetLvReward.GetComponent<UIButtonMessageWithArg>().args = string.Empty + rlistTemp[0].reward.RewardID;
                menu.btnCheckLvReward.GetComponent<UIButtonMessageWithArg>().args = string.Empty + rlistTemp[0].reward.RewardID;
                getRewardTarget.objs[0].SetActive(true);
                menu.setLevel(string.Empty + rlistTemp[0].source.CompareValue);
                menu.rootLevelOpenHint.SetActive(true);
                menu.rootLevelNextHint.SetActive(false);
            }
            else
            {
                menu.btnGetLvReward.collider.enabled = false;
                menu.btnGetLvReward.GetComponent<TweenScale>().enabled = false;
                getRewardTarget.objs[0].SetActive(false);
                // Otherwise the first source in sorted order without a history entry is shown as
                // the next target. If every source has history, only hintLevel is shown.
                foreach (var src in rlist)
                {
                    
                    var rewardSrc = src;

                    var his = LocalCache.Gamer.RewardHistoryList.Find(r => r.RewardID == rewardSrc.RewardID);
                    if (his == null)
                    {
                        reward = rewardSrc;
                        break;
                    }
                }
                
                if (reward != null)
                {
                    menu.rootLevelReward.SetActive(true);
                    menu.hintLevel.SetActive(false);
                    menu.setLevel(string.Empty + reward.CompareValue);
                    menu.btnCheckLvReward.GetComponent<UIButtonMessageWithArg>().args = string.Empty + reward.RewardID;
                }
                else
                {
                    menu.hintLevel.SetActive(true);
                    menu.rootLevelReward.SetActive(false);
                }
                menu.rootLevelOpenHint.SetActive(false);
                menu.rootLevelNextHint.SetActive(true);
            }
        }
	}

    /// <summary>
    /// Fills 31 day slots for the server's current month. Sign reward sources are keyed as month *
    /// 100 + day, and ContinueSignDay is compared with them directly, so its last two digits give
    /// the day count shown.
    /// </summary>
    void initSign()
    {
        if (menu != null)
        {
            int days = LocalCache.Gamer.ContinueSignDay;
            menu.setSignHint(LanguageCache.Get("signin-title-" + utils.TimeUtil.ServerRenewTime().Month));
            int rewardDay = LocalCache.Gamer.ContinueSignDay;
            int total = 31;
            if (menu.signGrid.transform.childCount == 0)
            {
                menu.updateSignList(total);
            }

            menu.setSignTimes(days % 100 + string.Empty);
            var rlist = SourceCache<RewardSource>.GetSourceList().ToList();

            rlist = rlist.FindAll(r => r.Type == RewardType.Sign);
            // When a sign is still due, the highlighted day is the one getNextSignDay returns for
            // ContinueSignDay + 1. Otherwise it is ContinueSignDay itself.
            if (!TimeUtil.checkNeedSign())
            {
            }
            else
            {
                rewardDay = TimeUtil.getNextSignDay(LocalCache.Gamer.ContinueSignDay + 1);
            }
            for (var i = 0; i < total; ++i)
            {
                string displayText = string.Empty;
                var isOpened = true;
                var highlight = false;

                // Example: in month 5, slot 0 looks for CompareValue 501 and slot 30 for 531.
                // Months with fewer days leave the later slots without a source.
                var src = rlist.Find(r => r.CompareValue == TimeUtil.ServerRenewTime().Month * 100 + 1 + i);
                
                if (src != null)
                {
                    // A day is opened once ContinueSignDay has reached its key; days 507 opens 501
                    // through 507.
                    if (src.CompareValue > days)
                    {
                        isOpened = false;
                    }
                    
                    GameObject gameObject = null;
                    // Highlighting happens only when the menu was opened on the sign-in tab.
                    if (src.CompareValue == rewardDay && isSignin)
                    {
                        highlight = true;
                    }
                    List<ItemReward> itemRewards = src.RewardItemRewardList;
                    List<GameValue> valueRewards = src.RewardValueList;

                    // A slot shows a single reward: the first currency value if there is one, else
                    // the first hero as a pooled head, else the first item as a pooled equipment
                    // icon. Pooled icons have their colliders disabled.
                    if (valueRewards.Count > 0)
                    {
                        GameValue value = valueRewards[0];
                        displayText = "x" + value.Value;
                        menu.updateSignItem(i, (int)value.Type, 0, isOpened, null, displayText, gameObject, src.CompareValue, highlight, src.RelatedValue);
                    }
                    else if (itemRewards.Count > 0)
                    {
                        // go stays null when there is no hero reward, which sends the slot to the
                        // item branch below.
                        GameObject go = null;
                        List<ItemReward> hero = ItemHelper.getHeroRewards(itemRewards);
                        foreach (var value in hero)
                        {
                            GameObject heroObj = ui.ComponentCache.GetInstance().Take<HeroHeadComponent>(menu.gameObject, string.Empty).gameObject;
                            this.heroCache.Add(heroObj);
                            HeroHeadComponent headCompnent = heroObj.GetComponent<HeroHeadComponent>();
                            HeroContainer heroContainer = HeroUtils.convertToHeroContainer(ItemHelper.getItemRewardRealID(value), 0, 0, null, value.ItemID);
                            headCompnent.setHeadWithArgs(heroContainer, null);
                            headCompnent.setLabel(string.Empty, Color.white);
                            headCompnent.collider.enabled = false;
                            go = heroObj;
                            menu.updateSignItem(i, -1, heroContainer.Hero.Data.StarLevel, isOpened, go, displayText, gameObject, src.CompareValue, highlight, src.RelatedValue);
                            break;
                        }
                        
                        
                        if (go == null)
                        {
                            List<ItemReward> items = ItemHelper.getItemRewards(itemRewards);
                            foreach (var value in items)
                            {
                                GameObject equip = ui.ComponentCache.GetInstance().Take<EquipItemComponent>(menu.gameObject, string.Empty).gameObject;
                                this.equipmentCache.Add(equip);
                                EquipItemComponent headCompnent = equip.GetComponent<EquipItemComponent>();
                                Item item = ItemHelper.createItem(ItemHelper.getItemRewardRealID(value), 1);
                                headCompnent.setEquipItem(item, 1);
                                headCompnent.setLabel(string.Empty, Color.white);
                                headCompnent.setNameLabel(string.Empty, Color.white);
                                displayText = "x" + value.Number;
                                equip.collider.enabled = false;
                                go = equip;
                                menu.updateSignItem(i, -1, 0, isOpened, go, displayText, gameObject, src.CompareValue, highlight, src.RelatedValue);
                                break;
                            }                            
                        }
                    }
                    
                    if (i + 1 > days)
                    {
                        isOpened = false;
                    }
                }
                else
                {
                    // Slots without a source are cleared with blank arguments.
                    menu.updateSignItem(i, -1, 0, false, null, string.Empty, null, 0, false, 0);
                }
            }
            
            // Scroll offset from the day number: (days % 100 - 1) / 5 - 2, floored at 0. Example:
            // days 527 gives 26 / 5 - 2 = 3, so the list moves by 3 * 103. Days 512 gives 0 and
            // leaves the list in place.
            var pageIndex = Mathf.Max((days % 100 - 1) / 5 - 2, 0);
            menu.signinList.GetComponent<UIScrollView>().ResetPosition();
            menu.signinList.GetComponent<UIScrollView>().MoveRelative(
                        new Vector3(0, pageIndex * 103, 0));

            isSigninInited = true;
        }
    }

    /// <summary>
    /// Rebuilds the current tab from scratch. Pooled icons and online grid children go back to
    /// their caches first, then the tab is shown and the selection effect is moved onto its button.
    /// The sign-in tab gets no effect. The effect is loaded from Resources once and then reused.
    /// </summary>
    protected void initTabView()
    {
        if (menu != null)
        {
            freeAll();
            NGUItools.freeCacheChildern(menu.onlineGrid.gameObject, menu.cacheOnlineRoot);
            menu.showTab(currentTabIndex);
            if (currentTabIndex != TAB_SIGNIN)
            {
                if (selectEfx == null)
                {
                    selectEfx = Instantiate(Resources.Load("FX/iconRewardSelect")) as GameObject;
                }
                selectEfx.transform.parent = menu.tabButton[currentTabIndex].transform;
                selectEfx.transform.localPosition = new Vector3(0, 0, 0);
                selectEfx.transform.localScale = Vector3.one;
            }
            if (currentTabIndex == TAB_ONLINE)
            {
                initOnline();
            }
            else if (currentTabIndex == TAB_DAILYREWARD)
            {
                initDailyReward();
            }
            else if (currentTabIndex == TAB_DAILYKICK)
            {
                WaitingManager.getInstance().StartConnecting();
                DataSender.QueryShop(MenuData.KICK_SHOP, true);
            }
            else if (currentTabIndex == TAB_EXCHANGE)
            {
                initExchange();
            }
            else if (currentTabIndex == TAB_LEVEL)
            {
                initLevel();
            }
            else
            {
                initSign();
            }
            // Currency totals are refreshed on every rebuild; money shows 0 when the gamer has no
            // Money value.
            var gv = LocalCache.Gamer.ValueList.Find(p => p.Type == GameValueType.Money);
            int num = 0;
            if (gv != null)
            {
                num = gv.Value;
            }
            menu.setGemNum(string.Empty + LocalCache.Gamer.RMB);
            menu.setMoneyNum(string.Empty + num);
        }
    }

    /// <summary>
    /// Answer to the shop query started in initTabView.
    /// </summary>
    [Observer(NotifyType.ShopUpdate)]
    public void queryResult(model.GameEvent evt)
    {
        WaitingManager.getInstance().StopConnecting();
        if (currentTabIndex == TAB_DAILYKICK)
        {
            initDailyKick();
        }
    }

    /// <summary>
    /// open binds the notifier before the menu is instantiated, so menu can still be null here.
    /// onGamerChangeMoney below has the same guard.
    /// </summary>
    [Observer(NotifyType.GamerChangeRMB)]
    public void onGamerChangeRMB(model.GameEvent evt)
    {
        if (menu == null)
        {
            return;
        }

        menu.setGemNum(string.Empty + LocalCache.Gamer.RMB);
    }

    [Observer(NotifyType.GamerChangeMoney)]
    public void onGamerChangeMoney(model.GameEvent evt)
    {
        if (menu == null)
        {
            return;
        }

        var gv = LocalCache.Gamer.ValueList.Find(p => p.Type == GameValueType.Money);
        int num = 0;
        if (gv != null)
        {
            num = gv.Value;
        }
        menu.setMoneyNum(string.Empty + num);
    }

    void initData()
    {
        if (menu != null)
        {
            freeAll();
        }
    }
	
	/// <summary>
	/// Completion callback from openUI; both calls return without effect while menu is null.
	/// </summary>
	void onOpenCompleted(GameObject go)
	{
        initData();
        initTabView();
    }
	
	/// <summary>
	/// Keeps the instantiated window and menu, wires every button to its handler, and sets the
	/// three loaded flags that let Update rebuild tabs.
	/// </summary>
	void onInstantiated(GameObject window)
	{
		this.window = window;
		if (this.window != null)
		{
			menu = this.window.GetComponent<UISigninMenu>();
			menu.registerSignButton(onSignClick);
			menu.registerDescButton(onDescClick);
			menu.registerCloseButton(close);
			menu.registerTabButton(onTabClick);
			menu.registerOnlineButton(onOnlineClick);
			menu.registerRewardButton(onRewardClick);
            menu.registerExchangeButton(onExchangeClick);
            menu.registerShowRewardClick(onShowRewardClick);
            menu.registerShowLevelRewardClick(onShowRewardClick);
            menu.registerLevelRewardClick(onGetLevelRewardClick);

            menu.registerDailyRewardClick(onGetDailyRewardClick);

            menu.registerGoVipClick(onGoVipClick);
            menu.registerGoChargeClick(onGoChargeClick);
            menu.registerGoShopClick(onGoShopClick);

            menu.registerDailyKickClick(onGetDailyKickClick);

			MenuLoaded = true;
			HeadLoaded = true;
			ItemLoaded = true;

            if (isSignin)
            {
                menu.showSignin(true);
            }
            else
            {
                menu.showSignin(false);
            }
		}
	}

    /// <summary>
    /// arg is a reward ID string placed on the show buttons by transToOnlineReward and initLevel.
    /// The pop-up gets the values, the item rewards, null, 0 and a hint title.
    /// </summary>
    void onShowRewardClick(object arg)
    {
        int reward = int.Parse((string)arg);
        var rewardInfo = SourceCache<RewardSource>.GetSource(reward);
        var args = new List<object>();
        args.Add(rewardInfo.RewardValueList);
        args.Add(rewardInfo.RewardItemRewardList);
        args.Add(null);
        args.Add(0);
        args.Add(TxtConstants.TXT_HINTREWARD);
        MainUIManager.getInstence().createPopWindows(@"prefabs/menucontrol/rewardBoxControl", args, true, false);
    }

    /// <summary>
    /// Sends the typed code only when the label is non-empty; GetExchangeReward shows the result.
    /// </summary>
    void onExchangeClick(object arg)
    {
        if (menu != null && menu.LabelExchange != null && !menu.LabelExchange.text.Equals(string.Empty))
        {
            WaitingManager.getInstance().StartConnecting();
            DataSender.GetExchangeReward(menu.LabelExchange.text);
        }
    }

    /// <summary>
    /// Event args are a result code and the granted Reward. A null Reward opens no pop-up.
    /// </summary>
    [Observer(NotifyType.GetExchangeReward)]
    public void GetExchangeReward(model.GameEvent evt)
    {
        WaitingManager.getInstance().StopConnecting();
        if (evt == null)
        {
            return;
        }
        var resultCode = (int)evt.getArgs()[0];
        var reward = (CYMEZO.Game.Reward)evt.getArgs()[1];
        showGetRewardByReward(reward);
    }

    /// <summary>
    /// The pop-up takes ItemReward entries, so each granted item is copied into one with its ID and
    /// number.
    /// </summary>
    void showGetRewardByReward(CYMEZO.Game.Reward reward)
    {
        if (reward != null)
        {
            List<ItemReward> rewards = new List<ItemReward>();
            if (reward.RewardItemList.Count > 0)
            {
                foreach (var item in reward.RewardItemList)
                {
                    ItemReward itemReward = new ItemReward();
                    itemReward.ItemID = item.ItemID;
                    itemReward.Number = item.Number;
                    rewards.Add(itemReward);
                }
            }
            var args = new List<object>();
            args.Add(reward.RewardValueList);
            args.Add(rewards);
            args.Add(null);
            args.Add(0);
            MainUIManager.getInstence().createPopWindows(@"prefabs/menucontrol/rewardBoxControl", args, true, false);
        }
    }

    /// <summary>
    /// Looks up the reward by source ID; nothing opens if the ID has no source.
    /// </summary>
    void showGetReward(int rewardID)
    {
        var reward = SourceCache<RewardSource>.GetSource(rewardID);
        if (reward != null)
        {
            var args = new List<object>();
            args.Add(reward.RewardValueList);
            args.Add(reward.RewardItemRewardList);
            args.Add(null);
            args.Add(0);
            MainUIManager.getInstence().createPopWindows(@"prefabs/menucontrol/rewardBoxControl", args, true, false);
        }
    }	

    /// <summary>
    /// Stops waiting, then acts only on a level-up claim started by onGetLevelRewardClick. Clearing
    /// rewardCurrentID afterwards makes later RewardGet events ignored until the next claim.
    /// </summary>
    [Observer(NotifyType.RewardGet)]
    public void RewardGet(model.GameEvent evt)
    {
        WaitingManager.getInstance().StopConnecting();
        if (rewardCurrentID == -1)
        {
            return;
        }
        if (evt == null)
        {
            return;
        }
        showGetReward(rewardCurrentID);
        needRefresh = true;
        rewardCurrentID = -1;
    }

    
    void onGetLevelRewardClick(object arg)
    {
        var rewardID = int.Parse((string)arg);
        WaitingManager.getInstance().StartConnecting();
        rewardCurrentID = rewardID;
        DataSender.GetReward(rewardID);
    }

    /// <summary>
    /// arg has the form "activityID-group"; "12-3" gives activity 12 and group 3. The request is
    /// sent only when the activity, the group and the matching entry in the gamer's RewardList all
    /// exist. A deep copy of that entry is kept for the pop-up in refreshReward.
    /// </summary>
    void onRewardClick(object arg)
    {
        var buttonArg = (string)arg;
        Debug.Log("onRewardClick:" + buttonArg);
        var splits = buttonArg.Split('-');

        var specialActivityID = int.Parse(splits[0]);
        var groupNum = int.Parse(splits[1]);
        rewardCurrent = null;
        var activity = LocalCache.SpecialActivityList.Find(s => s.SpecialActivityID == specialActivityID);
        if (activity != null)
        {
            var group = activity.Data.GroupList.Find(g => g.Group == groupNum);
            if (group != null)
            {
                var rewardData = LocalCache.Gamer.RewardList.Find(r => r.RewardID == group.RewardID);
                if (rewardData != null)
                {
                    rewardCurrent = SerializationHelper.DeepClone(rewardData); 
                }
            }
        }
        if (rewardCurrent != null)
        {
            WaitingManager.getInstance().StartConnecting();
            DataSender.GetSpecialActivityReward(specialActivityID, groupNum);
        }
    }

    /// <summary>
    /// arg is the reward ID string from transToOnlineReward. The pop-up and the new countdown come
    /// back through getOnlineReward and refreshOnlineReward.
    /// </summary>
    void onOnlineClick(object arg)
    {
        var reward = int.Parse((string)arg);
        WaitingManager.getInstance().StartConnecting();
        DataSender.GetOnlineReward(reward);
    }
	
	/// <summary>
	/// Tab buttons pass their index as a string.
	/// </summary>
	void onTabClick(object arg)
	{
		if (arg != null)
		{
			string numStr = (string)arg;
			int num = int.Parse(numStr);
			showTablist(num);
		}
	}
	
	/// <summary>
	/// arg is a day's CompareValue. When a sign is due and this is the next sign day, it asks the
	/// main menu to sign and shows nothing. Any other day opens an icon pop-up describing that
	/// day's reward.
	/// </summary>
	void onSignClick(object arg)
	{
		int days = int.Parse((string)arg);
        bool showIcon = true;
        if (!TimeUtil.checkNeedSign())
        {
        }
        else
        {
            int rewardDay = TimeUtil.getNextSignDay(LocalCache.Gamer.ContinueSignDay + 1);

            if (days == rewardDay)
            {
                UIDataManager.getInstance().getMainMenu().GamerQuerySign(true, false);
                showIcon = false;
            }
        }
        if (showIcon)
        {
            var src = ItemHelper.getRewardSource(RewardType.Sign, days);
            if (src != null)
            {
                var args = new List<object>();
                args.Add(src);
                args.Add(new OnEvent(onIconBoxClick));
                args.Add(days);
                iconBox = (PopIconMessagePanel)MainUIManager.getInstence().createPopWindows(@"prefabs/menucontrol/iconMessageMenuControl", args, false, false);
            }
        }
	}

    /// <summary>
    /// A completed sign redraws the sign-in tab on the next frame.
    /// </summary>
    [Observer(NotifyType.GamerSign)]
    public void signOver(model.GameEvent evt)
    {
        if (currentTabIndex == TAB_SIGNIN)
        {
            needRefresh = true;
        }
    }

	/// <summary>
	/// Closes the icon pop-up. If the day's reward needs a higher VIP level (RelatedValue) than the
	/// gamer has, it opens the gem purchase screen.
	/// </summary>
	void onIconBoxClick(object arg)
	{
		if (iconBox != null)
		{
			iconBox.close(null);
            if (arg != null)
            {
                var src = (RewardSource)arg;
                if (LocalCache.Gamer.VIPLevel < src.RelatedValue)
                {
                    UIDataManager.getInstance().getMainMenu().OnBuyGemClick(null);
                }
            }
		}
	}
	
	void onDescClick(object arg)
	{
        MessageBoxManager.getInstance().Choose(string.Empty, TxtConstants.TXT_SIGNDESC, TxtConstants.TXT_YES, string.Empty);
	}
	
	/// <summary>
	/// A click on the tab already shown is ignored. Otherwise the rebuild is deferred to Update
	/// through needRefresh.
	/// </summary>
	protected void showTablist(int index)
	{
		if (menu != null)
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
        if (menu != null)
        {
		    needRefresh = true;
        }
	}

    /// <summary>
    /// Event arg is the claimed RewardSource; its contents go straight into the reward pop-up.
    /// </summary>
    [Observer(NotifyType.GetOnlineReward)]
    public void getOnlineReward(model.GameEvent evt)
    {
        var reward = (CYMEZO.Game.RewardSource)evt.getArgs()[0];
        var args = new List<object>();
        args.Add(reward.RewardValueList);
        args.Add(reward.RewardItemRewardList);
        args.Add(null);
        args.Add(0);
        MainUIManager.getInstence().createPopWindows(@"prefabs/menucontrol/rewardBoxControl", args, true, false);
    }

    /// <summary>
    /// Event arg is the number of seconds until the next online reward. Example: 300 at server time
    /// T stores T plus five minutes as the next reward time. The tab is then rebuilt, waiting stops
    /// and CheckOnlineReward is broadcast.
    /// </summary>
    [Observer(NotifyType.RefreshOnlineRewardTime)]
    public void refreshOnlineReward(model.GameEvent evt)
    {
        var restTime = (int)evt.getArgs()[0];
        var nextTime = LocalCache.Server.ServerTime.AddSeconds(restTime);
        UIDataManager.getInstance().setNextOnlineReward(nextTime);
        needRefresh = true;
        WaitingManager.getInstance().StopConnecting();
        ClientNotifier.Instance().NotifyAll(NotifyType.CheckOnlineReward);
    }

    /// <summary>
    /// Always rebuilds the tab and broadcasts CheckOnlineReward. The pop-up opens only when
    /// onRewardClick saved a copy of the claimed reward.
    /// </summary>
    [Observer(NotifyType.RewardRemoveDone)]
    public void refreshReward(model.GameEvent evt)
    {
        needRefresh = true;
        WaitingManager.getInstance().StopConnecting();
        if (rewardCurrent != null)
        {
            var args = new List<object>();
            args.Add(rewardCurrent.RewardValueList);

            List<ItemReward> rewards = new List<ItemReward>();
            if (rewardCurrent.RewardItemList.Count > 0)
            {
                foreach (var item in rewardCurrent.RewardItemList)
                {
                    ItemReward itemReward = new ItemReward();
                    itemReward.ItemID = item.ItemID;
                    itemReward.Number = item.Number;
                    rewards.Add(itemReward);
                }
            }
            args.Add(rewards);
            args.Add(null);
            args.Add(0);
            MainUIManager.getInstence().createPopWindows(@"prefabs/menucontrol/rewardBoxControl", args, true, false);
            rewardCurrent = null;
        }
        ClientNotifier.Instance().NotifyAll(NotifyType.CheckOnlineReward);
    }
}
