/*
 * Arena reward window showing an attempts label and one slot holding a reward icon. The panel is
 * pushed onto UIPopManager when the open transition completes and popped when the close transition
 * completes.
 */
using UnityEngine;
using ui;
public class PopArenaRewardMenu : UIComponent {
    public UIPanel root;
    public GameObject pos;
    public GameObject posEfx;
    public GameObject btnAgain;
    public UILabel labelTimes;
    protected OnEvent buttonRewardClick;
    protected OnEvent buttonAgainClick;
    public string[] EfxStep;
    public override void onOpenComplete() {
        UIPopManager.getInstence().pushWindows(root);
        base.onOpenComplete();
    }
    public override void onCloseComplete() {
        UIPopManager.getInstence().popWindows(root);
        base.onCloseComplete();
    }
    public void registAgainClick(OnEvent buttonAgainClick) {
        this.buttonAgainClick = buttonAgainClick;
    }
    public void registRewardClick(OnEvent buttonRewardClick) {
        this.buttonRewardClick = buttonRewardClick;
    }
    public void setTimes(string times) {
        labelTimes.text = times;
    }
    /// <summary>
    /// Runs on every press with no isOpenedUI() check. It plays the click sound and sends null, and
    /// onRewardClick does the same.
    /// </summary>
    private void onAgainClick() {
        UIButtonTools.onButtonClick();
        if (buttonAgainClick != null) {
            buttonAgainClick(null);
        }
        Debug.Log("onAgainClick");
    }
    private void onRewardClick() {
        UIButtonTools.onButtonClick();
        if (buttonRewardClick != null) {
            buttonRewardClick(null);
        }
        Debug.Log("onRewardClick");
    }
    /// <summary>
    /// Old children are destroyed at frame end and detached right away. The new icon is then
    /// parented at the slot origin with unit scale. Passing null only empties the slot.
    /// </summary>
    public void setIcon(GameObject icon) {
        if (pos.transform.childCount > 0) {
            for (int i = 0; i < pos.transform.childCount; i++) {
                Destroy(pos.transform.GetChild(i).gameObject);
            }
        }
        pos.transform.DetachChildren();
        if (icon != null) {
            icon.transform.parent = pos.transform;
            icon.transform.localPosition = Vector3.zero;
            icon.transform.localScale = new Vector3(1, 1, 1);
        }
    }
}
