/*
 * Pop-up with buy-room, fusion, sell and hero buttons and one key-number label that setKeyNum
 * fills. Open pushes root onto UIPopManager and close pops it. Each button forwards to its own
 * handler, and each register method replaces any earlier one. If no handler is registered, a click
 * only logs.
 */
using UnityEngine;
using UI;
using ui;

public class PopMainHeroFullMenu : UIComponent
{
    protected OnEvent buttonBuyRoomClick;
    protected OnEvent buttonFusionClick;
    protected OnEvent buttonSellClick;
    protected OnEvent buttonHeroClick;
    protected OnEvent buttonCloseClick;

    public UIPanel root;
    public UILabel labelKeyNum;

    public override void open()
    {
        UIPopManager.getInstence().pushWindows(root);
        base.open();
    }

    public override void onOpenComplete()
    {

        base.onOpenComplete();
    }

    public void setKeyNum(string num)
    {
        labelKeyNum.text = num;
    }

    public override void onCloseComplete()
    {
        UIPopManager.getInstence().popWindows(root);
        base.onCloseComplete();
    }  
    public void registerCloseClick(OnEvent buttonCloseClick)
    {
        this.buttonCloseClick = buttonCloseClick;
    }
    public void registerBuyRoomClick(OnEvent buttonBuyRoomClick)
    {
        this.buttonBuyRoomClick = buttonBuyRoomClick;
    }
    public void registerFusionClick(OnEvent buttonFusionClick)
    {
        this.buttonFusionClick = buttonFusionClick;
    }
    public void registerSellClick(OnEvent buttonSellClick)
    {
        this.buttonSellClick = buttonSellClick;
    }
    public void registerHeroClick(OnEvent buttonHeroClick)
    {
        this.buttonHeroClick = buttonHeroClick;
    }


    /// <summary>
    /// Close, hero and buy-room clicks are dropped unless the pop-up is open. They pass the click
    /// argument on to the handler rather than null.
    /// </summary>
    protected void onCloseClick(object arg)
    {
        if (!isOpenedUI())
        {
            return;
        }
        UIButtonTools.onButtonCancel();
        if (buttonCloseClick != null)
        {
            buttonCloseClick(arg);
        }
        Debug.Log("onCloseClick");
    }

    protected void onHeroClick(object arg)
    {
        if (!isOpenedUI())
        {
            return;
        }
        UIButtonTools.onButtonClick();
        if (buttonHeroClick != null)
        {
            buttonHeroClick(arg);
        }
        Debug.Log("onHeroClick");
    }

    protected void onBuyRoomClick(object arg)
    {
        if (!isOpenedUI())
        {
            return;
        }
        UIButtonTools.onButtonClick();
        if (buttonBuyRoomClick != null)
        {
            buttonBuyRoomClick(arg);
        }
        Debug.Log("onBuyRoomClick");
    }

    /// <summary>
    /// Fusion and sell have no isOpenedUI check, so they forward whenever invoked.
    /// </summary>
    protected void onFusionClick(object arg)
    {
        UIButtonTools.onButtonClick();
        if (buttonFusionClick != null)
        {
            buttonFusionClick(arg);
        }
        Debug.Log("onFusionClick");
    }

    /// <summary>
    /// Sell uses cancel feedback, like close, and hands its handler null instead of the argument.
    /// </summary>
    protected void onSellClick(object arg)
    {
        UIButtonTools.onButtonCancel();
        if (buttonSellClick != null)
        {
            buttonSellClick(null);
        }
        Debug.Log("onSellClick");
    }

    


}
