/*
 * A guild settings panel with member, join and approval lists. The owner fills the header labels
 * and registers one callback per action: close, tab, item, join, icon, pass and refuse. Each
 * button handler plays the shared click feedback, passes the click argument to the matching
 * callback when one is registered, and logs. Close differs by using the cancel feedback and
 * passing null. No method here fills the lists or shows and hides the root objects; those are
 * reachable only through the public fields.
 */
using UnityEngine;

public class UIGuildSettingMenu : UIComponent
{
    /// <summary>
    /// There are seven single-slot callbacks. Each stays null until registered, and a later regist
    /// call replaces it rather than chaining onto it.
    /// </summary>
    protected OnEvent buttonItemClick;
    protected OnEvent buttonTabClick;
    protected OnEvent buttonBackClick;
    protected OnEvent buttonJoinClick;
    protected OnEvent buttonIconClick;
    protected OnEvent buttonPassClick;
    protected OnEvent buttonRefuseClick;

    public UILabel labelName;
    public UILabel labelDesc;
    public UILabel labelID;
    public UILabel labelMember;
    /// <summary>
    /// Three list views with their matching roots and a tab grid. None of the methods below reads
    /// them, so they are driven only through these public fields.
    /// </summary>
    public RecycleList itemList;
    public RecycleList joinList;
    public RecycleList passList;
    public GameObject imgIcon;
    public GameObject rootJoin;
    public GameObject rootMember;
    public GameObject rootPass;
    public GameObject[] tabButton;
    public UIGrid tabGrid;


    /// <summary>
    /// Each regist method simply assigns its slot. Registering null turns that action into feedback
    /// plus a log line.
    /// </summary>
    public void registCloseClick(OnEvent buttonBackClick)
    {
        this.buttonBackClick = buttonBackClick;
    }
    public void registPassClick(OnEvent buttonPassClick)
    {
        this.buttonPassClick = buttonPassClick;
    }
    public void registTablick(OnEvent buttonTabClick)
    {
        this.buttonTabClick = buttonTabClick;
    }
    public void registJoinClick(OnEvent buttonJoinClick)
    {
        this.buttonJoinClick = buttonJoinClick;
    }
    public void registItemClick(OnEvent buttonItemClick)
    {
        this.buttonItemClick = buttonItemClick;
    }
    public void registIconClick(OnEvent buttonIconClick)
    {
        this.buttonIconClick = buttonIconClick;
    }
    public void registRefuseClick(OnEvent buttonRefuseClick)
    {
        this.buttonRefuseClick = buttonRefuseClick;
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
    /// Refuse and pass each forward the click argument unchanged and use the same order of steps as
    /// the other handlers. A missing callback only skips the call, so the click sound and the log
    /// still happen.
    /// </summary>
    void onRefuseClick(object arg)
    {
        UIButtonTools.onButtonClick();
        if (buttonRefuseClick != null)
        {
            buttonRefuseClick(arg);
        }
        Debug.Log("onRefuseClick");
    }

    void onPassClick(object arg)
    {
        UIButtonTools.onButtonClick();
        if (buttonPassClick != null)
        {
            buttonPassClick(arg);
        }

        Debug.Log("onPassClick");
    }
    void onIconClick(object arg)
    {
        UIButtonTools.onButtonClick();
        if (buttonIconClick != null)
        {
            buttonIconClick(arg);
        }

        Debug.Log("onIconClick");
    }
    void onJoinClick(object arg)
    {
        UIButtonTools.onButtonClick();
        if (buttonJoinClick != null)
        {
            buttonJoinClick(arg);
        }

        Debug.Log("onJoinClick");
    }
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
