/*
 * Window for buying extra arena attempts. The controller fills in today's count, the maximum, and
 * the cost and amount labels, choosing each colour itself. showVip switches between the buy layout
 * and a VIP prompt layout. The panel is pushed onto UIPopManager in open() and popped in
 * onCloseComplete. Use, chain and VIP presses pass the button's argument to their callbacks, back
 * passes null, and every press is ignored while isOpenedUI() is false.
 */
using UnityEngine;
using ui;
public class PopArenaBuyTimes : UIComponent {
    protected OnEvent buttonUseClick;
    protected OnEvent buttonChainClick;
    protected OnEvent buttonBackClick;
    protected OnEvent buttonVipClick;
    public UIPanel root;
    public UILabel LabelTodayNum;
    public UILabel LabelTodayMaxNum;
    public UILabel LabelCost;
    public UILabel LabelNum;
    public UILabel LabelChainCost;
    public UILabel LabelChainNum;
    public UISprite ResImg;
    public GameObject LabelNoTimes;
    public GameObject LabelVip;
    public GameObject buttonVip;
    public GameObject buttonUse;
    public GameObject buttonChain;
    public GameObject LabelBuyTimes;
    /// <summary>
    /// The push and the z of -3000 are applied before base.open(), so both are in place when the
    /// open transition begins.
    /// </summary>
    public override void open() {
        UIPopManager.getInstence().pushWindows(root);
        root.transform.localPosition = new Vector3(0, 0, -3000);
        base.open();
    }
    public override void onOpenComplete() {
        base.onOpenComplete();
    }
    public override void onCloseComplete() {
        UIPopManager.getInstence().popWindows(root);
        base.onCloseComplete();
    }
    public void registerChainClick(OnEvent buttonChainClick) {
        this.buttonChainClick = buttonChainClick;
    }
    public void registerVipClick(OnEvent buttonVipClick) {
        this.buttonVipClick = buttonVipClick;
    }
    public void registerUseClick(OnEvent buttonUseClick) {
        this.buttonUseClick = buttonUseClick;
    }
    public void registerBackClick(OnEvent buttonBackClick) {
        this.buttonBackClick = buttonBackClick;
    }
    protected void onChainClick(object arg) {
        if (!isOpenedUI())
            return;
        UIButtonTools.onButtonClick();
        if (buttonChainClick != null) {
            buttonChainClick(arg);
        }
        Debug.Log("onChainClick");
    }
    protected void onVipClick(object arg) {
        if (!isOpenedUI())
            return;
        UIButtonTools.onButtonClick();
        if (buttonVipClick != null) {
            buttonVipClick(arg);
        }
        Debug.Log("onVipClick");
    }
    protected void onUseClick(object arg) {
        if (!isOpenedUI())
            return;
        UIButtonTools.onButtonClick();
        if (buttonUseClick != null) {
            buttonUseClick(arg);
        }
        Debug.Log("onUseClick");
    }
    /// <summary>
    /// The back handler plays the cancel sound and discards its argument, so the back callback
    /// always receives null.
    /// </summary>
    protected void onBackClick(object arg) {
        if (!isOpenedUI())
            return;
        UIButtonTools.onButtonCancel();
        if (buttonBackClick != null) {
            buttonBackClick(null);
        }
        Debug.Log("onBackClick");
    }
    /// <summary>
    /// Both text and colour come from the caller; this window picks no colours of its own. setCost,
    /// setNum and setChainCost follow the same pattern.
    /// </summary>
    public void setTodayNum(string num, Color color) {
        LabelTodayNum.text = num;
        LabelTodayNum.color = color;
    }
    public void setTodayMaxNum(string num) {
        LabelTodayMaxNum.text = num;
    }
    public void setCost(string cost, Color color) {
        LabelCost.text = cost;
        LabelCost.color = color;
    }
    public void setNum(string num, Color color) {
        LabelNum.text = num;
        LabelNum.color = color;
    }
    public void setChainCost(string cost, Color color) {
        LabelChainCost.text = cost;
        LabelChainCost.color = color;
    }
    public void setChainNum(string num) {
        LabelChainNum.text = num;
    }
    /// <summary>
    /// true hides the buy-times label and the use and chain buttons, and shows the no-times label,
    /// the VIP label and the VIP button. false is the exact inverse. Each object is null-checked,
    /// so a prefab without one of them still works.
    /// </summary>
    public void showVip(bool isShow) {
        if (isShow) {
            if (LabelBuyTimes != null) LabelBuyTimes.SetActive(false);
            if (buttonUse != null) buttonUse.SetActive(false);
            if (buttonChain != null) buttonChain.SetActive(false);
            if (LabelNoTimes != null) LabelNoTimes.SetActive(true);
            if (LabelVip != null) LabelVip.SetActive(true);
            if (buttonVip != null) buttonVip.SetActive(true);
        } else {
            if (LabelBuyTimes != null) LabelBuyTimes.SetActive(true);
            if (buttonUse != null) buttonUse.SetActive(true);
            if (buttonChain != null) buttonChain.SetActive(true);
            if (LabelNoTimes != null) LabelNoTimes.SetActive(false);
            if (LabelVip != null) LabelVip.SetActive(false);
            if (buttonVip != null) buttonVip.SetActive(false);
        }
    }
}
