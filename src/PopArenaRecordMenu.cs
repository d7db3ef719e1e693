/*
 * Battle-record window that rebuilds its grid from a dictionary. Each entry becomes a copy of the
 * prefab that type selects, with the value in the first referenced label and the key in the
 * second. The panel is pushed onto UIPopManager in open() and popped in onCloseComplete, and the
 * close press sends null.
 */
using UnityEngine;
using System.Collections.Generic;
using ui;
public class PopArenaRecordMenu : UIComponent {
    protected OnEvent buttonCloseClick;
    public UIPanel root;
    public UIGrid listRoot;
    public GameObject[] listItem;
    protected const int ITEM_DESC = 0;
    protected const int ITEM_NAME = 1;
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
    /// <summary>
    /// Destroy only takes effect at the end of the frame, so the old rows are detached at once to
    /// keep them out of the new layout. type must be a valid index into listItem. Rows follow
    /// Dictionary enumeration order, which is not guaranteed to match insertion order.
    /// </summary>
    public void updateList(Dictionary<string, string> listData, int type) {
        GameObject g = listRoot.gameObject;
        for (int i = 0; i < g.transform.childCount; i++) {
            Transform item = g.transform.GetChild(i);
            Destroy(item.gameObject);
        }
        g.transform.DetachChildren();
        int index = 0;
        foreach (string key in listData.Keys) {
            GameObject item = NGUITools.AddChild(g, listItem[type]);
            UIRefrence refrence = item.GetComponent<UIRefrence>();
            UILabel label = refrence.objs[0].GetComponent<UILabel>();
            label.text = listData[key];
            UILabel labelName = refrence.objs[1].GetComponent<UILabel>();
            labelName.text = key;
            index++;
        }
        // Asks the UIGrid to lay out the new children on its next update.
        listRoot.repositionNow = true;
    }
}
