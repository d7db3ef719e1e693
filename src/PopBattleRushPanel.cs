/*
 * Campaign sweep pop-up that shows today's sweep count, the energy each sweep costs, total energy,
 * the coupon count, and the number on the multi-sweep button. open expects a list of four entries:
 * the CampaignHistory and the formation, sweep and close callbacks. It loads the menu prefab and a
 * small hero-head prefab. Once open completes, the pop-up binds to ClientNotifier so that its
 * Observer methods refresh the labels on sweep results, history renewals, energy changes and item
 * updates; destory unbinds it. Button clicks are forwarded to the caller's callbacks.
 */
using UnityEngine;
using System.Collections.Generic;
using ui;
using CYMEZO.Game;




public class PopBattleRushPanel : PopManager
{
    protected const string UI_PREFAB = "PopBattleRushMenu";
    protected const string HEROITEM_PREFAB = "heroSmallHeadPrefab";

	protected PopBattleRushMenu menu;
	protected HeroHeadPrefab heroList;
	protected GameObject window;
    protected GameObject[] heroItems;
	protected GameObject playerHead;
	protected bool needRefresh = false;
    /// <summary>
    /// Update calls initFormation once both prefabs report loaded.
    /// </summary>
    protected bool MenuLoaded = false, HeadLoaded = false;

    CampaignHistory campaign = null;
    OnEvent buttonFormationClick = null;
    OnEvent buttonRushClick = null;
    OnEvent buttonCloseClick = null;
    /// <summary>
    /// The number shown on the multi-sweep button. resetRushTimes recomputes it and keeps it
    /// between 0 and 10.
    /// </summary>
    int times = 10;

    void Update()
    {
        if (needRefresh && MenuLoaded && HeadLoaded)
        {
            // 刷新界面
            initFormation();

            // 刷新成功
            needRefresh = false;
        }
    }

    public override void destory(object arg)
    {
        // Unbinding first stops notifications from reaching a destroyed instance.
        COTK.ClientNotifier.Instance().Unbind<PopBattleRushPanel>(this);        
        if(menu != null)
        {
            menu.close();
        }
        if (heroList != null)
        {
            heroList.close();
        }
        Destroy(gameObject);
    }

    public override void open(object arg)
    {
        if(arg != null)
        {
            // arg must hold four entries; a shorter list throws ArgumentOutOfRangeException. A
            // null entry keeps the field's current value.
            List<object> args = (List<object>)arg;
            // 第一个参数
            if(args[0] != null)
            {
                campaign = (CampaignHistory)args[0];
            }
            // 第二个参数
            if(args[1] != null)
            {
                buttonFormationClick = (OnEvent)args[1];
            }
            // 第三个参数
            if(args[2] != null)
            {
                buttonRushClick = (OnEvent)args[2];
            }
            // 第四个参数
            if(args[3] != null)
            {
                buttonCloseClick = (OnEvent)args[3];
            }
        }

        // The two prefab names and the two callbacks are matched by position.
        string[] uiNames = new string[] {  UI_PREFAB, HEROITEM_PREFAB };
        ui.OnInstantiateOver[] ops = new ui.OnInstantiateOver[] { onInstantiated, onHeroItemInstantiated };
        UIManager.getInstance().openUI(uiNames, onOpenCompleted, ops, anchor, true);
    }

    void onOpenCompleted(GameObject go)
    {
        // Binding happens only after opening completes, so notifications sent earlier are not
        // received.
        COTK.ClientNotifier.Instance().Bind<PopBattleRushPanel>(this);
    }

    void onFormationClick(object arg)
    {
        if (buttonFormationClick != null)
        {
            // The formation and close callbacks receive the campaign, not the click argument.
            buttonFormationClick(campaign);
        }
    }

    void onRushClick(System.Object arg)
    {
        if (arg != null)
        {
            // arg must be a numeric string, or int.Parse throws. The callback receives the
            // resulting count as a string, and a null arg does nothing.
            int times = int.Parse((string)arg);
            if(times>1)
            {
                times = this.times;
            }
            if (buttonRushClick != null)
            {
                buttonRushClick(times + string.Empty);
            }
        }
    }

    void onCloseClick(object arg)
    {
        if(buttonCloseClick != null)
        {
            buttonCloseClick(campaign);
        }
    }

	void onInstantiated(GameObject window)
	{
		this.window = window;
		if (this.window != null)
		{
			// 获取控制器脚本
			menu = window.GetComponent<PopBattleRushMenu>();

			menu.registerCloseClick (onCloseClick);
			menu.registerFormationClick (onFormationClick);
			menu.registerRushClick (onRushClick);
			MenuLoaded = true;
			needRefresh = true;

            initData();
		}
	}

    void onHeroItemInstantiated(GameObject heroItem)
    {
        if (heroItem != null)
        {
            // 获取控制器脚本
            heroList = heroItem.GetComponent<HeroHeadPrefab>();
            heroItems = heroList.atlasPrefab;

            HeadLoaded = true;
        }

    }

	void initData()
	{
        if (menu != null && campaign != null)
		{
            // 今日扫荡次数：当前次数/最大次数
            int num = LocalCache.Gamer.DailyAutoCampaignTimes;
            int max = Calculation.Instance().GetDailyMaxAutoCampaignTimes(LocalCache.Gamer.VIPLevel);
            menu.setRushTimes(num+"/"+max);

            // 每次消耗体力：当前数值
            menu.setRushEnergy(campaign.Data.CostEnergy + string.Empty);

            // 体力上限：当前数值
            int maxEnergy = Calculation.Instance().GetMaxEnergy(LocalCache.Gamer.Level);
            menu.setTotalEnergy (LocalCache.Gamer.Energy + "/" + maxEnergy);

            // 军令
            Item item = ItemHelper.getRushCoupon(LocalCache.Gamer);
            if (item != null)
            {
                menu.setRushCoupon(item.Number + string.Empty);
            }
            else
            {
                menu.setRushCoupon("0");
            }

            resetRushTimes();
        }

	}

    /// <summary>
    /// Sets times and the multi-sweep button label from the daily limit and the coupon count, and
    /// closes the pop-up when the result is 0.
    /// </summary>
    void resetRushTimes()
    {
        if (menu != null && campaign != null)
        {
            Item item = ItemHelper.getRushCoupon(LocalCache.Gamer);
            if (campaign.Data.DailyMaxNumber > 0)
            {
                // Remaining daily sweeps, clamped to 0..10. For example, a limit of 5 with 3 done
                // gives 2, and 7 done gives max(0, -2) = 0.
                int dailyRemainTimes = Mathf.Max(0, Mathf.Min(campaign.Data.DailyMaxNumber - campaign.DailyTimes, 10));

                // When there are fewer coupons than remaining sweeps, coupons decide: 2 remaining
                // with 1 coupon gives 1. Without a coupon item, the remaining count is used.
                if (item != null && item.Number < dailyRemainTimes)
                {
                    times = Mathf.Min(item.Number, 10);
                    menu.setRushTenTimes(Mathf.Min(item.Number, 10) + string.Empty);
                }
                else
                {
                    times = Mathf.Min(dailyRemainTimes, 10);
                    menu.setRushTenTimes(Mathf.Min(dailyRemainTimes, 10) + string.Empty);
                }
            }
            else
            {
                // 十倍扫荡按钮上实际的值
                if (item != null && item.Number > 0)
                {
                    times = Mathf.Min(item.Number, 10);
                    menu.setRushTenTimes(Mathf.Min(item.Number, 10) + string.Empty);
                }
                else
                {
                    times = 10;
                    menu.setRushTenTimes(10 + string.Empty);
                }
            }

            // A count of 0 closes the pop-up. For example, a limited campaign with 2 sweeps left
            // but a coupon stack of 0 gives 0 < 2, so times is 0.
            if(times <= 0)
            {
                close(null);
            }
        }
    }

    void initFormation()
    {

    }
    #region 事件
    #region rusult
    /// <summary>
    /// After a sweep, refreshes only the daily count and energy labels; the coupon label follows
    /// through ItemListUpdate.
    /// </summary>
    [COTK.Observer(COTK.NotifyType.CampaignAuto)]
	public void rushResult(model.GameEvent evt)
	{
        if (menu != null)
		{
            // 重置次数
            int num = LocalCache.Gamer.DailyAutoCampaignTimes;
            int max = Calculation.Instance().GetDailyMaxAutoCampaignTimes(LocalCache.Gamer.VIPLevel);
            menu.setRushTimes(num + "/" + max);

            // 体力
            int maxEnergy = Calculation.Instance().GetMaxEnergy(LocalCache.Gamer.Level);
            menu.setTotalEnergy(LocalCache.Gamer.Energy + "/" + maxEnergy);
        }
	}
    #endregion

    #region change
    /// <summary>
    /// A renewed campaign history recomputes the button value, which can close the pop-up.
    /// </summary>
    [COTK.Observer(COTK.NotifyType.CampaignRenewHistory)]
	public void renewCampaign(model.GameEvent evt)
	{
        if (menu != null)
        {
            resetRushTimes();
        }
	}

	[COTK.Observer(COTK.NotifyType.GamerChangeEnergy)]
	public void onGamerChangeEnergy(model.GameEvent evt)
	{
		if (menu != null)
		{
			// 体力
			int maxEnergy = Calculation.Instance().GetMaxEnergy(LocalCache.Gamer.Level);
			menu.setTotalEnergy(LocalCache.Gamer.Energy + "/" + maxEnergy);
		}

	}

	/// <summary>
	/// Refreshes the coupon label. Below VIP level 1, running out of coupons closes the pop-up.
	/// </summary>
	[COTK.Observer(COTK.NotifyType.ItemListUpdate)]
	public void onGamerChangeCounpon(model.GameEvent evt)
	{
		if (menu != null)
		{
			// 军令
			Item item = ItemHelper.getRushCoupon(LocalCache.Gamer);
			if (item != null)
			{
				menu.setRushCoupon(item.Number + string.Empty);
			}
			else
			{
				menu.setRushCoupon("0");
			}

			if(LocalCache.Gamer.VIPLevel < 1)
			{
				if(item == null || item.Number<=0)
				{
					close(null);
				}
			}
		}
	}
    #endregion
    #endregion
}
