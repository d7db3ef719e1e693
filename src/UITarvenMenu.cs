/*
 * Tavern hero menu view that forwards the close, back, evolve, formation, hero dex, hero info,
 * merge and sell buttons to callbacks a controller registers. Close and back take no argument and
 * play the cancel sound. The others accept the button's argument, play the click sound and forward
 * null. No handler checks whether the menu is open, so clicks reach the callbacks in any state.
 */
using UnityEngine;
public class UITarvenMenu : UIComponent
{
    int index = 0;

    protected OnEvent buttonCloseClick;
    protected OnEvent buttonBackClick;
    protected OnEvent buttonEvoClick;
    protected OnEvent buttonFormationClick;
    protected OnEvent buttonHeroDexClick;
    protected OnEvent buttonHeroInfoClick;
    protected OnEvent buttonMergeClick;
    protected OnEvent buttonSellClick;




    /// <summary>
    /// Registering again replaces the earlier callback; with null registered, a click only plays
    /// its sound and logs.
    /// </summary>
    public void registCloseClick(OnEvent buttonCloseClick)
    {
        this.buttonCloseClick = buttonCloseClick;
    }

    public void registBackClick(OnEvent buttonBackClick)
    {
        this.buttonBackClick = buttonBackClick;
    }

    public void registEvoClick(OnEvent buttonEvoClick)
    {
        this.buttonEvoClick = buttonEvoClick;
    }

    public void registFormationClick(OnEvent buttonFormationClick)
    {
        this.buttonFormationClick = buttonFormationClick;
    }

    public void registHeroDexClick(OnEvent buttonHeroDexClick)
    {
        this.buttonHeroDexClick = buttonHeroDexClick;
    }

    public void registHeroInfoClick(OnEvent buttonHeroInfoClick)
    {
        this.buttonHeroInfoClick = buttonHeroInfoClick;
    }

    public void registMergeClick(OnEvent buttonMergeClick)
    {
        this.buttonMergeClick = buttonMergeClick;
    }

    public void registSellClick(OnEvent buttonSellClick)
    {
        this.buttonSellClick = buttonSellClick;
    }

    /// <summary>
    /// Takes no parameter, so the calling button cannot pass an argument, and the callback always
    /// receives null.
    /// </summary>
    private void onCloseClick()
    {
        UIButtonTools.onButtonCancel();
        if (buttonCloseClick != null)
        {
            buttonCloseClick(null);
        }
        Debug.Log("onCloseClick");

    }

    private void onBackClick()
    {
        UIButtonTools.onButtonCancel();
        if (buttonBackClick != null)
        {
            buttonBackClick(null);
        }
        Debug.Log("onBackClick");
    }

    private void onEvoClick(object arg)
    {
        UIButtonTools.onButtonClick();
        if (buttonEvoClick != null)
        {
            // The click argument is dropped: every callback in this menu receives null, so a
            // controller cannot tell from it which item was pressed.
            buttonEvoClick(null);
        }
        Debug.Log("onEvoClick");
    }

    private void OnFormationClick(object arg)
    {
        UIButtonTools.onButtonClick();
        if (buttonFormationClick != null)
        {
            buttonFormationClick(null);
        }
        Debug.Log("OnFormationClick");
    }

    private void OnDexClick(object arg)
    {
        UIButtonTools.onButtonClick();
        if (buttonHeroDexClick != null)
        {
            buttonHeroDexClick(null);
        }
        Debug.Log("OnDexClick");
    }

    private void OnHeroInfoClick(object arg)
    {
        UIButtonTools.onButtonClick();
        if (buttonHeroInfoClick != null)
        {
            buttonHeroInfoClick(null);
        }
        Debug.Log("OnHeroInfoClick");
    }

    private void OnMergeClick(object arg)
    {
        UIButtonTools.onButtonClick();
        if (buttonMergeClick != null)
        {
            buttonMergeClick(null);
        }
        Debug.Log("OnMergeClick");
    }

    private void OnSellClick(object arg)
    {
        UIButtonTools.onButtonClick();
        if (buttonSellClick != null)
        {
            buttonSellClick(null);
        }
        Debug.Log("OnSellClick");
    }
}
