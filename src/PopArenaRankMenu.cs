/*
 * Arena ranking window with tab buttons, a list grid, and the player's own rank, name, level and
 * label fields. open() runs base.open() first and then pushes the panel onto UIPopManager. This is
 * the reverse of the other arena windows, where the push comes first. Tab and item presses pass
 * their argument to the callbacks and close passes null. showTab decides which tabs are visible
 * and which one is highlighted.
 */
using UnityEngine;
using ui;
using System.Collections.Generic;
public class PopArenaRankMenu : UIComponent {
    protected OnEvent buttonRankItemClick;
    protected OnEvent buttonCloseClick;
    protected OnEvent buttonTabClick;
    public UIPanel root;
    public UIGrid listRoot;
    public GameObject listItem;
    public UILabel labelSelfRank;
    public UILabel labelSelfName;
    public UILabel labelSelfLevel;
    public UILabel labelSelfLabelName;
    public UILabel labelSelfPowerLabelName;
    public UILabel labelSelfLimitGachaLabelName;
    public GameObject[] buttonTab;
    /// <summary>
    /// Index 1 is the sprite for the selected tab and index 0 is the sprite for every other visible
    /// tab.
    /// </summary>
    private string[] tabName = new string[] {
        "label_on", 
        "label_down"
    };
    /// <summary>
    /// Tab indexes that stand alone: such a tab is visible only while it is selected, and selecting
    /// it hides every other tab.
    /// </summary>
    List<int> singleTab = new List<int>() {
        3, 
        4, 
        5
    };
    protected const int ITEM_LV = 0;
    protected const int ITEM_NAME = 1;
    protected const int ITEM_RANK = 2;
    protected const int ITEM_BG = 3;
    public override void open() {
        base.open();
        UIPopManager.getInstence().pushWindows(root);
    }
    public override void onOpenComplete() {
        base.onOpenComplete();
    }
    public override void onCloseComplete() {
        UIPopManager.getInstence().popWindows(root);
        base.onCloseComplete();
    }
    public void registCloseClick(OnEvent buttonCloseClick) {
        this.buttonCloseClick = buttonCloseClick;
    }
    public void registRankItemClick(OnEvent buttonRankItemClick) {
        this.buttonRankItemClick = buttonRankItemClick;
    }
    public void registTabClick(OnEvent buttonTabClick) {
        this.buttonTabClick = buttonTabClick;
    }
    private void onTabClick(object arg) {
        if (!isOpenedUI())
            return;
        UIButtonTools.onButtonClick();
        if (buttonTabClick != null) {
            buttonTabClick(arg);
        }
        Debug.Log("onTabClick");
    }
    private void onRankItemClick(object arg) {
        if (!isOpenedUI())
            return;
        UIButtonTools.onButtonClick();
        if (buttonRankItemClick != null) {
            buttonRankItemClick(arg);
        }
        Debug.Log("onRankItemClick");
    }
    /// <summary>
    /// Close uses the cancel sound and sends null to the callback.
    /// </summary>
    private void onCloseClick() {
        if (!isOpenedUI())
            return;
        UIButtonTools.onButtonCancel();
        if (buttonCloseClick != null) {
            buttonCloseClick(null);
        }
        Debug.Log("onCloseClick");
    }
    public void setSelfRank(string rank) {
        labelSelfRank.text = rank;
    }
    public void setSelfName(string name) {
        labelSelfName.text = name;
    }
    public void setSelfLevel(string level) {
        labelSelfLevel.text = level;
    }
    public void setSelfLabel(string label) {
        labelSelfLabelName.text = label;
    }
    public void setSelfPowerLabel(string label) {
        labelSelfPowerLabelName.text = label;
    }
    public void setSelfLimitGachaLabel(string label) {
        labelSelfLimitGachaLabelName.text = label;
    }
    /// <summary>
    /// Example with six tabs. For index 1, tabs 0, 1 and 2 are shown with tab 1 highlighted, and
    /// tabs 3 to 5 are hidden. For index 4, only tab 4 is shown, highlighted. For an index such as
    /// -1, tabs 0 to 2 are shown unhighlighted. Each shown tab must carry a UISprite, because
    /// GetComponent's result is used without a check.
    /// </summary>
    public void showTab(int index) {
        for (int i = 0; i < buttonTab.Length; i++) {
            if ((singleTab.Contains(index) && i != index) || (singleTab.Contains(i) && i != index))
            {
                buttonTab[i].SetActive(false);
            }
            else
            {
                buttonTab[i].SetActive(true);
                if (i == index) {
                    buttonTab[i].GetComponent<UISprite>().spriteName = tabName[1];
                }
                else {
                    buttonTab[i].GetComponent<UISprite>().spriteName = tabName[0];
                }
            }
            
        }
    }
    public void updateList(Dictionary<string, string> listData) {
    }
}
