/*
 * Confirms the purchase of a resource. It shows the cost, a description and the resource icon
 * passed by the caller, and checks that the player can pay before running the caller's purchase
 * callback. open reads four arguments and loads the prefab. onInstantiated then wires the back and
 * buy buttons and fills the labels. The window reuses the PopArenaBuyTimes component with its VIP
 * part hidden.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CYMEZO.UIData;
using CYMEZO.Game;
using model;

/// <summary>
/// PopMainResourceBuy管理器
/// </summary>
public class PopMainResourceBuyManager : PopManager
{
    /// <summary>
    /// 界面预设
    /// </summary>
    protected const string UI_PREFAB = "PopMainResourceBuy";

    /// <summary>
    /// 界面脚本
    /// </summary>
    protected PopArenaBuyTimes menu;

    /// <summary>
    /// 界面GO
    /// </summary>
    protected GameObject window;

    /// <summary>
    /// 用于判断数据要不要刷新
    /// </summary>
    protected bool needRefresh = false;

    /// <summary>
    /// 界面是否已经加载
    /// </summary>
    protected bool MenuLoaded = false;

    /// <summary>
    /// 购买按钮回调
    /// </summary>
    private OnEvent buttonUseClick;
    
    /// <summary>
    /// vip按钮回调
    /// </summary>
    private OnEvent buttonVipClick;

    /// <summary>
    /// 资源类型
    /// </summary>
    private int type;

    /// <summary>
    /// 资源cost
    /// </summary>
    private string cost = string.Empty;

    /// <summary>
    /// 数量
    /// </summary>
    private string desc = string.Empty;
    #region messages

    #endregion
    #region interface
    /// <summary>
    /// 销毁界面
    /// </summary>
    /// <param name="arg">参数列表</param>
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
    public override void open(object arg)
    {
        if (arg != null)
        {
            // The expected order is [0] buy callback, [1] cost as a string, [2] description, [3]
            // resource type as an int. The list must hold all four slots, even when some of them
            // are null.
            List<object> args = (List<object>)arg;

            if (args[0] != null)
            {
                buttonUseClick = (OnEvent)args[0];
            }

            if (args[1] != null)
            {
                cost = (string)args[1];
            }

            if (args[2] != null)
            {
                desc = (string)args[2];
            }

            if (args[3] != null)
            {
                // type serves both as the icon index into MenuData.ResName and, once cast, as the
                // GameValueType checked on purchase.
                type = (int)args[3];
            }
        }
        String[] uinames = { UI_PREFAB };
        ui.OnInstantiateOver[] actions = { new ui.OnInstantiateOver(this.onInstantiated) };
        ui.UIManager.getInstance().openUI(uinames, this.onOpenCompleted, actions, this.anchor);
    }

    private void onOpenCompleted(GameObject go)
    {
    }
    #endregion
    #region init block
    /// <summary>
    /// 界面加载完成
    /// </summary>
    /// <param name="GameObject">界面GO</param>
    /// <returns>void</returns>
    private void onInstantiated(GameObject window)
    {
        this.window = window;
        if (this.window != null)
        {
            this.menu = this.window.GetComponent<PopArenaBuyTimes>();

            this.menu.registerBackClick(this.onBackClick);
            this.menu.registerUseClick(this.onUseClick);

            this.MenuLoaded = true;
            this.needRefresh = true;
            this.initData();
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
            menu.setCost(cost, Color.white);
            menu.setNum(desc, Color.white);
            // The type picks the icon sprite, and it stays 0 when the caller passes none.
            menu.ResImg.spriteName = MenuData.ResName[type];
            // This pop-up never shows the VIP part of the shared window.
            menu.showVip(false);
        }
    }
    #endregion
    #region trigger block

    /// <summary>
    /// 返回按钮回调
    /// </summary>
    /// <param name="arg">参数列表</param>
    /// <returns>void</returns>
    private void onBackClick(object arg)
    {
        this.close(null);
    }

    /// <summary>
    /// 购买按钮回调
    /// </summary>
    /// <param name="arg">参数列表</param>
    /// <returns>void</returns>
    private void onUseClick(object arg)
    {
        // cost must hold a whole number such as "50", because int.Parse throws on the empty
        // default or on any other text.
        int strCost = int.Parse(cost);
        GameValueType gameType = (GameValueType)type;

        // When the check fails, the window stays open and the callback is not run.
        if (UIDataManager.getInstance().getMainMenu().checkHaveEnoughResource(strCost, gameType, true))
        {
            // Closes before calling back, so the purchase callback runs after the pop-up has been
            // asked to close.
            this.close(null);
            if (buttonUseClick != null)
            {
                buttonUseClick(null);
            }
        }
    }
    #endregion
}
