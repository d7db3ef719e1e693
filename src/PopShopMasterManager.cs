/*
 * Loads the popup prefab through the UI manager and keeps an optional confirm callback from the
 * open argument. When the instance arrives, it takes its PopArenaRewardMenu and registers the
 * reward click. The click closes the popup and then runs the callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopShopMasterManager : PopManager
{
    protected const string UI_PREFAB = "PopShopMasterMenu";
    protected PopArenaRewardMenu menu;
    protected GameObject window;
    private bool MenuLoaded;
    private OnEvent onConfirm;

    public override void destory(object arg)
    {
        // The menu is set only in onInstantiated, so destroying before the prefab loads skips
        // closing it.
        if (menu != null)
        {
            menu.close();
        }
        UnityEngine.Object.Destroy(base.gameObject); 
    }

    public override void open(object arg)
    {
        if (arg != null)
        {                   
            // A non-null arg must be a List<object> with at least one item, or the cast or index
            // throws.
            List<object> param = (List<object>)arg;
            if (param[0] != null)
            {
                // set listener
                onConfirm = (OnEvent)param[0];
            }
        }
        ui.UIManager.getInstance().openUI(new string[]{ UI_PREFAB}, new ui.OnOpenComplete(this.onOpenCompleted), new ui.OnInstantiateOver[]{new ui.OnInstantiateOver(this.onInstantiated)}, this.anchor, true);
    }


    private void onOpenCompleted(GameObject go)
    {
    }

    private void onInstantiated(GameObject window)
    {
        this.window = window;

        if (this.window != null)
        {
            menu = this.window.GetComponent<PopArenaRewardMenu>();
            menu.registRewardClick(new OnEvent(this.onConfirmClick));
            this.MenuLoaded = true;
            initData();
        }
    }


    private void initData()
    {
    }


    private void onConfirmClick(object arg)
    {
        // The callback runs only after close(null) returns.
        close(null);
        if (onConfirm != null)
        {
            onConfirm(null);
        }
    }
}
