/*
 * Tower difficulty selection view that shows a hint and the remaining reset count, and forwards
 * the close, rule, enter and shop buttons to callbacks a controller registers. Handlers do not
 * check whether the view is open, and each calls its callback only when one is registered.
 */
using System;
using UnityEngine;


public class UITowerDifficultMenu : UIComponent
{
    int index = 0;

    public GameObject cacheRoot;

    public UIGrid gridRoot;
    public UICenterOnChildNext centerRoot;

    public UIPanel root;

    public GameObject HintLabel;

    protected OnEvent buttonCloseClick;
    protected OnEvent buttonRuleClick;
    protected OnEvent buttonEnterClick;
    protected OnEvent buttonShopClick;
    //const var

    public GameObject listItem;
    protected static int LISTITEM_IMG = 0;
    protected static int LISTITEM_LABEL = 1;

    //UILabel
    public UILabel labelResetNum;

    //method
    public void setHint(string hint)
    {
        // Looks up the UILabel on HintLabel on every call, so HintLabel must carry one.
        HintLabel.GetComponent<UILabel>().text = hint;
    }

    public void registRuleClick(OnEvent buttonRuleClick)
    {
        this.buttonRuleClick = buttonRuleClick;
    }
    public void registEnterClick(OnEvent buttonEnterClick)
    {
        this.buttonEnterClick = buttonEnterClick;
    }
    public void registCloseClick(OnEvent buttonCloseClick)
    {
        this.buttonCloseClick = buttonCloseClick;
    }

    public void registShopClick(OnEvent buttonShopClick)
    {
        this.buttonShopClick = buttonShopClick;
    }

    private void onCloseClick(object arg)
    {
        UIButtonTools.onButtonCancel();
        if (buttonCloseClick != null)
        {
            buttonCloseClick(null);
        }
        Debug.Log("onCloseClick");
    }
    /// <summary>
    /// Rule clicks play no sound and pass the argument through, while close, enter and shop always
    /// send null.
    /// </summary>
    private void onRuleClick(object arg)
    {
        if (buttonRuleClick != null)
        {
            buttonRuleClick(arg);
        }
        Debug.Log("onRuleClick");
    }

    private void onEnterClick(object arg)
    {
        UIButtonTools.onButtonClick();
        if (buttonEnterClick != null)
        {
            buttonEnterClick(null);
        }
        Debug.Log("onEnterClick");
    }

    private void onShopClick(object arg)
    {
        UIButtonTools.onButtonClick();
        if (buttonShopClick != null)
        {
            buttonShopClick(null);
        }
        Debug.Log("onShopClick");
    }
    /// <summary>
    /// The text is shown as given, so the caller formats the count.
    /// </summary>
    public void setRemainTimes(String times)
    {
        labelResetNum.text = times;
    }
}
