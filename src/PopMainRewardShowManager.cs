/*
 * Shows a list of item rewards in a window that reuses the PopBattleRushResultMenu component. It
 * runs an optional callback when its centre button closes the window. open takes the rewards and
 * the callback. onInstantiated sets all load flags together, so the next Update draws the items
 * exactly once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using COTK;
using CYMEZO.Game;
using COTK.Controllers;
using utils;

/// <summary>
/// PopMain管理器
/// </summary>
public class PopMainRewardShowManager : PopManager
{
    #region fields
    /// <summary>
    /// 界面预设
    /// </summary>
    protected const string UI_PREFAB = "PopMainRewardShowMenu";

    /// <summary>
    /// 界面脚本
    /// </summary>
    protected PopBattleRushResultMenu menu;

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
    /// 是否头像已经加载
    /// </summary>
    protected bool HeadLoaded = false;

    /// <summary>
    /// 是否Item已经加载
    /// </summary>
    protected bool ItemLoaded = false;

    protected OnEvent buttonClose;
    #region datas
    /// <summary>
    /// 经验
    /// </summary>
    private int expReward;

    /// <summary>
    /// 道具
    /// </summary>
    private List<ItemReward> ItemRewards = new List<ItemReward>();

    /// <summary>
    /// 资源
    /// </summary>
    private List<GameValue> ResRewards = new List<GameValue>();

    #endregion
    #endregion
    #region messages

    /// <summary>
    /// update
    /// </summary>
    void Update()
    {
        // All four flags must be set. onInstantiated sets them in one go, so this fires on the
        // first frame after load, and needRefresh stays false afterwards.
        if (needRefresh && MenuLoaded && HeadLoaded && ItemLoaded)
        {
            this.refreshData();
            needRefresh = false;
        }
    }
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
            List<object> args = (List<object>) arg;

            // [0] is the List<ItemReward> to show and [1] is the close callback. A null slot
            // leaves the empty default list or no callback.
            if (args[0] != null)
                this.ItemRewards = (List<ItemReward>)args[0];
            if (args[1] != null)
                this.buttonClose = (OnEvent)args[1];
        }

        String[] uinames = { UI_PREFAB };
        ui.OnInstantiateOver[] actions = { new ui.OnInstantiateOver(this.onInstantiated) };
        ui.UIManager.getInstance().openUI(uinames, this.onOpenCompleted, actions, this.anchor);

    }

    private void onOpenCompleted(GameObject go)
    {
    }

    /// <summary>
    /// 关闭按钮响应
    /// </summary>
    /// <param name="arg">参数</param>
    /// <returns></returns>
    private void onCloseClick(object arg)
    {
        // close runs first, and then the callback gets the same argument the button passed in.
        close(null);
        if (this.buttonClose != null)
        {
            this.buttonClose(arg);
        }
    }
    #endregion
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
            this.menu = this.window.GetComponent<PopBattleRushResultMenu>();
            // Moves the window to local z -3000 under the anchor.
            this.window.transform.localPosition = new Vector3(0, 0, -3000);

            // The centre button is the only one wired, and it both closes the window and runs the
            // callback.
            this.menu.registCenterButtonClick(this.onCloseClick);

            this.MenuLoaded = true;
            // No separate head or item prefab is loaded here, so those flags are set along with
            // the menu's flag.
            this.HeadLoaded = true;
            this.ItemLoaded = true;
            this.needRefresh = true;
        }
    }

    /// <summary>
    /// 界面更新
    /// </summary>
    /// <returns>void</returns>
    protected void refreshData()
    {
        if (menu != null)
        {
            // An empty reward list leaves the menu's item area as the prefab has it.
            if (ItemRewards.Count > 0)
            {
                menu.updateItem(ItemRewards);
            }
        }
    }
    #endregion

}
