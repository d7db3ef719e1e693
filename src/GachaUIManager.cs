/*
 * Drives the hero recruitment screen. `open` binds the observer methods, then either opens the
 * full-screen background or reuses one that was passed in. `onBgInstantiated` then opens the main
 * panel, and `onInstantiated` wires the buttons and either queries the gacha list or fills the
 * panel at once through `initMenu` and `initData`. `Update` refreshes the free-draw countdown once
 * per second and steps a reserve, fade-out and fade-in cycle on the front price. Each draw button
 * passes resource and hero-room checks into the throttled `doGacha`. `OnGachaBuy` then opens a
 * result popup whose show callback builds the animation panel; `buttonDoGacha` carries the last
 * button so "more" repeats it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using COTK;
using COTK.Controllers;
using model;
using model.hero;
using utils;
using ui;
using view.ui;
using DrasaNia.Framework;
using CYMEZO.Game;
using CYMEZO.UIData;


public class GachaUIManager : NUIManager
{
    /// <summary>
    /// Passed to `UIManager.openUI` in `openMain` for the main panel, while `BG_PREFAB` is opened
    /// first by `openMenu` when no background was supplied.
    /// </summary>
    protected const string UI_PREFAB = "uiGachaPanel";
    protected const string BG_PREFAB = "UIFullBG";
    /// <summary>
    /// Main panel instance, set in `onInstantiated`; it stays null until then, which is why
    /// `reopen`, `hide` and `onCloseDetail` test it first.
    /// </summary>
    protected GameObject window = null;
    /// <summary>
    /// Either the first entry of `open`'s argument list or the background instantiated by
    /// `openMenu`; `isHasBG` records the first case, and `destory` closes the background only in
    /// the second.
    /// </summary>
    protected GameObject windowBG;

    /// <summary>
    /// Loaded with `Resources.Load` and instantiated in `showGacha` each time a draw result is
    /// shown.
    /// </summary>
    protected const string UI_GACHAANIMPREFAB = "GUI/GachaShowUI/gachaShowUI";
    protected UIGachaMenu menu;
    protected const string UI_ANIMNAME = "choujiang";

    protected LinkedList<HeroContainer> heroCons;
    /// <summary>
    /// Queue read by `startAnim` and `skipAnim`; `initData` replaces it with an empty list on every
    /// call, so it is non-null only after the first `initData`.
    /// </summary>
    protected List<OnEvent> anims;

    /// <summary>
    /// Source ID looked up in `SourceCache&lt;GachaSource&gt;` by `initGachaBox` and
    /// `onGachaBoxClick`; that source's `CostValue` is the reward-box point threshold and its
    /// `GachaID` is the draw sent when the box is claimed.
    /// </summary>
    static readonly int GACHA_REWARD = 8;

    protected bool needInit;
    /// <summary>
    /// The list from `LocalCache.Gamer.GachaList`, reassigned in `open` and on each query reply;
    /// `Update` stays idle while it is null or empty.
    /// </summary>
    private List<Gacha> gachaPool;
    /// <summary>
    /// Head objects taken from `ComponentCache` in `initMenu`; `freeHeros` hands them back.
    /// </summary>
    private List<GameObject> heroCycles = new List<GameObject>();
    /// <summary>
    /// Next free time of gacha 2, refreshed by every `initData` and compared with server time by
    /// `UpdateFreeTime` and `onGachaGemClick`.
    /// </summary>
    private DateTime FreeTime;
    private DateTime NowTime;
    /// <summary>
    /// Cleared in `open` so that `onBgInstantiated` goes on to open the main panel; while true,
    /// only the background would open.
    /// </summary>
    private bool needQuery = true;
    /// <summary>
    /// `Time.time` of the last countdown refresh; `Update` compares it to refresh at most once per
    /// second.
    /// </summary>
    private float lastTime;
    /// <summary>
    /// Set at the end of `onInstantiated` and never cleared; it keeps `Update` from touching `menu`
    /// before the panel exists.
    /// </summary>
    private bool MenuLoaded = false;
    /// <summary>
    /// Seconds for each fade of the price cycle; each reserve constant below is how long one price
    /// stays shown before fading. Both reserve values are 2, so the coupon and gem phases currently
    /// last the same time.
    /// </summary>
    static readonly float FADE_DURATION = 0.25f;   
    static readonly float RESERVE_DURATION = 2f;
    static readonly float NAME_RESERVE_DURATION = 2f;
    protected PopHeroGetManager popHeroGetMgr;
    GameObject gachaShowUI;
    /// <summary>
    /// The click handler that issued the last draw; it is handed to the result popup, and
    /// `OnHeroMore` calls it so "more" repeats the same kind of draw. A box claim clears it.
    /// </summary>
    OnEvent buttonDoGacha;
    /// <summary>
    /// `Time.time` of the last accepted draw request, shared by `doGacha` and `onGachaBoxClick`;
    /// calls within 1/15 s (about 0.067 s) are dropped. For example, clicks at 10.00 and 10.05 send
    /// only one request.
    /// </summary>
    float lockGachaTime = 0;
    /// <summary>
    /// Taken from the argument list in `showGacha` and run by `OnShowClosed` when the animation
    /// panel closes.
    /// </summary>
    Action onGachaShowOver;
    bool needFirstQuery = false;

    /// <summary>
    /// The two texts `FadeIn` alternates into the front price label. `gemTex` is rewritten by
    /// `initData` as a cost or the free text; `couponTex` is set only in `initPriceInTurn`.
    /// </summary>
    private string couponTex;
    private string gemTex;
    /// <summary>
    /// State of the price cycle in `Update`. `isFading` enables the cycle, and the reserve,
    /// fade-out and fade-in phases hand over in that order, each with its own start time.
    /// `isCoupon` tells which side, coupon or gem, is currently shown.
    /// </summary>
    private bool isReserving;
    private float reserveBeiginTime;
    private bool isFadingOut;
    private float fadeOutBeiginTime;
    private bool isFadingIn;
    private float fadeInBeiginTime;
    private bool isFading;
    private bool isCoupon;
    /// <summary>
    /// Set once the special activity list has entries, so the banner setup in `Update` runs only
    /// once per instance.
    /// </summary>
    private bool isOffCost;
    /// <summary>
    /// Returns every preview head to the `ComponentCache` pool and empties the list, so `initMenu`
    /// can rebuild the heads and `destory` can release them without leaving objects behind.
    /// </summary>
    private void freeHeros()
    {
        foreach (GameObject tmp in heroCycles)
        {
            ComponentCache.GetInstance().Pool<HeroHeadComponent>(tmp);
        }
        heroCycles.Clear();
    }

    /// <summary>
    /// `arg`, when given, must be a `List&lt;object&gt;` whose first entry, if non-null, is an
    /// existing background object. Observers are bound before `openMenu`, so a query reply can
    /// reach this instance.
    /// </summary>
    public override void open(System.Object arg)
    {
        if (arg != null)
        {
            List<System.Object> args = (List<System.Object>)arg;
            if (args[0] != null)
            {
                this.windowBG = (GameObject)args[0];
            }
        }

        // Paired with the `Unbind` in `destory`.
        ClientNotifier.Instance().Bind<GachaUIManager>(this);
        needQuery = false;
        gachaPool = LocalCache.Gamer.GachaList;
        openMenu();
    }

    /// <summary>
    /// Without a background, opens `BG_PREFAB` and continues in the `onBgInstantiated` callback.
    /// With one, it sets `isHasBG` and calls `onBgInstantiated` directly, so both paths run the
    /// same camera, bar and atlas setup.
    /// </summary>
    private void openMenu()
    {
        if (windowBG == null)
        {
            ui.UIManager.getInstance().openUI(new string[] { BG_PREFAB }, this.onOpenCompleted, new ui.OnInstantiateOver[] { this.onBgInstantiated }, this.anchor, true);       
        }
        else
        {
            this.isHasBG = true;
            onBgInstantiated(windowBG);
        }
    }

    /// <summary>
    /// Reply to a `QueryGachaList` sent from `onInstantiated` or `OnGachaBuy`. It ends the waiting
    /// indicator, adopts the fresh list and rebuilds the heads and all prices.
    /// </summary>
    [Observer(NotifyType.GachaQuery)]
    public void OnQueryOver(GameEvent evt)
    {
        WaitingManager.getInstance().StopConnecting();
        gachaPool = LocalCache.Gamer.GachaList;
        initMenu();
        initData();
        
    }

    /// <summary>
    /// Reached through `Invoke` from `onBgInstantiated`; setup continues in `onInstantiated` once
    /// the panel exists.
    /// </summary>
    private void openMain()
    {
        ui.UIManager.getInstance().openUI(new string[] { UI_PREFAB }, this.onOpenCompleted, new ui.OnInstantiateOver[] { this.onInstantiated }, this.anchor, true);
    }

    /// <summary>
    /// Reverses `hide`: it hides the main menu bars again, puts background atlas 3 back and
    /// reactivates the panel and any open result popup.
    /// </summary>
    public override void reopen(object arg)
    {
        UIDataManager.getInstance().getMainMenu().setOtherBarVisiable(false);
        UIDataManager.getInstance().getMainMenu().setHeadBarVisiable(false);
        if (windowBG != null)
        {
            UIFullBGMenu menu = this.windowBG.GetComponent<UIFullBGMenu>();
            menu.setBGAtlas(3);
        }
        if (window != null)
        {
            window.SetActive(true);
        }
        if (popHeroGetMgr != null)
        {
            popHeroGetMgr.reopen(null);
        }
    }
    /// <summary>
    /// Teardown order: unbind events, return the heads, reset the banner objects that `Update`
    /// changed and close the menu, close the popup, and put atlas 0 back. The background is closed
    /// only when this manager created it; then the camera and bars are restored and the object is
    /// destroyed.
    /// </summary>
    public override void destory(System.Object arg)
    {
        ClientNotifier.Instance().Unbind<GachaUIManager>(this);
        freeHeros();
        if (menu != null)
        {
            // Undoes what `Update` did for activities 22, 23 and 24, so the shared menu starts
            // from its default look.
            menu.active24.SetActive(false);
            menu.activeBG.SetActive(false);
            menu.labelTimeFree.gameObject.SetActive(true);
            menu.close();
        }        
        if (popHeroGetMgr != null)
        {
            popHeroGetMgr.close(null);
        }
        if (windowBG != null)
        {
            UIFullBGMenu menu = this.windowBG.GetComponent<UIFullBGMenu>();
            menu.setBGAtlas(0);            
        }
        // A background supplied through `open` belongs to the caller and is left open.
        if (!isHasBG && windowBG != null)
        {
            UIFullBGMenu menu = this.windowBG.GetComponent<UIFullBGMenu>();
            menu.close();
        }
        GameManager.getInstance().restoreMainCamera();        
        UIDataManager.getInstance().getMainMenu().setOtherBarVisiable(true);
        UIDataManager.getInstance().getMainMenu().setHeadBarVisiable(true);
        GameObject.Destroy(gameObject);        
     }

    /// <summary>
    /// Deactivates without releasing anything; `reopen` restores the same objects.
    /// </summary>
    public override void hide(System.Object arg)
    {
        if (window != null)
        {
            window.SetActive(false);
        }
        if (popHeroGetMgr != null)
        {
            popHeroGetMgr.hide(null);
        }
        if (windowBG != null)
        {
            UIFullBGMenu menu = this.windowBG.GetComponent<UIFullBGMenu>();
            menu.setBGAtlas(0);
        }
    }

    private void init()
    {
    }

    void Start()
    {
        init();
    }

    private void onOpenCompleted(GameObject window)
    {
    }

    /// <summary>
    /// Registers every button callback on the menu. With an empty local gacha list it starts the
    /// waiting indicator and queries the server, and `OnQueryOver` fills the panel later; otherwise
    /// the panel is filled at once.
    /// </summary>
    private void onInstantiated(GameObject window)
    {
        this.window = window;
        if (this.window != null)
        {
            menu = this.window.GetComponent<UIGachaMenu>();
            menu.registGachaGemClick(this.onGachaGemClick);
            menu.registGachaGemTenClick(this.onGachaChainClick);
            menu.registGachaWineClick(this.onGachaWineClick);
            menu.registGachaWineTenClick(this.onGachaWineChainClick);
            menu.registGachaSpecialClick(this.onSpecialGachaClick);
            menu.registGachaBoxClick(this.onGachaBoxClick);            
            menu.registCloseClick(this.close);
            menu.registGachaVIPClick(this.onGachaVIPClick);
            if (LocalCache.Gamer.GachaList.Count<=0)
            {
                WaitingManager.getInstance().StartConnecting();
                COTK.Controllers.DataSender.QueryGachaList();
            }
            else
            {
                initMenu();
                initData();
            }
            
            // Set on both branches, so `Update` may start before the query answers; its
            // `gachaPool` count check keeps it idle until the list has entries.
            MenuLoaded = true;
        }
    }


    /// <summary>
    /// Pauses the main camera, hides the main menu bars and sets background atlas 3. `openMain` is
    /// then scheduled through `Invoke` instead of being called directly.
    /// </summary>
    private void onBgInstantiated(GameObject windowBG)
    {
        this.windowBG = windowBG;
        if (this.windowBG != null)
        {
            UIRefrence reference = this.windowBG.GetComponent<UIRefrence>();
            GameManager.getInstance().pauseMainCamera();
            UIDataManager.getInstance().getMainMenu().setOtherBarVisiable(false);
            UIDataManager.getInstance().getMainMenu().setHeadBarVisiable(false);
            UIFullBGMenu menu = this.windowBG.GetComponent<UIFullBGMenu>();
            menu.setBGAtlas(3);            
            if (!this.needQuery)
            {
                Invoke("openMain", 0);    
            }
        }
    }

    /// <summary>
    /// Runs only after the panel has loaded and `gachaPool` is non-empty. It has three jobs: a
    /// once-per-second countdown, a one-time banner setup and the price fade cycle.
    /// </summary>
    void Update()
    {
        if (MenuLoaded && gachaPool!=null && gachaPool.Count>0)
        {

            // For example, with `lastTime` at 12.0, the next refresh happens on the first frame
            // where `Time.time` is at least 13.0.
            if (Time.time - lastTime >= 1f)
            {
                UpdateFreeTime();
                lastTime = Time.time;
            }
            // Activity 22 takes priority over 23, and either one hides the free-time label and
            // shows the banner background; activity 24 is checked on its own. The latch is set
            // even when none of them match.
            if (!isOffCost)
            {
                if (LocalCache.SpecialActivityList.Count > 0)
                {
                    if (GamerHelper.getSpecialActivity(22) != null)
                    {
                        menu.active22.SetActive(true);
                        menu.active23.SetActive(false);
                        menu.activeBG.SetActive(true);
                        menu.labelTimeFree.gameObject.SetActive(false);
                    }
                    else if (GamerHelper.getSpecialActivity(23) != null)
                    {
                        menu.active23.SetActive(true);
                        menu.active22.SetActive(false);
                        menu.activeBG.SetActive(true);
                        menu.labelTimeFree.gameObject.SetActive(false);
                    }
                    if (GamerHelper.getSpecialActivity(24) != null)
                    {
                        menu.active24.SetActive(true);                        
                    }
                    isOffCost = true;
                }
            }
            // Cycle example: a reserve started at 5.0 fades out after 7.0; then, about 0.25 s
            // later (just after 7.25), `FadeIn` swaps the text; just after 7.5 a new reserve
            // starts. It runs only after `initPriceInTurn` has set `isFading`.
            if (isFading)
            {
                if (isReserving)
                {
                    float reserveDuration;
                    if (isCoupon)
                    {
                        reserveDuration = RESERVE_DURATION;
                    }
                    else
                    {
                        reserveDuration = NAME_RESERVE_DURATION;
                    }
                    if (Time.time - reserveBeiginTime > reserveDuration)
                    {
                        isReserving = false;
                        FadeOut();
                        isFadingOut = true;
                        fadeOutBeiginTime = Time.time;
                    }
                }

                if (isFadingOut && Time.time - fadeOutBeiginTime > FADE_DURATION)
                {
                    isFadingOut = false;
                    FadeIn();
                    isFadingIn = true;
                    fadeInBeiginTime = Time.time;
                }

                if (isFadingIn && Time.time - fadeInBeiginTime > FADE_DURATION)
                {
                    isFadingIn = false;
                    isReserving = true;
                    reserveBeiginTime = Time.time;
                }
            }
        }
    }

    /// <summary>
    /// While server time is before `FreeTime`, both labels show the remaining span plus the
    /// next-free suffix. For example, `FreeTime` 12:00:00 and server time 11:58:30 give a 1 min 30
    /// s span. Once the time is reached, `initData` redraws the panel in its free state.
    /// </summary>
    private void UpdateFreeTime()
    {
        NowTime = LocalCache.Server.ServerTime;
        TimeSpan spanTime = new TimeSpan(0);
        if (LocalCache.Server.ServerTime.CompareTo(FreeTime)<0)
        {
            spanTime = FreeTime - NowTime;
            menu.setFreeGachaTime(TimeSpanHelpers.FormatHHDDSS(spanTime) + TxtConstants.TXT_NEXTFREE);
            menu.labelGemOnceTip.text = TimeSpanHelpers.FormatHHDDSS(spanTime) + TxtConstants.TXT_NEXTFREE;
        }
        else
        {
            initData();
        }
    }

    /// <summary>
    /// Starts the cycle in the reserve phase with the gem side showing (`isCoupon` false). The
    /// coupon icon is active, but its tween runs from 0 to 0, so it stays invisible until the first
    /// `FadeIn` raises it.
    /// </summary>
    private void initPriceInTurn()
    {
        EnableTween(true);
        isFading = true;
        isReserving = true;
        reserveBeiginTime = Time.time;
        isCoupon = false;
        couponTex = "1";
        menu.couponFrontIcon.SetActive(true);
        menu.gemFrontIcon.SetActive(true);
        TweenAlpha tween = GetTween(menu.couponFrontIcon);
        tween.from = 0;
        tween.to = 0;
        tween.duration = FADE_DURATION;
        tween.ResetToBeginning();
        tween.Play();
    }

    /// <summary>
    /// Everything here is keyed to gacha 5: its `RequireVIPLevel` chooses the unlocked or locked
    /// menu state and fills the VIP labels, and its `Vars` lists the preview heads.
    /// </summary>
    private void initMenu()
    {
        if (menu != null)
        {
            
            Gacha gacha5 = gachaPool.Find(delegate(Gacha g) { return g.GachaID == 5; });        
            // For example, a VIP level of 3 against a requirement of 5 gives `Init(false)`, and a
            // level of 5 or more gives `Init(true)`.
            if (LocalCache.Gamer.VIPLevel>=gacha5.Data.RequireVIPLevel)
            {
                menu.Init(true);
            }
            else
            {
                menu.Init(false);
            }
                // The VIP labels are filled with the required level in both states.
                string sgacha1 = string.Format(TxtConstants.TXT_GACHA_NOTENOUGHVIP, gacha5.Data.RequireVIPLevel);
                menu.setLabelVip(sgacha1);
                sgacha1 = string.Format(TxtConstants.TXT_GACHA_NOTENOUGHVIP_FRONT, gacha5.Data.RequireVIPLevel);
                menu.setLabelVipBack(sgacha1);
                menu.setLabelVipFront(sgacha1);
            
            //招英雄面板上的头像

            freeHeros();

            // `Vars` holds comma-separated hero IDs, one per slot of `PosGachaHead`. Extra IDs are
            // ignored and slots beyond the list stay empty; every entry must parse as an `int`.
            if (gacha5.Vars != null && !gacha5.Vars.Equals(String.Empty))
            {
                string[] heros = gacha5.Vars.Split(',');
                for (int i = 0; i < menu.PosGachaHead.Length; i++)
                {
                    if (i < heros.Length)
                    {
                        int heroInstanceId = int.Parse(heros[i]);
                        // Marked as a fragment container before it is handed to the head component
                        // for display.
                        HeroContainer heroCon = HeroUtils.convertToHeroContainer(heroInstanceId, 0, 0, null, 0);
                        heroCon.type = ContainerType.HERO_FRAGMENT;
                        HeroHeadComponent head = ui.ComponentCache.GetInstance().Take<HeroHeadComponent>(menu.PosGachaHead[i]);                        
                        head.setHero(heroCon);
                        // A pooled head may carry an old transform, so scale, position and
                        // rotation are reset to sit on the slot origin.
                        head.transform.localScale = Vector3.one;
                        head.transform.localPosition = Vector3.zero;
                        // An angle of 0 gives the identity rotation whatever axis is given.
                        head.transform.localRotation = Quaternion.AngleAxis(0f, new Vector3(0f, 0f, 0f));
                        head.levelInfo.GetComponent<UILabel>().text = string.Empty;
                        // Recorded so that the next `freeHeros` returns it to the pool.
                        heroCycles.Add(head.gameObject);
                    }
                }
            }
        }
    }

    //initdata 也会被反复调用，所以不能做动画
    private void initData()
    {
        // Refreshes every count and price from `LocalCache`: wine and coupon totals, wine and
        // special prices, the gem single-draw state, the ten-draw state, then the reward box. It
        // runs on load, on query replies, on item, value, purchase and VIP events, and from
        // `UpdateFreeTime` when the free time arrives.
        if (menu != null)
        {
            anims = new List<OnEvent>();

            if (gachaPool != null)
            {

                // A player with no wine entry is shown 0.
                GameValue wine = LocalCache.Gamer.ValueList.Find(
                        delegate(GameValue p)
                        {
                            return p.Type == GameValueType.Wine;
                        });
                int wineNum = 0;
                if (wine != null)
                {
                    wineNum = wine.Value;                    
                }
                NowTime = LocalCache.Server.ServerTime;

                menu.setTotalWine(wineNum);

                Item coupon = ItemHelper.getGachaCoupon(LocalCache.Gamer);
                Item tenCoupon = ItemHelper.getGachaTenCoupon(LocalCache.Gamer);

                // Missing or zero coupons both show "0".
                if (coupon != null && coupon.Number > 0)
                {
                    menu.setTotalCoupon(coupon.Number + string.Empty);
                }
                else
                {
                    menu.setTotalCoupon("0");

                }
                if (tenCoupon != null && tenCoupon.Number > 0)
                {
                    menu.setTotalTenCoupon(tenCoupon.Number + string.Empty);
                }
                else
                {
                    menu.setTotalTenCoupon("0");
                }

                // The wine-once, wine-ten and special labels show `GetRealCost(..., 1)` for gachas
                // 1, 4 and 5.
                Gacha wineGacha = gachaPool.Find(delegate(Gacha g) { return g.GachaID == 1; });
                menu.setWineGacha(GamerHelper.GetRealCost(wineGacha,1) + string.Empty);
                menu.labelWineOnce.text = GamerHelper.GetRealCost(wineGacha, 1) + string.Empty;
                
                Gacha wineGachaTen = gachaPool.Find(delegate(Gacha g) { return g.GachaID == 4; });
                menu.labelWineTen.text = GamerHelper.GetRealCost(wineGachaTen, 1) + string.Empty;

                Gacha specialGacha = gachaPool.Find(delegate(Gacha g) { return g.GachaID == 5; });
                menu.labelSpecialGacha.text = GamerHelper.GetRealCost(specialGacha, 1) + string.Empty;
                menu.labelSpecialOnce.text = GamerHelper.GetRealCost(specialGacha, 1) + string.Empty;

                Gacha gemGacha = gachaPool.Find(delegate(Gacha g) { return g.GachaID == 2; });
                // Taken fresh on each call, so the countdown in `UpdateFreeTime` always follows
                // the latest server data for gacha 2.
                FreeTime = gemGacha.NextFreeTime;
                menu.freeShine.SetActive(false);
                int couponCost;
                TimeSpan spanTime = new TimeSpan(0);
                // There are three outcomes for the gem single draw. During the countdown with at
                // least 1 coupon, the coupon icons show and the price is "1". During the countdown
                // without a coupon, the gem icons show the gem cost. After the free time, the cost
                // icons are hidden and the free text and shine show.
                if(LocalCache.Server.ServerTime.CompareTo(FreeTime)<0)
                {
                    spanTime = FreeTime-NowTime;                
                    menu.setFreeGachaTime(TimeSpanHelpers.FormatHHDDSS(spanTime) + TxtConstants.TXT_NEXTFREE);
                    menu.labelGemOnceTip.text = TimeSpanHelpers.FormatHHDDSS(spanTime) + TxtConstants.TXT_NEXTFREE;
                    couponCost = 1;
                    gemTex = GamerHelper.GetRealCost(gemGacha, 1).ToString() + string.Empty;
                    if (coupon != null && coupon.Number >= couponCost)
                    {
                        menu.couponFrontIcon.SetActive(true);
                        menu.couponFrontIcon.GetComponent<UISprite>().spriteName = "coupon";
                        menu.gemFrontIcon.SetActive(false);
                        menu.labelGemOnceTip.text = TxtConstants.TXT_COUPONGACHATIP;
                        menu.couponOnceIcon.SetActive(true);
                        menu.gemOnceIcon.SetActive(false);
                        menu.labelGemOnce.text = couponCost.ToString();
                        menu.setGemGacha(couponCost.ToString());
                    }
                    else
                    {
                        menu.couponFrontIcon.SetActive(false);
                        menu.gemFrontIcon.SetActive(true);
                        menu.couponOnceIcon.SetActive(false);
                        menu.gemOnceIcon.SetActive(true);
                        menu.labelGemOnce.text = GamerHelper.GetRealCost(gemGacha, 1) + string.Empty;
                        menu.setGemGacha(GamerHelper.GetRealCost(gemGacha, 1) + string.Empty);
                    }
                }
                else
                {                                                            
                    menu.freeShine.SetActive(true);
                    menu.setFreeGachaTime(string.Empty);
                    menu.labelGemOnceTip.text = TxtConstants.TXT_FREEGACHATIP;
                    menu.setGemGacha(TxtConstants.TXT_FREETOGACHA);
                    menu.labelGemOnce.text = TxtConstants.TXT_FREETOGACHA;
                    menu.couponOnceIcon.SetActive(false);
                    menu.gemOnceIcon.SetActive(false);
                    gemTex = TxtConstants.TXT_FREETOGACHA;
                    menu.couponFrontIcon.SetActive(false);
                    menu.gemFrontIcon.SetActive(false);
                }

                Gacha chainGacha = gachaPool.Find(delegate(Gacha g) { return g.GachaID == 3; });
                // When any ten-draw coupon is held, this branch runs after the single-draw branch
                // and overwrites the front icon (sprite `couponTen`), the tip and the front price
                // with the ten-coupon count.
                if (tenCoupon != null && tenCoupon.Number > 0)
                {
                    menu.labelGemTen.text = tenCoupon.Number + string.Empty;
                    menu.couponTenIcon.SetActive(true);
                    menu.gemTenIcon.SetActive(false);
                    menu.couponFrontIcon.SetActive(true);
                    menu.couponFrontIcon.GetComponent<UISprite>().spriteName = "couponTen";
                    menu.gemFrontIcon.SetActive(false);
                    menu.labelGemOnceTip.text = TxtConstants.TXT_COUPONGACHATIP;
                    menu.setGemGacha(tenCoupon.Number + string.Empty);
                }
                else
                {
                    menu.couponTenIcon.SetActive(false);
                    menu.gemTenIcon.SetActive(true);
                    menu.labelGemTen.text = GamerHelper.GetRealCost(chainGacha, 1) + string.Empty;
                }
            }
            // Called last, so every `initData` caller also refreshes the reward box.
            initGachaBox();            
        }
    }

    /// <summary>
    /// The threshold is the reward source's `CostValue` (0 when the source is missing) and the
    /// progress is the `GachaPoint` value. The box button pulses only when the threshold is
    /// positive and reached; for example, a threshold of 100 with 120 points enables the
    /// `TweenScale`.
    /// </summary>
    private void initGachaBox()
    {
        if (menu != null)
        {                       
            int gachaReward = 0;

            GachaSource rewardSource = SourceCache<GachaSource>.GetSource(GACHA_REWARD);
            if (rewardSource != null)
            {
                gachaReward = rewardSource.CostValue;
            }
            int nCurGachaReward = GamerHelper.GetGameValue(LocalCache.Gamer, GameValueType.GachaPoint);
            menu.setGachaSlider(nCurGachaReward, gachaReward);
            if (gachaReward > 0 && nCurGachaReward >= gachaReward)
            {
                menu.BtnGachaBox.GetComponent<TweenScale>().enabled = true;
            }
            else
            {
                menu.BtnGachaBox.GetComponent<TweenScale>().enabled = false;
            }
            menu.setRewardTitle(LanguageCache.Get("rules-recruit-title"));
        }        
    }

     /// <summary>
     /// The VIP button opens the main menu's charge screen.
     /// </summary>
     void onGachaVIPClick(System.Object arg)
    {
        UIDataManager.getInstance().getMainMenu().OnChargeClick(null);
    }

    /// <summary>
    /// Shares the 1/15 s throttle and `lockGachaTime` with `doGacha`. When the points reach a
    /// positive threshold, it sends the source's `GachaID` straight to the server and clears
    /// `buttonDoGacha`, so "more" after a box result does nothing. Otherwise it opens a preview
    /// popup of reward source 240.
    /// </summary>
    void onGachaBoxClick(System.Object arg)
    {
        if (Time.time - lockGachaTime <= 1f / 15)
        {
            return;
        }
        lockGachaTime = Time.time;
        int gachaReward = 0;
        GachaSource rewardSource = SourceCache<GachaSource>.GetSource(GACHA_REWARD);
        if (rewardSource != null)
        {
            gachaReward = rewardSource.CostValue;
        }
        int nCurGachaReward = GamerHelper.GetGameValue(LocalCache.Gamer, GameValueType.GachaPoint);

        if (gachaReward > 0 && nCurGachaReward >= gachaReward)
        {
            if (rewardSource != null)
            {
                buttonDoGacha = null;
                WaitingManager.getInstance().StartConnecting();
                COTK.Controllers.DataSender.Gacha(rewardSource.GachaID);
            }
        }
        else
        {
            RewardSource source = SourceCache<RewardSource>.GetSource(240);
            // The `rewardBoxControl` popup reads this list by position, so the order of entries
            // must be kept.
            List<System.Object> args = new List<System.Object>();
            args.Add(source.RewardValueList);
            args.Add(source.RewardItemRewardList);
            args.Add(null);
            args.Add(0);
            args.Add(LanguageCache.Get("rules-recruit-reward"));
            args.Add(1);
            MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/rewardBoxControl", args, true);
        }

    }

    /// <summary>
    /// Fades the currently shown icon (coupon when `isCoupon` is true, gem otherwise) and the front
    /// price label from alpha 1 to 0 over `FADE_DURATION`.
    /// </summary>
    void FadeOut()
    {
        TweenAlpha tween;
        if (isCoupon)
        {
            tween = GetTween(menu.couponFrontIcon);
        }
        else
        {
            tween = GetTween(menu.gemFrontIcon);
        }
        tween.from = 1;
        tween.to = 0;
        tween.duration = FADE_DURATION;
        tween.ResetToBeginning();
        tween.Play();

        TweenAlpha tweenName = GetTween(menu.labelGemGacha.gameObject);
        tweenName.from = 1;
        tweenName.to = 0;
        tweenName.duration = FADE_DURATION;
        tweenName.ResetToBeginning();
        tweenName.Play();
    }

    /// <summary>
    /// Swaps the label to the other side's text, flips `isCoupon` and fades in the icon of the new
    /// side together with the label. After it runs, `isCoupon` describes what is now visible.
    /// </summary>
    void FadeIn()
    {
        TweenAlpha tween;
        if (isCoupon)
        {
            menu.setGemGacha(gemTex);
            isCoupon = false;
            tween = GetTween(menu.gemFrontIcon);
        }
        else
        {
            menu.setGemGacha(couponTex);
            isCoupon = true;
            tween = GetTween(menu.couponFrontIcon);
        }
        tween.from = 0;
        tween.to = 1;
        tween.duration = FADE_DURATION;
        tween.ResetToBeginning();
        tween.Play();

        TweenAlpha tweenName = GetTween(menu.labelGemGacha.gameObject);
        tweenName.from = 0;
        tweenName.to = 1;
        tweenName.duration = FADE_DURATION;
        tweenName.ResetToBeginning();
        tweenName.Play();
    }

    /// <summary>
    /// Turns the three tweens on or off and sets the icons and label back to white at full alpha,
    /// so no half-faded state is left behind.
    /// </summary>
    void EnableTween(bool enable)
    {
        GetTween(menu.gemFrontIcon).enabled = enable;
        GetTween(menu.couponFrontIcon).enabled = enable;
        GetTween(menu.labelGemGacha.gameObject).enabled = enable;

        menu.gemFrontIcon.GetComponent<UISprite>().color = Color.white;
        menu.couponFrontIcon.GetComponent<UISprite>().color = Color.white;
        menu.labelGemGacha.color = Color.white;
    }

    /// <summary>
    /// Adds a `TweenAlpha` on first use, so later calls reuse the same component on each object.
    /// </summary>
    TweenAlpha GetTween(GameObject obj)
    {
         TweenAlpha tween = obj.GetComponent<TweenAlpha>();
         if (tween == null)
        {
             tween= obj.AddComponent<TweenAlpha>();
        }
        return tween;
    }

    /// <summary>
    /// Shown only by `GachaClickApply` when the wine held is below the draw cost.
    /// </summary>
    private void showNotEnoughResource()
    {
        MessageBoxManager.getInstance().Choose(TxtConstants.TXT_NOT_ENGOUGH_RESOURCE,
            LanguageCache.Get("TXT_NOT_ENOUGH_WINE"), TxtConstants.TXT_YES, TxtConstants.TXT_NO, null, null, null, 1, null, null);
    }

    /// <summary>
    /// The currency check depends on the gacha's `CostType`. Wine is compared locally and shows
    /// `showNotEnoughResource` on failure; other types, or a player with no entry for the type, go
    /// through the main menu's check. For example, 30 wine against a cost of 10 passes and logs a
    /// remainder of 20.
    /// </summary>
    private void GachaClickApply(Gacha gacha)
    {
        GameValue cost = LocalCache.Gamer.ValueList.Find((p => p.Type == gacha.Data.CostType));
        int curValue = 0;
        if (cost != null)
        {
            curValue = cost.Value;
            if (cost.Type == GameValueType.Wine)
            {
                if (curValue < GamerHelper.GetRealCost(gacha, 1))
                {
                    showNotEnoughResource();
                    return;
                }
            }
            else
            {
                if(!UIDataManager.getInstance().getMainMenu().checkHaveEnoughResource(GamerHelper.GetRealCost(gacha, 1), cost.Type,true))
                {
                    return;
                }
            }
        }
        else
        {
            if (!UIDataManager.getInstance().getMainMenu().checkHaveEnoughResource(GamerHelper.GetRealCost(gacha, 1), gacha.Data.CostType, true))
            {
                return;
            }
        }

        // Hero room is checked only after the currency check passes.
        if(!UIDataManager.getInstance().getMainMenu().checkHaveEnoughHeroRoom(0, windowBG))
        {
            return;
        }

        // The event name joins "Gacha", the cost type and the cost, for example "Gacha" + type +
        // "10".
        StatisticTools.CostVirtualCurrency("Gacha" + gacha.Data.CostType.ToString() + GamerHelper.GetRealCost(gacha, 1).ToString(),
            GamerHelper.GetRealCost(gacha, 1), curValue - GamerHelper.GetRealCost(gacha, 1), gacha.Data.CostType);

        doGacha(gacha);
    }

    /// <summary>
    /// Each click handler stores itself in `buttonDoGacha` before any check, so "more" from the
    /// result popup repeats this same button.
    /// </summary>
    void onGachaWineClick(System.Object arg)
    {
        Gacha gacha = gachaPool.Find(delegate(Gacha g) { return g.GachaID == 1; });
        buttonDoGacha = this.onGachaWineClick;
        GachaClickApply(gacha);
    }

    void onGachaWineChainClick(System.Object arg)
    {
        Gacha gacha = gachaPool.Find(delegate(Gacha g) { return g.GachaID == 4; });
        buttonDoGacha = this.onGachaWineChainClick;
        GachaClickApply(gacha);

    }

    void onSpecialGachaClick(System.Object arg)
    {
        Gacha gacha = gachaPool.Find(delegate(Gacha g) { return g.GachaID == 5; });
        buttonDoGacha = this.onSpecialGachaClick;
        GachaClickApply(gacha);
    }

    /// <summary>
    /// Checks hero room first. With at least one ten-draw coupon the draw is sent with no currency
    /// check; otherwise it goes through `GachaClickApply`, which checks hero room again.
    /// </summary>
    void onGachaChainClick(System.Object arg)
    {
        Gacha gacha = gachaPool.Find(delegate(Gacha g) { return g.GachaID == 3; });
        buttonDoGacha = this.onGachaChainClick;
        if (!UIDataManager.getInstance().getMainMenu().checkHaveEnoughHeroRoom(0, windowBG))
        {
            return;
        }
        Item tenCoupon = ItemHelper.getGachaTenCoupon(LocalCache.Gamer);
        int couponCost = 1;
        if (tenCoupon != null && tenCoupon.Number >= couponCost)
        {
            doGacha(gacha);
        }
        else
        {
            GachaClickApply(gacha);
        }
        
    }

    /// <summary>
    /// Once `FreeTime` has been reached, the draw is sent as the free one. During the countdown, a
    /// single coupon pays for it; otherwise the gem cost is checked in `GachaClickApply`.
    /// </summary>
    void onGachaGemClick(System.Object arg)
    {
        Gacha gacha = gachaPool.Find(delegate(Gacha g) { return g.GachaID == 2; });
        buttonDoGacha = this.onGachaGemClick;
        if (!UIDataManager.getInstance().getMainMenu().checkHaveEnoughHeroRoom(0, windowBG))
        {
            return;
        }
        if (LocalCache.Server.ServerTime.CompareTo(FreeTime)>=0)
        {
            doGacha(gacha);
        }
        else
        {
            Item coupon = ItemHelper.getGachaCoupon(LocalCache.Gamer);
            int couponCost = 1;
            if (coupon != null && coupon.Number >= couponCost)
            {
                doGacha(gacha);
            }
            else
            {
                GachaClickApply(gacha);
            }
        }
    }

    /// <summary>
    /// Pops the animation panel pushed in `showGacha`, tells the introduction manager the show is
    /// over, and then runs the popup's callback.
    /// </summary>
    void OnShowClosed()
    {
        ui.UIPopManager.getInstence().popWindows(this.gachaShowUI.GetComponent<UIPanel>());
        GameManager.getInstance().introductionManager.UpdateIntro(COTK.IntroImpl.IntroductionConstants.ON_GACHASHOWOVER);
        if (onGachaShowOver != null)
        {
            onGachaShowOver();
        }        
    }

    /// <summary>
    /// Moves the background to the origin and the animation panel to y 3000, then pushes the hero
    /// info window with `onCloseDetail` as its close callback.
    /// </summary>
    void OnHeroDetail(System.Object arg)
    {
        if (arg == null)
        {
            return;
        }
        if (windowBG != null)
        {
            windowBG.transform.localPosition = new Vector3(0, 0, windowBG.transform.localPosition.z); ;
        }
        if (gachaShowUI != null)
        {
            gachaShowUI.transform.localPosition = new Vector3(0, 3000, 0);
        }                
        HeroContainer heroCon = (HeroContainer)arg;
        List<System.Object> args = new List<System.Object>();
        args.Add(heroCon);
        args.Add(windowBG);
        args.Add(new OnEvent(onCloseDetail));
        args.Add(true);
        MainUIManager.getInstence().pushWindows("prefabs/menuControl/heroInfoControl", args);
    }

    /// <summary>
    /// Reverses `OnHeroDetail`: the background and main panel move to y 3000 and the animation
    /// panel returns to the origin.
    /// </summary>
    void onCloseDetail(System.Object arg)
    {
        if (windowBG != null)
        {
            windowBG.transform.localPosition = new Vector3(0, 3000, windowBG.transform.localPosition.z); ;
        }
        if (window != null)
        {
            window.transform.localPosition = new Vector3(0, 3000, 0);
        }
        if (gachaShowUI != null)
        {
            gachaShowUI.transform.localPosition = new Vector3(0, 0, 0);
        }
    }

    /// <summary>
    /// Repeats the last draw through the stored button handler; after a box claim the handler is
    /// null and nothing happens.
    /// </summary>
    void OnHeroMore(System.Object arg)
    {
        if (buttonDoGacha != null)
        {
            buttonDoGacha(null);
        }        
    }

    private void openGachaEfx(System.Object arg)
    {
    }

    /// <summary>
    /// With the menu present, this goes straight on to `startAnim` through `closeGachaLevelUp`.
    /// </summary>
    protected void openGachaLevelUp(System.Object arg)
    {
        if (menu != null)
        {
            closeGachaLevelUp();
        }
    }
    protected void openGachaLevelDown(System.Object arg)
    {
        if (menu != null)
        {
        }
    }

    private void closeGachaLevelUp()
    {
        startAnim();
    }

    /// <summary>
    /// Drops the head of the queue, then runs the next entry and removes it too.
    /// </summary>
    private void skipAnim()
    {
        if (anims.Count > 0)
        {
            anims.RemoveAt(0);
            if (anims.Count > 0)
            {
                OnEvent anim = anims[0];
                anim(null);
                anims.RemoveAt(0);
            }
        }
    }

    /// <summary>
    /// Runs the first queued animation, then removes it; this requires `anims` to have been created
    /// by `initData`.
    /// </summary>
    private void startAnim()
    {
        if (anims.Count > 0)
        {
            OnEvent anim = anims[0];
            anim(null);
            if (anims.Count > 0)
            {
                anims.RemoveAt(0);
            }
        }
    }

    /// <summary>
    /// Point changes move the reward-box slider. `OnvalueChanged` observes the same notification,
    /// and its `initData` also ends in `initGachaBox`.
    /// </summary>
    [Observer(NotifyType.GamerChangeGameValue)]
    public void OnChangeValue(GameEvent evt)
    {        
        initGachaBox();
    }

    /// <summary>
    /// The event arguments are the `Gacha` at [0] and the won `List&lt;Item&gt;` at [1]. The popup
    /// receives them along with `buttonDoGacha` and calls `showGacha` to play the result. With one
    /// gacha or fewer cached, the list is queried again; otherwise the panel is refreshed in place.
    /// </summary>
    [Observer(NotifyType.GachaBuy)]
    public void OnGachaBuy(GameEvent evt)
    {
        Gacha gacha = (Gacha)evt.getArgs()[0];
        List<Item> items = (List<Item>)evt.getArgs()[1];           
        WaitingManager.getInstance().StopConnecting();
        object[] args = new object[] { gacha, items, buttonDoGacha};
        this.popHeroGetMgr = (PopHeroGetManager)MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/PopHeroGetControl", args, false);                        
        popHeroGetMgr.registGachaShow(this.showGacha);
        if (LocalCache.Gamer.GachaList.Count <= 1)
        {
            WaitingManager.getInstance().StartConnecting();
            COTK.Controllers.DataSender.QueryGachaList();
        }
        else
        {
            initData();
        }
    }

    /// <summary>
    /// Coupon counts come from the item list, so any item change redraws the prices.
    /// </summary>
    [Observer(NotifyType.ItemListUpdate)]
    public void OnItemChange(GameEvent evt)
    {

        initData();        
    }

    [Observer(NotifyType.GamerChangeGameValue)]
    public void OnvalueChanged(GameEvent evt)
    {
        initData();
    }

    /// <summary>
    /// `arg` must be a list holding an `int` at [0] and an `Action` at [1]. The animation panel is
    /// instantiated under `anchor` and pushed on the pop stack (`OnShowClosed` pops it), its
    /// detail, more and close hooks are wired, and it plays in single style with that one ID.
    /// </summary>
    void showGacha(object arg)
    {        
        List<object> resultList = (List<object>)arg;
        int nIndex = (int)resultList[0];
        onGachaShowOver = (Action)resultList[1];

        GameManager.getInstance().introductionManager.UpdateIntro(COTK.IntroImpl.IntroductionConstants.ON_GACHARESULT);
        gachaShowUI = (GameObject)GameObject.Instantiate(Resources.Load(UI_GACHAANIMPREFAB));
        gachaShowUI.transform.parent = anchor;
        ui.UIPopManager.getInstence().pushWindows(gachaShowUI.GetComponent<UIPanel>());
        COTK.Views.GachaShowUIManager manager = gachaShowUI.GetComponent<COTK.Views.GachaShowUIManager>();
        manager.SetOnShowClosed(OnShowClosed);
        manager.setOnDetail(OnHeroDetail);
        manager.setOnMore(OnHeroMore);
        List<int> divertCostIds = new List<int>();
        divertCostIds.Add(nIndex);
        manager.SetStyle(COTK.Views.GachaShowType.SINGLE, false);
        manager.SetContent(divertCostIds);
        gachaShowUI.transform.localScale = Vector3.one;
        manager.Play();
        
    }

    /// <summary>
    /// Starts the waiting indicator and asks the server to use `number` of the item.
    /// </summary>
    protected void doCouponGacha(Item item, int number)
    {                
        WaitingManager.getInstance().StartConnecting();                
        DataSender.UseItem(item, number);
    }

    /// <summary>
    /// A null argument is ignored, and a call within 1/15 s of the last accepted request is
    /// dropped. Otherwise the time is stamped, the waiting indicator starts, and the gacha ID is
    /// sent; `OnGachaBuy` handles the reply.
    /// </summary>
    protected void doGacha(System.Object arg)
    {
        if (arg == null)
        {
            return;
        }
        if (Time.time - lockGachaTime <= 1f / 15)
        {
            return;
        }
        lockGachaTime = Time.time;

        WaitingManager.getInstance().StartConnecting();
        Gacha gacha = (Gacha)arg;
        COTK.Controllers.DataSender.Gacha(gacha.GachaID);
    }

    /// <summary>
    /// Only a positive gain rebuilds the panel, since the new VIP level may now meet gacha 5's
    /// requirement and change the menu state.
    /// </summary>
    [Observer(NotifyType.GamerGainVIPExp)]
    public void onGamerGainVipExp(GameEvent evt)
    {
        int dExp = (int)evt.getArgs()[0];
        if (dExp > 0)
        {
            initMenu();
            initData();
        }
    }
}
