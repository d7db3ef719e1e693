/*
 * A guild creation panel that holds a name input and a resource label. It turns its close, create
 * and join buttons into calls on callbacks that the owner registers, one slot per button, with a
 * later registration replacing an earlier one.
 */
using UnityEngine;

public class UIGuildCreateMenu : UIComponent
{
    protected OnEvent buttonCreateClick;
    protected OnEvent buttonJoinClick;
    protected OnEvent buttonBackClick;

    public UIInput InputName;
    public UILabel resNum;

    public void registCloseClick(OnEvent buttonBackClick)
    {
        this.buttonBackClick = buttonBackClick;
    }
    public void registCreateClick(OnEvent buttonCreateClick)
    {
        this.buttonCreateClick = buttonCreateClick;
    }
    public void registJoinClick(OnEvent buttonJoinClick)
    {
        this.buttonJoinClick = buttonJoinClick;
    }
    public void setResNum(string num)
    {
        resNum.text = num;
    }
    /// <summary>
    /// All three handlers take no argument and pass null on. A callback that needs the typed guild
    /// name must read it from InputName itself.
    /// </summary>
    void onCloseClick()
    {
        UIButtonTools.onButtonCancel();
        if (buttonBackClick != null)
        {
            buttonBackClick(null);
        }
        Debug.Log("onCloseClick");
    }
    void onCreateClick()
    {
        UIButtonTools.onButtonClick();
        if (buttonCreateClick != null)
        {
            buttonCreateClick(null);
        }
        Debug.Log("onCreateClick");
    }
    void onJoinClick()
    {
        UIButtonTools.onButtonClick();
        if (buttonJoinClick != null)
        {
            buttonJoinClick(null);
        }
        Debug.Log("onJoinClick");
    }
}
