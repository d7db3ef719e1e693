/*
 * Drives the guild boss screen: it shows a full-screen background, queries the server for bosses,
 * and then draws either a battle view for a live boss or a select view for a startable boss. The
 * flow runs open, then onBgInstantiated, then openPanel after a short Invoke delay. After that
 * come the GuildBossQuery response, initPanel, and the two panel callbacks that wire buttons and
 * call refreshData. GuildBossShowIndex is shared by every handler: it indexes GuildBossList when
 * that list has entries and GuildBossShowList otherwise. Each server request binds this observer
 * and starts the waiting indicator, and the matching Observer handler unbinds and stops it.
 */
using model;
using System;
using System.Collections.Generic;
using UnityEngine;
using ui;
using CYMEZO.Game;
using utils;
using modelFactory;
using System.Timers;
using COTK;
using COTK.Controllers;
using CYMEZO.UIData;
using model.hero;
using DrasaNia.Framework;

public class UIGuildBossMainMenuManager : NUIManager
{

    protected const string PANEL_PREFAB = "UIGuildBossMainMenu";
    protected const string BG_PREFAB = "UIFullBG";
    /// <summary>
    /// Layer given to the boss model holder and passed to the factory for the model it creates.
    /// </summary>
    protected const int UI_LAYER = 10;
    protected GameObject window;
    protected UIGuildBossMainMenu panelmenu;
    protected GameObject windowBG;

    /// <summary>
    /// Time.time of the last countdown tick; starting at 0 means the first tick comes once
    /// Time.time passes 1 second.
    /// </summary>
    private float lastTime = 0;
    private int frameCount = -1;
    private PopGuildBossManager popMgr;
    private PopGuildBossJoinManager bossJoinMgr;

    private bool BGLoaded = false;
    private bool MenuLoaded = false;
    /// <summary>
    /// Set true by refreshData and false on hide, destory and when a start request is sent; while
    /// false, Update skips checkBossOpen.
    /// </summary>
    private bool needRefresh = false;
    private bool isLoaded = false;

    private UIFullBGMenu bgmenu;

    /// <summary>
    /// Compared against the integer parsed from the tab click's string argument.
    /// </summary>
    private static readonly int TAB_REWARD = 0;
    private static readonly int TAB_SCORE = 1;
    private int currentTabIndex = TAB_REWARD;

    /// <summary>
    /// Bosses from the last query whose CurrentHP is above zero; while this has entries, the battle
    /// view is shown for GuildBossList[GuildBossShowIndex].
    /// </summary>
    private List<GuildBossDisplay> GuildBossList = new List<GuildBossDisplay>();
    /// <summary>
    /// Bosses with CurrentHP at or below zero; looked up by BossID to find the level of a startable
    /// boss, with 1 used when no record exists.
    /// </summary>
    private List<GuildBossDisplay> GuildBossHistoryList = new List<GuildBossDisplay>();
    /// <summary>
    /// Boss ids from the query's second argument; the select view and the left/right buttons cycle
    /// through these.
    /// </summary>
    private List<int> GuildBossShowList = new List<int>();

    protected GameObject heroPos;
    /// <summary>
    /// Local position of the model holder when it is created and when the screen is reopened.
    /// </summary>
    protected static readonly Vector3 HERO_TARGET_POS = new Vector3(-0.68f, -0.7f, -2f);
    private bool initHeroDone = false;
    /// <summary>
    /// Scale handed to the factory when the boss model is created.
    /// </summary>
    public float BossSize = 2.3f;

    /// <summary>
    /// Reset to 0 on each query and start response because the lists are replaced; left/right wrap
    /// it using GuildBossShowList.Count.
    /// </summary>
    private int GuildBossShowIndex = 0;

    /// <summary>
    /// If arg is given, it must be a List&lt;object&gt; whose first item is an existing background;
    /// otherwise BG_PREFAB is opened and the flow continues in onBgInstantiated.
    /// </summary>
    public override void open(System.Object arg)
    {
        if (arg != null)
        {
            // A non-list arg throws InvalidCastException here, and an empty list throws on obj[0].
            List<System.Object> obj = (List<System.Object>)arg;
            if (obj[0] != null)
            {
                windowBG = (GameObject)obj[0];
            }
        }

        if (windowBG == null)
        {
            ui.UIManager.getInstance().openUI(new string[] { UIGuildBossMainMenuManager.BG_PREFAB }, null,
                new ui.OnInstantiateOver[] { new ui.OnInstantiateOver(onBgInstantiated) }, anchor, true);
        }
        else
        {
            // Marks the background as borrowed, so destory leaves it open instead of closing it.
            isHasBG = true;
            onBgInstantiated(windowBG);
        }
    }

    [Observer(NotifyType.GuildBossQuery)]
    public void GuildBossQuery(GameEvent evt)
    {
        // Unbinds the observer bound in openPanel before reading the reply, as every response
        // handler here does.
        ClientNotifier.Instance().Unbind<UIGuildBossMainMenuManager>(this);
        WaitingManager.getInstance().StopConnecting();
        List<GuildBossDisplay> displayList = (List<GuildBossDisplay>)evt.getArgs()[0];
        GuildBossShowList = (List<int>)evt.getArgs()[1];
        // Splits the reply by health, so a boss with CurrentHP 500 goes to the live list and one
        // with 0 goes to the history list.
        GuildBossList = displayList.FindAll(
            delegate(GuildBossDisplay b)
            {
                return b.CurrentHP > 0;
            }
        );
        GuildBossHistoryList = displayList.FindAll(
            delegate(GuildBossDisplay b)
            {
                return b.CurrentHP <= 0;
            }
        );
        // The lists were just replaced, so an old index could point past their end.
        GuildBossShowIndex = 0;
        // The panel prefab is opened only after data has arrived, so refreshData finds the lists
        // filled.
        initPanel();
    }

    /// <summary>
    /// onPanelInstantiated wires the buttons and onOpenCompleted schedules the first refreshData;
    /// reopen calls this again with the cached lists and sends no new query.
    /// </summary>
    private void initPanel()
    {
        ui.UIManager.getInstance().openUI(new string[] { UIGuildBossMainMenuManager.PANEL_PREFAB }, new OnOpenComplete(onOpenCompleted), 
            new OnInstantiateOver[] { new ui.OnInstantiateOver(onPanelInstantiated) }, anchor, true);
    }

    /// <summary>
    /// Reached by Invoke with its name as a string, so renaming the method breaks the call in
    /// onBgInstantiated.
    /// </summary>
    private void openPanel()
    {
        ClientNotifier.Instance().Bind<UIGuildBossMainMenuManager>(this);
        WaitingManager.getInstance().StartConnecting();
        DataSender.GuildBossQuery();
    }

    /// <summary>
    /// Closes the popups, observer, model and panel, then the background only if this manager
    /// created it, and finally restores the camera and menu bars before destroying itself.
    /// </summary>
    public override void destory(System.Object arg)
    {
        if (bgmenu != null)
        {
            bgmenu.setBGAtlas(0);
        }
        if (bossJoinMgr != null)
        {
            bossJoinMgr.close(null);
        }
        if (popMgr != null)
        {
            popMgr.close(null);
        }
        ClientNotifier.Instance().Unbind<UIGuildBossMainMenuManager>(this);
        if(heroPos != null)
        {
            // DestroyImmediate removes the model in the same frame rather than at the end of it.
            DestroyImmediate(heroPos);
            heroPos = null;
        }
        if (panelmenu != null)
        {
            // Stops the per-second countdown before the panel's roots are hidden and the panel
            // closes.
            needRefresh = false;
            panelmenu.rootSelect.SetActive(false);
            panelmenu.rootBattle.SetActive(false);
            panelmenu.rootCD.SetActive(false);
            panelmenu.rootAttack.SetActive(false);
            panelmenu.rewardList.ClearRewards();
            panelmenu.close();
        }
        if (windowBG != null)
        {
            if(!isHasBG)
            {
                // This local shadows the panelmenu field and only closes the background component.
                UIFullBGMenu panelmenu = windowBG.GetComponent<UIFullBGMenu>();
                panelmenu.close();
            }
        }
        GameManager.getInstance().restoreMainCamera();
        UIDataManager.getInstance().getMainMenu().setOtherBarVisiable(true);
        UIDataManager.getInstance().getMainMenu().setHeadBarVisiable(true);
        Destroy(gameObject);
    }

    /// <summary>
    /// Hides the panel and the join popup but keeps the background, the model and the cached lists.
    /// The model holder is moved far off to the side, and reopen puts it back at HERO_TARGET_POS.
    /// </summary>
    public override void hide(System.Object arg)
    {
        if (bgmenu != null)
        {
            bgmenu.setBGAtlas(0);
        }
        if (bossJoinMgr != null)
        {
            bossJoinMgr.hide(null);
        }
        if (panelmenu != null)
        {
            needRefresh = false;
            panelmenu.rootSelect.SetActive(false);
            panelmenu.rootBattle.SetActive(false);
            panelmenu.rootCD.SetActive(false);
            panelmenu.rootAttack.SetActive(false);
            panelmenu.rewardList.ClearRewards();
            panelmenu.close();
        }
        if (heroPos != null)
        {
            heroPos.transform.localPosition = new Vector3(3000, 0, 0);
        }
    }

    /// <summary>
    /// Rebuilds the panel only when a background exists, then redraws it from the cached lists
    /// through initPanel and refreshData.
    /// </summary>
    public override void reopen(System.Object arg)
    {

        if (windowBG != null)
        {
            if (bgmenu != null)
            {
                bgmenu.setBGAtlas(1);
            }
            initPanel();
        }
        UIDataManager.getInstance().getMainMenu().setOtherBarVisiable(false);
        UIDataManager.getInstance().getMainMenu().setHeadBarVisiable(false);
        if (popMgr != null)
        {
            popMgr.reopen(null);
        }
        if (bossJoinMgr != null)
        {
            bossJoinMgr.reopen(null);
        }
        if (heroPos != null)
        {
            heroPos.transform.localPosition = HERO_TARGET_POS;
        }
    }

    /// <summary>
    /// Stores the panel and hooks every button to its handler; the register method names are used
    /// as they stand.
    /// </summary>
    private void onPanelInstantiated(GameObject window)
    {
        this.window = window;
        if (this.window != null)
        {
            panelmenu = this.window.GetComponent<UIGuildBossMainMenu>();
            panelmenu.registCloseClick(new OnEvent(close));
            panelmenu.registTablick(new OnEvent(onTabClick));
            panelmenu.registAttackClick(new OnEvent(onAttackClick));
            panelmenu.registCDClick(new OnEvent(onCDClick));
            panelmenu.registGuildBossClick(new OnEvent(onGuildBossClick));
            panelmenu.registLookClick(new OnEvent(onLookClick));
            panelmenu.registLeftClick(new OnEvent(onLeftClick));
            panelmenu.registRightClick(new OnEvent(onRightClick));
            panelmenu.registGolick(new OnEvent(onGoClick));
        }
    }

    /// <summary>
    /// Both paths of open end here. It pauses the main camera, which destory restores, hides the
    /// main menu bars, and schedules openPanel 0.01 seconds later.
    /// </summary>
    private void onBgInstantiated(GameObject windowBG)
    {
        this.windowBG = windowBG;
        if (this.windowBG != null)
        {
            UIRefrence refrence = this.windowBG.GetComponent<UIRefrence>();

            BGLoaded = true;
            bgmenu = this.windowBG.GetComponent<UIFullBGMenu>();
            if (bgmenu != null)
            {
                bgmenu.setBGAtlas(1);
            }
            GameManager.getInstance().pauseMainCamera();
            UIDataManager.getInstance().getMainMenu().setOtherBarVisiable(false);
            UIDataManager.getInstance().getMainMenu().setHeadBarVisiable(false);
            Invoke("openPanel", 0.01f);
        }
    }

    private void initData()
    {
        refreshData();
    }

    /// <summary>
    /// Defers initData by 0.01 seconds through Invoke; initData only calls refreshData.
    /// </summary>
    private void onOpenCompleted(GameObject go)
    {
        Invoke("initData", 0.01f);
    }

    /// <summary>
    /// Runs once a second for the live boss at GuildBossShowIndex and picks one of three states. If
    /// both NextChallengerTime and UnlockTime have passed, the attack root is shown. If only the
    /// challenge time has passed, the CD root is shown without the clear button, along with the
    /// hint. If the challenge time has not passed, the CD root is shown with the clear button. Each
    /// SetActive is guarded, so objects are toggled only when their state changes.
    /// </summary>
    private void checkBossOpen()
    {
        if (LocalCache.Server.ServerTime.CompareTo(GuildBossList[GuildBossShowIndex].NextChallengerTime) >= 0)
        {
            if (LocalCache.Server.ServerTime.CompareTo(GuildBossList[GuildBossShowIndex].UnlockTime) >= 0)
            {
                if (panelmenu.rootCD.active)
                {
                    panelmenu.rootCD.SetActive(false);
                }
                if (!panelmenu.rootAttack.active)
                {
                    panelmenu.rootAttack.SetActive(true);
                }
                if (panelmenu.labelRemainTimeHint.gameObject.active)
                {
                    panelmenu.labelRemainTimeHint.gameObject.SetActive(false);
                }
            }
            else
            {
                refreshRemainTime(GuildBossList[GuildBossShowIndex]);
                if (!panelmenu.rootCD.active)
                {
                    panelmenu.rootCD.SetActive(true);
                }
                if (panelmenu.rootAttack.active)
                {
                    panelmenu.rootAttack.SetActive(false);
                }
                if (panelmenu.btnCD.active)
                {
                    panelmenu.btnCD.SetActive(false);
                }
                if (!panelmenu.labelRemainTimeHint.gameObject.active)
                {
                    panelmenu.labelRemainTimeHint.gameObject.SetActive(true);
                }
            }
        }
        else
        {
            refreshRemainTime(GuildBossList[GuildBossShowIndex]);
            if (!panelmenu.rootCD.active)
            {
                panelmenu.rootCD.SetActive(true);
            }
            if (panelmenu.rootAttack.active)
            {
                panelmenu.rootAttack.SetActive(false);
            }
            if (!panelmenu.btnCD.active)
            {
                panelmenu.btnCD.SetActive(true);
            }
            if (panelmenu.labelRemainTimeHint.gameObject.active)
            {
                panelmenu.labelRemainTimeHint.gameObject.SetActive(false);
            }
        }

        // Quick-kill deadline: for a boss created at 10:00 with GuildBossQuicklyKillTime 2, the
        // countdown shows until 12:00 and is then hidden.
        DateTime dt = GuildBossList[GuildBossShowIndex].CreateTime.AddHours(GlobalVar.GuildBossQuicklyKillTime);
        if (LocalCache.Server.ServerTime.CompareTo(dt) >= 0)
        {
            if (panelmenu.fastTime.active)
            {
                panelmenu.fastTime.SetActive(false);
            }
        }
        else
        {
            if (!panelmenu.fastTime.active)
            {
                panelmenu.fastTime.SetActive(true);
            }
            TimeSpan time = dt - LocalCache.Server.ServerTime;
            panelmenu.setFastTime(TimeSpanHelpers.FormatHHDDSS(time));
        }
    }

    /// <summary>
    /// Ticks about once a second: with lastTime 5.0, the next tick is on the first frame after
    /// Time.time passes 6.0. It runs only while needRefresh is set and a live boss exists.
    /// </summary>
    void Update()
    {
        if (panelmenu != null && needRefresh)
        {
            if (Time.time - lastTime > 1)
            {
                lastTime = Time.time;
                if (GuildBossList.Count > 0)
                {
                    checkBossOpen();
                }
            }
        }
    }

    #region 通用处理

    /// <summary>
    /// Chooses one of three views. With no live boss and no startable id, only the hint root is
    /// shown. With a live boss, the battle view uses GuildBossList. Otherwise the select view uses
    /// GuildBossShowList. In every view, setting needRefresh starts the countdown ticks.
    /// </summary>
    private void refreshData()
    {
        if (panelmenu != null)
        {
            needRefresh = true;
            if (GuildBossList.Count <= 0 && GuildBossShowList.Count <= 0)
            {
                panelmenu.rootAll.SetActive(false);
                panelmenu.rootHint.SetActive(true);
                panelmenu.rootSelect.SetActive(false);
                panelmenu.rootBattle.SetActive(false);
            }
            else
            {
                panelmenu.rootAll.SetActive(true);
                panelmenu.rootHint.SetActive(false);
                if (GuildBossList.Count > 0)
                {
                    panelmenu.rootSelect.SetActive(false);
                    panelmenu.rootBattle.SetActive(true);

                    // The hint carries the last challenger's name and is shown by checkBossOpen
                    // only while waiting for UnlockTime.
                    string content = string.Format(LanguageCache.Get("TXT_GUILDBOSS_FIGHTING"), GuildBossList[GuildBossShowIndex].LastChallengerName);
                    panelmenu.setRemainTimeHint(content);
                    // refreshHero builds a model only when heroPos is null, so callers that switch
                    // bosses destroy heroPos first.
                    refreshHero(GuildBossHelper.GetGuildBossMobID(GuildBossHelper.GetData(GuildBossList[GuildBossShowIndex])));
                    refreshDropData(GuildBossHelper.GetData(GuildBossList[GuildBossShowIndex]));
                    panelmenu.setDesc(GuildBossHelper.GetData(GuildBossList[GuildBossShowIndex]).Description);

                    // Health comes from the helper using the boss source data, CurrentHP and
                    // level; the select view always shows 0.
                    float hp = GuildBossHelper.GetGuildBossHp(GuildBossHelper.GetData(GuildBossList[GuildBossShowIndex]), GuildBossList[GuildBossShowIndex].CurrentHP, GuildBossList[GuildBossShowIndex].Level);
                    panelmenu.setHP(hp);
                    panelmenu.setCDCost(GlobalVar.GuildBossCleanCooldownCostSelf + string.Empty);
                    panelmenu.setLevel(GuildBossList[GuildBossShowIndex].Level + string.Empty);
                }
                else
                {
                    panelmenu.rootSelect.SetActive(true);
                    panelmenu.rootBattle.SetActive(false);
                    if (GuildBossShowList.Count > 0)
                    {
                        panelmenu.setDesc(GuildBossHelper.GetGuildBossSource(GuildBossShowList[GuildBossShowIndex]).Description);
                        refreshHero(GuildBossHelper.GetGuildBossMobID(GuildBossHelper.GetGuildBossSource(GuildBossShowList[GuildBossShowIndex])));
                        refreshDropData(GuildBossHelper.GetGuildBossSource(GuildBossShowList[GuildBossShowIndex]));

                        int maxTimes = GlobalVar.GuildBossDailyFreeTimes;
                        // Free starts left today; with 3 free and 1 used the label reads "2/3". At
                        // 0 or below, the start cost is shown instead.
                        int leftTimes = maxTimes-LocalCache.Gamer.GuildData.DailyStartBossTimes;

                        // Same lookup as in onGoClick, so the displayed cost matches the cost that
                        // is later checked.
                        GuildBossDisplay boss = GuildBossHistoryList.Find(delegate(GuildBossDisplay b) 
	                        {
                                return b.BossID == GuildBossShowList[GuildBossShowIndex];
	                        }
                        );

                        int level = 1;
                        if (boss != null)
                        {
                            level = boss.Level;
                        }
                        panelmenu.setLevel(level + string.Empty);

                        if (leftTimes <= 0)
                        {
                            panelmenu.rootSelectRemain.SetActive(false);
                            panelmenu.rootSelectRes.SetActive(true);
                            panelmenu.setRemain(string.Empty);
                            // Cost is read from the boss's cost curve at this level, capped by
                            // MaxLevel, and the icon comes from MenuData.ResName indexed by
                            // CostType.
                            int res = GuildBossHelper.GetGuildBossSource(GuildBossShowList[GuildBossShowIndex]).CostCurveValue.GetCurveValue(level, GuildBossHelper.GetGuildBossSource(GuildBossShowList[GuildBossShowIndex]).MaxLevel);
                            panelmenu.rootSelectRes.GetComponent<UISprite>().spriteName = MenuData.ResName[(int)(GuildBossHelper.GetGuildBossSource(GuildBossShowList[GuildBossShowIndex]).CostType)];
                            panelmenu.setSelectCost(res + string.Empty);
                        }
                        else
                        {
                            panelmenu.rootSelectRemain.SetActive(true);
                            panelmenu.rootSelectRes.SetActive(false);
                            panelmenu.setRemain(leftTimes + "/" + maxTimes);
                        }
                    }
                    else
                    {
                        panelmenu.setDesc(string.Empty);
                        panelmenu.setRemain(string.Empty);                        
                    }
                    panelmenu.setHP(0);
                }
            }
        }
    }

    /// <summary>
    /// Counts toward the later of NextChallengerTime and UnlockTime. For example, with the next
    /// challenge at 12:05 and unlock at 12:00, it counts to 12:05. The MinValue start is always
    /// overwritten.
    /// </summary>
    private void refreshRemainTime(GuildBossDisplay boss)
    {
        TimeSpan time = TimeSpan.MinValue;
        if (boss.NextChallengerTime.CompareTo(boss.UnlockTime) > 0)
        {
            time = boss.NextChallengerTime - LocalCache.Server.ServerTime;
        }
        else
        {
            time = boss.UnlockTime - LocalCache.Server.ServerTime;
        }
        panelmenu.setRemainTime(TimeSpanHelpers.FormatHHDDSS(time));
    }

    /// <summary>
    /// Creates a holder with its own UIPanel at depth 5, sets the name from the MobSource for
    /// heroID, and asks the factory for the model. A UI waiting indicator stays up until
    /// onLoadHeroFinish runs.
    /// </summary>
    private void refreshHero(int heroID)
    {
        if (panelmenu != null && heroPos == null)
        {
            heroPos = new GameObject();
            heroPos.layer = UI_LAYER;
            UIPanel panel = heroPos.AddComponent<UIPanel>();
            panel.depth = 5;
            heroPos.transform.localPosition = HERO_TARGET_POS;

            NMainUnitFactory factory = new NMainUnitFactory();
            Transform trans;
            MobSource mob = SourceCache<MobSource>.GetSource(heroID);
            panelmenu.setName(mob.Name);

            trans = factory.createHero(model.GameManager.getInstance().getConfig().getHeroConfig(mob.ModelID), heroPos.transform, UI_LAYER, BossSize, true, 
                    new HeroModelCreateDone(onLoadHeroFinish), model.BattleUnitState.IDLE);
            WaitingManager.getInstance().UIWaiting(false);
            initHeroDone = false;
        }
    }

    /// <summary>
    /// Stops the waiting indicator even when no model came back. Otherwise it moves the model's
    /// parent under heroPos, resets its position and scale, and turns it 165 degrees about the Y
    /// axis.
    /// </summary>
    private void onLoadHeroFinish(GameObject obj)
    {
        WaitingManager.getInstance().StopUIWaiting();
        initHeroDone = true;
        if(obj != null)
        {
            // Uses heroPos as it is now, so the holder must still exist when the load finishes.
            obj.transform.parent.parent = heroPos.transform;
            obj.transform.parent.localPosition = Vector3.zero;
            obj.transform.parent.localRotation = Quaternion.AngleAxis(165, new Vector3(0, 1, 0));
            obj.transform.parent.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Shows hero drops first and then item drops, each ItemID once with count 1; for example,
    /// drops A, A, B display as A, B. An empty DisplayDropList leaves the reward list unchanged.
    /// </summary>
    private void refreshDropData(GuildBossSource boss)
    {
        List<ItemDrop> dropList = boss.DisplayDropList;
        if (dropList.Count > 0)
        {
            List<Item> rewardsData = new List<Item>();
            List<ItemDrop> heroRewardsList = new List<ItemDrop>();
            List<ItemDrop> itemRewardsList = new List<ItemDrop>();
            List<ItemDrop> heroDrops = ItemHelper.getHeroDrops(dropList);
            List<ItemDrop> itemDrops = ItemHelper.getItemDrops(dropList);

            // heroRewardsList and itemRewardsList hold only ids, for the duplicate check.
            foreach (ItemDrop drop in heroDrops)
            {
                if (!CollectionHelper.Has(heroRewardsList, delegate(ItemDrop d)
                {
                    return d.ItemID == drop.ItemID;
                }))
                {
                    ItemDrop heroReward = new ItemDrop();
                    heroReward.ItemID = drop.ItemID;
                    heroRewardsList.Add(heroReward);
                    Item item = ItemHelper.createItem(drop.ItemID, 1);
                    rewardsData.Add(item);
                }
            }
            foreach (ItemDrop drop in itemDrops)
            {
                if (!CollectionHelper.Has(itemRewardsList, delegate(ItemDrop d)
                {
                    return d.ItemID == drop.ItemID;
                }))
                {
                    ItemDrop itemReward = new ItemDrop();
                    itemReward.ItemID = drop.ItemID;
                    itemRewardsList.Add(itemReward);

                    Item item = ItemHelper.createItem(drop.ItemID, 1);
                    rewardsData.Add(item);
                }
            }
            panelmenu.rewardList.ShowRewards(rewardsData);
        }
    }

    #endregion

    #region 中间按钮处理

    /// <summary>
    /// The tab sends its index as a string, and int.Parse throws on anything non-numeric. Only the
    /// reward tab sends a request.
    /// </summary>
    private void onTabClick(object obj)
    {
        int tabIndex = int.Parse((string)obj);
        if (tabIndex == TAB_REWARD)
        {
            ClientNotifier.Instance().Bind<UIGuildBossMainMenuManager>(this);
            WaitingManager.getInstance().StartConnecting();
            DataSender.GuildBossQueryRewardList();
        }
        else if (tabIndex == TAB_SCORE)
        {
            
        }
    }

    [Observer(NotifyType.GuildBossQueryRewardList)]
    public void GuildBossQueryRewardList(GameEvent evt)
    {
        ClientNotifier.Instance().Unbind<UIGuildBossMainMenuManager>(this);
        WaitingManager.getInstance().StopConnecting();
        List<object> args = new List<object>();
        args.Add(new OnEvent(onBossRewardDoneClick));
        args.Add(evt.getArgs()[0]);
        MainUIManager.getInstence().createPopWindows("prefabs/menuControl/PopGuildBossRewardControl", args);
    }


    private void onBossRewardDoneClick(System.Object obj)
    {
    }
    #endregion

    #region 挑战BOSS
    /// <summary>
    /// Only reachable from the battle view, where GuildBossList has an entry at the index.
    /// </summary>
    private void onAttackClick(object obj)
    {
        openBossBattleMenu(GuildBossList[GuildBossShowIndex]);
    }
    /// <summary>
    /// Checks the RMB balance against the clear cost and sends nothing if it falls short; the reply
    /// arrives in GuildBossCleanCooldown.
    /// </summary>
    private void onCDClick(object obj)
    {
        int value = GlobalVar.GuildBossCleanCooldownCostSelf;
        if(!UIDataManager.getInstance().getMainMenu().checkHaveEnoughResource(value, GameValueType.RMB, true))
        {
            return;
        }
        ClientNotifier.Instance().Bind<UIGuildBossMainMenuManager>(this);
        WaitingManager.getInstance().StartConnecting();
        DataSender.GuildBossCleanCooldown(GuildBossList[GuildBossShowIndex].UniqueID);

    }

    [Observer(NotifyType.GuildBossCleanCooldown)]
    public void GuildBossCleanCooldown(GameEvent evt)
    {
        ClientNotifier.Instance().Unbind<UIGuildBossMainMenuManager>(this);
        WaitingManager.getInstance().StopConnecting();
        // The reply identifies the boss by UniqueID; if no live boss matches, only the roots are
        // switched.
        Guid uId = (Guid)evt.getArgs()[0];
        GuildBossDisplay boss = GuildBossList.Find(delegate(GuildBossDisplay b) {
            return b.UniqueID == uId;
        });
        if(boss != null)
        {
            // MinValue makes the challenge-time check pass on the next tick, but the attack view
            // still depends on UnlockTime, so a later tick can show the CD root again.
            boss.NextChallengerTime = DateTime.MinValue;
        }
        panelmenu.rootCD.SetActive(false);
        panelmenu.rootAttack.SetActive(true);
    }

    /// <summary>
    /// Keeps the join popup manager so hide, reopen and destory can reach it; the chosen boss comes
    /// back through onBossJoinDoneClick.
    /// </summary>
    private void onGuildBossClick(object obj)
    {
        List<object> args = new List<object>();
        args.Add(new OnEvent(onBossJoinDoneClick));
        bossJoinMgr = (PopGuildBossJoinManager)MainUIManager.getInstence().createPopWindows("prefabs/menuControl/PopGuildBossJoinControl", args);
    }

    private void onBossJoinDoneClick(System.Object arg)
    {
        // A null argument means nothing was chosen, so no battle popup opens.
        if(arg == null)
        {
            return;
        }
        GuildBossDisplay boss = (GuildBossDisplay)arg;
        openBossBattleMenu(boss);
    }

    /// <summary>
    /// The cheer cost is CheerCostValue times level, paid in Money; for example, 200 at level 3
    /// gives 600. It opens the battle popup with the boss model, its drops and the shared
    /// background, and keeps popMgr for reopen and destory.
    /// </summary>
    private void openBossBattleMenu(GuildBossDisplay boss)
    {
        int value = GuildBossHelper.GetData(boss).CheerCostValue * boss.Level;
        GameValue cheerDailyCost = new GameValue();
        cheerDailyCost.Type = GameValueType.Money;
        cheerDailyCost.Value = value;
        popMgr = (PopGuildBossManager)MainUIManager.getInstence().createPopWindows("prefabs/menuControl/PopGuildBossControl");
        MobSource boss1 = SourceCache<MobSource>.GetSource(GuildBossHelper.GetGuildBossMobID(GuildBossHelper.GetData(boss)));
        popMgr.setInfo(boss1.MobID, boss1.Name, GuildBossHelper.GetData(boss).Description, boss.Level, cheerDailyCost, 1, windowBG, boss);
        popMgr.setDropList(ItemHelper.getHeroDrops(GuildBossHelper.GetData(boss).DisplayDropList), ItemHelper.getItemDrops(GuildBossHelper.GetData(boss).DisplayDropList));
        popMgr.registerChallengeClick(onChallengeClick);
    }

    #endregion

    #region 左右切换
    /// <summary>
    /// Reads counter hero names from the live boss when one exists, otherwise from the startable
    /// boss. Names that resolve to no hero are skipped before the popup opens.
    /// </summary>
    private void onLookClick(object obj)
    {
        List<string> roleList = new List<string>();
        GuildBossSource boss = null;
        if (GuildBossList.Count > 0)
        {
            roleList = GuildBossHelper.GetData(GuildBossList[GuildBossShowIndex]).CounterHeroList;
            boss = GuildBossHelper.GetData(GuildBossList[GuildBossShowIndex]);
        }
        else
        {
            roleList = GuildBossHelper.GetGuildBossSource(GuildBossShowList[GuildBossShowIndex]).CounterHeroList;
            boss = GuildBossHelper.GetGuildBossSource(GuildBossShowList[GuildBossShowIndex]);
        }

        List<HeroContainer> heroList = new List<HeroContainer>();
        foreach (string num in roleList)
        {
            HeroContainer hero = HeroHelper.GetHeroByName(num);
            if (hero != null)
            {
                heroList.Add(hero);
            }
        }

        List<System.Object> args = new List<System.Object>();
        args.Add(heroList);
        args.Add(boss);

        MainUIManager.getInstence().createPopWindows("prefabs/menuControl/PopGuildBossRivalControl", args);
    }

    /// <summary>
    /// Wraps to the last startable id; with 3 ids, index 0 becomes 2. The model is destroyed so
    /// refreshData builds the new boss's model.
    /// </summary>
    private void onLeftClick(object obj)
    {
        if (GuildBossShowIndex > 0)
        {
            GuildBossShowIndex--;
        }
        else
        {
            GuildBossShowIndex = GuildBossShowList.Count - 1;
        }

        if (heroPos != null)
        {
            DestroyImmediate(heroPos);            
            heroPos = null;
        }
        refreshData();
    }

    /// <summary>
    /// Wraps to the start; with 3 ids, index 2 becomes 0.
    /// </summary>
    private void onRightClick(object obj)
    {
        if (GuildBossShowIndex < GuildBossShowList.Count -1)
        {
            GuildBossShowIndex++;
        }
        else
        {
            GuildBossShowIndex = 0;
        }
        if (heroPos != null)
        {
            DestroyImmediate(heroPos);
            heroPos = null;            
        }
        refreshData();
    }
    #endregion
    #region 开始战斗
    private void onChallengeClick()
    {
    }
    #endregion 

    /// <summary>
    /// Recomputes free starts and level exactly as the select view does. When no free start is
    /// left, it checks Money against the curve cost and stops if it falls short.
    /// </summary>
    private void onGoClick(object obj)
    {
        int maxTimes = GlobalVar.GuildBossDailyFreeTimes;
        int leftTimes = maxTimes - LocalCache.Gamer.GuildData.DailyStartBossTimes;

        GuildBossDisplay boss = GuildBossHistoryList.Find(delegate(GuildBossDisplay b)
        {
            return b.BossID == GuildBossShowList[GuildBossShowIndex];
        }
        );

        int level = 1;
        if (boss != null)
        {
            level = boss.Level;
        }

        if (leftTimes <= 0)
        {
            int res = GuildBossHelper.GetGuildBossSource(GuildBossShowList[GuildBossShowIndex]).CostCurveValue.GetCurveValue(level, GuildBossHelper.GetGuildBossSource(GuildBossShowList[GuildBossShowIndex]).MaxLevel);
            if(!UIDataManager.getInstance().getMainMenu().checkHaveEnoughResource(res, GameValueType.Money, true))
            {
                return ;
            }
        }

        // Stops countdown ticks while the start request is pending; refreshData in the reply turns
        // them back on.
        needRefresh = false;
        ClientNotifier.Instance().Bind<UIGuildBossMainMenuManager>(this);
        WaitingManager.getInstance().StartConnecting();
        DataSender.GuildBossStart(GuildBossShowList[GuildBossShowIndex]);
    }

    /// <summary>
    /// Merges the started boss into GuildBossList by BossID and resets the index. refreshData then
    /// redraws, and the battle view is shown once GuildBossList has entries.
    /// </summary>
    [Observer(NotifyType.GuildBossStart)]
    public void GuildBossStart(GameEvent evt)
    {
        ClientNotifier.Instance().Unbind<UIGuildBossMainMenuManager>(this);
        WaitingManager.getInstance().StopConnecting();
        GuildBossShowIndex = 0;
        GuildBossDisplay bossDisplay = (GuildBossDisplay)evt.getArgs()[0];

        CollectionHelper.Merge(GuildBossList, bossDisplay,
            delegate(GuildBossDisplay b)
            {
                return b.BossID == bossDisplay.BossID;
            }
        );
        refreshData();
    }

}
