/*
 * Quest-list pop-up that relays its buttons to callbacks set by a controller and can show or hide
 * a quest detail area. The panel joins the UIPopManager stack only once the open transition
 * completes, and leaves it once the close transition completes. Each press handler does nothing
 * unless isOpenedUI() is true. Otherwise it plays a click or cancel sound through UIButtonTools
 * and then calls the registered callback, if there is one. Close and finish send null to the
 * callback, while forward and quest pass on the argument their button supplies.
 */
using UnityEngine;
using System.Collections.Generic;
using ui;
using CYMEZO.Game;
public class PopActiveMenu : UIComponent {
    private int index;
    protected OnEvent buttonCloseClick;
    protected OnEvent buttonFinishClick;
    protected OnEvent buttonForwardClick;
    protected OnEvent buttonQuitClick;
    protected OnEvent buttonQuestClick;
    public GameObject detailRoot;
    public GameObject listRoot;
    public GameObject listItem;
    public GameObject cacheRoot;
    public UIGrid gridRoot;
    public UIPanel root;
    protected string[] rewardName = new string[] {
        string.Empty, 
        "Money", 
        "RMB", 
        "Wine", 
        "icon_rmb", 
        "Money", 
        "RMB", 
        "Wine", 
        "icon_rmb"
    };
    /// <summary>
    /// Pushing here, not in open(), means the panel enters the pop-up stack only after it is fully
    /// shown; onCloseComplete pops the same root, so the two must stay paired.
    /// </summary>
    public override void onOpenComplete() {
        UIPopManager.getInstence().pushWindows(root);
        base.onOpenComplete();
    }
    public override void onCloseComplete() {
        UIPopManager.getInstence().popWindows(root);
        base.onCloseComplete();
    }
    public void registQuestClick(OnEvent buttonQuestClick) {
        this.buttonQuestClick = buttonQuestClick;
    }
    public void registCloseClick(OnEvent buttonCloseClick) {
        this.buttonCloseClick = buttonCloseClick;
    }
    public void registFinishClick(OnEvent buttonFinishClick) {
        this.buttonFinishClick = buttonFinishClick;
    }
    public void registForwardClick(OnEvent buttonForwardClick) {
        this.buttonForwardClick = buttonForwardClick;
    }
    /// <summary>
    /// Uses the cancel sound rather than the click sound, and always sends null, so the callback
    /// cannot tell which close control fired.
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
    private void onFinishClick() {
        if (!isOpenedUI())
            return;
        UIButtonTools.onButtonClick();
        if (buttonFinishClick != null) {
            buttonFinishClick(null);
        }
        Debug.Log("onFinishClick");
    }
    /// <summary>
    /// The button's argument reaches the callback unchanged, so the controller can tell which list
    /// entry was pressed.
    /// </summary>
    private void onForwardClick(object arg) {
        if (!isOpenedUI())
            return;
        UIButtonTools.onButtonClick();
        if (buttonForwardClick != null) {
            buttonForwardClick(arg);
        }
        Debug.Log("onForwardClick:");
    }
    private void onQuestClick(object arg) {
        if (!isOpenedUI())
            return;
        UIButtonTools.onButtonClick();
        if (buttonQuestClick != null) {
            buttonQuestClick(arg);
        }
        Debug.Log("onQuestClick:");
    }
    /// <summary>
    /// Hides by setting local z to 10000 and shows by restoring z to 0, keeping x and y. The object
    /// stays active either way, so its components keep running while hidden.
    /// </summary>
    public void showQuestDetail(bool isShow) {
        if (isShow) {
            detailRoot.transform.localPosition = new Vector3(detailRoot.transform.localPosition.x, detailRoot.transform.localPosition.y, 0f);
        }
        else {
            detailRoot.transform.localPosition = new Vector3(detailRoot.transform.localPosition.x, detailRoot.transform.localPosition.y, 10000f);
        }
    }
    protected void showQuestReward(QuestSource questSource) {
    }
    public void setReward(int index, int type, string val) {
    }
    public void updateMenu(List<QuestProgress> questList, int index) {
    }
}
