/*
 * Drives one campaign map. InitMap reads the config entries for LegendID and the player's cached
 * LegendHistory, then sets each child LegendEntrance's enabled, attackable and chest state. The
 * reset and rush actions first check or confirm, then start the waiting indicator, bind this
 * object to ClientNotifier and send a request. The matching Observer handlers (OnLegendReset,
 * RushLegendDone) stop the waiting, rebuild the map through InitMap and unbind. The attempts count
 * lives in currentRestCount and is set through SetRestChallengeTime, which also colors or greys
 * the rush button. Awake only adds press scaling to the bottom buttons, so InitMap must run before
 * the map shows real progress.
 */
using UnityEngine;
using utils;
using model;
using System;
using CYMEZO.Game;
using DrasaNia.Framework;
using System.Collections.Generic;
using COTK;
using COTK.Controllers;
using System.Linq;

public class LegendMapHolder : MonoBehaviour {

    /// <summary>
    /// Key that filters LegendCampaignSource entries and finds the player's LegendHistory; it must
    /// be set before InitMap or any lookup.
    /// </summary>
    public int LegendID;
    private Action back;
    private Action<GameObject> OnPopWindowCall;
    /// <summary>
    /// Filled lazily by GetEntrance and refilled by every InitMap call.
    /// </summary>
    private LegendEntrance[] entrances;
    private UILabel restChallengeTime;
    /// <summary>
    /// Remaining resets. SetRestChallengeTime sets it, OnLegendReset lowers it by one, and
    /// ResetLegen checks it before sending a request.
    /// </summary>
    private int currentRestCount;

    void Awake()
    {
        AddButtonScaleToButton();
    }

    /// <summary>
    /// 依据航点的顺序号获得商城ID
    /// </summary>
    /// <param name="entranceID"></param>
    /// <returns></returns>
    private int GetLegendCampaignIDOfEntrance(int entranceID) 
    {
        // Copies the cached sources into a List so Find can run on them. The first entry whose
        // LegendID and Order both match wins, so an entrance's EntranceID is the Order value from
        // config. A result of -1 means this legend has no entry at that order.
        List<LegendCampaignSource> list = new List<LegendCampaignSource>(SourceCache<LegendCampaignSource>.GetSourceList());
        LegendCampaignSource source = list.Find(u => { return u.LegendID == LegendID && u.Order == entranceID; });
        if (source != null)
        {
            return source.LegendCampaignID;
        }
        return -1;
    }

    /// <summary>
    /// 依据航点对应的商城ID，找到航点实例
    /// </summary>
    /// <param name="legendCampaignID"></param>
    /// <returns></returns>
    public LegendEntrance GetEntrance(int legendCampaignID)
    {
        // Lazy fill, so GetEntrance also works when InitMap has not run yet.
        if (entrances == null)
        {
            entrances = GetChildEntrances();
        }

        LegendCampaignSource campaignSource = SourceCache<LegendCampaignSource>.GetSource(legendCampaignID);

        // Matching goes through the config Order, not the campaign ID. For example, a campaign ID
        // whose source has Order 2 returns the child whose EntranceID is 2. The method returns
        // null when the ID is unknown or no child has that order.
        if (entrances != null && campaignSource != null) 
        {
            foreach (LegendEntrance entrance in entrances)
            {
                if (entrance.EntranceID == campaignSource.Order)
                {
                    return entrance;
                }
            }
        }
        
        return null;
    }

    public void InitMap() 
    {
        #region nacessary
        // show the rest rest challenges
        Transform tBottom = transform.FindChild("Bottom");
        // The attempts label is found at Bottom/background/Label. If that path is missing,
        // SetRestChallengeTime still stores the count but shows no text.
        if (tBottom != null)
        {
            Transform bgBottom = tBottom.FindChild("background");
            if (bgBottom != null)
            {
                Transform tLabel = bgBottom.FindChild("Label");
                if (tLabel != null)
                {
                    restChallengeTime = tLabel.GetComponent<UILabel>();
                }
            }
        }

        // set map name
        LegendSource legendSource = SourceCache<LegendSource>.GetSource(LegendID);
        var campaignSources = SourceCache<LegendCampaignSource>.GetSourceList().Where(u => { return u.LegendID == LegendID; });
        Transform tLegendTitle = transform.FindChild("legendTitle");
        if (tLegendTitle != null)
        {
            Transform transLabel = tLegendTitle.FindChild("Label");
            if (transLabel != null)
            {
                UILabel legendTitle = transLabel.GetComponent<UILabel>();
                // Keeps the map name on one line and puts it at its parent's origin.
                legendTitle.maxLineCount = 1;
                transLabel.localPosition = Vector3.zero;
                if (legendTitle != null)
                {
                    legendTitle.text = legendSource.Name;
                }
            }
        }

        
        // set map entrance
        LegendHistory histroy = LocalCache.Gamer.LegendHistoryList.Find(u => u.LegendID == LegendID);
        
        // Re-queried on every call, so entrances that are active at this moment are the ones that
        // get configured.
        entrances = GetChildEntrances();

        // When config has no stage for this legend, every entrance is disabled in the else branch.
        if (campaignSources.Count() > 0)
        {
            #region entrance
            foreach (LegendEntrance entr in entrances) 
            {
                LegendSource lengendSource = SourceCache<LegendSource>.GetSource(LegendID);

                // The campaign ID is stored on the entrance even when it is -1, so the entrance
                // carries the same key used by the history lookups below.
                int campaignID = GetLegendCampaignIDOfEntrance(entr.EntranceID);
                entr.LegendCampaignID = campaignID;
                LegendCampaignSource source = SourceCache<LegendCampaignSource>.GetSource(campaignID);
                
                // A mismatch logs an error and returns from InitMap, which stops the loop and
                // leaves the remaining entrances as they were.
                if (source != null && source.LegendID != LegendID)
                {
                    Debug.LogError(string.Format("LegendID mismatch!{0}:should be{1}", source.LegendID, LegendID));
                    return;
                }
                else
                {
                    if (source != null)
                    {
                        entr.OnPopMenu = OnPopWindow;
                        // 设置航点配置数据
                        entr.SetLegendCampaignSource(source);
                        
                        bool noHistory = false;
                        // 是否enable前置的entrance：
                        //--不是enable就不能开始战斗，就更不用讲奖励了
                        if (entr.PreID < 0)//如果没有前置节点，那就是第一个节点，所以一定是可用的
                        {
                            // An entrance with no predecessor is the first stage, so it is always
                            // enabled and attackable.
                            entr.SetEnable(true);
                            entr.SetAttackable(true);
                        }
                        else if (histroy != null) //如果有前置节点，就判断前置节点有没有战斗过
                        {
                            // Unlock rule: an entrance is enabled and attackable only if the
                            // player has a record for its predecessor's campaign. For example, an
                            // entrance with PreID 2 opens once the campaign at order 2 appears in
                            // CampaignHistoryList.
                            int preCampaignID = GetLegendCampaignIDOfEntrance(entr.PreID);
                            LegendCampaignHistory preCampaignHistroy = histroy.CampaignHistoryList.Find(u => u.LegendCampaignID == preCampaignID);
                            if (preCampaignHistroy != null)
                            {
                                // 前置节点有history了，那么一定已经enable了
                                entr.SetEnable(true);
                                entr.SetAttackable(true);
                            }
                            else
                            {
                                // 没有history也就没enable，不能战斗，无从谈起奖励
                                entr.SetEnable(false);
                                entr.SetAttackable(false);
                            }
                        }
                        else
                        {
                            // 如果没有整体副本的记录（第一个entrance没过），那么其他都是不可攻击的
                            entr.SetEnable(false);
                        }
                        // 设置宝箱
                        LegendCampaignHistory history = null;
                        // Looks up this entrance's own record, which decides both its
                        // attackability and its chest.
                        if (histroy != null)
                        {
                            history = histroy.CampaignHistoryList.Find(u => u.LegendCampaignID == entr.LegendCampaignID);
                        }
                        
                        bool rewarded = false;
                        if (history != null)
                        {
                            // A stage with its own record has already been fought, so it stops
                            // being attackable even though it was unlocked above. The chest is
                            // shown open only when HasRewarded is set.
                            entr.SetAttackable(false);
                            if (history.HasRewarded)
                            {
                                rewarded = true;
                                // 并且获取了奖励，就将宝箱设置为已领取
                                entr.SetBoxOpen(true);
                            }
                        }
                        
                        // Enabled stages without a reward get a closed chest. Disabled stages are
                        // not touched here.
                        if (!rewarded && entr.IsEnable())
                        {
                            // 客户端没有办法判定哪些entrance给了奖励
                            // 所以如果没有给过奖励了，就将其设置为未领取状态
                            entr.SetBoxOpen(false);
                        }
                    }
                    else
                    {
                        // An entrance whose order has no config entry is disabled.
                        entr.SetEnable(false);
                    } 
                }
            }
            #endregion
        }
        else
        {
            foreach (LegendEntrance entr in entrances) 
            {
                entr.SetEnable(false);
            }
        }
        #endregion
    }

    /// <summary>
    /// Holds a single callback; a later call replaces the earlier one.
    /// </summary>
    public void registBack(Action back) 
    {
        this.back = back;
    }

    public void Back() 
    {
        if (back != null) {
            back();
        }
    }

    // 递归获得所有子物体上的Entrance
    public LegendEntrance[] GetChildEntrances() 
    {
        // Unity's GetComponentsInChildren without includeInactive skips inactive GameObjects, so
        // hidden entrances are not returned.
        LegendEntrance[] entrances = gameObject.GetComponentsInChildren<LegendEntrance>();
        
        return entrances;
    }

    // Update is called once per frame
    void Update () {
	}

    /// <summary>
    /// 传奇副本的起始节点解锁条件只有一个，其领取奖励的解锁条件是挑战完成
    /// </summary>
    /// <param name="entrances"></param>
    /// <returns></returns>
    private bool IsPreNodeUnlocked(LegendEntrance[] entrances, LegendEntrance entrance)
    {
        // This uses the predecessor's current enabled flag rather than the history, so its answer
        // depends on InitMap having already run.
        if (entrance.PreID < 0)
        {
            return true;
        }
        
        foreach (LegendEntrance e in entrances)
        {
            if (e.EntranceID == entrance.PreID)
            {
                if (e.IsEnable())
                {
                    return true;
                }
            }
        }

        return false;
    }

    private void OnPopWindow(GameObject popWindow) 
    {
        if (OnPopWindowCall != null)
        {
            OnPopWindowCall(popWindow);
        }
    }

    public void SetOnPopWindow(Action<GameObject> popWindow)
    {
        OnPopWindowCall = popWindow;
    }

    // 是否已经解锁
    public bool IsUnlocked(int entranceID) 
    {
        // Reads the children again instead of using the cached array. It returns false when no
        // entrance has the given ID.
        LegendEntrance[] entrances = gameObject.GetComponentsInChildren<LegendEntrance>();
        
        foreach (LegendEntrance e in entrances) 
        {
            if (e.EntranceID == entranceID)
            {
                if (IsPreNodeUnlocked(entrances, e))
                {
                    return true;
                }
            }
        }

        return false;
    }

    [Observer(COTK.NotifyType.LegendReset)]
    public void OnLegendReset(GameEvent evt)
    {
        // Takes one reset off the local count, refreshes the label and the rush button, then
        // rebuilds the map from the cache.
        --currentRestCount;
        SetRestChallengeTime(currentRestCount);
        WaitingManager.getInstance().StopConnecting();
        InitMap();
        // Unbinding here means this object only receives events while one of its own requests is
        // pending.
        ClientNotifier.Instance().Unbind<LegendMapHolder>(this);
    }

    public void ResetLegen() 
    {
        MessageBoxManager.getInstance().Choose(string.Empty, TxtConstants.TXT_RESETSURE, TxtConstants.TXT_YES, TxtConstants.TXT_NO, delegate(object[] args)
        {
            // The count is checked inside the confirm callback. At zero, only a tip is shown and
            // no request is sent. The cancel callback does nothing.
            if (currentRestCount > 0)
            {
                // The waiting indicator and the observer binding come before the send, so the
                // response handler is registered before any reply can arrive.
                WaitingManager.getInstance().StartConnecting();
                ClientNotifier.Instance().Bind<LegendMapHolder>(this);
                DataSender.ResetLegend(LegendID);
            }
            else
            {
                TipsManager.GetInstance().ShowTips(TxtConstants.TXT_LEGENDRESTTIMEZERO);
            }
            
        }, delegate(object[] args)
        {
            
        }, null,
            0, null, null);
    }

    public void ViewInfos() 
    {
		Debug.Log ("ViewInfos");

        RuleTxt txt = new RuleTxt(LanguageCache.Get("rules-legend-title"), LanguageCache.Get("rules-legend-content"));

        MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/arenaRuleControl", txt, false, false);
    }

    public void RushBattle() 
    {
        Debug.Log("RushBattle");

        // 检测是否有记录，以及记录中是否包含了已有的节点
        bool needDone = false;
        string msg = string.Empty;

        // Rushing needs a legend record finished at least once (FinishedCount > 0) that has fewer
        // stage records than this legend has in config. With 5 configured stages and 3 records the
        // rush popup opens; with 5 records the NORUSH tip shows; with no finished record the
        // NOTFINISH tip shows.
        var campaignSources = SourceCache<LegendCampaignSource>.GetSourceList().Where(u => { return u.LegendID == LegendID; });
        LegendHistory legendHistory = LocalCache.Gamer.LegendHistoryList.Find(l => l.LegendID == LegendID && l.FinishedCount > 0);
        if (legendHistory != null)
        {
            List<LegendCampaignHistory> campaignHistorys = legendHistory.CampaignHistoryList;
            if (campaignHistorys.Count < campaignSources.Count())
            {
                needDone = true;
            }
            else 
            {
                msg = TxtConstants.TXT_LEGENDRUSH_NORUSH;
            }
        }
        else 
        {
            msg = TxtConstants.TXT_LEGENDRUSH_NOTFINISH;
        }

        if (needDone)
        {
            
            List<System.Object> objs = new List<System.Object>();
            // The popup receives the callback first and LegendID second.
            objs.Add(new OnEvent(RushDone));
            objs.Add(LegendID);
            MainUIManager.getInstence().createPopWindows(
                "prefabs/menuControl/PopBattleLegendRushControl"
                , objs
                , false
                , false);
        }
        else 
        {
            // 提示没有节点可以跳战
            TipsManager.GetInstance().ShowTips(msg) ;
        }
    }
    

    /// <summary>
    /// Called by the rush popup. The argument is ignored, and the request follows the same
    /// wait-bind-send order as a reset.
    /// </summary>
    void RushDone(System.Object arg) 
    {
        WaitingManager.getInstance().StartConnecting();
        ClientNotifier.Instance().Bind<LegendMapHolder>(this);
        DataSender.AutoLegend(LegendID);
    }

    [Observer(COTK.NotifyType.LegendAuto)]
    public void RushLegendDone(GameEvent evt)
    {
        // Re-applies the unchanged count, which also re-evaluates the rush button.
        SetRestChallengeTime(currentRestCount);

        WaitingManager.getInstance().StopConnecting();
        InitMap();
        ClientNotifier.Instance().Unbind<LegendMapHolder>(this);

        // Event argument 0 is the item list and argument 1 the extra values. Each Item becomes an
        // ItemReward carrying only its ID and Number.
        List<GameValue> extraRewards = (List<GameValue>)evt.getArgs()[1];
        List<Item> itemRewards = (List<Item>)evt.getArgs()[0];
        List<ItemReward> itemRewAfter = new List<ItemReward>();
        foreach (Item obj in itemRewards)
        {
            ItemReward reward = new ItemReward();
            reward.ItemID = obj.ItemID;
            reward.Number = obj.Number;
            itemRewAfter.Add(reward);
        }
        // The reward box receives extra rewards, item rewards, null and 0, in that order.
        List<System.Object> args = new List<object>();
        args.Add(extraRewards);
        args.Add(itemRewAfter);
        args.Add(null);
        args.Add(0);

        MainUIManager.getInstence().createPopWindows(
            "prefabs/menucontrol/rewardBoxControl"
            , args
            , true
            , false);
        
    }

    public void SetRestChallengeTime(int count) 
    {
        currentRestCount = count;
        // The count is appended to the fixed prefix text, so a count of 2 ends the label with "2".
        string txt = TxtConstants.TXT_RESTCHALLENGETIME + count;
        if (restChallengeTime != null)
        {
            restChallengeTime.text = txt;
        }
        SetRushStatus();
    }

    private void SetRushStatus()
    {
        Transform tBottom = transform.FindChild("Bottom");
        if (tBottom != null)
        {
            Transform btnRush = tBottom.FindChild("RushBtn");
            // The button is white when CheckCanRush is true and grey otherwise. RushBattle repeats
            // the same test before acting and shows a tip when it fails.
            if (CheckCanRush())
            {
                NGUItools.SpriteChangeToColor(btnRush.gameObject, Color.white, false);
            }
            else 
            {
                NGUItools.SpriteChangeToGrey(btnRush.gameObject, false);
            }
        }
    }

    /// <summary>
    /// Same condition as RushBattle, but it gives no message.
    /// </summary>
    private bool CheckCanRush()
    {
        var campaignSources = SourceCache<LegendCampaignSource>.GetSourceList().Where(u => { return u.LegendID == LegendID; });
        LegendHistory legendHistory = LocalCache.Gamer.LegendHistoryList.Find(l => l.LegendID == LegendID && l.FinishedCount > 0);
        if (legendHistory != null)
        {
            List<LegendCampaignHistory> campaignHistorys = legendHistory.CampaignHistoryList;
            if (campaignHistorys.Count < campaignSources.Count())
            {
                return true;
            }
        }

        return false;
    }

    private void AddButtonScaleToButton() 
    {
        Transform tBottom = transform.FindChild("Bottom");
        if (tBottom != null)
        {
            Transform tInfo = tBottom.FindChild("infoBtn");
            Transform tReset= tBottom.FindChild("restartBtn");
            Transform tRush = tBottom.FindChild("RushBtn");
            Transform tBackground = tBottom.FindChild("background");

            // The component is only added when absent, so a button that already has UIButtonScale
            // keeps its own settings. A pressed scale of 0.9 shrinks the button to 90% while held.
            if (tInfo != null && tInfo.GetComponent<UIButtonScale>() == null)
            {
                tInfo.gameObject.AddComponent<UIButtonScale>();
                tInfo.gameObject.GetComponent<UIButtonScale>().pressed = new Vector3(0.9f, 0.9f, 0.9f);
            }

            if (tReset != null && tReset.GetComponent<UIButtonScale>() == null)
            {
                tReset.gameObject.AddComponent<UIButtonScale>();
                tReset.gameObject.GetComponent<UIButtonScale>().pressed = new Vector3(0.9f, 0.9f, 0.9f);
            }

            if (tRush != null && tRush.GetComponent<UIButtonScale>() == null)
            {
                tRush.gameObject.AddComponent<UIButtonScale>();
                tRush.gameObject.GetComponent<UIButtonScale>().pressed = new Vector3(0.9f, 0.9f, 0.9f);
            }

            // calc label of the background 
            if (tBackground != null)
            {
                Transform tLabel = tBackground.FindChild("Label");
                if (tLabel != null)
                {
                    UILabel label = tLabel.GetComponent<UILabel>();
                    label.width = 250; // max max max 制约了label的宽度，需要设置一个比较大的宽度
                    // The centred pivot, centred alignment and zero local position keep the
                    // attempts text centred on its background.
                    label.pivot = UIWidget.Pivot.Center;
                    label.alignment = NGUIText.Alignment.Center;
                    tLabel.localPosition = Vector3.zero;
                }
            }
        }
    }
}
