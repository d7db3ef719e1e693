/*
 * Offers a randomly built nickname in an input field and hands the chosen text back to the caller.
 * open takes an optional confirm callback and then asks UIManager to load the prefab.
 * onInstantiated wires the close, confirm and random buttons and fills the field straight away.
 * Each random press joins one entry of FirstNameConstants.FIRSTNAME with one entry of LASTNAME.
 * Confirm closes the pop-up and then passes the field's text, which the player may have edited, to
 * the callback.
 */
using System;
using System.Collections.Generic;
using COTK;
using UnityEngine;
using model;
using utils;

/// <summary>
/// PopMainNickName管理器
/// </summary>
public class PopMainNickNameManager : PopManager
{
    /// <summary>
    /// 界面预设
    /// </summary>
    protected const string UI_PREFAB = "PopMainNickNameMenu";

    /// <summary>
    /// 界面脚本
    /// </summary>
    protected PopMainNickNameMenu menu;

    /// <summary>
    /// 界面GO
    /// </summary>
    protected GameObject window;

    /// <summary>
    /// 用于判断数据要不要刷新
    /// </summary>
    protected bool needRefresh;

    /// <summary>
    /// 界面是否已经加载
    /// </summary>
    protected bool MenuLoaded;
    
    /// <summary>
    /// 上次检查时间
    /// </summary>
    private float lastTime;

#region delegate
    /// <summary>
    /// 确定delegate
    /// </summary>
    private OnEvent buttonConfirmClick;
#endregion

    /// <summary>
    /// One generator is kept for the pop-up's whole life, so repeated presses draw fresh values
    /// from the same sequence.
    /// </summary>
    private System.Random random = new System.Random();

#region interface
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
        if (arg != null)
        {
            // The first slot of the argument list, when present, is the OnEvent to call with the
            // confirmed name.
            List<object> args = (List<object>) arg;

            if (args[0] != null)
                buttonConfirmClick = (OnEvent)args[0];
                        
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
    private void onInstantiated(GameObject window)
    {
        this.window = window;
        if (this.window != null)
        {
            this.menu = this.window.GetComponent<PopMainNickNameMenu>();

            this.menu.registerCloseClick(this.close);
            this.menu.registerConfirmClick(this.OnConfirmClick);
            this.menu.registerRandomClick(this.OnRandomClick);

            this.MenuLoaded = true;
            this.needRefresh = true;
            initData();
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
            // Fills the field as soon as the menu is wired, so the player never sees it empty.
            OnRandomClick(null);
        }
    }

    private void OnRandomClick(object arg)
    {
        if (menu != null)
        {
            // random.Next() is never negative, so the remainder always falls between 0 and
            // Length-1. With 100 first names, Next() = 12345 picks index 45. Both arrays must be
            // non-empty, because % by zero throws.
            int firstnameIndex = random.Next() % FirstNameConstants.FIRSTNAME.Length;
            int lastnameIndex = random.Next() % FirstNameConstants.LASTNAME.Length;
            menu.InputName.value = FirstNameConstants.FIRSTNAME[firstnameIndex] + FirstNameConstants.LASTNAME[lastnameIndex];        }
    }

    private void OnConfirmClick(object arg)
    {
        if (menu != null)
        {
            // The text is read before close, so the callback gets the field exactly as it stood
            // when confirm was pressed.
            string name = menu.InputName.value;
            close(null);
            if (buttonConfirmClick != null)
            {
                buttonConfirmClick(name);
            }
        }
    }
#endregion
}
