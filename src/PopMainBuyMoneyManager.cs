/*
 * Runs the popup for buying in-game money with premium currency, one purchase at a time or as a
 * chain. open takes the caller's callbacks, and onInstantiated wires the window's buttons to them.
 * It then binds to ClientNotifier, so buyResult receives GamerBuyMoney events. initData redraws
 * the remaining daily purchases, the cost and the gain from LocalCache, both on open and after
 * each purchase. buyResult shows each purchase's gain as a rising label, spaced 0.3 seconds apart.
 * destory unbinds and removes those labels.
 */
using System.Collections.Generic;  
using UnityEngine;
using utils;
using CYMEZO.Game;
using COTK;
using model;
using ui;
using DrasaNia.Framework;
using efx;

public class PopMainBuyMoneyManager : PopManager
{
    protected const string UI_PREFAB = "PopMainBuyMoney";
    protected PopArenaBuyTimes menu;
    protected GameObject window;
    protected bool needRefresh = false;
    protected bool MenuLoaded = false;

    private OnEvent buttonUseClick = null;
    private OnEvent buttonChainClick = null;
    private OnEvent buttonVipClick = null;

    /// <summary>
    /// Every floating label ever created, kept so destory can remove any still on screen; moneyList
    /// is the queue of per-purchase amounts that laterShowEquipLabel drains.
    /// </summary>
    private List<PopLabelEffect> labelEffectList = new List<PopLabelEffect>();
    private List<int> moneyList = new List<int>();

    public override void destory(object arg)
    {
        // Unbinding first means no GamerBuyMoney event can reach buyResult, which touches menu,
        // while the window is being torn down.
        ClientNotifier.Instance().Unbind<PopMainBuyMoneyManager>(this);
        moneyList.Clear();
        if (labelEffectList.Count > 0)
        {
            foreach (var lb in labelEffectList)
            {
                if (lb != null)
                {
                    lb.DestroyLabel();
                }
            }
        }
        labelEffectList.Clear();
        if (menu != null)
        {
            menu.close();
        }
        GameObject.Destroy(gameObject);
    }

    public override void open(object arg)
    {
        if (arg != null)
        {
            // The list must hold at least three entries, in the order use, VIP, chain; a null
            // entry leaves that callback unset and its button does nothing.
            List<object> list = (List<object>)arg;
            if (list[0] != null)
            {
                buttonUseClick = (OnEvent)list[0];
            }
            if (list[1] != null)
            {
                buttonVipClick = (OnEvent)list[1];
            }
            if(list[2] != null)
            {
                buttonChainClick = (OnEvent)list[2];
            }
        }
        UIManager.getInstance().openUI(new string[] { UI_PREFAB }, onOpenCompleted, new OnInstantiateOver[] { onInstantiated }, anchor, true);
    }

    private void onOpenCompleted(GameObject go)
    {
    }

    private void onInstantiated(GameObject window)
    {
        this.window = window;
        if (this.window != null)
        {
            menu = this.window.GetComponent<PopArenaBuyTimes>();
            menu.registerBackClick(onBackClick);
            menu.registerUseClick(onUseClick);
            menu.registerVipClick(onVipClick);
            menu.registerChainClick(onChainClick);
            MenuLoaded = true;
            needRefresh = true;
            // Binding only after menu is assigned ensures showEfxLabel, which needs
            // menu.transform, never runs before the window exists.
            ClientNotifier.Instance().Bind<PopMainBuyMoneyManager>(this);
            initData();
        }
    }

    private void initData()
    {
        if (menu != null)
        {
            int max = Calculation.Instance().GetDailyBuyMoneyTimes(LocalCache.Gamer.VIPLevel);
            // left can be zero or negative once the VIP allowance is used up; e.g. max 10 with 10
            // bought gives 0, drawn in red with the VIP button shown.
            int left = max - LocalCache.Gamer.DailyBuyMoneyTimes;
            // Cost and gain are computed from the purchases already made today, so they describe
            // the next single purchase.
            int cost = Calculation.Instance().GetDailyBuyMoneyCost(LocalCache.Gamer.DailyBuyMoneyTimes);
            int money = Calculation.Instance().GetDailyBuyMoneyValue(LocalCache.Gamer.Level, LocalCache.Gamer.DailyBuyMoneyTimes);

            if (left > 0)
            {
                menu.setTodayNum(left.ToString(), MenuData.COLOR_NUM_PINK);
            }
            else
            {
                menu.setTodayNum(left.ToString(), Color.red);
            }
            menu.setTodayMaxNum(max.ToString());
            menu.setCost(cost.ToString(), Color.white);
            menu.setNum(money.ToString(), Color.white);

            // The chain figures also take the VIP level, so the batch size and price can differ
            // per VIP tier.
            int chainCost = Calculation.Instance().GetBuyMoneySerialCost(LocalCache.Gamer.DailyBuyMoneyTimes, LocalCache.Gamer.VIPLevel);
            int chainNum = Calculation.Instance().GetBuyMoneySerialValue(LocalCache.Gamer.Level, LocalCache.Gamer.DailyBuyMoneyTimes, LocalCache.Gamer.VIPLevel);

            menu.setChainCost(chainCost.ToString(), Color.white);
            menu.setChainNum(chainNum.ToString());

            if( left <= 0 )
            {
                menu.showVip(true);
            }
            else
            {
                menu.showVip(false);
            }
        }
    }

    private void onBackClick(object arg)
    {
        base.close(null);
    }

    private void onUseClick(object arg)
    {
        if (buttonUseClick != null)
        {
            buttonUseClick(null);
        }
    }

    private void onChainClick(object arg)
    {
        if (buttonChainClick != null)
        {
            buttonChainClick(null);
        }
    }

    private void onVipClick(object arg)
    {
        // The popup closes before the VIP callback runs, and the original click arg is passed
        // through unchanged.
        base.close(null);
        if (buttonVipClick != null)
        {
            buttonVipClick(arg);
        }
    }

    [Observer(NotifyType.GamerBuyMoney)]
    public void buyResult(GameEvent evt)
    {
        // Event args are [0] total money gained and [1] the number of purchases it covers.
        int money = (int)evt.getArgs()[0];
        int num = (int)evt.getArgs()[1];
        if (num > 0)
        {
            // Integer division splits the total evenly; e.g. 1000 over 3 queues three labels of
            // 333. A count of zero or less shows the total as a single label.
            int onlyMoney = money / num;
            for (int i = 0; i < num; i++)
            {
                moneyList.Add(onlyMoney);
            }
            laterShowEquipLabel();
        }
        else
        {
            showEfxLabel(money);
        }
        // Re-reads LocalCache so the limit, cost and gain shown match the next purchase.
        initData();
    }

    private void laterShowEquipLabel()
    {
        if (moneyList.Count <= 0)
        {
            return;
        }
        int one = moneyList[0];
        showEfxLabel(one);
        moneyList.RemoveAt(0);
        // Invoke calls by method name, so this reschedules itself every 0.3 seconds until the
        // queue is empty; three purchases take about 0.6 seconds to show. Renaming the method
        // breaks the call.
        Invoke("laterShowEquipLabel", 0.3f);
    }

    private void showEfxLabel(int num)
    {
        // The amount is wrapped in NGUI colour markup, opened by the hex tag and closed by [-].
        string numTxt = TxtConstants.TXT_GET + LanguageCache.Get(GameValueType.Money.ToString()) + " [f1e405]+" + num + "[-]";
        DepthRecorder r = new DepthRecorder();
        r.depth = 50;


        PopLabelEffect effect = new PopLabelEffect(PopLabelEffect.POP_STYLE.ATTR_RISE,
                    numTxt, menu.transform, Vector3.zero, r, null, Color.white, menu.gameObject.layer, menu.transform);
        // Recorded so destory can remove the label if the popup closes mid-animation.
        labelEffectList.Add(effect);
    }
}
