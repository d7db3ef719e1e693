/*
 * Prices an automatic legend run and lets the player confirm it. open expects a list holding the
 * use callback and the legend ID. onInstantiated wires the back and use buttons and calls
 * initData, which reads the LegendHistory and shows each cost in red when the player has too
 * little. mode 0 shows the coupon and game-value option (buttonVip) and mode 1 the
 * premium-currency option (buttonChain). onUseClick checks the current mode: a failed mode 0 check
 * switches to mode 1 and redraws instead of proceeding, and a passing check closes the pop-up and
 * calls the use callback.
 */
using UnityEngine;
using System.Collections.Generic;
using ui;
using CYMEZO.Game;
using CYMEZO.UIData;
using model.hero;
using model;
using TxtConstants = model.TxtConstants;
using COTK.Utils;


public class PopBattleLegendRushManager : PopManager
{
    protected const string UI_PREFAB = "PopBattleLegendRushMenu";

    protected PopArenaBuyTimes menu;
    protected GameObject window;
    protected bool needRefresh = false;
    protected bool MenuLoaded = false;
    private OnEvent buttonUseClick = null;

    private int legendID;
    /// <summary>
    /// Starts at 0. Only onUseClick changes it, and only to 1; nothing sets it back.
    /// </summary>
    private int mode = 0;

    public override void destory(object arg)
    {
        if (menu != null)
        {
            menu.close();
        }
        Destroy(gameObject);
    }

    public override void open(object arg)
    {
        if (arg != null)
        {
            // Index 0 is an OnEvent and index 1 a boxed int legend ID; a null entry keeps the
            // field's current value.
            List<object> args = (List<object>)arg;
            // use callback
            if (args[0] != null)
            {
                buttonUseClick = (OnEvent)args[0];
            }
            if(args[1] != null)
            {
                legendID = (int)args[1];
            }
        }

        string[] uiNames = new string[] { UI_PREFAB };
        ui.OnInstantiateOver[] ops = new ui.OnInstantiateOver[] { onInstantiated };
        UIManager.getInstance().openUI(uiNames, onOpenCompleted, ops, anchor, true);
    }

    void onOpenCompleted(GameObject go)
    {
    }

    void onInstantiated(GameObject window)
    {
        this.window = window;
        if (this.window != null)
        {
            // 获取控制器脚本
            menu = window.GetComponent<PopArenaBuyTimes>();
            menu.registerBackClick(onBackClick);
            menu.registerUseClick(onUseClick);

            MenuLoaded = true;
            needRefresh = true;
            initData();
        }
    }

    void initData()
    {
        if (menu != null)
        {
            if(mode == 0)
            {
                menu.buttonVip.SetActive(true);
                menu.buttonChain.SetActive(false);
            }
            else
            {
                menu.buttonVip.SetActive(false);
                menu.buttonChain.SetActive(true);
            }
            int costValue = 0;
            int costItems = 0;
            int costRMB = 0;

            // The -1 defaults matter when no history exists. The costs stay 0 and the current
            // amounts stay -1, so -1 < 0 and both money figures show 0 in red; the coupon figure
            // is red too because coupon stays null.
            int curValue = -1;
            int curRMB = -1;

            Item coupon = null;
            LegendHistory history = LocalCache.Gamer.LegendHistoryList.Find(l => l.LegendID == legendID);
            if (history != null)
            {
                // The cost's type can vary, so the player's current amount is read for that same
                // type.
                GameValue cost = LegendHelper.GetAutoLegendCost(history, legendID);
                costValue = cost.Value;
                curValue = GamerHelper.GetGameValue(LocalCache.Gamer, cost.Type);

                // The number of coupons needed equals the remaining campaign count. It is compared
                // with the coupon stack below.
                costItems = LegendHelper.GetLeftCampaignCount(history, legendID);
                coupon = ItemHelper.getRushCoupon(LocalCache.Gamer);

                costRMB = LegendHelper.GetAutoLegendRMBCost(history, legendID);
                curRMB = GamerHelper.GetGameValue(LocalCache.Gamer, GameValueType.RMB);
            }

            if (curValue < costValue)
            {
                menu.setCost(costValue + string.Empty, Color.red);
            }
            else
            {
                menu.setCost(costValue + string.Empty, Color.white);
            }
            
            // For example, 5 remaining campaigns with 3 coupons shows "5" in red.
            if(coupon == null || coupon.Number < costItems)
            {
                menu.setNum(costItems + string.Empty, Color.red);
            }
            else
            {
                menu.setNum(costItems + string.Empty, Color.white);
            }

            if (curRMB < costRMB)
            {
                menu.setChainCost(costRMB + string.Empty, Color.red);
            }
            else
            {
                menu.setChainCost(costRMB + string.Empty, Color.white);
            }
        }
    }

    void onBackClick(object arg)
    {
        close(null);
    }

    void onUseClick(System.Object arg)
    {
        // Starts true, and any failed check clears it.
        bool canOpen = true;
        LegendHistory history = LocalCache.Gamer.LegendHistoryList.Find(l => l.LegendID == legendID);
        if (history != null)
        {            
            if (mode == 0)
            {
                GameValue cost = LegendHelper.GetAutoLegendCost(history, legendID);
                int curValue = GamerHelper.GetGameValue(LocalCache.Gamer, cost.Type);

                int remainCampaitnCount = LegendHelper.GetLeftCampaignCount(history, legendID);
                Item coupon = ItemHelper.getRushCoupon(LocalCache.Gamer);

                // Mode 0 needs enough coupons and enough of the cost type. Failing either check
                // switches to mode 1 and redraws, so the next press is judged against the
                // premium-currency price.
                if (coupon == null || coupon.Number < remainCampaitnCount)
                {
                    mode = 1;
                    initData();
                    canOpen = false;
                }
                else if (curValue < cost.Value)
                {
                    mode = 1;
                    initData();
                    canOpen = false;
                }
            }
            else
            {
                int consumeRMB = LegendHelper.GetAutoLegendRMBCost(history, legendID);

                // Mode 1 checks the VIP level first and shows a tip with the required level. The
                // main menu's resource check for RMB runs only when the VIP check passes.
                if (LocalCache.Gamer.VIPLevel < GlobalVar.AutoLegendRequireVipLevel)
                {
					string content = string.Format (TxtConstants.TXT_LEGENDRUSH_NOTENOUGHVIP, GlobalVar.AutoLegendRequireVipLevel);
                    TipsManager.GetInstance().ShowTips(content);
                    canOpen = false;
                }
                else if (!UIDataManager.getInstance().getMainMenu().checkHaveEnoughResource(consumeRMB, GameValueType.RMB, true))
                {
                    canOpen = false;
                }
            }            
        }
        else
        {
            // Without a history for this legend the press does nothing.
            canOpen = false;
        }

        if (canOpen)
        {
            // The pop-up is closed before the use callback runs.
            close(null);
            if (buttonUseClick != null)
            {
                buttonUseClick(null);
            }
        }

    }
}
