/*
 * Drives a pop-up that lists the stages of one chapter. open unpacks a stage list, a full-screen
 * background and a hint prefix, then loads the prefab. onInstantiated wires the
 * PopBattleChapterList view's buttons and calls initData, which sorts the stages and pushes row
 * and star box state. Button handlers store the chosen stage in battleCampaign, open sweep, drop,
 * reset or formation windows, and send requests through DataSender. Replies come back through the
 * Observer-tagged methods bound in open. Update re-pushes timers, sweep availability and level
 * gates about once per second.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using COTK;
using COTK.Game;
using COTK.Controllers;
using COTK.Utils;
using CYMEZO.Game;
using CYMEZO.UIData;
using CYMEZO.Scene;
using DrasaNia.Framework;
using COTK.IntroImpl;

public class PopBattleChapterListManager : PopManager
{
    /// <summary>
    /// Prefab name passed to openUI; the created instance comes back through onInstantiated.
    /// </summary>
    protected const string UI_PREFAB = "popBattleChapterList";

    /// <summary>
    /// Root of the instantiated prefab. hide parks it 3000 units up instead of destroying it, and
    /// reopen moves it back to the origin.
    /// </summary>
    protected GameObject window;
    /// <summary>
    /// View component taken from window; it stays null until onInstantiated runs, which is why many
    /// methods check it first.
    /// </summary>
    protected PopBattleChapterList menu;
    /// <summary>
    /// Full-screen background object from the caller, handed on to formation windows and to the
    /// hero room check.
    /// </summary>
    protected GameObject windowFullBG;
    /// <summary>
    /// Handles to child pop-ups so that destory and hide can close any that are still open; each is
    /// set when its pop-up is created.
    /// </summary>
    protected PopBattleRushPanel rushPanel;
    protected PopBattleRushResultPanel rushResultPanel;
    protected PopBattleDropPanel dropPanel;

    /// <summary>
    /// Stages of the chapter, sorted by CampaignID in initData. A list index equals the view's row
    /// position, so button handlers parse the row position string back into an index into this
    /// list.
    /// </summary>
    private List<CampaignHistory> campaignList;
    /// <summary>
    /// Stage the last enter, sweep, drop or reset button pointed at. The later callbacks
    /// BuyRushTimes, BattleFieldEnter and onResetBattleDone act on it, so it must be set before
    /// they fire.
    /// </summary>
    private CampaignHistory battleCampaign;
    /// <summary>
    /// Sweep count clamped in onRushPanelRushClick and reused by BuyRushTimes once the gem purchase
    /// pop-up calls back.
    /// </summary>
    private int rushTimes = 0;
    /// <summary>
    /// Time.time of the last once-per-second refresh in Update.
    /// </summary>
    private float lastTime = 0;

    /// <summary>
    /// Prefix of a stage to highlight. refreshList matches it once, adds a hint ring, scrolls to
    /// that row and then clears it, so later refreshes don't repeat the scroll.
    /// </summary>
    private string HintIndex = string.Empty;

    /// <summary>
    /// Expects arg as a List&lt;object&gt; with at least three entries: the CampaignHistory list,
    /// the background GameObject and the hint prefix string. A null entry leaves that field as it
    /// was. Binding happens before the UI is requested.
    /// </summary>
    public override void open(object arg)
    {
        ClientNotifier.Instance().Bind<PopBattleChapterListManager>(this);

        if (arg != null)
        {
            // The cast throws if arg is some other type, and indexing throws if the list holds
            // fewer than three items.
            List<object> argList = (List<object>)arg;

            if (argList[0] != null)
            {
                campaignList = (List<CampaignHistory>)argList[0];
            }
            if (argList[1] != null)
            {
                windowFullBG = (GameObject)argList[1];
            }
            if (argList[2] != null)
            {
                HintIndex = (string)argList[2];
            }
        }

        string[] uiName = { UI_PREFAB };
        ui.OnInstantiateOver[] finishFun = { onInstantiated };
        // onInstantiated runs once the prefab exists; the onOpenCompleted callback has an empty
        // body.
        ui.UIManager.getInstance().openUI(uiName, new ui.OnOpenComplete(onOpenCompleted), finishFun, anchor, false);
    }

    /// <summary>
    /// Unbinds first so no notification reaches this manager while its view is torn down. It then
    /// closes the child pop-ups and the view before destroying this GameObject.
    /// </summary>
    public override void destory(object arg)
    {
        ClientNotifier.Instance().Unbind<PopBattleChapterListManager>(this);

        if (dropPanel != null)
            dropPanel.close(null);
        if (rushResultPanel != null)
            rushResultPanel.close(null);
        if (rushPanel != null)
            rushPanel.close(null);
        if (menu != null)
            menu.close();

        GameObject.Destroy(gameObject);
    }

    /// <summary>
    /// Closes the two sweep windows but keeps the drop panel and the list. The list is moved off
    /// screen rather than deactivated, so its state survives until reopen.
    /// </summary>
    public override void hide(object arg)
    {
        if (rushResultPanel != null)
            rushResultPanel.close(null);
        if (rushPanel != null)
            rushPanel.close(null);
        if (window != null)
            window.transform.localPosition = new Vector3(0, 3000, 0);
    }

    public override void reopen(object arg)
    {
        if (window != null)
            window.transform.localPosition = new Vector3(0, 0, 0);
    }

    void onOpenCompleted(GameObject go)
    {
    }

    /// <summary>
    /// Works at most about once per second: with lastTime at 4.2, frames do nothing until Time.time
    /// passes 5.2. Each tick rewrites every row's timer and sweep button, then calls refreshData
    /// for the level gates.
    /// </summary>
    void Update()
    {
        if (Time.time - lastTime > 1)
        {
            lastTime = Time.time;

            if (menu != null && campaignList != null)
            {
                for (int i = 0; i < campaignList.Count; i++)
                {
                    string timerStr = string.Empty;
                    timerStr = COTK.Controllers.Helpers.ActivityCampaignHelper.getActiveCampaignTimeDelta(campaignList[i].CampaignID);
                    bool isRush = true;
                    // Base sweep rule: allowed only for stages that are not TimeLimit, have 3
                    // stars and a VIP level of at least 1.
                    if (campaignList[i].Data.Type == CampaignType.TimeLimit || campaignList[i].StarLevel < 3 || LocalCache.Gamer.VIPLevel < 1)
                    {
                        isRush = false;
                    }

                    Item item = ItemHelper.getRushCoupon(LocalCache.Gamer);
                    int count = 0;
                    // Holding at least one sweep coupon lifts the VIP requirement but not the
                    // 3-star or TimeLimit ones. For example, VIP 0, 3 stars and 5 coupons give
                    // isRush true and count 5. Without coupons count stays 0.
                    if (item != null && item.Number > 0 && campaignList[i].Data.Type != CampaignType.TimeLimit && campaignList[i].StarLevel >= 3)
                    {
                        isRush = true;
                        count = item.Number;
                    }

                    menu.updateChapterItemTime(i, timerStr, isRush, count);
                }
            }
            if (menu != null && campaignList != null)
                refreshData();
        }
    }

    /// <summary>
    /// Sorts the stages by CampaignID through SortComparator so that row positions stay fixed for
    /// every later index lookup. Despite its name, totalStar holds the number of stages, which
    /// sizes the view's row list before the rows are filled.
    /// </summary>
    private void initData()
    {
        if (menu != null && campaignList != null)
        {
            campaignList.Sort(new SortComparator<CampaignHistory, int>((CampaignHistory h) => { return h.CampaignID; }, true));

            int totalStar = campaignList.Count;
            menu.updateChapterList(totalStar);

            refreshList();
            refreshData();
        }
    }

    /// <summary>
    /// Touches only rows whose Data.IsTimeLimit is set. Each is enabled once the player's level
    /// reaches RequireLevel; with RequireLevel 30 and level 29 the row stays disabled. The required
    /// level and description are passed along for display.
    /// </summary>
    private void refreshData()
    {
        for (int i = 0; i < campaignList.Count; i++)
        {
            if (campaignList[i].Data.IsTimeLimit)
            {
                bool canEnter = false;
                if (campaignList[i].Data.RequireLevel <= LocalCache.Gamer.Level)
                {
                    canEnter = true;
                }
                menu.updateChapterItemEnable(i, canEnter, campaignList[i].Data.RequireLevel, campaignList[i].Data.Description);
            }
        }
    }

    /// <summary>
    /// Pushes every row's state to the view, then the chapter star count and star box state. It
    /// runs from initData and again after every history renew.
    /// </summary>
    private void refreshList()
    {
        if (menu != null && campaignList != null)
        {
            int starNum = 0;
            CampaignHistory maxCampaign = null;
            for (int i = 0; i < campaignList.Count; i++)
            {
                int chapterResult = 0;
                if (campaignList[i].WinTimes > 0)
                {
                    chapterResult = 1;
                }
                if (campaignList[i].TotalTimes > 0)
                {
                    chapterResult = -1;
                }

                // Drop progress is the share of possible hero and item drops already recorded,
                // capped at 1 and sent as a whole percent. 3 recorded of 4 possible gives 0.75, so
                // 75; 5 of 4 is capped to 100. With no possible drops it stays 0.
                float dropProgress = 0;
                int maxDrop = campaignList[i].Data.HeroDropList.Count + campaignList[i].Data.ItemDropList.Count;
                if (maxDrop > 0)
                {
                    dropProgress = ((float)campaignList[i].DropHistoryList.Count) / maxDrop;
                    dropProgress = dropProgress > 1.0f ? 1.0f : dropProgress;
                }
                // A drop history whose only entry is -1 forces the value to 100 whatever the ratio
                // is.
                if (campaignList[i].DropHistoryList.Count == 1 && campaignList[i].DropHistoryList[0] == -1)
                {
                    dropProgress = 1.0f;
                }
                int dropProgressIntValue = (int)(dropProgress * 100);

                GameObject hintRing = null;
                // On a prefix match, k is 0 for the first row and 1 otherwise, so the scroll moves
                // by (i - k) rows of 240 units. Rows 0 and 1 don't move; row 4 moves 720.
                if (HintIndex.Equals(campaignList[i].Data.Prefix))
                {
                    int k = Mathf.Max(0, Mathf.Min(i, 1));
                    hintRing = Instantiate(Resources.Load("prefabs/HintRing")) as GameObject;
                    menu.root.GetComponent<UIScrollView>().MoveRelative(new Vector3(0, (i - k) * 240, 0));
                    HintIndex = string.Empty;
                }
                Debug.Log("Level:" + i + " star: "+ campaignList[i].StarLevel);

                // Same sweep rule as in Update, applied here so that rows are right before the
                // first timer tick.
                bool isRush = true;
                if (campaignList[i].Data.Type == CampaignType.TimeLimit || campaignList[i].StarLevel < 3 || LocalCache.Gamer.VIPLevel < 1)
                {
                    isRush = false;
                }

                Item item = ItemHelper.getRushCoupon(LocalCache.Gamer);
                int count = 0;
                if (item != null && item.Number > 0 && campaignList[i].Data.Type != CampaignType.TimeLimit && campaignList[i].StarLevel >= 3)
                {
                    isRush = true;
                    count = item.Number;
                }

                // TimeLimit stages get a different background sprite name; all others use the
                // default.
                string backgroundIndex = "enemy_bg";
                if (campaignList[i].Data.Type == CampaignType.TimeLimit)
                {
                    string[] arr = campaignList[i].Data.Prefix.Split('-');
                    backgroundIndex = "huodong_bg1";
                }

                model.hero.HeroContainer boss = CampaignHelper.getBattleBoss(campaignList[i].Data.BattleID);
                string title = campaignList[i].Data.Description;
                // starNum sums the stars of the shown stages; for Elite chapters it is replaced
                // further down.
                starNum += campaignList[i].StarLevel;

                // Only the last row has awardDisplay set.
                bool awardDisplay = false;
                if (i == campaignList.Count - 1)
                    awardDisplay = true;

                // A DailyMaxNumber of 0 or less reaches the view as -1 remaining attempts, and the
                // sweep and enter checks skip the limit in that case. Otherwise remaining is
                // DailyMaxNumber - DailyTimes, for example 3 - 1 = 2.
                if (campaignList[i].Data.DailyMaxNumber <= 0)
                {
                    menu.updateChapterItem(i, chapterResult, campaignList[i].Data.CostEnergy, dropProgressIntValue, -1, campaignList[i].Data.Name, campaignList[i].StarLevel, hintRing, isRush, campaignList[i].Data.Prefix, backgroundIndex, title, boss, count, -1, awardDisplay, string.Empty);
                }
                else
                {
                    // The reset count is passed only for Elite stages, and only when the VIP level
                    // allows at least one reset. In every other case -1 goes in that slot.
                    int resetTimes = Calculation.Instance().GetEliteCampaignResetTimes(LocalCache.Gamer.VIPLevel);
                    if (resetTimes <= 0 || campaignList[i].Data.Type != CampaignType.Elite)
                    {
                        menu.updateChapterItem(i, chapterResult, campaignList[i].Data.CostEnergy, dropProgressIntValue, campaignList[i].Data.DailyMaxNumber - campaignList[i].DailyTimes, campaignList[i].Data.Name, campaignList[i].StarLevel, hintRing, isRush, campaignList[i].Data.Prefix, backgroundIndex, title, boss, count, -1, awardDisplay, string.Empty);
                    }
                    else
                    {
                        menu.updateChapterItem(i, chapterResult, campaignList[i].Data.CostEnergy, dropProgressIntValue, campaignList[i].Data.DailyMaxNumber - campaignList[i].DailyTimes, campaignList[i].Data.Name, campaignList[i].StarLevel, hintRing, isRush, campaignList[i].Data.Prefix, backgroundIndex, title, boss, count, campaignList[i].DailyResetTimes, awardDisplay, string.Empty);
                    }
                }
            }

            // Chapter totals come from the first stage's Prefix split on '-'. The first part is
            // the chapter number, and non-Elite lookups also use the second part. The maximum
            // counts 3 stars for each stage in the returned source list.
            int totalStar = 0;
            bool boxOpend = false;
            bool boxAvailable = false;
            if (campaignList.Count > 0)
            {
                string prefix = campaignList[0].Data.Prefix;
                string[] arr = prefix.Split('-');
                // For Elite, both the star count and the maximum come from the source list
                // returned for the chapter, not from the shown rows.
                if (campaignList[0].Data.Type == CampaignType.Elite)
                {
                    starNum = 0;
                    List<CampaignSource> campaignChapter = CampaignHelper.GetCampaignSourceByChapterInScene(int.Parse(arr[0]), campaignList[0].Data.Type);
                    totalStar = campaignChapter.Count * 3;
                    starNum = CampaignHelper.GetCampaignStarByCampaignSource(campaignChapter);
                }
                else
                {
                    // For non-Elite, the star count stays the sum of the shown rows; only the
                    // maximum comes from the source list.
                    List<CampaignSource> campaignChapter = CampaignHelper.GetCampaignSourceByChapter(int.Parse(arr[0]), int.Parse(arr[1]), campaignList[0].Data.Type);
                    totalStar = campaignChapter.Count * 3;
                }

                #region 星级宝箱
                RewardSource rewardSource = CYMEZO.Game.CampaignHelper.GetCampaignChapterReward(campaignList, campaignList[0].Data);
                // Box state: a pending Reward with the chapter reward's ID means it can be
                // claimed. No pending Reward but a RewardHistory entry means it was already
                // opened. Neither leaves both flags false.
                if (rewardSource != null)
                {
                    Reward campaignReward = LocalCache.Gamer.RewardList.Find(delegate(Reward r)
                        {
                            return r.RewardID == rewardSource.RewardID;
                        });
                    RewardHistory campaignRewardHistory = LocalCache.Gamer.RewardHistoryList.Find(delegate(RewardHistory r)
                        {
                            return r.RewardID == rewardSource.RewardID;
                        });
                    if (campaignReward == null && campaignRewardHistory != null)
                    {
                        boxOpend = true;
                    }
                    else if (campaignReward != null)
                    {
                        boxAvailable = true;
                    }
                }
                #endregion
            }
            // The three box states map to setStarBoxEnable(false, true) with coloured stars when
            // opened, (true, true) with coloured stars when claimable, and (true, false) with grey
            // stars otherwise.
            menu.setLabelStar(starNum, totalStar);
            menu.setStarBoxOpened(boxOpend);
            if (!boxOpend)
            {
                if (boxAvailable)
                {
                    menu.setStarGrey(false);
                    menu.setStarBoxEnable(true, true);
                }
                else
                {
                    menu.setStarGrey(true);
                    menu.setStarBoxEnable(true, false);
                }
            }
            else
            {
                menu.setStarGrey(false);
                menu.setStarBoxEnable(false, true);
            }
        }
    }

    //-------------------------------------callback methods---------------------------------------
    private void onInstantiated(GameObject window)
    {
        // This is the only caller of initData. The enter, reset, sweep and drop handlers receive
        // the row position as a string in arg.
        this.window = window;

        if (this.window != null)
        {
            this.window.transform.localPosition = new Vector3(0, 0, 0);

            menu = window.GetComponent<PopBattleChapterList>();
            menu.registButtonEnterClick(onEnterBattleClick);
            menu.registButtonResetClick(onResetBattleClick);
            // The button registered as Destory starts the sweep flow.
            menu.registButtonDestoryClick(onRushClick);
            menu.registButtonDropClick(onDropClick);
            menu.registButtonCloseClick(onCloseClick);
            menu.registButtonBoxClick(onBoxClick);

            initData();
        }
    }

    private void onRushPanelCloseClick(object arg)
    {
        rushPanel.close(null);
    }

    /// <summary>
    /// Opens the formation editor from the sweep panel with no enter callback. param[2] is true
    /// here and false in onEnterBattleClick.
    /// </summary>
    private void onRushPanelFormationClick(object arg)
    {
        rushPanel.close(null);
        object[] param = new object[5];
        param[0] = null;
        param[1] = windowFullBG;
        param[2] = true;
        param[3] = 1;
        param[4] = null;
        MainUIManager.getInstence().pushWindows("prefabs/menuControl/formationMenuControl", param);
    }

    /// <summary>
    /// arg is the requested sweep count as a string. The final count is the smallest of the
    /// request, the remaining daily attempts when the stage has a limit, and the coupons held
    /// capped at 10 (10 when none are held). Request 8, limit 5 with 2 used, and 4 coupons give
    /// min(4, min(3, 8)) = 3.
    /// </summary>
    private void onRushPanelRushClick(object arg)
    {
        if (arg != null)
        {
            int rushTime = int.Parse((string)arg);
            rushTimes = rushTime;
            Item item = ItemHelper.getRushCoupon(LocalCache.Gamer);
            int number = 0;
            if (battleCampaign.Data.DailyMaxNumber > 0)
            {
                number = Mathf.Max(0, Mathf.Min(battleCampaign.Data.DailyMaxNumber - battleCampaign.DailyTimes, rushTime));
            }
            else
            {
                number = rushTime;
            }
            int coupon = 0;
            if (item != null && item.Number > 0)
            {
                coupon = Mathf.Min(item.Number, 10);
            }
            else
            {
                coupon = 10;
            }
            rushTimes = Mathf.Max(0, Mathf.Min(coupon, number));

            int dailyAutoCampaignTimes = LocalCache.Gamer.DailyAutoCampaignTimes;
            int dailyMaxautoCampaignTimes = Calculation.Instance().GetDailyMaxAutoCampaignTimes(LocalCache.Gamer.VIPLevel);

            // Rejected when nothing can be swept or when the count would pass the daily limit of a
            // limited stage.
            if (rushTimes <= 0 || ((battleCampaign.DailyTimes + rushTimes > battleCampaign.Data.DailyMaxNumber) && battleCampaign.Data.DailyMaxNumber > 0))
            {
                TipsManager.GetInstance().ShowTips(model.TxtConstants.TXT_NOTENOUGHBATTLETIMES);
                return;
            }

            if (!UIDataManager.getInstance().getMainMenu().checkHaveEnoughHeroRoom(0, windowFullBG))
            {
                return;
            }

            // Energy is checked for all sweeps together: 6 energy per fight times 3 sweeps needs
            // 18. Like the hero room check, a failure returns without a message here.
            if (!UIDataManager.getInstance().getMainMenu().checkHaveEnoughEnergy(battleCampaign.Data.CostEnergy * rushTimes))
            {
                return;
            }

            // Without coupons the sweep is paid in gems. A purchase pop-up shows
            // AutoCampaignRMBCost times the count, and its callback BuyRushTimes sends the
            // request.
            if (item == null || item.Number <= 0)
            {
                List<object> objList = new List<object>();
                objList.Add(new OnEvent(BuyRushTimes));
                objList.Add(GlobalVar.AutoCampaignRMBCost * rushTimes + string.Empty);
                objList.Add(model.TxtConstants.TXT_USEGEMBUYRUSH);
                objList.Add((int)COTK.Game.MoneyType.GEM);
                MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/PopMainResourceBuyControl", objList, false, false);
                return;
            }

            // With coupons the request goes out at once; the waiting indicator stays up until
            // rushResult stops it.
            WaitingManager.getInstance().StartConnecting();
            DataSender.BattleRush(battleCampaign, rushTimes);
        }
    }

    private void BuyRushTimes(object arg)
    {
        WaitingManager.getInstance().StartConnecting();
        DataSender.BattleRush(battleCampaign, rushTimes);
    }

    [Observer(NotifyType.CampaignAuto)]
    public void rushResult(model.GameEvent evt)
    {
        WaitingManager.getInstance().StopConnecting();

        List<BattleInfo> battleList = (List<BattleInfo>)evt.getArgs()[2];
        int totalExp = 0;
        List<GameValue> rewardList = new List<GameValue>();
        List<ItemReward> dropRewardList = new List<ItemReward>();
        foreach (BattleInfo battle in battleList)
        {
            CampaignSource campaignSource = CampaignHelper.GetCampaignSourceByBattleID(LocalCache.Gamer, battle.BattleID);
            totalExp += Calculation.Instance().GetCampaignRewardExp(campaignSource);
            foreach (GameValue value in battle.ValueList)
            {
                // The first GameValue of each Type is added by reference and later ones are added
                // into that object. Values 50 and 30 of one type end as a single entry of 80.
                GameValue rewardValue = rewardList.Find(delegate(GameValue v)
                    {
                        return v.Type == value.Type;
                    });
                if (rewardValue != null)
                    rewardValue.Value += value.Value;
                else
                    rewardList.Add(value);
            }
            foreach (Item item in battle.DropList)
            {
                ItemReward itemReward = new ItemReward();
                itemReward.ItemID = item.ItemID;
                Debug.Log("itemID:"+item.ItemID);
                itemReward.Number = item.Number;
                dropRewardList.Add(itemReward);
            }
        }

        List<object> objList = new List<object>();
        objList.Add(rewardList);
        objList.Add(dropRewardList);
        objList.Add(new OnEvent(onRushFinishOver));
        objList.Add(totalExp);
        rushResultPanel = (PopBattleRushResultPanel)MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/battleRushResultControl", objList, false, false);
    }

    /// <summary>
    /// Called by the result panel to close itself; the null check covers a panel that was never
    /// created.
    /// </summary>
    private void onRushFinishOver(object arg)
    {
        if (rushResultPanel != null)
        {
            rushResultPanel.close(null);
        }
    }

    /// <summary>
    /// Checks run in order: daily limit reached, no win yet, fewer than 3 stars. Each failing check
    /// shows a message and stops. Only a stage that passes all three opens the sweep panel with its
    /// formation, sweep and close callbacks.
    /// </summary>
    private void onRushClick(object arg)
    {
        if (arg == null)
            return;

        int position = int.Parse((string)arg);

        battleCampaign = campaignList[position];

        if (battleCampaign.DailyTimes >= battleCampaign.Data.DailyMaxNumber && battleCampaign.Data.DailyMaxNumber > 0)
        {
            TipsManager.GetInstance().ShowTips(model.TxtConstants.TXT_NOTENOUGHBATTLETIMES);
            return;
        }

        if (battleCampaign.WinTimes <= 0)
        {
            MessageBoxManager.getInstance().Choose(model.TxtConstants.TXT_ATTENTION, LanguageCache.Get("TXT_RUSHNOWIN"), model.TxtConstants.TXT_YES, model.TxtConstants.TXT_NO, null, null, null, (int)MessageChooseType.CHOOSE_REGET);
        }
        else if (battleCampaign.StarLevel < 3)
        {
            MessageBoxManager.getInstance().Choose(model.TxtConstants.TXT_ATTENTION, LanguageCache.Get("TXT_RUSHNOTENOUGHSTAR"), model.TxtConstants.TXT_YES, model.TxtConstants.TXT_NO, null, null, null, (int)MessageChooseType.CHOOSE_REGET);
        }
        else
        {
            List<object> objList = new List<object>();
            objList.Add(battleCampaign);
            objList.Add(new OnEvent(onRushPanelFormationClick));
            objList.Add(new OnEvent(onRushPanelRushClick));
            objList.Add(new OnEvent(onRushPanelCloseClick));
            rushPanel = (PopBattleRushPanel)MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/battleRushMenuControl", objList, false, false);
        }
    }

    /// <summary>
    /// Claims the chapter box when a matching pending Reward exists, then waits for getRewardDone.
    /// If there is no pending Reward but a chapter reward exists, it shows a preview of the box
    /// contents instead.
    /// </summary>
    private void onBoxClick(object arg)
    {
        if (campaignList != null && campaignList.Count > 0)
        {
            RewardSource rewardSource = CYMEZO.Game.CampaignHelper.GetCampaignChapterReward(campaignList[0].Data);
            Reward campaignReward = null;
            if (rewardSource != null)
            {
                campaignReward = LocalCache.Gamer.RewardList.Find(delegate(Reward r)
                {
                    return r.RewardID == rewardSource.RewardID;
                });
            }
            if (campaignReward != null)
            {
                WaitingManager.getInstance().StartConnecting();
                DataSender.GetReward(campaignReward.RewardID);
            }
            else if (rewardSource != null)
            {
                List<object> objList = new List<object>();
                objList.Add(rewardSource.RewardValueList);
                objList.Add(rewardSource.RewardItemRewardList);
                objList.Add(null);
                objList.Add(0);
                objList.Add(model.TxtConstants.TXT_HINTREWARD);
                MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/rewardBoxControl", objList, true, false);
            }
        }
    }

    /// <summary>
    /// Returns the chapter reward ID for the first stage, or 0 when the list is null or empty or
    /// there is no chapter reward.
    /// </summary>
    private int getStarRewardID()
    {
        int rewardID = 0;
        if (campaignList != null && campaignList.Count > 0)
        {
            CampaignHistory campaign = campaignList[0];
            RewardSource rewardSource = CYMEZO.Game.CampaignHelper.GetCampaignChapterReward(campaignList, campaign.Data);
            if (rewardSource != null)
            {
                rewardID = rewardSource.RewardID;
            }
        }
        return rewardID;
    }

    [Observer(NotifyType.RewardGet)]
    public void getRewardDone(model.GameEvent evt)
    {
        int rewardID = (int)evt.getArgs()[0];
        WaitingManager.getInstance().StopConnecting();
        List<RewardSource> rewardList = (List<RewardSource>)SourceCache<RewardSource>.GetSourceList();
        RewardSource rSource = rewardList.Find(delegate(RewardSource r)
        {
            return r.RewardID == rewardID;
        });
        List<object> objList = new List<object>();
        objList.Add(rSource.RewardValueList);
        objList.Add(rSource.RewardItemRewardList);
        objList.Add(null);
        objList.Add(0);
        objList.Add(model.TxtConstants.TXT_GET);
        MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/rewardBoxControl", objList, true, false);
        if (menu != null)
        {
            menu.setStarBoxOpened(true);
            menu.setStarBoxEnable(false, true);
        }
    }

    /// <summary>
    /// Shows the drop panel for the row at the parsed position; it also sets battleCampaign.
    /// </summary>
    private void onDropClick(object arg)
    {
        if (arg == null)
            return;

        int position = int.Parse((string)arg);

        battleCampaign = campaignList[position];

        List<object> objList = new List<object>();
        objList.Add(battleCampaign);
        objList.Add(new OnEvent(onDropFinishOver));
        dropPanel = (PopBattleDropPanel)MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/battleDropMenuControl", objList, false, false);
    }

    private void onDropFinishOver(object arg)
    {
        if (dropPanel != null)
        {
            dropPanel.close(null);
        }
    }

    /// <summary>
    /// Blocks entry when a limited stage has used all its daily attempts, for example DailyTimes 3
    /// with DailyMaxNumber 3. Otherwise it opens the formation editor and passes BattleFieldEnter
    /// as its callback.
    /// </summary>
    private void onEnterBattleClick(object arg)
    {
        if (arg == null)
            return;

        int position = int.Parse((string)arg);

        battleCampaign = campaignList[position];

        if (battleCampaign.DailyTimes >= battleCampaign.Data.DailyMaxNumber && battleCampaign.Data.DailyMaxNumber > 0)
        {
            TipsManager.GetInstance().ShowTips(model.TxtConstants.TXT_NOTENOUGHBATTLETIMES);
            return;
        }

        object[] param = new object[5];
        param[0] = new OnEvent(BattleFieldEnter);
        param[1] = windowFullBG;
        param[2] = false;
        param[3] = 1;
        param[4] = null;
        MainUIManager.getInstence().pushWindows("prefabs/menuControl/formationMenuControl", param);
    }

    /// <summary>
    /// arg holds the formation window's reference object and the chosen formation ID. The method
    /// checks hero room, energy for one fight and a non-empty formation 1. It then records where to
    /// return after the battle and sends the enter request; OnBattleLoaded loads the battle scene
    /// afterwards.
    /// </summary>
    private void BattleFieldEnter(object arg)
    {
        if (arg == null)
            return;
        List<object> objList = (List<object>)arg;
        GameObject campaignMenuReference = (GameObject)objList[0];
        int formationID = (int)objList[1];
        if (!UIDataManager.getInstance().getMainMenu().checkHaveEnoughHeroRoom(0, campaignMenuReference))
        {
            return;
        }

        if (!UIDataManager.getInstance().getMainMenu().checkHaveEnoughEnergy(battleCampaign.Data.CostEnergy))
        {
            return;
        }

        List<FormationHero> heroInFormation = HeroHelper.GetFormationHeroList(LocalCache.Gamer, 1);
        if (heroInFormation.Count <= 0)
        {
            MessageBoxManager.getInstance().Choose(model.TxtConstants.TXT_ATTENTION, model.TxtConstants.TXT_FORMATION_INVALID, model.TxtConstants.TXT_YES, model.TxtConstants.TXT_NO, null, null, null, (int)MessageChooseType.CHOOSE_REGET);
            return;
        }

        // The return ID depends on whether the stage's Normal counterpart, found by Prefix, is the
        // player's latest stage. If it is, the ID is the Prefix plus "-1". Otherwise a Normal
        // stage keeps three Prefix parts ("1-2-3" stays "1-2-3") and other types keep two ("1-2").
        CampaignHistory historyCampaign = CampaignHelper.GetCampaignLast(LocalCache.Gamer);
        CampaignSource companySource = CampaignHelper.GetCampaignSourceByPrefix(battleCampaign.Data.Prefix, CampaignType.Normal);
        Redirection lastPos = new Redirection();
        if (battleCampaign.Data.Type == CampaignType.Elite)
        {
            lastPos.Type = RedirectionType.EliteCampaign;
        }
        else if (battleCampaign.Data.Type == CampaignType.Normal)
        {
            lastPos.Type = RedirectionType.Campaign;
        }
        else
        {
            lastPos.Type = RedirectionType.TimeLimitCampaign;
        }

        string[] prefArr = battleCampaign.Data.Prefix.Split('-');
        if (companySource != null && historyCampaign.CampaignID == companySource.CampaignID)
        {
            lastPos.ID = battleCampaign.Data.Prefix + "-" + 1;
        }
        else
        {
            if (battleCampaign.Data.Type == CampaignType.Normal)
            {
                lastPos.ID = prefArr[0] + "-" + prefArr[1] + "-" + prefArr[2];
            }
            else if (battleCampaign.Data.Type == CampaignType.Elite)
            {
                lastPos.ID = prefArr[0] + "-" + prefArr[1];
            }
            else
            {
                lastPos.ID = prefArr[0] + "-" + prefArr[1];
            }
        }
        // Returns of the TimeLimitCampaign type always get an empty ID, whatever was built above.
        if (lastPos.Type == RedirectionType.TimeLimitCampaign)
        {
            lastPos.ID = string.Empty;
        }
        UIDataManager.getInstance().setLastPos(lastPos);

        WaitingManager.getInstance().StartConnecting();
        DataSender.EnterCampaign(battleCampaign.Data.CampaignID, formationID);
    }

    /// <summary>
    /// A reset is refused once DailyResetTimes reaches the VIP maximum. Otherwise the gem price of
    /// the next reset, based on resets already bought, is offered in a purchase pop-up whose
    /// callback is onResetBattleDone.
    /// </summary>
    private void onResetBattleClick(object arg)
    {
        if (arg == null)
            return;

        int position = int.Parse((string)arg);

        battleCampaign = campaignList[position];

        int resetMax = Calculation.Instance().GetEliteCampaignResetTimes(LocalCache.Gamer.VIPLevel);
        int gemCost = Calculation.Instance().GetEliteCampaignResetCost(battleCampaign.DailyResetTimes);

        if (battleCampaign.DailyResetTimes >= resetMax)
        {
            MessageBoxManager.getInstance().Choose(model.TxtConstants.TXT_ATTENTION, model.TxtConstants.TXT_RESETMAX, model.TxtConstants.TXT_YES, model.TxtConstants.TXT_NO, null, null, null, (int)MessageChooseType.CHOOSE_REGET);
        }
        else
        {
            List<object> objList = new List<object>();
            objList.Add(new OnEvent(onResetBattleDone));
            objList.Add(gemCost + string.Empty);
            objList.Add(model.TxtConstants.TXT_USERMBBUYRESET);
            objList.Add((int)COTK.Game.MoneyType.GEM);
            MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/PopMainResourceBuyControl", objList, false, false);
        }
    }

    /// <summary>
    /// Sends the reset for battleCampaign; the new counts arrive through OnBattleRenew.
    /// </summary>
    private void onResetBattleDone(object arg)
    {
        DataSender.ResetCampaign(battleCampaign.Data.CampaignID);
    }

    [Observer(NotifyType.CampaignRenewHistory)]
    public void OnBattleRenew(model.GameEvent evt)
    {
        resetCampaignList();
    }

    /// <summary>
    /// Copies four counters from the cached histories into the existing list objects, which keeps
    /// list order and row positions. Stages missing from the cache keep their old values. StarLevel
    /// and the drop history are not copied.
    /// </summary>
    private void resetCampaignList()
    {
        foreach (CampaignHistory campaign in campaignList)
        {
            CampaignHistory newCampaign = LocalCache.Gamer.CampaignHistoryList.Find(delegate(CampaignHistory c)
            {
                return c.CampaignID == campaign.CampaignID;
            });
            if (newCampaign == null)
            {
                continue;
            }
            campaign.DailyResetTimes = newCampaign.DailyResetTimes;
            campaign.DailyTimes = newCampaign.DailyTimes;
            campaign.TotalTimes = newCampaign.TotalTimes;
            campaign.WinTimes = newCampaign.WinTimes;
        }
        refreshList();
    }

    private void onCloseClick(object arg)
    {
        close(null);
    }

    [Observer(NotifyType.BattleLoaded)]
    public void OnBattleLoaded(model.GameEvent evt)
    {
        model.GameManager.getInstance().introductionManager.UpdateIntro(COTK.IntroImpl.IntroductionConstants.ON_BATTLE_ENTER);

        ClientNotifier.Instance().Unbind<PopBattleChapterListManager>(this);
        
        WaitingManager.getInstance().StopConnecting();
        SceneManager.getInstence().loadScene(SceneType.ARENA);
    }

    [Observer(NotifyType.ShopUpdate)]
    public void OnShopUpdate(model.GameEvent evt)
    {
        // Opens the shop only when the update type is 2.
        int type = (int)evt.getArgs()[0];
        if (type == 2)
        {
            UIDataManager.getInstance().getMainMenu().openShopMaster();
        }
    }
}
