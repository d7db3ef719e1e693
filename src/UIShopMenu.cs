/*
 * Shop menu view that switches between tab pages and forwards the tab, diamond, exchange and Rmb
 * buttons to callbacks a controller registers. Each handler plays the click sound, passes the
 * button argument through unchanged when a callback is set, then logs.
 */
using UnityEngine;

public class UIShopMenu : UIComponent
{
    protected OnEvent buttonTabClick;
    protected OnEvent buttonDiamondClick;
    protected OnEvent buttonExchangeClick;
    protected OnEvent buttonRmbClick;

    //UI Object
    public GameObject[] tabList;

    //regist button click => register in controller

    public void registTabClick(OnEvent buttonTabClick)
    {
        this.buttonTabClick = buttonTabClick;
    }
    public void registDiamondClick(OnEvent buttonDiamondClick)
    {
        this.buttonDiamondClick = buttonDiamondClick;
    }
    public void registExchangeClick(OnEvent buttonExchangeClick)
    {
        this.buttonExchangeClick = buttonExchangeClick;
    }

    public void registRmbClick(OnEvent buttonRmbClick)
    {
        this.buttonRmbClick = buttonRmbClick;
    }


    //button click
    private void onTabClick(object arg)
    {
        // The sound plays even when no callback is registered, and the callback is called before
        // the log line.
        UIButtonTools.onButtonClick();
        if (buttonTabClick != null)
        {
            buttonTabClick(arg);
        }
        Debug.Log("onTabClick");
    }

    private void onDiamondClick(object arg)
    {
        UIButtonTools.onButtonClick();
        if (buttonDiamondClick != null)
        {
            buttonDiamondClick(arg);
        }
        Debug.Log("onDiamondClick");
    }

    private void onExchangeClick(object arg)
    {
        UIButtonTools.onButtonClick();
        if (buttonExchangeClick != null)
        {
            buttonExchangeClick(arg);
        }
        Debug.Log("onExchangeClick");

    }

    private void onRmbClick(object arg)
    {
        UIButtonTools.onButtonClick();
        if (buttonRmbClick != null)
        {
            buttonRmbClick(arg);
        }
        Debug.Log("onRmbClick");
    }
    
    /// <summary>
    /// Every page except the selected one is moved 3000 units along x instead of being deactivated,
    /// so hidden tabs stay active but off-screen. Index 1 of three puts only tabList[1] at the
    /// origin, and an out-of-range index moves them all away.
    /// </summary>
    public void showTabView(int index)
    {
        for (int i = 0; i < tabList.Length; i++)
        {
            if (i == index)
            {
                tabList[i].transform.localPosition = new Vector3(0f, 0f, 0f);
            }
            else
            {
                tabList[i].transform.localPosition = new Vector3(3000f, 0f, 0f);
            }
        }

    }
}
