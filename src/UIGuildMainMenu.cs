/*
 * A guild overview panel. The owner writes the name, description, ID and member labels as
 * ready-made strings, and registers one callback each for close, item and tab clicks. Each click
 * plays the shared button feedback, calls its callback if one is set, and then logs.
 */
using UnityEngine;

public class UIGuildMainMenu : UIComponent
{
    protected OnEvent buttonItemClick;
    protected OnEvent buttonTabClick;
    protected OnEvent buttonBackClick;

    public UILabel labelName;
    public UILabel labelDesc;
    public UILabel labelID;
    public UILabel labelMember;
    public GameObject imgIcon;
    public GameObject[] tabButton;

    /// <summary>
    /// Registration replaces any earlier callback for that button, because each button has only one
    /// slot.
    /// </summary>
    public void registCloseClick(OnEvent buttonBackClick)
    {
        this.buttonBackClick = buttonBackClick;
    }
    public void registTablick(OnEvent buttonTabClick)
    {
        this.buttonTabClick = buttonTabClick;
    }
    public void registItemClick(OnEvent buttonItemClick)
    {
        this.buttonItemClick = buttonItemClick;
    }
    public void setName(string name)
    {
        labelName.text = name;
    }
    public void setDesc(string desc)
    {
        labelDesc.text = desc;
    }
    public void setID(string id)
    {
        labelID.text = id;
    }
    public void setMember(string member)
    {
        labelMember.text = member;
    }
    void onCloseClick()
    {
        UIButtonTools.onButtonCancel();
        if (buttonBackClick != null)
        {
            buttonBackClick(null);
        }
        Debug.Log("onCloseClick");
    }
    /// <summary>
    /// Item and tab clicks pass their argument through untouched, whereas close always sends null.
    /// An unset callback is skipped, but the log still runs.
    /// </summary>
    void onItemClick(object arg)
    {
        UIButtonTools.onButtonClick();
        if (buttonItemClick != null)
        {
            buttonItemClick(arg);
        }
        Debug.Log("onItemClick");
    }
    void onTabClick(object arg)
    {
        UIButtonTools.onButtonClick();
        if (buttonTabClick != null)
        {
            buttonTabClick(arg);
        }

        Debug.Log("onTabClick");
    }
}
