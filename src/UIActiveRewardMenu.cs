/*
 * Quest and reward menu. On open it pushes its root panel onto UIPopManager and places the list
 * panels one depth above it; on close it pops the root again. Each button handler calls
 * UIButtonTools.onButtonClick, then invokes the callback stored by the matching regist method, if
 * one is set. showTabList picks the visible tab by moving the tabs sideways. showQuestDetail fills
 * the title and description, and setReward fills a reward slot with a sprite chosen by reward
 * type.
 */
using UnityEngine;
using System.Collections.Generic;
using CYMEZO.Game;
using ui;

public class UIActiveRewardMenu : UIComponent
{
    private int index;
    protected OnEvent buttonCloseClick;
    protected OnEvent buttonFinishClick;
    protected OnEvent buttonForwardClick;
    protected OnEvent buttonRefreshClick;
    protected OnEvent buttonAcceptClick;
    protected OnEvent buttonQuitClick;
    protected OnEvent buttonTabClick;
    protected OnEvent buttonAchiveRewardClick;
    protected OnEvent buttonQuestClick;

    public GameObject btn_finish;
    public GameObject btn_refresh;
    public GameObject btn_accept;
    public GameObject btn_quit;
    public UILabel labelRefresh;
    public UILabel labelFinish;
    public UILabel labelQuestTitle;
    public UILabel labelQuestDesc;
    public UILabel labelQuestProgress;
    public GameObject rootReward;
    public UISlider questProgress;
    public UISprite[] imgQuestReward;
    public UILabel[] labelQuestReward;
    /// <summary>
    /// Indexed by reward type in setReward, so valid types are 0 to 6; for example, type 6 picks
    /// "Sketch-1". A larger type throws IndexOutOfRangeException.
    /// </summary>
    protected string[] rewardName = new string[]
    {
        "gold-A",
        "wine-A",
        "gold-A",
        "wine-A",
        "gold-A",
        "wine-A",
        "Sketch-1"
    };

    public GameObject[] rootTab;
    public GameObject[] listRoot;
    public GameObject[] listItem;
	public UIGrid[] gridRoot;
	public UIPanel root;
	public GameObject[] tabBtn;

    protected static int LISTQUEST_SLIDER = 1;
    protected static int LISTQUEST_STAR1 = 2;
    protected static int LISTQUEST_STAR2 = 3;
    protected static int LISTQUEST_STAR3 = 4;
    protected static int LISTQUEST_LABELDESC = 5;
    protected static int LISTQUEST_LABELNAME = 6;
    protected static int LISTQUEST_IMGREWARD1 = 7;
    protected static int LISTQUEST_IMGREWARD2 = 8;
    protected static int LISTQUEST_LABELREWARD1 = 9;
    protected static int LISTQUEST_LABELREWARD2 = 10;

    protected static int LISTQUEST_BTNREWARD;
    protected static int LISTQUEST_LABEL;
    protected static int LISTQUEST_DATA = 1;

    protected static string MAIN_PREFIX = "renwuming1";
    protected static string SUB_PREFIX = "renwu1";

	public override void onOpenComplete()
	{
		// This push pairs with popWindows in onCloseComplete. Both must receive the same root
		// panel.
		ui.UIPopManager.getInstence().pushWindows(root);
		
		for(int i=0; i<listRoot.Length; i++)
		{
			UIPanel panel = listRoot[i].GetComponent<UIPanel>();
			// For example, root depth 5 puts every list panel at depth 6. NGUI draws higher-depth
			// panels over lower ones.
			panel.depth = root.depth + 1;
		}
		base.onOpenComplete();
	}
	
	public override void onCloseComplete()
	{
        ui.UIPopManager.getInstence().popWindows(root);
		base.onCloseComplete();
	}

    public void registAchiveRewardClick(OnEvent buttonAchiveRewardClick)
    {
        this.buttonAchiveRewardClick = buttonAchiveRewardClick;
    }

    public void registQuestClick(OnEvent buttonQuestClick)
    {
        this.buttonQuestClick = buttonQuestClick;
    }

    public void registCloseClick(OnEvent buttonCloseClick)
    {
        this.buttonCloseClick = buttonCloseClick;
    }

    public void registFinishClick(OnEvent buttonFinishClick)
    {
        this.buttonFinishClick = buttonFinishClick;
    }

    public void registAcceptClick(OnEvent buttonAcceptClick)
    {
        this.buttonAcceptClick = buttonAcceptClick;
    }

    public void registQuitClick(OnEvent buttonQuitClick)
    {
        this.buttonQuitClick = buttonQuitClick;
    }

    public void registForwardClick(OnEvent buttonForwardClick)
    {
        this.buttonForwardClick = buttonForwardClick;
    }

    public void registRefreshClick(OnEvent buttonRefreshClick)
    {
        this.buttonRefreshClick = buttonRefreshClick;
    }

    public void registTabClick(OnEvent buttonTabClick)
    {
        this.buttonTabClick = buttonTabClick;
    }

    void onGetAchiveRewardClick(object arg)
    {
		UIButtonTools.onButtonClick();
        if (buttonAchiveRewardClick != null)
        {
            buttonAchiveRewardClick(arg);
        }
        Debug.Log("onGetAchiveRewardClick");
    }

	/// <summary>
	/// The accept, quit and finish handlers take no argument and always pass null to their
	/// callbacks.
	/// </summary>
	void onAcceptClick()
    {
		UIButtonTools.onButtonClick();
        if (buttonAcceptClick != null)
        {
            buttonAcceptClick(null);
        }
        Debug.Log("onAcceptClick");
    }

	void onQuitClick()
    {
        UIButtonTools.onButtonClick();
        if (buttonQuitClick != null)
        {
            buttonQuitClick(null);
        }
        Debug.Log("onQuitClick");
    }

	void onFinishClick()
    {
		UIButtonTools.onButtonClick();
        if (buttonFinishClick != null)
        {
            buttonFinishClick(null);
        }
        Debug.Log("onFinishClick");
    }
    
    /// <summary>
    /// Unlike the no-argument handlers, this one and the refresh, tab and quest handlers forward
    /// their arg unchanged.
    /// </summary>
    void onForwardClick(object arg)
    {
        UIButtonTools.onButtonClick();
        if (buttonForwardClick != null)
        {
            buttonForwardClick(arg);
        }
        Debug.Log("onForwardClick:");
    }

    void onRefreshClick(object arg)
    {
        UIButtonTools.onButtonClick();
        if (buttonRefreshClick != null)
        {
            buttonRefreshClick(arg);
        }
        Debug.Log("onRefreshClick:");
    }

    void onTabClick(object arg)
    {
        UIButtonTools.onButtonClick();
        if (buttonTabClick != null)
        {
            buttonTabClick(arg);
        }
        Debug.Log("onTabClick:");
    }

    void onQuestClick(object arg)
    {
        UIButtonTools.onButtonClick();
        if (buttonQuestClick != null)
        {
            buttonQuestClick(arg);
        }
        Debug.Log("onQuestClick:");
    }

    public void showTabList(int index)
    {
        for (int i = 0; i < rootTab.Length; ++i)
        {
            if (i == index)
            {
                // The selected tab moves to x = 0 and every other tab moves to x = 3000, keeping
                // its own y. z is copied from this menu's transform, not from the tab's. An index
                // outside the array moves every tab to 3000.
                rootTab[i].transform.localPosition = new Vector3(0, rootTab[i].transform.localPosition.y, transform.localPosition.z);
            }
			else
			{
				rootTab[i].transform.localPosition = new Vector3(3000, rootTab[i].transform.localPosition.y, transform.localPosition.z);
			}
        }
    }

    public void showQuestDetail(QuestProgress quest)
    {
        // A null quest blanks both labels and hides the finish, accept and quit buttons and the
        // reward area. A non-null quest leaves button visibility as it was.
        if (quest == null)
        {
            labelQuestTitle.text = string.Empty;
            labelQuestDesc.text = string.Empty;
            btn_finish.SetActive(false);
            btn_accept.SetActive(false);
            btn_quit.SetActive(false);
            rootReward.SetActive(false);
            return;
        }

        labelQuestTitle.text = quest.Data.Name;
        labelQuestDesc.text = quest.Data.Brief;
        // Daily quests hide the reward area; every other type shows it.
        if (quest.Data.Type != QuestType.Daily)
        {
            rootReward.SetActive(true);
        }
        else
        {
            rootReward.SetActive(false);
        }
    }

	protected void showQuestReward(QuestSource questSource)
	{
	}

	public void setReward(int index, int type, string val)
	{
		// Indices past imgQuestReward are ignored. labelQuestReward must be at least as long as
		// imgQuestReward.
		if (index >= imgQuestReward.Length)
			return;
		imgQuestReward[index].spriteName = rewardName[type];
        labelQuestReward[index].text = val;
    }

    public void updateMenu(List<QuestProgress> questList, int index)
    {
	}
}
