/*
 * Rules window that shows a name and a description and sends null to the close callback when
 * closed. open() pushes the panel onto UIPopManager and then places the scrolling list panel one
 * depth above root.
 */
using UnityEngine;
using ui;
public class PopArenaRuleMenu : UIComponent {
    protected OnEvent buttonCloseClick;
    public UIPanel root;
    public UIPanel listPanel;
    public UILabel LabelName;
    public UILabel LabelDesc;
    public override void open() {
        UIPopManager.getInstence().pushWindows(root);
        // This is computed after pushWindows, so it follows root's depth at that moment. The
        // higher NGUI depth draws the list on top of the window.
        listPanel.depth = root.depth + 1;
        base.open();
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
    private void onCloseClick() {
        if (!isOpenedUI())
            return;
        UIButtonTools.onButtonCancel();
        if (buttonCloseClick != null) {
            buttonCloseClick(null);
        }
        Debug.Log("onCloseClick");
    }
    public void setDesc(string desc) {
        LabelDesc.text = desc;
    }
    public void setName(string name) {
        LabelName.text = name;
    }
}
