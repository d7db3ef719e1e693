/*
 * Main arena window. It shows the player's rank, daily attempts, the daily maximum and the reward
 * time, and relays start, shop, rank, rule and record presses to the controller. The panel is
 * pushed onto UIPopManager in open() and popped in onCloseComplete. Start forwards its button's
 * argument, while the other four handlers take no parameter and pass null. Every handler returns
 * at once while isOpenedUI() is false.
 */
using UnityEngine;
using ui;
public class PopArenaFreeMenu : UIComponent {
    protected OnEvent buttonStartClick;
    protected OnEvent buttonRecordClick;
    protected OnEvent buttonRankClick;
    protected OnEvent buttonRuleClick;
    protected OnEvent buttonShopClick;
    public UIPanel root;
    public Transform[] ImgRewardIcon;
    public Transform[] LabelReward;
    public Transform[] IconPos;
    public Transform[] ImgBG;
    public UILabel labelRank;
    public UILabel labelDailtTimes;
    public UILabel labelDailtTimesMax;
    public UILabel labelRewardTime;
    public GameObject rootDesc;
    public GameObject rootHint;
    public override void open() {
        UIPopManager.getInstence().pushWindows(root);
        base.open();
    }
    public override void onOpenComplete() {
        base.onOpenComplete();
    }
    public override void onCloseComplete() {
        UIPopManager.getInstence().popWindows(root);
        base.onCloseComplete();
    }
    public void registerStartClick(OnEvent buttonStartClick) {
        this.buttonStartClick = buttonStartClick;
    }
    public void registShopClick(OnEvent buttonShopClick) {
        this.buttonShopClick = buttonShopClick;
    }
    public void registRankClick(OnEvent buttonRankClick) {
        this.buttonRankClick = buttonRankClick;
    }
    public void registRuleClick(OnEvent buttonRuleClick) {
        this.buttonRuleClick = buttonRuleClick;
    }
    public void registRecordClick(OnEvent buttonRecordClick) {
        this.buttonRecordClick = buttonRecordClick;
    }
    /// <summary>
    /// The only handler here that passes the button's argument through to its callback.
    /// </summary>
    protected void onStartClick(object arg) {
        if (!isOpenedUI())
            return;
        UIButtonTools.onButtonClick();
        if (buttonStartClick != null) {
            buttonStartClick(arg);
        }
        Debug.Log("onStartClick");
    }
    /// <summary>
    /// Shop, rank, rule and record share this shape: guard on isOpenedUI(), click sound, then the
    /// callback with null.
    /// </summary>
    private void onShopClick() {
        if (!isOpenedUI())
            return;
        UIButtonTools.onButtonClick();
        if (buttonShopClick != null) {
            buttonShopClick(null);
        }
        Debug.Log("onShopClick");
    }
    private void onRankClick() {
        if (!isOpenedUI())
            return;
        UIButtonTools.onButtonClick();
        if (buttonRankClick != null) {
            buttonRankClick(null);
        }
        Debug.Log("onRankClick");
    }
    private void onRuleClick() {
        if (!isOpenedUI())
            return;
        UIButtonTools.onButtonClick();
        if (buttonRuleClick != null) {
            buttonRuleClick(null);
        }
        Debug.Log("onRuleClick");
    }
    private void onRecordClick() {
        if (!isOpenedUI())
            return;
        UIButtonTools.onButtonClick();
        if (buttonRecordClick != null) {
            buttonRecordClick(null);
        }
        Debug.Log("onRecordClick");
    }
    public void setRank(string rank) {
        labelRank.text = rank;
    }
    /// <summary>
    /// The caller supplies the colour along with the text; setDailyTimesMax changes only the text.
    /// </summary>
    public void setDailyTimes(string times, Color color) {
        labelDailtTimes.text = times;
        labelDailtTimes.color = color;
    }
    public void setDailyTimesMax(string times) {
        labelDailtTimesMax.text = times;
    }
    public void setRewardTime(string time) {
        labelRewardTime.text = time;
    }
}
