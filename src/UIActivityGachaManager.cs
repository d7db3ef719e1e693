/*
 * Drives the limited-time recruit screen (control prefab UIActivityGachaControl, opened by the
 * village's limited gacha button). It opens the full-screen background and the UIActivityGachaMenu
 * panel, and shows the limited activity's end time, the prices of its single and ten draws (gachas
 * 9 and 10, the single one free once its time has come) and the limited score against the box's
 * threshold (gacha 11, paid in that score). The draw buttons pass the hero-room and resource checks
 * before the draw is sent; its result opens the same popup as the recruit screen. Rank opens the
 * limited gacha ranking, info the activity's rules.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using COTK;
using model;
using ui;
using view.ui;
using CYMEZO.Game;
using CYMEZO.UIData;
using DrasaNia.Framework;

public class UIActivityGachaManager : NUIManager
{
    protected const string UI_PREFAB = "UIActivityGachaMenu";
    protected const string BG_PREFAB = "UIFullBG";
    static readonly int GACHA_ONCE = 9;
    static readonly int GACHA_TEN = 10;
    static readonly int GACHA_BOX = 11;

    protected GameObject window;
    protected GameObject windowBG;
    protected UIActivityGachaMenu menu;
    protected PopHeroGetManager popHeroGetMgr;
    /// <summary>
    /// The click handler of the last draw, handed to the result popup so "again" repeats it.
    /// </summary>
    OnEvent buttonDoGacha;

    public override void open(object arg)
    {
        ClientNotifier.Instance().Bind<UIActivityGachaManager>(this);
        ui.UIManager.getInstance().openUI(new string[] { BG_PREFAB }, this.onOpenCompleted, new ui.OnInstantiateOver[] { this.onBgInstantiated }, this.anchor, true);
    }

    private void onOpenCompleted(GameObject window)
    {
    }

    private void onBgInstantiated(GameObject windowBG)
    {
        this.windowBG = windowBG;
        UIDataManager.getInstance().getMainMenu().setOtherBarVisiable(false);
        UIDataManager.getInstance().getMainMenu().setHeadBarVisiable(false);
        ui.UIManager.getInstance().openUI(new string[] { UI_PREFAB }, this.onOpenCompleted, new ui.OnInstantiateOver[] { this.onInstantiated }, this.anchor, true);
    }

    private void onInstantiated(GameObject window)
    {
        this.window = window;
        menu = window.GetComponent<UIActivityGachaMenu>();
        menu.registGachaGemClick(this.onGachaOnceClick);
        menu.registGachaGemTenClick(this.onGachaTenClick);
        menu.registGachaBoxClick(this.onGachaBoxClick);
        menu.registRankClick(this.onRankClick);
        menu.registInfoClick(this.onInfoClick);
        menu.registCloseClick(this.close);
        if (LocalCache.Gamer.GachaList.Count <= 0)
        {
            WaitingManager.getInstance().StartConnecting();
            COTK.Controllers.DataSender.QueryGachaList();
        }
        else
        {
            initData();
        }
    }

    private static Gacha getGacha(int gachaID)
    {
        return LocalCache.Gamer.GachaList.Find(g => g.GachaID == gachaID);
    }

    /// <summary>
    /// Fills the end time, the two prices (the single one free, or its countdown) and the score.
    /// </summary>
    private void initData()
    {
        if (menu == null)
        {
            return;
        }
        SpecialActivity sa = GamerHelper.getSpecialActivity(GamerHelper.getSPLimitGachaID());
        menu.setActiveTime(sa == null ? string.Empty : sa.getEndTime().ToString("yyyy-MM-dd HH:mm"));

        Gacha once = getGacha(GACHA_ONCE);
        int onceCost = GamerHelper.GetRealCost(once, 1);
        bool free = once != null && once.Data != null && once.Data.FreeGachaInterval > 0 && onceCost == 0;
        menu.labelGemOnce.text = free ? TxtConstants.TXT_FREETOGACHA : onceCost + string.Empty;
        menu.labelGemOnceTip.text = free || once == null ? TxtConstants.TXT_FREEGACHATIP
            : TimeSpanHelpers.FormatHHDDSS(once.NextFreeTime - LocalCache.Server.ServerTime) + TxtConstants.TXT_NEXTFREE;
        menu.gemOnceIcon.SetActive(!free);
        menu.couponOnceIcon.SetActive(false);
        menu.gemTenIcon.SetActive(true);
        menu.couponTenIcon.SetActive(false);
        menu.labelGemTen.text = GamerHelper.GetRealCost(getGacha(GACHA_TEN), 1) + string.Empty;

        Gacha box = getGacha(GACHA_BOX);
        menu.setRewardHint(GamerHelper.GetGameValue(LocalCache.Gamer, GameValueType.GachaPoint_SA), box == null || box.Data == null ? 0 : box.Data.CostValue);
    }

    /// <summary>
    /// Sends the draw after the hero-room check and the check that the gamer can pay its price.
    /// </summary>
    private void doGacha(Gacha gacha)
    {
        if (gacha == null || gacha.Data == null)
        {
            return;
        }
        if (!UIDataManager.getInstance().getMainMenu().checkHaveEnoughHeroRoom(0, windowBG))
        {
            return;
        }
        if (!UIDataManager.getInstance().getMainMenu().checkHaveEnoughResource(GamerHelper.GetRealCost(gacha, 1), gacha.Data.CostType, true))
        {
            return;
        }
        WaitingManager.getInstance().StartConnecting();
        COTK.Controllers.DataSender.Gacha(gacha.GachaID);
    }

    void onGachaOnceClick(object arg)
    {
        buttonDoGacha = this.onGachaOnceClick;
        doGacha(getGacha(GACHA_ONCE));
    }

    void onGachaTenClick(object arg)
    {
        buttonDoGacha = this.onGachaTenClick;
        doGacha(getGacha(GACHA_TEN));
    }

    void onGachaBoxClick(object arg)
    {
        buttonDoGacha = null;
        doGacha(getGacha(GACHA_BOX));
    }

    void onRankClick(object arg)
    {
        UIDataManager.getInstance().getMainMenu().OnLimitGachaRankClick(null);
    }

    void onInfoClick(object arg)
    {
        int id = GamerHelper.getSPLimitGachaID();
        RuleTxt txt = new RuleTxt(LanguageCache.Get("rules-activity" + id + "-title"), LanguageCache.Get("rules-activity" + id + "-content"));
        MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/arenaRuleControl", txt, false, false);
    }

    [Observer(NotifyType.GachaQuery)]
    public void OnQueryOver(GameEvent evt)
    {
        WaitingManager.getInstance().StopConnecting();
        initData();
    }

    [Observer(NotifyType.GamerChangeGameValue)]
    public void OnValueChanged(GameEvent evt)
    {
        initData();
    }

    /// <summary>
    /// The event holds the gacha at [0] and the drawn items at [1], as on the recruit screen.
    /// </summary>
    [Observer(NotifyType.GachaBuy)]
    public void OnGachaBuy(GameEvent evt)
    {
        WaitingManager.getInstance().StopConnecting();
        object[] args = new object[] { evt.getArgs()[0], evt.getArgs()[1], buttonDoGacha };
        popHeroGetMgr = (PopHeroGetManager)MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/PopHeroGetControl", args, false);
        initData();
    }

    public override void hide(object arg)
    {
        if (window != null)
        {
            window.SetActive(false);
        }
        if (popHeroGetMgr != null)
        {
            popHeroGetMgr.hide(null);
        }
    }

    public override void reopen(object arg)
    {
        UIDataManager.getInstance().getMainMenu().setOtherBarVisiable(false);
        UIDataManager.getInstance().getMainMenu().setHeadBarVisiable(false);
        if (window != null)
        {
            window.SetActive(true);
        }
        if (popHeroGetMgr != null)
        {
            popHeroGetMgr.reopen(null);
        }
    }

    public override void destory(object arg)
    {
        ClientNotifier.Instance().Unbind<UIActivityGachaManager>(this);
        if (menu != null)
        {
            menu.close();
        }
        if (popHeroGetMgr != null)
        {
            popHeroGetMgr.close(null);
        }
        if (windowBG != null)
        {
            windowBG.GetComponent<UIFullBGMenu>().close();
        }
        UIDataManager.getInstance().getMainMenu().setOtherBarVisiable(true);
        UIDataManager.getInstance().getMainMenu().setHeadBarVisiable(true);
        GameObject.Destroy(gameObject);
    }
}
