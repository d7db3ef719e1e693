/*
 * Plays the VIP level-up celebration. It shows the new level, adds a particle effect under the
 * background a moment later, and after a delay reveals the prompt text and lets the buttons act.
 * Both buttons then close the pop-up and open the VIP screen through the main menu. Timing is kept
 * in Update against lastTime, which is recorded when the prefab loads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// PopMainVIPUp管理器
/// </summary>
public class PopMainVIPUpManager : PopManager
{
    /// <summary>
    /// 界面预设
    /// </summary>
    protected const string UI_PREFAB = "PopMainVipUpMenu";

    /// <summary>
    /// 界面脚本
    /// </summary>
    protected PopMainLevelUpMenu menu;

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
    /// 等级
    /// </summary>
    private string labelLv;

    /// <summary>
    /// 特效
    /// </summary>
    private GameObject efx;

    /// <summary>
    /// 已经开始，可以用来提示以及点击
    /// </summary>
    private bool isStart;

    /// <summary>
    /// Seconds from load until the text shows and clicks take effect. It is public, so it can be
    /// set on the component.
    /// </summary>
    public float showTextDelay = 2f;


    /// <summary>
    /// 销毁界面
    /// </summary>
    /// <param name="arg">参数列表</param>
    /// <returns>void</returns>
    public override void destory(object arg)
    {
        // The effect is created by this class, so it is destroyed here as well.
        if (this.efx != null)
        {
            GameObject.Destroy(this.efx);
        }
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
        if (arg != null)
        {
            List<object> args = (List<object>) arg;

            if (args[0] != null)
            {
                // [0] is the level text shown by setLv, already a string.
                labelLv = (string)args[0];
            }
        }
        String[] uinames = { UI_PREFAB };
        ui.OnInstantiateOver[] actions = { new ui.OnInstantiateOver(this.onInstantiated) };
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
            this.menu = this.window.GetComponent<PopMainLevelUpMenu>();

            this.menu.registerCloseClick(this.OncloseClick);
            this.menu.registerForwardClick(this.onForwardClick);
            this.MenuLoaded = true;
            this.needRefresh = true;
            // Starts the delay timer. Loaded at Time.time 10.0 with showTextDelay 2, the text
            // appears on the first frame after 12.0.
            this.lastTime = Time.time;

            this.menu.showTxt(false);
            this.initData();
        }
    }
#endregion
    private void OncloseClick(object arg)
    {
        // Ignored until Update sets isStart, so a tap during the opening delay does nothing.
        if (this.isStart)
        {
            close(null);
            CYMEZO.UIData.UIDataManager.getInstance().getMainMenu().onVipClick(null);
        }
    }
    private void onForwardClick(object arg)
    {
        if (this.isStart)
        {
            close(null);
            CYMEZO.UIData.UIDataManager.getInstance().getMainMenu().onVipClick(null);
        }
    }

    void Update()
    {
        if (needRefresh)
        {
            // Runs only once, because needRefresh and isStart switch together; after that, presses
            // go through.
            if (Time.time - lastTime > showTextDelay)
            {
                this.menu.showTxt(true);
                this.needRefresh = false;
                this.isStart = true;
            }
        }
    }

#region init block
	
	/// <summary>
	/// 初始化界面
	/// </summary>
	/// <returns>void</returns>
	private void initData()
	{
		if (menu != null)
		{
            menu.setLv(labelLv);
            // Invoke finds initEfx by its name string, so renaming the method breaks this call.
            // The effect is created 0.1 s later.
            this.Invoke("initEfx", 0.1f);
		}
	}

    private void initEfx()
    {
        this.efx = Instantiate(Resources.Load("FX/vipqizhi")) as GameObject;
        // Parented under menu.bg and reset to zero position and unit scale, so it sits centred on
        // the background at its own size.
        this.efx.transform.parent = menu.bg.transform;
        this.efx.transform.localPosition = Vector3.zero;
        this.efx.transform.localScale = Vector3.one;
    }
#endregion
}
