/*
 * Shows the energy timing pop-up: today's energy purchases against the VIP allowance, the server
 * time, when the next point arrives and when energy will be full. initData fills every label once
 * the prefab loads. After that, Update rewrites only the current-time label, about once a second,
 * from LocalCache.Server.ServerTime.
 */
using System;
using UnityEngine;
using CYMEZO.Game;

/// <summary>
/// PopMainPhy管理器
/// </summary>
public class PopMainPhyManager : PopManager
{
    /// <summary>
    /// 界面预设
    /// </summary>
    protected const string UI_PREFAB = "PopMainPhyMenu";

    /// <summary>
    /// 界面脚本
    /// </summary>
    protected PopMainPhyMenu menu;

    /// <summary>
    /// 界面GO
    /// </summary>
    protected GameObject window;

    /// <summary>
    /// 用于判断数据要不要刷新
    /// </summary>
    protected bool needRefresh =false;

    /// <summary>
    /// 界面是否已经加载
    /// </summary>
    protected bool MenuLoaded = false;
    
    /// <summary>
    /// 上次检查时间
    /// </summary>
    private float lastTime;

    /// <summary>
    /// 销毁界面
    /// </summary>
    /// <param name="arg">参数列表</param>
    /// <returns>void</returns>
    public override void destory(object arg)
    {
        if (menu != null)
        {
            menu.close();
        }
        GameObject.Destroy(gameObject);
    }

    /// <summary>
    /// 打开界面
    /// </summary>
    /// <param name="arg">参数列表</param>
    /// <returns>void</returns>
    public override void open(object arg)
    {
        String[] uinames = { UI_PREFAB };
		ui.OnInstantiateOver[] actions =  { new ui.OnInstantiateOver(this.onInstantiated) };
        ui.UIManager.getInstance().openUI(uinames, this.onOpenCompleted, actions, this.anchor);
    }

    private void onOpenCompleted(GameObject go)
    {
    }

#region init block
    /// <summary>
    /// 界面加载完成
    /// </summary>
    /// <param name="GameObject">界面GO</param>
    private void onInstantiated(GameObject window)
    {
        this.window = window;
        if (this.window != null)
        {
            this.menu = this.window.GetComponent<PopMainPhyMenu>();

            this.menu.registerCloseClick(close);

            this.MenuLoaded = true;
            this.needRefresh = true;
			initData();
        }
    }
	
	void Update()
	{
		// lastTime starts at zero, so the clock label is rewritten whenever more than one second
		// of game time has passed since the last write.
		if(menu != null && Time.time - lastTime > 1)
		{
			lastTime = Time.time;
			menu.setNow(LocalCache.Server.ServerTime.ToShortTimeString());
		}
	}
	
	/// <summary>
	/// 初始化界面
	/// </summary>
	/// <returns>void</returns>
	private void initData()
	{
		if (menu != null)
		{
		    int todayBuyEnergy = LocalCache.Gamer.DailyBuyEnergyTimes;
		    // The daily cap depends on VIP level. For example, 2 purchases against a cap of 5
		    // shows "2/5".
		    int todayMaxBuyEnergy = Calculation.Instance().GetDailyBuyEnergyTimes(LocalCache.Gamer.VIPLevel);
		    menu.setBuyTimes(todayBuyEnergy + "/" + todayMaxBuyEnergy);
			menu.setNow(LocalCache.Server.ServerTime.ToShortTimeString());
			// Seconds needed to refill are the missing points times the restore duration.
			// MaxEnergy 100, Energy 97 and a 300-second duration give 900.
			int fullTime = (LocalCache.Gamer.MaxEnergy - LocalCache.Gamer.Energy) * GlobalVar.EnergyRestoreDuration;
            // Zero or less means energy is at or above the maximum, so both the next and the full
            // time show the current server time.
            if(fullTime <= 0)
            {
                menu.setNext(LocalCache.Server.ServerTime.ToShortTimeString());
                menu.setFull(LocalCache.Server.ServerTime.ToShortTimeString());
            }
            else
            {			
                // The full time is counted from the next scheduled restore, not from now. That
                // restore brings one point itself, so one interval less than fullTime is added to it.
                DateTime toFullTimeDate = LocalCache.Gamer.NextEnergyRestoreTime.AddSeconds(fullTime - GlobalVar.EnergyRestoreDuration);
                menu.setNext(LocalCache.Gamer.NextEnergyRestoreTime.ToShortTimeString());
                menu.setFull(toFullTimeDate.ToShortTimeString());
            }
            // Shows the restore interval itself, in seconds, followed by the localized seconds
            // suffix.
            menu.setLabelGap(GlobalVar.EnergyRestoreDuration + "" + model.TxtConstants.TXT_SECOND);
		}
	}
#endregion
}
