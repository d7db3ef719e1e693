/*
 * Runs the town screen: it binds every button on the UIVillage view to a handler that opens a
 * window, and it listens for player-state notifications. Most notifications only set needRefresh.
 * Update applies that flag on the next frame, and about once a second it also advances the energy
 * refill timer and shows or hides the charge hint. initOpenData is the entry sequence after login.
 * It checks sign-in and VIP rewards, loads the leader's head icon, sends the startup server
 * queries, and then opens at most one of the level-up unlock popup, shop master, report and
 * introduction. The purchase handlers share checkHaveEnoughResource, which checks a balance before
 * a request is sent and otherwise offers a shortcut to buy more.
 */
using UnityEngine;
using COTK.IntroImpl;
using COTK;
using COTK.Controllers;
using CYMEZO.Game;
using model;
using System.Collections.Generic;
using COTK.Utils;
using System.Linq;
using DrasaNia.Framework;
using ui;
using utils;
using CYMEZO.UIData;
using System;
using System.Text.RegularExpressions;
using model.hero;

/// <summary>
/// Extends NUIManager, which supplies the anchor transform used by LoadHead. Everything this class
/// shows is written through the village view reference assigned in the scene.
/// </summary>
public class FarmUIManager : NUIManager
{
    /// <summary>
    /// Resource name passed to UIManager.openUI in LoadHead. The loaded prefab supplies the atlas
    /// objects that the player head icon is cloned from.
    /// </summary>
    protected const string HEROITEM_PREFAB = "heroHeadPrefab";
    public UIVillage village;
    public Transform uiCenter;

    /// <summary>
    /// Tab indices passed to village.updateMenulist so the bottom menu highlights the section just
    /// opened. MENULIST_WAR has no handler in this class that passes it.
    /// </summary>
    private static readonly int MENULIST_HOME = 0;
    private static readonly int MENULIST_HERO = 1;
    private static readonly int MENULIST_GACHA = 2;
    private static readonly int MENULIST_ARENA = 3;
    private static readonly int MENULIST_QUEST = 4;
    private static readonly int MENULIST_WAR = 5;

    /// <summary>
    /// Recorded by GamerQuerySign from its needShow argument just before the sign request is sent.
    /// </summary>
    private bool needShowSignin = true;
    /// <summary>
    /// Stays false until refreshUserData has run once, so the per-second energy timer in Update
    /// never writes to labels that have not been filled.
    /// </summary>
    private bool MenuLoaded = false;
    /// <summary>
    /// Set by the notification handlers and used by Update, so several notifications in one frame
    /// cost only one refreshUserData call.
    /// </summary>
    private bool needRefresh = false;
    /// <summary>
    /// Time.time of the last timer pass in Update, which throttles that block to roughly one run
    /// per second.
    /// </summary>
    private float lastTime = 0;
    protected GameObject[] heroItems;
    protected HeroHeadPrefab heroList;
    /// <summary>
    /// Static, so the last signed day survives when a new town screen is created. signOver writes
    /// it, while checkSigninVipReward uses its own local of the same name.
    /// </summary>
    private static int signDay = 0;
    private List<OnEvent> startWindows = new List<OnEvent>();
    /// <summary>
    /// Holds a name that passed validation in OnNickNameDone until OnNickNameChange sends it, which
    /// may happen after an extra cost confirmation popup.
    /// </summary>
    private string nickName = "";
    /// <summary>
    /// Kept so GamerChangeNameDone can refresh the name shown in the player-info popup if that
    /// popup is still open.
    /// </summary>
    private PopMainPlayerInfoManager PopPlayerInfo;
    /// <summary>
    /// Set only after the head prefab has loaded, so FormationUpdate notifications that arrive
    /// earlier do not call initHead with an empty heroItems array.
    /// </summary>
    private bool isHeadLoaded = false;
    /// <summary>
    /// Created once in initHead and then reused. Later formation changes only update its content.
    /// </summary>
    private GameObject playerHead;

    private UISigninManager signinMrg;
    /// <summary>
    /// Gates checkAndOpenBroadCast. initOpenData sets it, and so does the sign-in window's close
    /// callback.
    /// </summary>
    private bool isShowReport = false;

    /// <summary>
    /// Makes openShopMaster a one-time action for the lifetime of this instance.
    /// </summary>
    private bool isShopMasterOpened = false;

    /// <summary>
    /// Button callbacks and the notifier binding are set up in Awake, so they exist before Start,
    /// or any other object's Start, can trigger them.
    /// </summary>
    void Awake()
    {
        initData();
    }

    // Use this for initialization
    void Start()
    {
        // Start plays the looping town music and sends a FormationUpdate with argument 1. The
        // handler here ignores that event until the head has loaded. refreshUserData then fills
        // the labels and sets MenuLoaded, which enables the energy timer.
        AudioManager.getInstance().Play(AudioConstants.MUSIC_TOWN, true);
        GameEvent evt = new GameEvent();
        evt.addArgs(1);
        ClientNotifier.Instance().NotifyAll(NotifyType.FormationUpdate, evt);
        refreshUserData();
    }

    void Update()
    {
        // Refreshes the labels here instead of inside each notification handler, so the work
        // happens once per frame at most.
        if (needRefresh)
        {
            refreshUserData();
            needRefresh = false;
        }

        try
        {
            // Example: if lastTime is 10.2, the block runs again only once Time.time passes 11.2.
            if (MenuLoaded && Time.time - lastTime > 1f)
            {
                lastTime = Time.time;

                // Remains zero unless the next energy restore time is still in the future, so the
                // reward-time label reads zero in every other case.
                TimeSpan ts = new TimeSpan(0);
                DateTime nextEnergyTime = LocalCache.Gamer.NextEnergyRestoreTime;
                // The countdown runs only while energy is below MaxEnergy. At or above it the
                // recovery label is cleared.
                if (LocalCache.Gamer.MaxEnergy > LocalCache.Gamer.Energy)
                {
                    // While server time is still before the restore time, only the remaining time
                    // is shown. Once it has passed, restored energy is added locally without
                    // waiting for the server.
                    if (LocalCache.Server.ServerTime.CompareTo(nextEnergyTime) < 0)
                    {
                        ts = nextEnergyTime - LocalCache.Server.ServerTime;
                        village.setRecoveryTime(TimeSpanHelpers.FormatHHDDSS(ts));
                    }
                    else
                    {
                        int maxEnergy = Calculation.Instance().GetMaxEnergy(LocalCache.Gamer.Level);
                        // Energy earned since nextEnergyTime is added and capped at the level's
                        // maximum. Example: Energy 40, energyAdd 5, max 42 gives 42. The next
                        // restore time then restarts at server time plus
                        // GlobalVar.EnergyRestoreDuration.
                        int energyAdd = Calculation.Instance().CalculateEnergy(LocalCache.Server.ServerTime, nextEnergyTime ,maxEnergy);
                        LocalCache.Gamer.Energy = Mathf.Min(LocalCache.Gamer.Energy + energyAdd, maxEnergy);
                        LocalCache.Gamer.NextEnergyRestoreTime = LocalCache.Server.ServerTime.AddSeconds(GlobalVar.EnergyRestoreDuration);

                        if (LocalCache.Gamer.Energy > maxEnergy)
                        {
                            // [00ff00]…[-] is NGUI colour markup. It paints the current value
                            // green when it is above the maximum.
                            village.setPhysicalPower("[00ff00]" + LocalCache.Gamer.Energy + "[-]/" + maxEnergy);
                        }
                        else
                        {
                            village.setPhysicalPower(LocalCache.Gamer.Energy + "/" + maxEnergy);
                        }
                        // In this class, slider index 1 always carries energy and index 0 carries
                        // experience, as in refreshUserData.
                        village.setSliderValue(LocalCache.Gamer.Energy, maxEnergy, 1);
                    }
                }
                else
                {
                    village.setRecoveryTime(string.Empty);
                }
                village.setNextRewardTime(TimeSpanHelpers.FormatMMSS(ts));
                
                bool isFirstChargeValid = false;
                // The charge hint stays visible while the recorded charged total is zero or below.
                if (LocalCache.Gamer.VIPData.ChargedRMB <= 0)
                {
                    isFirstChargeValid = true;
                }

                if (!isFirstChargeValid)
                {
                    NGUItools.ShowGameObject(village.ChargeHint, false);
                }
                else
                {
                    NGUItools.ShowGameObject(village.ChargeHint, true);
                }
            }
        }
        catch (Exception ex)
        {
            // Logging the exception keeps Update running, so the next one-second pass tries again.
            Debug.LogError(ex);
        }
    }

    /// <summary>
    /// Each regist call stores a handler from this class on a village button. Handlers receive an
    /// object argument whose meaning depends on the button.
    /// </summary>
    public void initData()
    {
        village.registArenaClick(menuCreateArena);
        village.registShopClick(menuCreateShop);
        village.registHomeClick(menuBackHome);
        village.registHeroEnterClick(menuCreateHeroEnter);
        village.registItemEnterClick(menuCreateItemEnter);
        village.registFormationEnterClick(menuCreateFormationEnter);
        village.registBattleClick(menuCreateBattle);
        village.registChallengeClick(menuCreateChallenge);
        village.registGachaClick(menuCreateGacha);
        village.registMessageClick(menuCreateMessage);
        village.registQuestClick(menuCreateQuest);
        village.registDailyQuestClick(menuCreateDailyQuest);
        village.registGiftClick(menuCreateBroadCast);
        village.registPhySliderClick(OnPhySliderClick);
        village.registEnergyClick(OnBuyEnergyClick);
        village.registBuyGemClick(OnChargeClick);
        village.registBuyMoneyClick(OnBuyMoneyClick);
        village.registGetRewardClick(OnGetRewardClick);
        village.registPlayerInfoClick(OnPlayerInfoClick);

        village.registActiveClick(menuCreateSignin);
        village.registConfigClick(OnSettingClick);

        village.registArenaRankClick(OnArenaRankClick);
        village.registLegendClick(menuCreateLegend);
        village.registRewardClick(menuCreateReward);
        village.registActiveSPClick(menuCreateActiveSP);
        village.registHeroChipsClick(menuCreateHeroChip);
        village.registHeroFusionClick(menuCreateHeroFusion);
        village.registActiveSPOpenClick(menuCreateActiveSPOpenMenu);
        village.registTowerClick(menuCreateTower);
        village.registActiveGachaClick(menuCreateActiveGachaMenu);
        village.registChatClick(menuCreateChatMenu);
        village.registItemFusionClick(menuCreateItemFusion);
        village.registBlackShopClick(menuCreateBlackShop);
        village.registGuildClick(menuCreateGuild);

        // Registers this instance as the main menu with UIDataManager.
        UIDataManager.getInstance().setMainMenu(this);
        // Paired with the Unbind in OnDestroy, so the notifier does not keep this instance bound
        // after the scene object is destroyed.
        ClientNotifier.Instance().Bind<FarmUIManager>(this);
    }
    public void OnDestroy()
    {
        ClientNotifier.Instance().Unbind<FarmUIManager>(this);
    }

    [Observer(NotifyType.RefreshOnlineRewardTime)]
    public void RefreshOnlineRewardTime(GameEvent evt)
    {
        // The first argument is a delay in seconds. The next online reward time is that many
        // seconds after the current server time.
        int limit = (int)evt.getArgs()[0];
        DateTime nextTime = LocalCache.Server.ServerTime.AddSeconds(limit);
        UIDataManager.getInstance().setNextOnlineReward(nextTime);
    }

    [Observer(NotifyType.SpecialActivityQueryDailyGacha)]
    public void QueryGachaDone(GameEvent evt)
    {
        WaitingManager.getInstance().StopConnecting();
        List<DailyGachaData> dailyGacha = (List<DailyGachaData>)evt.getArgs()[0];
        // Only the first entry is read, and an empty list leaves the stored time unchanged.
        // DateTime.MaxValue acts as a time that is never reached once the reward has been taken.
        if (dailyGacha.Count > 0)
        {
            if (dailyGacha[0].HasRewarded)
            {
                UIDataManager.getInstance().setDaliyGachaTime(DateTime.MaxValue);
            }
            else
            {
                UIDataManager.getInstance().setDaliyGachaTime(dailyGacha[0].GetTime);
            }
        }
    }

    [Observer(NotifyType.GamerLogin)]
    public void OnLogin(GameEvent evt)
    {
        needRefresh = true;
    }

    [Observer(NotifyType.GamerGainVIPExp)]
    public void onGamerGainVipExp(GameEvent evt)
    {
        // The first argument is the number of VIP levels gained, so the previous level is VIPLevel
        // minus that gap.
        int levelgap = (int)evt.getArgs()[0];
        if (levelgap > 0)
        {
            checkSigninVipReward();

            // Runs only on a real VIP level-up: it checks whether the new VIP level unlocks a
            // second sign-in reward, asks the server for fresh gamer info, and opens the VIP
            // popups. needRefresh is set in every case.
            DataSender.RefreshGamerInfo();

            checkVipUpOpen(LocalCache.Gamer.VIPLevel - levelgap, LocalCache.Gamer.VIPLevel);
        }
        needRefresh = true;
    }
    /// <summary>
    /// Always opens the VIP level-up popup with the new level as a string. It then adds up every
    /// VIP level-up reward in the range above exVip and up to nowVip into one reward box.
    /// </summary>
    private void checkVipUpOpen(int exVip, int nowVip)
    {
        List<object> param = new List<object>();
        param.Add(nowVip + "");
        MainUIManager.getInstence().createPopWindows("prefabs/menuControl/PopMainVIPUpControl", param, true, false);

        // Example: exVip 2 and nowVip 4 select the rewards whose CompareValue is 3 or 4, so a jump
        // of two levels pays out both tiers.
        List<RewardSource> lstRS = SourceCache<RewardSource>.GetSourceList().ToList().FindAll(s => s.Type == RewardType.VIPLevelUpReward && s.CompareValue > exVip && s.CompareValue <= nowVip);
        if (lstRS != null && lstRS.Count > 0)
        {
            param = new List<object>();
            List<GameValue> lstGV = new List<GameValue>();
            List<ItemReward> lstIR = new List<ItemReward>();
            foreach (RewardSource rs in lstRS)
            {
                foreach (GameValue gv in rs.RewardValueList)
                {
                    // Merges entries by value type, so two tiers that each give money appear as
                    // one summed line. New GameValue copies are created so the cached reward
                    // definitions are never changed.
                    GameValue ingv = lstGV.Find(c => c.Type == gv.Type);
                    if (ingv != null)
                    {
                        ingv.Value += gv.Value;
                    }
                    else
                    {
                        GameValue newVG = new GameValue();
                        newVG.Type = gv.Type;
                        newVG.Value = gv.Value;
                        lstGV.Add(newVG);
                    }
                }
                foreach (ItemReward ir in rs.RewardItemRewardList)
                {
                    // Merges items by ItemID in the same way and builds new ItemReward objects
                    // rather than changing the source list.
                    ItemReward inir = lstIR.Find(c => c.ItemID == ir.ItemID);
                    if (inir != null)
                    {
                        inir.Number += ir.Number;
                    }
                    else
                    {
                        ItemReward newVG = new ItemReward();
                        newVG.ItemID = ir.ItemID;
                        newVG.Number = ir.Number;
                        lstIR.Add(newVG);
                    }
                }
            }

            // The reward box expects five entries in this order: value list, item list, null, 0,
            // then the title text. signOver uses the same layout.
            param.Add(lstGV);
            param.Add(lstIR);
            param.Add(null);
            param.Add(0);
            param.Add(TxtConstants.TXT_GET_VIP_REWARD);
            MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/rewardBoxControl", param, true, true);
        }
    }

    /// <summary>
    /// Finds the sign-in reward for today's streak day. If the player is still allowed another
    /// claim and meets its VIP requirement, it sends a silent sign request.
    /// </summary>
    private void checkSigninVipReward()
    {
        int signDay = LocalCache.Gamer.ContinueSignDay;
        List<RewardSource> lstRS = (List<RewardSource>)SourceCache<RewardSource>.GetSourceList();
        lstRS = lstRS.FindAll(r => r.Type == RewardType.Sign);
        RewardSource rs = lstRS.Find(r => r.CompareValue == signDay);

        if (rs != null)
        {
            // A reward with RelatedValue above 0 can be claimed twice a day. The second claim
            // needs VIPLevel of at least RelatedValue. Example: RelatedValue 3, one claim already
            // made and VIP 3 means another request is sent.
            int maxTimes = rs != null ? (rs.RelatedValue > 0 ? 2 : 1) : 1;

            if (LocalCache.Gamer.DailySignRewardTimes < maxTimes && LocalCache.Gamer.VIPLevel >= rs.RelatedValue)
            {
                GamerQuerySign(false, false);
                return;
            }
        }
    }

    [Observer(NotifyType.GamerGainExp)]
    public void onGamerGainExp(GameEvent evt)
    {
        // The refresh is set even when levelgap is 0. initOpenData relies on this by sending a
        // zero-gap event only to trigger a refresh.
        needRefresh = true;
        int levelgap = (int)evt.getArgs()[0];
        if (levelgap > 0)
        {
            // Reaching or passing level 10 sends a sign request with isForce true and clears the
            // pending report flag.
            if (LocalCache.Gamer.Level >= 10 && LocalCache.Gamer.Level - levelgap < 10)
            {
                GamerQuerySign(false, true);

                UIDataManager.getInstance().setNeedReport(false);
            }

            AudioManager.getInstance().PlaySound(AudioConstants.SOUND_PLAYERLEVELUP);

            // The popup gets three strings in the form old->new for level, energy and max energy.
            // Example: a gap of 1 at level 10 gives "9->[00ff00]10[-]". The old energy value is
            // worked out by subtracting the energy restored by the level-up from the current
            // energy.
            int exLv = LocalCache.Gamer.Level - levelgap;
            List<object> param = new List<object>();
            param.Add(exLv + "->[00ff00]" + LocalCache.Gamer.Level + "[-]");
            int exE = Calculation.Instance().GetGamerLevelUpRestoreEnergy(LocalCache.Gamer.Level - levelgap, LocalCache.Gamer.Level);
            param.Add((LocalCache.Gamer.Energy - exE) + "->[00ff00]" + LocalCache.Gamer.Energy + "[-]");
            param.Add(Calculation.Instance().GetMaxEnergy(exLv) + "->[00ff00]" + Calculation.Instance().GetMaxEnergy(LocalCache.Gamer.Level) + "[-]");
            MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/PopMainLevelUpControl", param, true, false);

            // After the popup, checks whether the new level unlocks a feature and queues that
            // popup as well.
            checkOpenLevelUpUnlock();
        }
    }
    [Observer(NotifyType.GamerChangeEnergy)]
    public void onGamerChangeEnergy(GameEvent evt)
    {
        needRefresh = true;
    }
    [Observer(NotifyType.GamerChangeRMB)]
    public void onGamerChangeRMB(GameEvent evt)
    {
        AudioManager.getInstance().PlaySound(AudioConstants.SOUND_GAINRMB);
        needRefresh = true;
    }
    [Observer(NotifyType.GamerChangeMoney)]
    public void onGamerChangeMoney(GameEvent evt)
    {
        AudioManager.getInstance().PlaySound(AudioConstants.SOUND_GAINMONEY);
        needRefresh = true;
    }
    [Observer(NotifyType.GamerChangeGameValue)]
    public void onGamerChangeGameValue(GameEvent evt)
    {
        needRefresh = true;
    }
    [Observer(NotifyType.GamerBuyMoney)]
    public void onGamerBuyMoney(GameEvent evt)
    {
        // Ends the waiting indicator that onBuyMoneyDone and onBuyMoneyChainDone start before
        // their request.
        WaitingManager.getInstance().StopConnecting();
        needRefresh = true;
    }

    [Observer(NotifyType.GamerSign)]
    public void signOver(GameEvent evt)
    {
        // Handles the server's reply to a sign request. It closes the waiting indicator started by
        // GamerQuerySign and shows the reward for the current streak day.
        WaitingManager.getInstance().StopConnecting();
        signDay = LocalCache.Gamer.ContinueSignDay;
        int frameNum = (int)evt.getArgs()[0];
        // The multiplier argument is clamped to at least 1, so a 0 still pays one set. Example: a
        // reward value of 100 with multiplier 2 shows 200.
        frameNum = Mathf.Max(1, frameNum);
        RewardSource rs = ItemHelper.getRewardSource(RewardType.Sign,signDay);
        List<object> param1 = new List<object>();

        List<GameValue> gv = new List<GameValue>();
        // Copies each reward into new objects before scaling, so the cached reward definition
        // keeps its base values.
        foreach (GameValue tmp in rs.RewardValueList)
        {
            GameValue cur = new GameValue();
            cur.Type = tmp.Type;
            cur.Value = tmp.Value * frameNum;
            gv.Add(cur);
        }
        List<ItemReward> ir = new List<ItemReward>();
        foreach (ItemReward tmp in rs.RewardItemRewardList)
        {
            ItemReward cur = new ItemReward();
            cur.ItemID = tmp.ItemID;
            cur.Number = tmp.Number * frameNum;
            ir.Add(cur);
        }
        param1.Add(gv);
        param1.Add(ir);
        param1.Add(null);
        param1.Add(0);
        param1.Add(model.TxtConstants.TXT_GET);
        MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/rewardBoxControl", param1, true, true);
    }
    /// <summary>
    /// Opens the sign-in window with tab 0 and a close callback, and keeps the manager it returns.
    /// Closing the window re-enables the report popup through SigninClose.
    /// </summary>
    private void openSignin(object arg)
    {
        List<object> param3 = new List<object>();
        param3.Add(0);
        param3.Add(new OnEvent(SigninClose));
        signinMrg = (UISigninManager)MainUIManager.getInstence().pushWindows("prefabs/menuControl/signinMenuControl", param3);
    }

    private void SigninClose(object arg)
    {
        isShowReport = true;
    }
    /// <summary>
    /// Rebuilds every header label from LocalCache.Gamer and sets MenuLoaded. It is called from
    /// Start and from Update whenever needRefresh is set.
    /// </summary>
    public void refreshUserData()
    {
        village.setPlayerLv(LocalCache.Gamer.Level + "");
        village.setGem(LocalCache.Gamer.RMB + "");
        // Experience is shown relative to the current level. Example: thresholds of 1000 for this
        // level and 1500 for the next, with Exp at 1200, give a slider of 200 out of 500.
        int nextLv = Calculation.Instance().GetLevelExp(LocalCache.Gamer.Level + 1, ExpType.Gamer, null, 100);
        int currentLv = Calculation.Instance().GetLevelExp(LocalCache.Gamer.Level, ExpType.Gamer, null, 100);
        int currentValue = LocalCache.Gamer.Exp - currentLv;
        village.setSliderValue(currentValue, nextLv - currentLv, 0);
        // Money lives in the ValueList. A missing entry is shown as 0.
        GameValue gv = LocalCache.Gamer.ValueList.Find(p => p.Type == GameValueType.Money);
        int numValue = 0;
        if (gv != null)
        {
            numValue = gv.Value;
        }
        village.setSilver(numValue + "");

        village.setSliderValue(LocalCache.Gamer.Energy, LocalCache.Gamer.MaxEnergy, 1);

        if (LocalCache.Gamer.Energy > LocalCache.Gamer.MaxEnergy)
        {
            village.setPhysicalPower("[00ff00]" + LocalCache.Gamer.Energy + "[-]/" + LocalCache.Gamer.MaxEnergy);
        }
        else
        {
            village.setPhysicalPower(LocalCache.Gamer.Energy + "/" + LocalCache.Gamer.MaxEnergy);
        }

        village.setUserName(LocalCache.Gamer.Name);
        village.setVIPLv("VIP" + LocalCache.Gamer.VIPLevel + "");

        MenuLoaded = true;
    }
    /// <summary>
    /// Runs once the town is entered after login. The order matters: the sign and VIP checks and
    /// announcements come first, then the background queries, and only then the popups, each opened
    /// only if no earlier one is already showing.
    /// </summary>
    public void initOpenData()
    {
        AudioManager.getInstance().PlaySound(AudioConstants.SOUND_ENTERGAME);
        isShowReport = true;
        // The VIP extra-claim check runs only when TimeUtil.checkNeedSign reports no sign is
        // needed.
        if (!TimeUtil.checkNeedSign())
        {
            checkSigninVipReward();
        }
        UIAnnouncementManager am = village.AnnouncementBar.GetComponent<UIAnnouncementManager>();
        // Text-type announcements are filtered out of the scrolling bar, as in AnnouncementUpdate
        // and NewAnnouncement.
        am.setAnnouncement(LocalCache.AnnouncementList.FindAll(a => a.Type != AnnouncementType.Text).ToList());
        // Creates a new scene object carrying a MainTickManager, then sends a tick to the server.
        GameObject tickObj = new GameObject();
        MainTickManager tickObjControl = tickObj.AddComponent<MainTickManager>();
        DataSender.Tick();

        LoadHead();
        // Sends a GamerGainExp event with a gap of 0. onGamerGainExp then only sets needRefresh,
        // because its level-up branch needs a gap above 0.
        GameEvent evt = new GameEvent();
        evt.addArgs(0);
        evt.addArgs(0);
        ClientNotifier.Instance().NotifyAll(NotifyType.GamerGainExp, evt);

        // Gacha, mail, hero wiki and block-list queries are sent only when the local cache is
        // still empty, or for the wiki when the first-gallery flag is set, so re-entering town
        // does not fetch them again.
        if (LocalCache.Gamer.GachaList.Count <= 0)
        {
            DataSender.QueryGachaList();
        }

        DataSender.QuerySpecialActivity(-1);

        if (!LocalCache.Gamer.mailInit)
        {
            DataSender.QueryMailList();
        }
        if (LocalCache.Gamer.HeroWikiList.Count <= 0 || UIDataManager.getInstance().CheckIsFirstInGallery())
        {
            UIDataManager.getInstance().SetFirstInGallery(false);
            DataSender.QueryHeroWikiList();
        }
        DataSender.QueryGacha(GamerHelper.getGachaSPActivityID());
        if (LocalCache.Gamer.BlackList.Count <= 0)
        {
            DataSender.QueryBlackList();
        }

        // When a level-up unlock popup is shown, the pending free-shop popup is cancelled, so only
        // one of the two appears on entry.
        if (UIDataManager.getInstance().checkNeedLevelupUnlock())
        {
            if (checkOpenLevelUpUnlock())
            {
                UIDataManager.getInstance().setFreeShopComing(false);
            }
            UIDataManager.getInstance().setNeedCheckLevelupUnlock(false);
        }

        DataSender.QueryShop(MenuData.KICK_SHOP, true);
        DataSender.GuildBossQueryRewardList();
        // The apply list is queried only for guild members whose GuildTitle, cast to int, is below
        // 3.
        if (LocalCache.Gamer.GuildData.HasGuild && ((int)LocalCache.Gamer.GuildData.GuildTitle) < 3)
        {
            DataSender.QueryApplyList();
        }

        if (UIDataManager.getInstance().isFreeShopComing())
        {
            UIDataManager.getInstance().setFreeShopComing(false);
            openShopMaster();
        }

        // The first isNothingOpened check lets the report open only if no earlier popup is
        // showing. The second check runs after it, so the introduction is skipped if the report
        // has just opened.
        if (MainUIManager.getInstence().isNothingOpened())
        {
            checkAndOpenBroadCast();
        }

        if (MainUIManager.getInstence().isNothingOpened())
        {
            GameManager.getInstance().introductionManager.UpdateIntro(IntroductionConstants.MAIN_SCENE);
        }
    }

    /// <summary>
    /// Returns true only when the main introduction is finished and GamerHelper reports a newly
    /// unlocked feature, after showing that feature's popup. Callers use the result to suppress
    /// other entry popups.
    /// </summary>
    public bool checkOpenLevelUpUnlock()
    {
        if (GameManager.getInstance().introductionManager.IsMainStepFinished())
        {
            DeblockSource ds = GamerHelper.checkLevelUpUnlock();
            if (ds != null)
            {
                List<object> param = new List<object>();
                param.Add(ds);
                MainUIManager.getInstence().createPopWindows("prefabs/menuControl/PopMainLevelUpUnlockControl", param, true, false);
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// Starts the waiting indicator and sends the sign request. signOver ends the indicator when
    /// the reply arrives. isForce is not read here.
    /// </summary>
    public void GamerQuerySign(bool needShow,bool isForce = false)
    {
        needShowSignin = needShow;
        WaitingManager.getInstance().StartConnecting();
        DataSender.Sign();
    }
    [Observer(NotifyType.FormationUpdate)]
    public void updateHeroHead(GameEvent evt)
    {
        // Waits until the head prefab has loaded. initHead then runs after a 0.1 second delay
        // rather than inside the notification.
        if (isHeadLoaded)
        {
            Invoke("initHead", 0.1f);
        }
    }
    private void LoadHead()
    {
        // anchor comes from the base class. It is looked up by name only when it is still unset.
        if (anchor == null)
        {
            anchor = GameObject.Find("Anchor center").transform;
        }
        string[] url = new string[1] { HEROITEM_PREFAB };
        OnInstantiateOver[] delegates = new OnInstantiateOver[1] { onHeroItemInstantiated };
        // Loads the head prefab under the anchor. onHeroItemInstantiated receives the created
        // object, while the completion callback does nothing.
        UIManager.getInstance().openUI(url, new OnOpenComplete(onOpenCompleted), delegates, anchor, true);
    }

    void onOpenCompleted(System.Object arg)
    {

    }

    void onHeroItemInstantiated(GameObject heroItem)
    {
        if (heroItem != null)
        {
            // Keeps the prefab's atlasPrefab array, builds the head from its first entry, closes
            // the loader object and only then sets isHeadLoaded, so formation updates can rebuild
            // the head from then on.
            heroList = heroItem.GetComponent<HeroHeadPrefab>();
            heroItems = heroList.atlasPrefab;
            initHead();
            heroList.close();
            isHeadLoaded = true;
        }
    }

    /// <summary>
    /// Needs heroItems to be filled, which is why callers wait on isHeadLoaded. The clone is made
    /// only once. Each call sets it to the current leader from HeroHelper.GetHeroListLeader.
    /// </summary>
    private void initHead()
    {
        if (village != null)
        {
            if (playerHead == null)
            {
                playerHead = Instantiate(heroItems[0]) as GameObject;
                village.setIcon(playerHead);
            }
            if (playerHead != null)
            {
                HeroHeadComponent control = playerHead.GetComponent<HeroHeadComponent>();
                HeroContainer hero = HeroHelper.GetHeroListLeader(LocalCache.Gamer, 1);
                control.setHeadWithArgs(hero, null);
                // Turns off the head's collider, and draws the icon sprite 4 depth levels above
                // its parent widget so it stays on top of the frame.
                playerHead.collider.enabled =false;
                control.headIcon.GetComponent<UISprite>().depth = 4 + playerHead.transform.parent.GetComponent<UIWidget>().depth;
            }
        }
    }

    #region 主菜单
    private void menuCreateQuest(object arg)
    {
        // Both quest buttons open the same window. The first argument selects the tab: 0 here and
        // 1 for the daily quest.
        List<object> arg1 = new List<object>();
        arg1.Add(0);
        MainUIManager.getInstence().pushWindows("prefabs/menuControl/questMenuControl", arg1);
        village.updateMenulist(MENULIST_QUEST);
    }

    private void menuCreateDailyQuest(object arg)
    {
        List<object> arg1 = new List<object>();
        arg1.Add(1);
        MainUIManager.getInstence().pushWindows("prefabs/menuControl/questMenuControl", arg1);
        village.updateMenulist(MENULIST_QUEST);
    }

    private void menuCreateBroadCast(object arg)
    {
        MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/PopMainReportControl", null, false, false);
    }

    private void menuCreateSignin(object arg)
    {
        List<object> param3 = new List<object>();
        param3.Add(0);
        // Opens the same sign-in window as openSignin, but with a null close callback, so closing
        // it leaves isShowReport unchanged.
        param3.Add(null);
        MainUIManager.getInstence().pushWindows("prefabs/menuControl/signinMenuControl", param3);
    }

    private void menuCreateActiveSP(object arg)
    {
        List<object> arg1 = new List<object>();
        arg1.Add(0);
        arg1.Add(null);
        MainUIManager.getInstence().pushWindows("prefabs/menuControl/UIActiveSPMenuControl", arg1);
    }

    private void menuCreateActiveSPOpenMenu(object arg)
    {
        List<object> arg1 = new List<object>();
        arg1.Add(0);
        arg1.Add(null);
        MainUIManager.getInstence().pushWindows("prefabs/menuControl/UIActiveSPOpenControl", arg1);
    }

    private void menuCreateActiveGachaMenu(object arg)
    {
        MainUIManager.getInstence().pushWindows("prefabs/menuControl/UIActivityGachaControl", arg);
    }

    public void menuCreateChatMenu(object arg)
    {
        MainUIManager.getInstence().createPopWindows("prefabs/menuControl/PopMainChatControl", null, false, false);
    }

    /// <summary>
    /// Goes to the level list if tower data is already set up, and otherwise to the difficulty
    /// choice.
    /// </summary>
    public void menuCreateTower(object arg)
    {
        if (LocalCache.Gamer.TowerData.HasInit)
        {
            MainUIManager.getInstence().pushWindows("prefabs/menuControl/UITowerLevelControl", arg);
        }
        else
        {
            MainUIManager.getInstence().pushWindows("prefabs/menuControl/UITowerDifficultControl", arg);
        }
    }

    private void menuCreateReward(object arg)
    {
        MainUIManager.getInstence().pushWindows("prefabs/menuControl/signinMenuControl", null);
    }

    private void menuCreateLegend(object arg)
    {
        MainUIManager.getInstence().pushWindows("prefabs/menuControl/UIBattleLegendControl", null);
    }

    private void menuCreateArena(object arg)
    {
        MainUIManager.getInstence().pushWindows("prefabs/menuControl/arenaMenuControl", null);
        village.updateMenulist(MENULIST_ARENA);
    }

    private void menuCreateShop(object arg)
    {
        List<object> args = new List<object>();
        // The shop popup takes a shop type as a string. Shop type 0 is used here. The black, arena
        // and tower shops pass their ShopType value as a string, and onEnterFreeShop passes 1.
        args.Add(0 + "");
        MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/PopShopMenuControl", args, false, false);
    }

    public void menuCreateBlackShop(object arg)
    {
        List<object> args = new List<object>();
        args.Add((int)ShopType.BlackShop + "");
        MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/PopShopMenuControl", args, false, false);
    }

    public void menuCreateGuild(object arg)
    {
        MainUIManager.getInstence().pushWindows("prefabs/menuControl/UIGuildCreateControl", arg);
    }

    public void menuCreateGuildMain(object arg)
    {
        MainUIManager.getInstence().pushWindows("prefabs/menuControl/UIGuildMainControl", arg);
    }


    private void menuCreateMessage(object arg)
    {
        MainUIManager.getInstence().pushWindows("prefabs/menuControl/MessageMenuControl", null);
    }
    
    /// <summary>
    /// Pops windows with an empty name and true, then marks the home tab as selected.
    /// </summary>
    private void menuBackHome(object arg)
    {
        MainUIManager.getInstence().popWindows(string.Empty, null, true);
        village.updateMenulist(MENULIST_HOME);
    }
        
    private void menuCreateHeroFusion(object arg)
    {
        MainUIManager.getInstence().pushWindows("prefabs/menuControl/heroFusionMenuControl", null);
    }

    private void menuCreateItemFusion(object arg)
    {
        MainUIManager.getInstence().pushWindows("prefabs/menuControl/UIItemFusionMenuManager", arg);
    }

    private void menuCreateHeroChip(object arg)
    {
        MainUIManager.getInstence().pushWindows("prefabs/menuControl/HeroFragmentListControl", null);
    }

    private void menuCreateHeroEnter(object arg)
    {
        MainUIManager.getInstence().pushWindows("prefabs/menuControl/heroInfoMenuControl", null);
        village.updateMenulist(MENULIST_HERO);
    }

    private void menuCreateItemEnter(object arg)
    {
        MainUIManager.getInstence().pushWindows("prefabs/menuControl/equipListMenuControl", null);
    }

    private void menuCreateFormationEnter(object arg)
    {
        // The formation window takes five arguments. Only the third (true) and the fourth (1) are
        // set here.
        MainUIManager.getInstence().pushWindows("prefabs/menuControl/formationMenuControl", new object[] { null, null, true, 1, null });
    }

    private void onFormationConfirm(object arg)
    {
    }

    public void menuCreateChallenge(object arg)
    {
        MainUIManager.getInstence().pushWindows("prefabs/menuControl/activeBattleMenuControl", null);
    }

    public void menuCreateBattle(object arg)
    {
        MainUIManager.getInstence().pushWindows("prefabs/menuControl/battleMenuControl", null);
    }

    private void menuCreateGacha(object arg)
    {
        MainUIManager.getInstence().pushWindows("prefabs/menuControl/heroGachaMenuControl", null);
        village.updateMenulist(MENULIST_GACHA);
    }
    #endregion

    /// <summary>
    /// Opens the energy detail popup. The buy button goes through OnBuyEnergyClick instead.
    /// </summary>
    private void OnPhySliderClick(object arg)
    {
        MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/PopMainEnergyControl", null, false, false);
    }

    private void OnBuyEnergyClick(object arg)
    {
        // The buy-energy popup gets two callbacks: its confirm runs onBuyEnergyDone, and its VIP
        // link runs onVipClick.
        List<object> args = new List<object>();
        args.Add(new OnEvent(onBuyEnergyDone));
        args.Add(new OnEvent(onVipClick));
        MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/PopMainBuyEnergyControl", args, false, false);
    }

    /// <summary>
    /// Checks the daily limit for the player's VIP level first, then the gem balance. Example: with
    /// a limit of 3 and DailyBuyEnergyTimes at 3, only the full-times message appears and nothing
    /// is sent.
    /// </summary>
    private void onBuyEnergyDone(object arg)
    {
        int times = LocalCache.Gamer.DailyBuyEnergyTimes;
        int cost = Calculation.Instance().GetDailyBuyEnergyCost(times);
        if (LocalCache.Gamer.DailyBuyEnergyTimes >= Calculation.Instance().GetDailyBuyEnergyTimes(LocalCache.Gamer.VIPLevel))
        {
            MessageBoxManager.getInstance().Choose(TxtConstants.TXT_ATTENTION, LanguageCache.Get("TXT_FULLTIMES"), TxtConstants.TXT_YES, TxtConstants.TXT_NO, null, null, null, (int)MessageBoxType.MB_OK, null, null);
            return;
        }
        // The spend is logged with the predicted remaining RMB once the balance check passes.
        if (checkHaveEnoughResource(cost, GameValueType.RMB))
        {
            StatisticTools.CostVirtualCurrency("buyEnergy", cost, LocalCache.Gamer.RMB - cost, GameValueType.RMB);
            DataSender.BuyEnergy();
        }
    }

    /// <summary>
    /// The charge popup takes a tab index as a string: "1" here, "0" from OnChargeClick and "2"
    /// from OnBuyGemClick.
    /// </summary>
    public void onVipClick(object arg)
    {
        List<object> args = new List<object>();
        args.Add(1 + "");
        MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/PopShopChargeControl", args, false, false);
    }

    public void OnChargeClick(object arg)
    {
        List<object> args = new List<object>();
        args.Add(0 + "");
        MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/PopShopChargeControl", args, false, false);
    }

    public void OnBuyGemClick(object arg)
    {
        List<object> args = new List<object>();
        args.Add(2 + "");
        MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/PopShopChargeControl", args, false, false);
    }

    public void OnBuyMoneyClick(object arg)
    {
        // The buy-money popup gets three callbacks in order: a single purchase, the VIP link and a
        // serial purchase.
        List<object> args = new List<object>();
        args.Add(new OnEvent(onBuyMoneyDone));
        args.Add(new OnEvent(onVipClick));
        args.Add(new OnEvent(onBuyMoneyChainDone));
        MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/PopMainBuyMoneyControl", args, false, false);
    }
    private void OnGetRewardClick(object arg)
    {
        // Opens the get-reward popup with a fixed GameValue of type Wine and value 112.
        GameValue gv = new GameValue();
        gv.Type = GameValueType.Wine;
        gv.Value = 112;
        List<object> tmps = new List<object>();
        tmps.Add(gv);
        MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/PopMainGetRewardControl", tmps, false, false);
    }
    private void OnPlayerInfoClick(object arg)
    {
        List<object> args = new List<object>();
        args.Add(new OnEvent(OnNickNameClick));
        PopPlayerInfo = (PopMainPlayerInfoManager)MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/PopMainPlayerInfoControl", args, false, false);
    }

    public void OnNickNameClick(object arg)
    {
        List<object> args = new List<object>();
        args.Add(new OnEvent(OnNickNameDone));
        MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/PopMainNickNameControl", args, false, false);
    }

    /// <summary>
    /// Runs three checks in order: allowed characters, line breaks and length. Each failure shows a
    /// message box and returns. A null argument does nothing.
    /// </summary>
    private void OnNickNameDone(object arg)
    {
        if (arg != null)
        {
            String inputNickName = (String)arg;
            int textLength = TextUtil.getStringLength(inputNickName);
            // The pattern allows ASCII letters, digits, underscore and characters in the range 一
            // to 龥. An empty string skips this test and is left to the length check.
            Regex regex = new Regex("^[A-Za-z0-9_一-龥]+$");

            if (inputNickName != String.Empty && !regex.IsMatch(inputNickName))
            {
                MessageBoxManager.getInstance().Choose(TxtConstants.TXT_ATTENTION, LanguageCache.Get("TXT_ERROR_NAMESENSITIVEH"), TxtConstants.TXT_YES, TxtConstants.TXT_NO, null, null, null, (int)MessageBoxType.MB_OK);
                return;
            }
            else if(inputNickName.Contains("\n") || inputNickName.Contains("\r"))
            {
                MessageBoxManager.getInstance().Choose(TxtConstants.TXT_ATTENTION, LanguageCache.Get("TXT_ERROR_NAMESENSITIVEH"), TxtConstants.TXT_YES, TxtConstants.TXT_NO, null, null, null, (int)MessageBoxType.MB_OK);
                return;
            }

            // TextUtil.getStringLength gives the length that is checked. Example: a length of 1 or
            // 11 is rejected, while 2 through 10 goes on to OnNickNameCheckClick.
            if (textLength >= 2 && textLength <= 10)
            {
                nickName = inputNickName;
                OnNickNameCheckClick(null);
            }
            else
            {
                MessageBoxManager.getInstance().Choose(TxtConstants.TXT_ATTENTION, LanguageCache.Get("TXT_ERROR_NAMELENGTH"), TxtConstants.TXT_YES, TxtConstants.TXT_NO, null, null, null, (int)MessageBoxType.MB_OK);
            }
        }
    }

    private void OnNickNameCheckClick(object arg)
    {
        // While ModifyNameTimes is above 0, renaming goes through a popup showing
        // GlobalVar.CostGamerChangeName in RMB. Otherwise the change is sent straight away.
        if(LocalCache.Gamer.ModifyNameTimes > 0)
        {
            List<object> args = new List<object>();
            args.Add(new OnEvent(checkChangeName));
            args.Add(GlobalVar.CostGamerChangeName + "");
            args.Add(TxtConstants.TXT_CHANGENAME);
            args.Add((int)GameValueType.RMB);
            MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/PopMainResourceBuyControl", args, false, false);
        }
        else
        {
            OnNickNameChange(null);
        }
    }

    /// <summary>
    /// Checks the balance again when the cost popup is confirmed. If the player is short,
    /// checkHaveEnoughResource shows the message and nothing is sent.
    /// </summary>
    private void checkChangeName(object arg)
    {
        if (!checkHaveEnoughResource(GlobalVar.CostGamerChangeName, GameValueType.RMB))
        {
            return;
        }

        OnNickNameChange(null);
    }

    private void OnNickNameChange(object arg)
    {
        DataSender.ChangeName(nickName);
    }

    [Observer(NotifyType.GamerChangeName)]
    public void GamerChangeNameDone(GameEvent evt)
    {
        village.setUserName(LocalCache.Gamer.Name);
        if (PopPlayerInfo != null)
        {
            PopPlayerInfo.refreshName();
        }
    }

    /// <summary>
    /// Serial purchase. times is the number of purchases GetDailyLeftTime returns for this call,
    /// and cost is their combined price. Example: 2 purchases made, times 8 and a VIP limit of 10
    /// gives 10, which passes. A total above the limit shows the full-times message instead.
    /// </summary>
    private void onBuyMoneyChainDone(object arg)
    {
        int times = Calculation.Instance().GetDailyLeftTime(LocalCache.Gamer.DailyBuyMoneyTimes, LocalCache.Gamer.VIPLevel);
        int cost = Calculation.Instance().GetBuyMoneySerialCost(LocalCache.Gamer.DailyBuyMoneyTimes, LocalCache.Gamer.VIPLevel);

        if (LocalCache.Gamer.DailyBuyMoneyTimes + times > Calculation.Instance().GetDailyBuyMoneyTimes(LocalCache.Gamer.VIPLevel))
        {
            MessageBoxManager.getInstance().Choose(TxtConstants.TXT_ATTENTION, LanguageCache.Get("TXT_FULLTIMES"), TxtConstants.TXT_YES, TxtConstants.TXT_NO, null, null, null, (int)MessageBoxType.MB_OK, null, null);
            return;
        }

        if (checkHaveEnoughResource(cost, GameValueType.RMB))
        {
            StatisticTools.CostVirtualCurrency("buyMoney", cost, LocalCache.Gamer.RMB - cost, GameValueType.RMB);
            WaitingManager.getInstance().StartConnecting();
            DataSender.BuyMoneySerial();
        }
    }

    /// <summary>
    /// Single purchase. It follows the same pattern as onBuyEnergyDone: check the daily limit by
    /// VIP level, then the gem balance, then start the waiting indicator. onGamerBuyMoney stops
    /// that indicator.
    /// </summary>
    private void onBuyMoneyDone(object arg)
    {
        int times = LocalCache.Gamer.DailyBuyMoneyTimes;
        int cost = Calculation.Instance().GetDailyBuyMoneyCost(times);

        if (LocalCache.Gamer.DailyBuyMoneyTimes >= Calculation.Instance().GetDailyBuyMoneyTimes(LocalCache.Gamer.VIPLevel))
        {
            MessageBoxManager.getInstance().Choose(TxtConstants.TXT_ATTENTION, LanguageCache.Get("TXT_FULLTIMES"), TxtConstants.TXT_YES, TxtConstants.TXT_NO, null, null, null, (int)MessageBoxType.MB_OK, null, null);
            return;
        }

        if (checkHaveEnoughResource(cost, GameValueType.RMB))
        {
            StatisticTools.CostVirtualCurrency("buyMoney", cost, LocalCache.Gamer.RMB - cost, GameValueType.RMB);
            WaitingManager.getInstance().StartConnecting();
            DataSender.BuyMoney();
        }
    }

    private void OnActiveQuestClick(object arg)
    {
        MainUIManager.getInstence().pushWindows("prefabs/menucontrol/PopActiveControl", null);
    }

    private void OnSettingClick(object arg)
    {
        MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/PopMainSettingControl", null, false, false);
    }

    /// <summary>
    /// Only sends the query. QueryRankDone opens the list once ArenaRankUpdate arrives and also
    /// stops the waiting indicator.
    /// </summary>
    public void OnArenaRankClick(object arg)
    {
        WaitingManager.getInstance().StartConnecting();
        DataSender.QueryArenaRank();
    }
    public void OnChargeRankClick(object arg)
    {
        // The charge-rank and limited-gacha-rank lists open the same control with a null list and
        // a mode value of 3 or 4 in the third place. The arena list passes the sorted list with
        // null there instead.
        List<object> param = new List<object>();
        param.Add(new OnEvent(onRankItemClick));
        param.Add(null);
        param.Add(3);
        MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/arenaRankControl", param, false, false);
    }
    public void OnLimitGachaRankClick(object arg)
    {
        List<object> param = new List<object>();
        param.Add(new OnEvent(onRankItemClick));
        param.Add(null);
        param.Add(4);
        MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/arenaRankControl", param, false, false);
    }

    [Observer(NotifyType.ArenaRankUpdate)]
    public void QueryRankDone(GameEvent evt)
    {
        WaitingManager.getInstance().StopConnecting();
        // Copies the cached list before sorting it by Rank, so LocalCache.ArenaRankList keeps its
        // order.
        List<ArenaGamerDisplay> sortList = new List<ArenaGamerDisplay>(LocalCache.ArenaRankList);
        sortList.Sort(new SortComparator<ArenaGamerDisplay, int>(gamer => gamer.Rank, false));
        List<object> param = new List<object>();
        param.Add(new OnEvent(onRankItemClick));
        param.Add(sortList);
        param.Add(null);
        MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/arenaRankControl", param, false, false);
    }
    /// <summary>
    /// Expects a list of [ArenaGamerDisplay, string, int] and passes those values on to the rival
    /// popup. A null argument does nothing.
    /// </summary>
    private void onRankItemClick(object arg)
    {
        if (arg == null)
        {
            return;
        }
        List<object> args = (List<object>)arg;
        ArenaGamerDisplay gamer = (ArenaGamerDisplay)args[0];
        string onCompleteEvent = (string)args[1];
        int status = (int)args[2];
        List<object> param = new List<object>();
        param.Add(gamer);
        param.Add(null);
        param.Add(false);
        param.Add(onCompleteEvent);
        param.Add((int)status);
        MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/arenaRivalControl", param, false, false);
    }

    /// <summary>
    /// Opens the right-hand menu only if it is closed, because onPullPushClick toggles it.
    /// </summary>
    public void OpenRightMenu()
    {
        if (village != null)
        {
            UIPullPushControl rightMenuControl = village.RightMenu.GetComponent<UIPullPushControl>();
            if (!rightMenuControl.isOpened())
            {
                rightMenuControl.onPullPushClick();
            }
        }
    }

    public void setAllVisiable(bool isVisiable)
    {
        if (village != null)
        {
            NGUItools.ShowGameObject(village.gameObject, isVisiable);
        }
    }

    public void setHeadBarVisiable(bool isVisiable)
    {
        if (village != null)
        {
            NGUItools.ShowGameObject(village.HeadBar, isVisiable);
        }
    }

    public void setTopBarVisiable(bool isVisiable)
    {
        if (village != null)
        {
            NGUItools.ShowGameObject(village.topBar, isVisiable);
        }
    }
    public void setOtherBarVisiable(bool isVisiable)
    {
        if (village != null)
        {
            NGUItools.ShowGameObject(village.LeftBar, isVisiable);
            NGUItools.ShowGameObject(village.RightTopBar, isVisiable);
            NGUItools.ShowGameObject(village.LeftBottomBar, isVisiable);
            NGUItools.ShowGameObject(village.RightBottomBar, isVisiable);
        }
    }
    /// <summary>
    /// Returns true when the ValueList balance of the given type covers the cost. A missing entry
    /// counts as 0. On a shortfall it shows a message box and returns false. When openHint is true,
    /// confirming the box opens the money or gem purchase for those two types. Other types get no
    /// action.
    /// </summary>
    public bool checkHaveEnoughResource(int cost, GameValueType type, bool openHint = true)
    {
        GameValue gv = LocalCache.Gamer.ValueList.Find(p => p.Type == type);
        int numValue = 0;
        if (gv != null)
        {
            numValue = gv.Value;
        }
        if (cost > numValue)
        {
            msgBoxDelegate funcs = null;
            if (openHint)
            {
                if (type == GameValueType.Money)
                {
                    funcs = ToBuyMoney;
                }
                else if (type == GameValueType.RMB)
                {
                    funcs = ToBuyGem;
                }
            }
            MessageBoxManager.getInstance().Choose(TxtConstants.TXT_NOT_ENGOUGH_RESOURCE, LanguageCache.Get(type.ToString()) + TxtConstants.TXT_NOT_ENGOUGH_RESOURCE, TxtConstants.TXT_YES, TxtConstants.TXT_NO, funcs, null, null, (int)MessageBoxType.MB_OK);
            return false;
        }
        else
        {
            return true;
        }
    }

    private void ToBuyMoney(object[] arg)
    {
        OnBuyMoneyClick(null);
    }

    private void ToBuyGem(object[] arg)
    {
        OnBuyGemClick(null);
    }

    /// <summary>
    /// Fails when one more hero would exceed MaxHeroSlotNumber. Example: 50 heroes with 50 slots
    /// opens the full-roster popup. That popup offers buying slots, fusion, selling and the hero
    /// list, and windowBG is passed to it as its last argument.
    /// </summary>
    public bool checkHaveEnoughHeroRoom(int needRoom, GameObject windowBG = null)
    {
        if (LocalCache.Gamer.HeroList.Count + 1 > LocalCache.Gamer.MaxHeroSlotNumber)
        {
            List<object> args = new List<object>();
            args.Add(new OnEvent(ToBuyHeroRoom));
            args.Add(new OnEvent(ToFusion));
            args.Add(new OnEvent(ToSellHero));
            args.Add(new OnEvent(ToHero));
            args.Add(windowBG);
            MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/PopMainHeroFullControl", args, false, false);
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Example: with 45 slots and a VIP cap of 50, buying 5 is allowed, while 46 slots is refused.
    /// The message offers a gem purchase only when the player is below GlobalVar.MaxVIPLevel.
    /// </summary>
    public bool checkCanBuyHeroRoom(int num)
    {
        if (LocalCache.Gamer.MaxHeroSlotNumber + num > Calculation.Instance().GetMaxHeroSlotNumber(LocalCache.Gamer.VIPLevel))
        {
            if (LocalCache.Gamer.VIPLevel >= GlobalVar.MaxVIPLevel)
            {
                MessageBoxManager.getInstance().Choose(TxtConstants.TXT_ATTENTION, TxtConstants.TXT_SLOTMAX, TxtConstants.TXT_YES, TxtConstants.TXT_NO, null, null);
            }
            else
            {
                MessageBoxManager.getInstance().Choose(TxtConstants.TXT_ATTENTION, TxtConstants.TXT_SLOTVIPMAX, TxtConstants.TXT_YES, TxtConstants.TXT_NO, new msgBoxDelegate(ToBuyGem), null);
            }
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// The VIP slot cap is checked for 5 extra slots before any cost is shown. Without a capacity
    /// coupon, the resource popup shows 50 RMB. onBuyHeroRoomSenderClick checks its own literal 50,
    /// so the two must be changed together.
    /// </summary>
    public void onBuyHeroRoomClick(object arg)
    {
        Item capacityCoupon = ItemHelper.getCapacityCoupon(LocalCache.Gamer);
        if (!checkCanBuyHeroRoom(5))
        {
            return;
        }

        if (capacityCoupon == null || capacityCoupon.Number <= 0)
        {
            List<object> args = new List<object>();
            args.Add(new OnEvent(onBuyHeroRoomSenderClick));
            args.Add(50 + "");
            args.Add(TxtConstants.TXT_BUYSLOT);
            args.Add((int)GameValueType.RMB);
            MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/PopMainResourceBuyControl", args, false, false);
        }
        else
        {
            // With a coupon, a yes/no box passes [coupon, 1] to toUseCouponBuyCapacity.
            MessageBoxManager.getInstance().Choose(TxtConstants.TXT_ATTENTION, TxtConstants.TXT_USECOUPONBYCAPACITY, TxtConstants.TXT_YES, TxtConstants.TXT_NO, new msgBoxDelegate(toUseCouponBuyCapacity), null, new object[] { capacityCoupon, 1 }, (int)MessageBoxType.MB_YESNO, null, null);
        }
    }

    /// <summary>
    /// A consumable coupon is used through UseItem. Otherwise a slot purchase is sent directly.
    /// Both paths start the waiting indicator, which HeroBuyCapacity stops.
    /// </summary>
    void toUseCouponBuyCapacity(object[] args)
    {
        Item item = (Item)args[0];
        if (item.Data.IsConsumable)
        {
            WaitingManager.getInstance().StartConnecting();
            DataSender.UseItem(item, 1, string.Empty);
        }
        else
        {
            WaitingManager.getInstance().StartConnecting();
            DataSender.BuyHeroSlot();
        }
    }

    private void onBuyHeroRoomSenderClick(object args)
    {
        if (checkHaveEnoughResource(50, GameValueType.RMB))
        {
            WaitingManager.getInstance().StartConnecting();
            DataSender.BuyHeroSlot();
        }
    }

    [Observer(NotifyType.HeroBuyCapacity)]
    public void HeroBuyCapacity(GameEvent evt)
    {
        WaitingManager.getInstance().StopConnecting();
    }

    private void ToBuyHeroRoom(object arg)
    {
        onBuyHeroRoomClick(null);
    }

    public void ToFusion(object arg)
    {
        MainUIManager.getInstence().pushWindows("prefabs/menuControl/heroFusionMenuControl", arg);
    }

    private void ToHero(object arg)
    {
        HeroInfoListManager hero = (HeroInfoListManager)MainUIManager.getInstence().pushWindows("prefabs/menuControl/heroInfoMenuControl", arg);
    }

    /// <summary>
    /// Opens the hero list and switches it to menu 1 with setMenu.
    /// </summary>
    private void ToSellHero(object arg)
    {
        HeroInfoListManager hero = (HeroInfoListManager)MainUIManager.getInstence().pushWindows("prefabs/menuControl/heroInfoMenuControl", arg);
        hero.setMenu(1);
    }

    /// <summary>
    /// Energy exactly equal to the cost passes. The refusal box leads to OnBuyEnergyClick through
    /// ToBuyEnergy.
    /// </summary>
    public bool checkHaveEnoughEnergy(int cost)
    {
        if (LocalCache.Gamer.Energy - cost < 0)
        {
            MessageBoxManager.getInstance().Choose(TxtConstants.TXT_ATTENTION, TxtConstants.TXT_NOT_ENOUGH_ENERGY, TxtConstants.TXT_YES, TxtConstants.TXT_NO, new msgBoxDelegate(ToBuyEnergy), null, null, (int)MessageBoxType.MB_OK, null, null);
            return false;
        }
        return true;
    }

    private void ToBuyEnergy(object[] arg)
    {
        OnBuyEnergyClick(null);
    }

    [Observer(NotifyType.Announcement)]
    public void NewAnnouncement(GameEvent evt)
    {
        // Adds a single pushed announcement to the bar, skipping Text-type ones.
        Announcement an = (Announcement)evt.getArgs()[0];
        if (an.Type == AnnouncementType.Text)
        {
            return;
        }

        UIAnnouncementManager am = village.AnnouncementBar.GetComponent<UIAnnouncementManager>();
        am.addAnnouncement(an);
    }

    [Observer(NotifyType.AnnouncementListUpdate)]
    public void AnnouncementUpdate(GameEvent evt)
    {
        UIAnnouncementManager am = village.AnnouncementBar.GetComponent<UIAnnouncementManager>();
		am.setAnnouncement(LocalCache.AnnouncementList.FindAll(a => a.Type != AnnouncementType.Text).ToList());
    }

    /// <summary>
    /// Shows the report popup at most once for each time the report flag is set. It needs
    /// isShowReport, a pending report and a finished main introduction, and clears the pending flag
    /// after opening.
    /// </summary>
    public void checkAndOpenBroadCast()
    {
        if (!isShowReport)
        {
            return;
        }

        if (UIDataManager.getInstance().isNeedReport() && GameManager.getInstance().introductionManager.IsMainStepFinished())
        {
            menuCreateBroadCast(null);
            UIDataManager.getInstance().setNeedReport(false);
        }
    }

    public void openShopMaster()
    {
        if(isShopMasterOpened)
        {
            return;
        }

        isShopMasterOpened = true;
        List<object> args = new List<object>();
        args.Add(new OnEvent(onEnterFreeShop));
        MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/PopShopMasterControl", args, true, false);
    }

    /// <summary>
    /// Callback for the shop-master popup. It opens the shop with type "1".
    /// </summary>
    private void onEnterFreeShop(object arg)
    {
        List<object> args = new List<object>();
        args.Add(1 + "");
        MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/PopShopMenuControl", args, false, false);
    }

    public void onEnterArenaShop(object arg)
    {
        List<object> args = new List<object>();
        args.Add((int)ShopType.ArenaShop + "");
        MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/PopShopMenuControl", args, false, false);
    }

    public void onEnterTowerShop(object arg)
    {
        List<object> args = new List<object>();
        args.Add((int)ShopType.TowerShop + "");
        MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/PopShopMenuControl", args, false, false);
    }

    /// <summary>
    /// Returns the created popup so the caller can close or update it. The popup receives name,
    /// description and the root object in that order.
    /// </summary>
    public PopSubInfoManager openSubInfo(string name, string desc, GameObject root)
    {
        List<object> args = new List<object>();
        args.Add(name);
        args.Add(desc);
        args.Add(root);
        PopSubInfoManager subInfo = (PopSubInfoManager)MainUIManager.getInstence().createPopWindows("prefabs/menuControl/PopSubInfoControl", args, false, false);
        return subInfo;
    }

    [Observer(NotifyType.SpecialActivityUpdate)]
    public void updateSpReward(GameEvent evt)
    {
        // The open-server menu shows while at least one of its activity IDs is open. The
        // limited-gacha menu follows its own single ID. The grid is then repositioned so visible
        // entries close any gaps.
        List<int> openActivityId = GamerHelper.getSPOpenActivityIDGroup();
        bool isShow = false;
        for(int i = 0;i < openActivityId.Count;i++)
        {
            if(GamerHelper.checkSpecialActivityisOpen(openActivityId[i]))
            {
                isShow = true;
                break;
            }
        }
        showOpenSerMenu(isShow);

        //limit gacha
        int limitActivityId = GamerHelper.getSPLimitGachaID();
        isShow = false;
        if (GamerHelper.checkSpecialActivityisOpen(limitActivityId))
        {
            isShow = true;
        }
        showLimitGachaMenu(isShow);
		village.activityGrid.repositionNow = true;
    }

    /// <summary>
    /// Calls SetActive only when the state actually changes. showLimitGachaMenu does the same for
    /// its menu.
    /// </summary>
    public void showOpenSerMenu(bool isShow)
    {
        if (isShow)
        {
            if (!village.MenuOpenServer.active)
            {
                village.MenuOpenServer.SetActive(true);
            }
        }
        else
        {
            if (village.MenuOpenServer.active)
            {
                village.MenuOpenServer.SetActive(false);
            }
        }
    }

    public void showLimitGachaMenu(bool isShow)
    {
        if (isShow)
        {
            if (!village.MenuLimitGacha.active)
            {
                village.MenuLimitGacha.SetActive(true);
            }
        }
        else
        {
            if (village.MenuLimitGacha.active)
            {
                village.MenuLimitGacha.SetActive(false);
            }
        }
    }

    [Observer(NotifyType.WhisperListUpdate)]
    public void QueryWhisperDone(GameEvent evt)
    {
        // Passes the whisper update on as WhisperListCheckerUpdate. The last private chat is
        // filled in only when no last chat message is stored yet.
        ClientNotifier.Instance().NotifyAll(NotifyType.WhisperListCheckerUpdate, null);

        if(UIDataManager.getInstance().getLastChatMessage() == null)
        {
            UIDataManager.getInstance().updateLastPrivateChat();
        }
    }
}
