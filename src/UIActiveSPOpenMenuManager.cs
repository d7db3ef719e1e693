/*
 * Runs a three-tab launch-event window: a charge-back tab, a cumulative top-up tab and a daily
 * login tab, each tied to one special activity. Opening loads the prefab, wires the menu's buttons
 * once it is instantiated, and then queries the server. The SpecialActivityUpdate reply only
 * raises needRefresh; Update then rebuilds the current tab on the next frame through initTabView.
 * Each rebuild first returns pooled reward icons through freeAll, hides tabs whose activity is
 * closed and falls back to the first open tab. Claim buttons send GetSpecialActivityReward, and
 * the RewardRemoveDone notification shows the reward popup and marks the view for another rebuild.
 */
using UnityEngine;
using CYMEZO.Game;
using DrasaNia.Framework;
using System.Collections.Generic;
using System;
using utils;
using model;
using ui;
using COTK;
using COTK.Controllers;
using System.Linq;

/// <summary>
/// Binds to ClientNotifier in open and unbinds in destory, so the Observer methods below receive
/// events only while the window exists.
/// </summary>
public class UIActiveSPOpenMenuManager : NUIManager
{

    protected const string UI_PREFAB = "UIActiveOpenMenu";
    /// <summary>
    /// Tab indices. They are also the index passed to GamerHelper.getSPOpenActivityID and into the
    /// menu's tab buttons, tab roots and openMenu calls, so their order must match the prefab's
    /// tabs.
    /// </summary>
    protected const int TAB_CHARGEBACK = 0;
    protected const int TAB_DAILYCHARGE = 1;
    protected const int TAB_OPENLOGIN = 2;

    protected const int REWARDITEM_BUTTONGET = 0;
    protected const int REWARDITEM_IMGBG = 1;
    protected GameObject window = null;

    protected UIActiveSPMenu menu = null;
    protected PopIconMessagePanel iconBox = null;
    protected RewardBagIconPrefab bagIcon;
    
    /// <summary>
    /// Set by server notifications and tab clicks, and consumed by Update once MenuLoaded is true.
    /// Several requests within one frame therefore cause a single rebuild.
    /// </summary>
    protected bool needRefresh = false;

    /// <summary>
    /// Becomes true only in onInstantiated, after menu is found and every callback is registered.
    /// Until then Update does nothing.
    /// </summary>
    protected bool MenuLoaded = false;

    /// <summary>
    /// The selected tab, one of the TAB_ constants. It may come from open's argument, and
    /// initTabView replaces it with the first open tab when its activity is closed.
    /// </summary>
    private int currentTabIndex = 0;
    private bool isLoginInited = false;
    private bool isGachaInited = false;
    private bool isChargeInited = false;
    private bool isRewardInited = false;
    private float lastTime = 0;
    private GameObject activeOnlineReward = null;
    private Reward rewardCurrent = null;
 
    private bool isSignin = false;
    private GameObject efx;
    /// <summary>
    /// Optional callback taken from open's argument list and invoked with null in destory.
    /// </summary>
    private OnEvent closeCallBack;

    /// <summary>
    /// Hero and item icon objects created for reward rows; freeAll returns them to the
    /// ComponentCache pools.
    /// </summary>
    private List<GameObject> equipmentCache = new List<GameObject>();
    private List<GameObject> heroCache = new List<GameObject>();
    /// <summary>
    /// Highlight effect, instantiated once and moved under the selected tab button on each rebuild.
    /// </summary>
    private GameObject selectEfx;
    private int rewardCurrentID = -1;

    private DailyGachaData currentGachaData;

    private int frameCount = -1;

    //-------------------------------------------------
    private void freeAll()
    {
        // Restores unit scale before pooling each hero and item icon. It then hands every child of
        // each charge row's reward grid (objs[0]) back to menu.cacheRoot so that getCacheChild can
        // reuse them. It reads menu.chargeGrid, so menu must already be set.
        foreach (GameObject go in equipmentCache)
        {
            go.transform.localScale = Vector3.one;
            ComponentCache.GetInstance().Pool<EquipItemComponent>(go);
        }
        foreach (GameObject go in heroCache)
        {
            go.transform.localScale = Vector3.one;
            ComponentCache.GetInstance().Pool<HeroHeadComponent>(go);
        }
        equipmentCache.Clear();
        heroCache.Clear();
        for (int i = 0; i < menu.chargeGrid.transform.childCount; ++i)
        {
            Transform child = menu.chargeGrid.transform.GetChild(i);
            UIRefrence uirefer = child.GetComponent<UIRefrence>();
            NGUItools.freeCacheChildern(uirefer.objs[0], menu.cacheRoot);
        }
    }

    private void Update()
    {
        if (MenuLoaded)
        {
            // The rebuild is deferred to here so that server callbacks and tab clicks only flip a
            // flag. The flag is cleared after initTabView has run.
            if (needRefresh)
            {
                initTabView();
                needRefresh = false;
            }
            if (Time.time - lastTime > 1.0f)
            {
                lastTime = Time.time;
            }
        }
    }

    public override void open(System.Object arg)
    {
        // Bound here and unbound in destory; reopen binds again because it goes through this
        // method.
        ClientNotifier.Instance().Bind(this);

        // When given, the argument is a List<object>. Its first entry is the tab index to show,
        // and its optional second entry is an OnEvent close callback. A null entry keeps the
        // current value.
        if (arg != null)
        {
            List<object> res = (List<object>)arg;
            if (res[0] != null)
            {
                currentTabIndex = (int)res[0];
            }
            if (res.Count > 1 && res[1] != null)
            {
                closeCallBack = (OnEvent)res[1];
            }
        }

        // onInstantiated wires up the menu and onOpenCompleted sends the data query. The tab is
        // drawn only after the server reply sets needRefresh.
        UIManager.getInstance().openUI(new string[] { UI_PREFAB}, onOpenCompleted,
        new OnInstantiateOver[] { new OnInstantiateOver(onInstantiated)}, anchor, true);
    }

    public override void destory(System.Object arg)
    {
        // Tears down in a fixed order: unbind so no late reply sets needRefresh, destroy both
        // effects, and pool reward icons while menu is still usable. Then it closes the popup and
        // the menu, notifies the caller, and finally destroys this manager's GameObject.
        ClientNotifier.Instance().Unbind(this);
        if (efx != null)
        {
            GameObject.Destroy(efx);
        }
        if (selectEfx != null)
        {
            GameObject.Destroy(selectEfx);
        }
        freeAll();
        if (iconBox != null)
        {
            iconBox.close(null);
        }
        if (menu != null)
        {
            menu.close();
        }
        if (closeCallBack != null)
        {
            closeCallBack(null);
        }
        GameObject.Destroy(this.gameObject);
    }

    public override void hide(System.Object arg)
    {
        // Only closes the menu; the notification binding and the icon caches are left as they are.
        if (menu != null)
        {
            menu.close();
        }
    }

    public override void reopen(System.Object arg)
    {
        // Passing null keeps currentTabIndex and closeCallBack from the first open. The whole open
        // path, including the server query, runs again.
        open(null);
    }

    private void freeRewardCache()
    {
        if (menu != null)
        {
        }
    }

    private void updateActivityOpen()
    {
        // A tab is shown only when its activity has a SpecialActivitySource and GamerHelper
        // reports it open, and the tab label is the source Name. The group list must hold at least
        // three IDs, one for each tab index from 0 to 2.
        List<int> groupID = GamerHelper.getSPOpenActivityIDGroup();
        for (int i = 0; i <= TAB_OPENLOGIN; ++i)
        {
            SpecialActivitySource temp = SourceCache<SpecialActivitySource>.GetSourceList().ToList<SpecialActivitySource>().Find(a => a.SpecialActivityID == groupID[i]);
            if (null == temp)
            {
                menu.openMenu(i, false, string.Empty);
                continue;
            }
            bool isOpen = GamerHelper.checkSpecialActivityisOpen(temp.SpecialActivityID);
            if (!isOpen)
            {
                menu.openMenu(i, false, string.Empty);
            }
            else
            {
                menu.openMenu(i, true, temp.Name);
            }
        }
        // Hidden tabs leave gaps, so the tab grid is repositioned to close them.
        menu.btnTab.GetComponent<UIGrid>().repositionNow = true;
    }

    private int getFirstActivityOpen()
    {
        // Returns the lowest tab index whose activity is open, or 0 when none is; with only tab 2
        // open it returns 2. The fallback of 0 may point at a closed tab, and the init methods
        // then show the closed-activity hint.
        List<int> groupID = GamerHelper.getSPOpenActivityIDGroup();
        for (int i = 0; i <= TAB_OPENLOGIN; ++i)
        {
            bool isOpen = GamerHelper.checkSpecialActivityisOpen(groupID[i]);
            if (isOpen)
            {
                return i;
            }
        }
        return 0;
    }

    private void initChargeBack()
    {
        // Fills the charge-back tab: the title from the activity source, then a fixed sprite from
        // the bag icon atlas on the tab root's first referenced object, then the date range.
        // bagIcon keeps its previous value when getBagIcon returns null.
        if (menu != null)
        {
            if (menu.getBagIcon() != null)
            {
                bagIcon = menu.getBagIcon().GetComponent<RewardBagIconPrefab>();
            }
            int activityID = GamerHelper.getSPOpenActivityID(currentTabIndex);
            SpecialActivitySource temp = SourceCache<SpecialActivitySource>.GetSource(activityID);
            if (temp != null)
            {
                menu.setTitle(temp.Name);
            }
            else
            {
                menu.setTitle(string.Empty);
            }
            // Runtime activity data comes from LocalCache.SpecialActivityList, which the server
            // query fills; the source record supplies only the title.
            SpecialActivity sp = LocalCache.SpecialActivityList.Find(a => a.SpecialActivityID == activityID);
            GameObject backMenu = menu.getMenuRoot(currentTabIndex);
            UIRefrence backMenuRefer = backMenu.GetComponent<UIRefrence>();
            backMenuRefer.objs[0].GetComponent<UISprite>().atlas = bagIcon.atlasPrefab[0];
            backMenuRefer.objs[0].GetComponent<UISprite>().spriteName = "h";

            // The activity counts as running only while server time lies between its start and end
            // times, with both ends inclusive. Otherwise the menu is switched with showMenu(-1),
            // the closed hint is shown and the date text is cleared.
            if (sp != null &&
                LocalCache.Server.ServerTime.CompareTo(GamerHelper.getEndTime(sp)) <= 0 &&
                LocalCache.Server.ServerTime.CompareTo(GamerHelper.getStartTime(sp)) >= 0)
            {
                string strStart = TimeUtil.DateToMonthDay(GamerHelper.getStartTime(sp));
                string strEnd = TimeUtil.DateToMonthDay(GamerHelper.getEndTime(sp));
                // Shown as the start and end month-day joined by a hyphen.
                menu.setActiveTime(strStart + "-" + strEnd);
            }
            else
            {
                menu.showMenu(-1);
                NGUItools.ShowGameObject(menu.labelCloseActivityHint, true);
                menu.setActiveTime(string.Empty);
            }
        }
    }

    private void initLogin()
    {
        // Builds the daily login list: one row per activity group, with the current day
        // highlighted. The list is scrolled so that day sits at the top, and the continue-day
        // label shows the current day counted from 1.
        if (menu != null)
        {
            int activityID = GamerHelper.getSPOpenActivityID(currentTabIndex);
            SpecialActivitySource temp = SourceCache<SpecialActivitySource>.GetSource(activityID);
            if (temp != null)
            {
                menu.setTitle(temp.Name);
            }
            else
            {
                menu.setTitle(string.Empty);
            }
            SpecialActivity sp = LocalCache.SpecialActivityList.Find(a => a.SpecialActivityID == activityID);
            int nowDay = 0;
            int continueDay = 1;
            if (sp != null &&
                LocalCache.Server.ServerTime.CompareTo(GamerHelper.getEndTime(sp)) <= 0 &&
                LocalCache.Server.ServerTime.CompareTo(GamerHelper.getStartTime(sp)) >= 0)
            {
                // Rows are looked up by group number i + 1, so groups must be numbered 1 to cnt
                // without gaps; a missing number leaves group null.
                List<SpecialActivityGroup> list = sp.Data.GroupList;
                int cnt = list.Count;
                menu.updateLoginList(cnt);
                nowDay = getShowLoginRewardIndex(list, sp);

                // The loop maps nowDay to its group's number minus one, which equals nowDay
                // because group i + 1 is found at index i. For example, cnt 7 and nowDay 3 give
                // continueDay 3, and the label shows 4. If nowDay never matches, continueDay stays
                // at cnt and is clamped below to cnt - 1.
                continueDay = cnt;
                for (int i = 0; i < cnt; ++i)
                {
                    SpecialActivityGroup group = list.Find(ac => ac.Group == i + 1);
                    RewardSource src = SourceCache<RewardSource>.GetSource(group.RewardID);
                    if (nowDay == i)
                    {
                        continueDay = group.Group - 1;
                        break;
                    }
                }
                if (continueDay >= cnt)
                {
                    continueDay = cnt - 1;
                }
                // Sums the heights of the rows above the current day. Each row counts 150, plus
                // 110 for every further five rewards. With rows of 3 and 7 rewards before day 2
                // this gives 150 + 260 = 410, and the scroll view is moved by that amount after
                // being reset.
                int tempHeight = 0;
                for (int i = 0; i < cnt; ++i)
                {
                    Transform root = menu.loginGrid.transform.GetChild(i);
                    SpecialActivityGroup group = list.Find(ac => ac.Group == i + 1);
                    RewardSource src = SourceCache<RewardSource>.GetSource(group.RewardID);
                    // continueDay is passed as the highlighted index, so transToLoginItem marks
                    // earlier rows as claimed and hides the buttons of later rows.
                    transToLoginItem(i, root, src, continueDay, group);
                    int rewardCnt = src.RewardValueList.Count + src.RewardItemRewardList.Count;
                    if (rewardCnt > 0 && i < continueDay)
                    {
                        tempHeight += (rewardCnt - 1) / 5 * 110 + 150;
                    }
                }
                // Reposition is called directly rather than flagged, so the rows are laid out
                // before the scroll view is reset and moved.
                menu.loginGrid.GetComponent<UITable>().Reposition();
                menu.loginList.GetComponent<UIScrollView>().ResetPosition();
                menu.loginList.GetComponent<UIScrollView>().MoveRelative(new Vector3(0, tempHeight, 0));

                string strStart = TimeUtil.DateToMonthDay(GamerHelper.getStartTime(sp));
                string strEnd = TimeUtil.DateToMonthDay(GamerHelper.getEndTime(sp));
                menu.setActiveTime(strStart + "-" + strEnd);
                // The day is zero-based internally and shown one-based.
                menu.setLoginContinuetTxt((continueDay + 1) + string.Empty);
            }
            else
            {
                menu.showMenu(-1);
                NGUItools.ShowGameObject(menu.labelCloseActivityHint, true);
                menu.setActiveTime(string.Empty);
            }
            
        }
    }

    private int getShowLoginRewardIndex(List<SpecialActivityGroup> slist, SpecialActivity sp)
    {
        // Picks the day to highlight: the first day whose reward can be claimed now, else the last
        // day already claimed, else 0. Days are visited in group order from 1 to cnt. For example,
        // days 0 and 1 claimed with day 2 not yet claimable gives 1; once day 2 becomes claimable
        // it gives 2.
        int cnt = slist.Count;
        int nowDay = 0;
        for (int i = 0; i < cnt; ++i)
        {
            SpecialActivityGroup groupSrc = slist.Find(ac => ac.Group == i + 1);
            RewardSource src = SourceCache<RewardSource>.GetSource(groupSrc.RewardID);
            Objective obj = sp.Data.ObjectiveList.Find(o => o.Group == groupSrc.Group);
            GamerSpecialActivityData data = LocalCache.Gamer.SpecialActivityData;
            SpecialActivityProgress progress = data.ProgressList.Find(s => s.SourceID == sp.SpecialActivityID && s.Group == groupSrc.Group);
            int leftCnt = obj.MaxStatus;
            if (progress == null)
            {
                leftCnt = obj.MaxStatus;
            }
            else if (progress != null && progress.ObjectiveList.Count > 0 && progress.ObjectiveList[0].Status >= 0)
            {
                leftCnt = Mathf.Max(0, obj.MaxStatus - progress.ObjectiveList[0].Status);
            }
            else
            {
                leftCnt = 0;
            }

            // An early return stops at the first claimable day, so a later claimable day is never
            // chosen over an earlier one.
            if (GamerHelper.checkRewardCanGet(src.RewardID))
            {
                return i;
            }
            else if (GamerHelper.checkRewardAlreadyGet(src.RewardID,false))
            {
                nowDay = i;
            }
            
        }
        return nowDay;
    }

    void OnGetLoginReward(System.Object arg)
    {
        // The button arg is the group number string set in transToLoginItem. The claim goes to the
        // current tab's activity, and the waiting indicator stays up until a notification handler
        // stops it.
        int activityID = GamerHelper.getSPOpenActivityID(currentTabIndex);
        SpecialActivitySource sp = SourceCache<SpecialActivitySource>.GetSource(activityID);
        int group = int.Parse((string)arg);
        WaitingManager.getInstance().StartConnecting();
        DataSender.GetSpecialActivityReward(sp.SpecialActivityID, group);
    }

    private void transToLoginItem(int index, Transform root, RewardSource src, int nowDay, SpecialActivityGroup groupSrc)
    {
        // Fills one login row: objs[1] is the name label, objs[2] the claim button whose arg is
        // the group number, and objs[0] the grid that receives reward icons. nowDay here is the
        // highlighted index from initLogin.
        UIRefrence refer = root.GetComponent<UIRefrence>();
        string[] title = src.Name.Split('·');
        refer.objs[1].GetComponent<UILabel>().text = src.Name;
        
        GameObject btnBg = refer.objs[2];
        UIRefrence btnBgRefer = btnBg.GetComponent<UIRefrence>();
        btnBg.GetComponent<UIButtonMessageWithArg>().args = groupSrc.Group + string.Empty;

        // Button states: the highlighted day is white and clickable if its reward is claimable,
        // otherwise grey with the already-claimed text. Earlier days are grey and shown as
        // claimed, and later days have no button.
        if (index == nowDay && GamerHelper.checkRewardCanGet(src.RewardID))
        {
            btnBg.SetActive(true);
            utils.NGUItools.SpriteChangeToColor(btnBg, Color.white);
            btnBg.collider.enabled = true;
            btnBgRefer.objs[0].GetComponent<UILabel>().text = TxtConstants.TXT_REWARDGET;
        }
        else if (index == nowDay)
        {
            btnBg.SetActive(true);
            NGUItools.SpriteChangeToGrey(btnBg);
            btnBgRefer.objs[0].GetComponent<UILabel>().text = TxtConstants.TXT_REWARDALREADYGET;
            btnBg.collider.enabled = false;
        }
        else if (index < nowDay)
        {
            btnBg.SetActive(true);
            utils.NGUItools.SpriteChangeToGrey(btnBg);
            btnBgRefer.objs[0].GetComponent<UILabel>().text = TxtConstants.TXT_REWARDALREADYGET;
            btnBg.collider.enabled = false;
        }
        else
        {
            btnBg.SetActive(false);
        }

        List<ItemReward> rloginewardItemlist = src.RewardItemRewardList;
        List<GameValue> rloginewardValuelist = src.RewardValueList;
        // Resource rewards reuse cached resItem objects from cacheRoot, each showing "x" plus the
        // amount and a sprite chosen by the value type.
        if (rloginewardValuelist.Count > 0)
        {
            foreach (GameValue reward in rloginewardValuelist)
            {
                GameObject rewardObj = utils.NGUItools.getCacheChild(menu.cacheRoot, menu.resItem);
                UIRefrence rewardRefer = rewardObj.GetComponent<UIRefrence>();
                rewardRefer.objs[0].GetComponent<UILabel>().text = "x" + reward.Value;
                rewardObj.GetComponent<UISprite>().spriteName = MenuData.ResName[(int)reward.Type];
                rewardObj.transform.parent = refer.objs[0].transform;
                rewardObj.transform.localScale = Vector3.one;
                rewardObj.transform.localPosition = Vector3.zero;
                NGUITools.MarkParentAsChanged(rewardObj.gameObject);
            }
        }
        if (rloginewardItemlist.Count > 0)
        {
            // Hero rewards come first, then other items. Both reuse a resItem, clear its own
            // sprite and place a created icon under its objs[1]. The count label is blank for a
            // single item, and the icons go into heroCache or equipmentCache so freeAll can pool
            // them.
            List<ItemReward> heroList = ItemHelper.getHeroRewards(rloginewardItemlist);
            foreach (ItemReward item in heroList)
            {
                GameObject rewardObj = utils.NGUItools.getCacheChild(menu.cacheRoot, menu.resItem);
                rewardObj.transform.localScale = Vector3.one;
                rewardObj.transform.localPosition = Vector3.zero;
                UIRefrence rewardRefer = rewardObj.GetComponent<UIRefrence>();
                rewardObj.GetComponent<UISprite>().spriteName = string.Empty;
                rewardObj.transform.parent = refer.objs[0].transform;
                rewardObj.transform.localScale = Vector3.one;
                rewardObj.transform.localPosition = Vector3.zero;
                if (item.Number > 1)
                {
                    rewardRefer.objs[0].GetComponent<UILabel>().text = "x" + item.Number;
                }
                else
                {
                    rewardRefer.objs[0].GetComponent<UILabel>().text = string.Empty;
                }
                GameObject objTemp = HeroHelper.getHeroObjectByReward(item, rewardRefer.objs[1]);
                objTemp.transform.localScale = Vector3.one;
                objTemp.transform.localPosition = Vector3.zero;
                heroCache.Add(objTemp);
                NGUITools.MarkParentAsChanged(rewardObj.gameObject);
            }
            List<ItemReward> itemList = ItemHelper.getItemRewards(rloginewardItemlist);
            foreach (ItemReward item in itemList)
            {
                GameObject rewardObj = utils.NGUItools.getCacheChild(menu.cacheRoot, menu.resItem);
                rewardObj.transform.localScale = Vector3.one;
                rewardObj.transform.localPosition = Vector3.zero;
                UIRefrence rewardRefer = rewardObj.GetComponent<UIRefrence>();
                rewardObj.GetComponent<UISprite>().spriteName = string.Empty;
                rewardObj.transform.parent = refer.objs[0].transform;
                rewardObj.transform.localScale = Vector3.one;
                rewardObj.transform.localPosition = Vector3.zero;
                if (item.Number > 1)
                {
                    rewardRefer.objs[0].GetComponent<UILabel>().text = "x" + item.Number;
                }
                else
                {
                    rewardRefer.objs[0].GetComponent<UILabel>().text = string.Empty;
                }
                GameObject objTemp = HeroHelper.getItemObjectByReward(item, rewardRefer.objs[1]);
                objTemp.transform.localScale = Vector3.one;
                objTemp.transform.localPosition = Vector3.zero;
                equipmentCache.Add(objTemp);
                NGUITools.MarkParentAsChanged(rewardObj.gameObject);
            }
        }
        refer.objs[0].GetComponent<UIGrid>().repositionNow = true;
        // A row fits five rewards before it grows, and every extra line of five adds 110 to its
        // height. For example, 12 rewards give (12 - 1) / 5 = 2 lines and 220 more. With no
        // rewards, -1 / 5 truncates to 0, so nothing is added.
        int rewardHeight = Mathf.Max((rloginewardValuelist.Count + rloginewardItemlist.Count - 1) / 5, 0);
        root.GetComponent<UISprite>().height += rewardHeight * 110;
    }

    private void initCharge()
    {
        // Builds the cumulative top-up list with one row per group in list order. Rows already
        // claimed are hidden by transToCharge.
        if (menu != null)
        {
            menu.chargeList.GetComponent<UIScrollView>().ResetPosition();
            int activityID = GamerHelper.getSPOpenActivityID(currentTabIndex);
            SpecialActivitySource temp = SourceCache<SpecialActivitySource>.GetSource(activityID);
            if (temp != null)
            {
                menu.setTitle(temp.Name);
            }
            else
            {
                menu.setTitle(string.Empty);
            }
            SpecialActivity sp = LocalCache.SpecialActivityList.Find(a => a.SpecialActivityID == activityID);
            if (sp != null &&
                LocalCache.Server.ServerTime.CompareTo(GamerHelper.getEndTime(sp)) <= 0 &&
                LocalCache.Server.ServerTime.CompareTo(GamerHelper.getStartTime(sp)) >= 0)
            {
                
                menu.updateChargeList(sp.Data.GroupList.Count);
                List<SpecialActivityGroup> list = sp.Data.GroupList;
                int cnt = list.Count;
                // The largest progress value over all groups is shown as the charged amount;
                // values of 320, 320 and 0 display 320.
                int maxCharge = 0;
                // Counts the rows that transToCharge has hidden. When every row is hidden, for
                // example all four of four groups claimed, the hint label replaces the amount
                // label.
                int closeMenuCnt = 0;
                for (int i = 0; i < cnt; ++i)
                {
                    Transform root = menu.chargeGrid.transform.GetChild(i);
                    RewardSource src = SourceCache<RewardSource>.GetSource(list[i].RewardID);
                    int showLoginCharge = transToCharge(i, root, list[i], sp);
                    if (showLoginCharge > maxCharge)
                    {
                        maxCharge = showLoginCharge;
                    }
                    if (!root.gameObject.active)
                    {
                        ++closeMenuCnt;
                    }
                }
                if (closeMenuCnt >= cnt)
                {
                    NGUItools.ShowGameObject(menu.ChargeHintLabel, true);
                    NGUItools.ShowGameObject(menu.ChargeResLabel, false);
                }
                else
                {
                    NGUItools.ShowGameObject(menu.ChargeHintLabel, false);
                    NGUItools.ShowGameObject(menu.ChargeResLabel, true);
                }
                menu.chargeGrid.GetComponent<UITable>().repositionNow = true;
                string strStart = TimeUtil.DateToMonthDay(GamerHelper.getStartTime(sp));
                string strEnd = TimeUtil.DateToMonthDay(GamerHelper.getEndTime(sp));
                menu.setActiveTime(strStart + "-" + strEnd);
                menu.setChargeNum(maxCharge + string.Empty);
            }
            else
            {
                menu.showMenu(-1);
                NGUItools.ShowGameObject(menu.labelCloseActivityHint, true);
                menu.setActiveTime(string.Empty);
            }
            
        }
    }

    void onChargeGetClick(System.Object arg)
    {
        // Sends the same request as OnGetLoginReward; the arg is the group number set on the row's
        // button in transToCharge.
        int activityID = GamerHelper.getSPOpenActivityID(currentTabIndex);
        SpecialActivitySource sp = SourceCache<SpecialActivitySource>.GetSource(activityID);
        int group = int.Parse((string)arg);
        WaitingManager.getInstance().StartConnecting();
        DataSender.GetSpecialActivityReward(sp.SpecialActivityID, group);
    }

    // returns the charged amount of the group
    private int transToCharge(int index, Transform root, SpecialActivityGroup group, SpecialActivity sp)
    {
        // temp2 is the progress value returned to initCharge. It is 0 with no progress record, the
        // first objective's status when that status is present and not negative, and MaxStatus
        // otherwise.
        int temp2 = 0;
        Debug.Log("SpecialActivityGroup:" + group.Group);
        RewardSource src = SourceCache<RewardSource>.GetSource(group.RewardID);
        Objective obj = sp.Data.ObjectiveList.Find(o => o.Group == group.Group);
        UIRefrence refer = root.GetComponent<UIRefrence>();
        GamerSpecialActivityData data = LocalCache.Gamer.SpecialActivityData;
        SpecialActivityProgress progress = data.ProgressList.Find(s => s.SourceID == sp.SpecialActivityID &&
                                                                s.Group == group.Group);
        // leftCnt is what remains to reach MaxStatus, clamped at 0: MaxStatus 500 with status 320
        // gives 180, and status 600 gives 0. Missing progress leaves the whole target outstanding,
        // while a record with no usable status counts as complete.
        int leftCnt = obj.MaxStatus;
        if (progress == null)
        {
            leftCnt = obj.MaxStatus;
        }
        else if (progress != null && progress.ObjectiveList.Count > 0 && progress.ObjectiveList[0].Status >= 0)
        {
            temp2 = progress.ObjectiveList[0].Status;
            leftCnt = Mathf.Max(0, obj.MaxStatus - progress.ObjectiveList[0].Status);
        }
        else
        {
            temp2 = obj.MaxStatus;
            leftCnt = 0;
        }
        // objs[1] shows the target amount; on every call objs[4] is hidden and objs[3] is shown.
        refer.objs[1].GetComponent<UILabel>().text = string.Empty + obj.MaxStatus;
        NGUItools.ShowGameObject(refer.objs[4], false);
        NGUItools.ShowGameObject(refer.objs[3], true);
        // The button arg is the group number, which onChargeGetClick reads back.
        refer.objs[2].GetComponent<UIButtonMessageWithArg>().args = string.Empty + group.Group;
        RewardHistory his = LocalCache.Gamer.RewardHistoryList.Find(r => r.RewardID == src.RewardID);
        RewardSource rsrc = SourceCache<RewardSource>.GetSource(src.RewardID);
        
        GameObject tempBtn = refer.objs[2];
        UIRefrence temp = tempBtn.GetComponent<UIRefrence>();
        // Target reached and claimable: white and enabled. Target reached but not claimable counts
        // as claimed, so the row is hidden and the method returns before adding any reward icons.
        // Target not reached: grey and disabled, but still labelled with the claim text.
        if (leftCnt <= 0 && GamerHelper.checkRewardCanGet(src.RewardID))
        {
            utils.NGUItools.SpriteChangeToColor(tempBtn, Color.white);
            tempBtn.collider.enabled = true;
            temp.objs[0].GetComponent<UILabel>().text = TxtConstants.TXT_REWARDGET;
        }
        else if (leftCnt <= 0)
        {
            utils.NGUItools.SpriteChangeToGrey(tempBtn);
            temp.objs[0].GetComponent<UILabel>().text = TxtConstants.TXT_REWARDALREADYGET;
            tempBtn.collider.enabled = false;
            root.gameObject.SetActive(false);
            return temp2;
        }
        else
        {
            temp.objs[0].GetComponent<UILabel>().text = TxtConstants.TXT_REWARDGET;
            utils.NGUItools.SpriteChangeToGrey( tempBtn);
            tempBtn.collider.enabled = false;
        }

        // Reward icons are filled as in transToLoginItem, under this row's objs[0]: resources
        // first, then heroes, then items.
        List<ItemReward> rewardItemlist = src.RewardItemRewardList;
        List<GameValue> rewardValuelist = src.RewardValueList;
        if (rewardValuelist.Count > 0)
        {
            foreach (GameValue reward in rewardValuelist)
            {
                GameObject rewardObj = utils.NGUItools.getCacheChild(menu.cacheRoot, menu.resItem);
                UIRefrence rewardRefer = rewardObj.GetComponent<UIRefrence>();
                rewardRefer.objs[0].GetComponent<UILabel>().text = "x" + reward.Value;
                rewardObj.GetComponent<UISprite>().spriteName = MenuData.ResName[(int)reward.Type];
                rewardObj.transform.parent = refer.objs[0].transform;
                rewardObj.transform.localScale = Vector3.one;
                rewardObj.transform.localPosition = Vector3.zero;
                NGUITools.MarkParentAsChanged(rewardObj.gameObject);
            }
        }
        if (rewardItemlist.Count > 0)
        {
            List<ItemReward> heroList = ItemHelper.getHeroRewards(rewardItemlist);
            foreach (ItemReward item in heroList)
            {
                GameObject rewardObj = utils.NGUItools.getCacheChild(menu.cacheRoot, menu.resItem);
                rewardObj.transform.localScale = Vector3.one;
                rewardObj.transform.localPosition = Vector3.zero;
                UIRefrence rewardRefer = rewardObj.GetComponent<UIRefrence>();
                rewardObj.GetComponent<UISprite>().spriteName = string.Empty;
                rewardObj.transform.parent = refer.objs[0].transform;
                rewardObj.transform.localScale = Vector3.one;
                rewardObj.transform.localPosition = Vector3.zero;
                if (item.Number > 1)
                {
                    rewardRefer.objs[0].GetComponent<UILabel>().text = "x" + item.Number;
                }
                else
                {
                    rewardRefer.objs[0].GetComponent<UILabel>().text = string.Empty;
                }
                GameObject objTemp = HeroHelper.getHeroObjectByReward(item, rewardRefer.objs[1]);
                objTemp.transform.localScale = Vector3.one;
                objTemp.transform.localPosition = Vector3.zero;
                heroCache.Add(objTemp);
                NGUITools.MarkParentAsChanged(rewardObj.gameObject);
            }
            List<ItemReward> itemList = ItemHelper.getItemRewards(rewardItemlist);
            foreach (ItemReward item in itemList)
            {
                GameObject rewardObj = utils.NGUItools.getCacheChild(menu.cacheRoot, menu.resItem);
                rewardObj.transform.localScale = Vector3.one;
                rewardObj.transform.localPosition = Vector3.zero;
                UIRefrence rewardRefer = rewardObj.GetComponent<UIRefrence>();
                rewardObj.GetComponent<UISprite>().spriteName = string.Empty;
                rewardObj.transform.parent = refer.objs[0].transform;
                rewardObj.transform.localScale = Vector3.one;
                rewardObj.transform.localPosition = Vector3.zero;
                if (item.Number > 1)
                {
                    rewardRefer.objs[0].GetComponent<UILabel>().text = "x" + item.Number;
                }
                else
                {
                    rewardRefer.objs[0].GetComponent<UILabel>().text = string.Empty;
                }
                GameObject objTemp = HeroHelper.getItemObjectByReward(item, rewardRefer.objs[1]);
                objTemp.transform.localScale = Vector3.one;
                objTemp.transform.localPosition = Vector3.zero;
                equipmentCache.Add(objTemp);
                NGUITools.MarkParentAsChanged(rewardObj.gameObject);
            }
        }
        refer.objs[0].GetComponent<UIGrid>().repositionNow = true;
        // Same height rule as the login rows: 110 more for each extra line of five rewards.
        int rewardHeight = Mathf.Max((rewardValuelist.Count + rewardItemlist.Count - 1) / 5, 0);
        root.GetComponent<UISprite>().height += rewardHeight * 110;
        return temp2;
    }

    private void onRuleClick(System.Object arg)
    {
        // Chooses the rule text by tab, using the charge-back tab's keys as the default, and opens
        // it in the shared rule popup.
        RuleTxt txt = new RuleTxt(LanguageCache.Get("rules-activity14-title"), LanguageCache.Get("rules-activity14-content"));
        if (currentTabIndex == TAB_DAILYCHARGE)
        {
            txt = new RuleTxt(LanguageCache.Get("rules-activity15-title"), LanguageCache.Get("rules-activity15-content"));
        }
        else if (currentTabIndex == TAB_OPENLOGIN)
        {
            txt = new RuleTxt(LanguageCache.Get("rules-activity16-title"), LanguageCache.Get("rules-activity16-content"));
        }
        MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/arenaRuleControl", txt, false, false);
    }

    private bool checkActivityIsOpen(int index)
    {
        // True when the activity mapped to this tab index is open.
        int activityID = GamerHelper.getSPOpenActivityID(index);
        if (GamerHelper.checkSpecialActivityisOpen(activityID))
        {
            return true;
        }
        return false;
    }

    private void initTabView()
    {
        if (menu != null)
        {
            // freeAll runs first so icons from the last build are pooled before new ones are taken
            // from cacheRoot. Tab visibility is then refreshed and a closed current tab is swapped
            // for the first open one. Only after that does the tab-specific init run.
            freeAll();
            updateActivityOpen();
            if (!checkActivityIsOpen(currentTabIndex))
            {
                currentTabIndex = getFirstActivityOpen();
            }
            menu.showMenu(currentTabIndex);

            // Created once and reparented on each rebuild; destory destroys it.
            if (selectEfx == null)
            {
                selectEfx = GameObject.Instantiate(Resources.Load("FX/iconActiveSPSelect")) as GameObject;
            }
            selectEfx.transform.parent = menu.tabButton[currentTabIndex].transform;
            selectEfx.transform.localPosition = new Vector3(0, 0, 0);
            selectEfx.transform.localScale = Vector3.one;

            // Hidden here, and shown again by an init method only when its activity is outside its
            // time window.
            NGUItools.ShowGameObject(menu.labelCloseActivityHint, false);
            NGUItools.ShowGameObject(menu.rootRule, true);
            if (currentTabIndex == TAB_CHARGEBACK)
            {
                initChargeBack();
            }
            else if (currentTabIndex == TAB_DAILYCHARGE)
            {
                initCharge();
            }
            else if (currentTabIndex == TAB_OPENLOGIN)
            {
                initLogin();
            }
        }
    }

    //---------------------------------------------------------

    [Observer(NotifyType.SpecialActivityUpdate)]
    public void QueryRewardDone(GameEvent evt)
    {
        // Stops the waiting indicator after the activity query or any later activity update, and
        // leaves the redraw to Update.
        WaitingManager.getInstance().StopConnecting();
        needRefresh = true;
    }

    private void initData()
    {
        if (menu != null)
        {
            // Clears reward icons left from an earlier build before the new query is sent.
            freeAll();
        }
    }

    private void onOpenCompleted(GameObject go)
    {
        initData();
        // The reply arrives through the SpecialActivityUpdate observer, which then triggers the
        // first draw.
        WaitingManager.getInstance().StartConnecting();
        DataSender.QuerySpecialActivity(-1);
    }

    //初始化界面完成回调
    private void onInstantiated(GameObject window)
    {
        // Every menu callback is registered before MenuLoaded is set, so Update never rebuilds a
        // menu whose buttons are not wired.
        this.window = window;
        if (this.window != null)
        {
            menu = this.window.GetComponent<UIActiveSPMenu>();
            menu.registerCloseButton(close);
            menu.registerTabButton(onTabClick);

            menu.registerRewardButton(onRewardClick);
            menu.registerShowRewardClick(onShowRewardClick);

            menu.registerLoginGetButton(OnGetLoginReward);
            menu.registerChargeClick(onChargeGetClick);
            menu.registerRuleClick(onRuleClick);
            MenuLoaded = true;
        }
        
    }

    private void onShowRewardClick(System.Object arg)
    {
        // The arg is a reward ID string. The popup takes a five-entry list: value rewards, item
        // rewards, null, 0 and the hint title text.
        int index = int.Parse((string)arg);
        RewardSource reward = SourceCache<RewardSource>.GetSource(index);
        List<System.Object> temp = new List<System.Object>();
        temp.Add(reward.RewardValueList);
        temp.Add(reward.RewardItemRewardList);
        temp.Add(null);
        temp.Add(0);
        temp.Add(TxtConstants.TXT_HINTREWARD);
        MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/rewardBoxControl", temp, true, false);
    }

    private void onRewardClick(System.Object arg)
    {
        // The arg has the form activityID-group; for example, "101-3" gives activity 101 and group
        // 3. The claim is sent only when the gamer's reward list holds that group's reward, a deep
        // copy of which is kept in rewardCurrent. If any lookup fails, nothing is sent.
        string strReward = (string)arg;
        Debug.Log("onRewardClick:" + strReward);
        string[] args = strReward.Split('-');
        int specialActivityID = int.Parse(args[0]);
        int groupNum = int.Parse(args[1]);
        rewardCurrent = null;
        SpecialActivity sp = LocalCache.SpecialActivityList.Find(s => s.SpecialActivityID == specialActivityID);
        if (sp != null)
        {
            SpecialActivityGroup group = sp.Data.GroupList.Find(g => g.Group == groupNum);
            if (group != null)
            {
                Reward r = LocalCache.Gamer.RewardList.Find(reward => reward.RewardID == group.RewardID);
                if (r != null)
                {
                    rewardCurrent = SerializationHelper.DeepClone(r);
                }
            }
        }

        if (rewardCurrent != null)
        {
            WaitingManager.getInstance().StartConnecting();
            DataSender.GetSpecialActivityReward(specialActivityID, groupNum);
        }
    }

    //选择任务标签完成
    private void onTabClick(System.Object arg)
    {
        // The tab button's arg is the tab index as a string.
        if (arg != null)
        {
            string temp = (string)arg;
            int index = int.Parse(temp);
            showTablist(index);
        }
    }

    protected void showTablist(int index)
    {
        // Clicking the selected tab does nothing. Any other tab updates currentTabIndex and is
        // drawn on the next Update.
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
    /// Runs after a claim succeeds. The first event argument is the reward ID, whose contents are
    /// shown in the reward popup using the same list as onShowRewardClick without the title. Only
    /// the top-up and login tabs are redrawn, and other listeners are told to recheck online
    /// rewards.
    /// </summary>
    [Observer(NotifyType.RewardRemoveDone)]
    public void refreshReward(GameEvent evt)
    {
        WaitingManager.getInstance().StopConnecting();
        int rewardID = (int)evt.getArgs()[0];
        RewardSource reward = SourceCache<RewardSource>.GetSource(rewardID);
        List<System.Object> temp = new List<System.Object>();
        temp.Add(reward.RewardValueList);
        temp.Add(reward.RewardItemRewardList);
        temp.Add(null);
        temp.Add(0);
        MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/rewardBoxControl", temp, true, false);
        
        if (currentTabIndex == TAB_DAILYCHARGE || currentTabIndex == TAB_OPENLOGIN)
        {
            needRefresh = true;
        }
        ClientNotifier.Instance().NotifyAll(NotifyType.CheckOnlineReward, null);
    }
}
