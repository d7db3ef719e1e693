/*
 * Rival details window showing rank, power, name and level labels, a portrait slot, and a
 * formation grid filled with objects built by the controller. The panel is pushed onto
 * UIPopManager in open(). onCloseComplete pops it and also empties the formation grid, so the next
 * opening starts with no leftover members. Challenge and close both send null to their callbacks,
 * whatever argument the button gives.
 */
using UnityEngine;
using ui;
using System.Collections.Generic;
public class PopArenaRivalMenu : UIComponent {
    protected OnEvent buttonCloseClick;
    protected OnEvent buttonChallengeClick;
    public UIPanel root;
    public UILabel LabelRank;
    public UILabel LabelPower;
    public UILabel LabelName;
    public UILabel LabelLV;
    public UILabel LabelRankName;
    public GameObject IconPos;
    public GameObject buttonChallenge;
    public UIGrid FormationGrid;
    public GameObject labelFormation;
    public GameObject labelDefenceFormation;
    public override void open() {
        UIPopManager.getInstence().pushWindows(root);
        base.open();
    }
    public override void onOpenComplete() {
        base.onOpenComplete();
    }
    /// <summary>
    /// Destroy is deferred, so childCount stays fixed during the loop and every old child gets
    /// visited; DetachChildren then unparents them all at once.
    /// </summary>
    public override void onCloseComplete() {
        UIPopManager.getInstence().popWindows(root);
        if (FormationGrid.transform.childCount > 0) {
            for (int i = 0; i < FormationGrid.transform.childCount; i++) {
                Transform item = FormationGrid.transform.GetChild(i);
                Destroy(item.gameObject);
            }
            FormationGrid.transform.DetachChildren();
        }
        base.onCloseComplete();
    }
    public void registerChallengeClick(OnEvent buttonChallengeClick) {
        this.buttonChallengeClick = buttonChallengeClick;
    }
    public void registerCloseClick(OnEvent buttonCloseClick) {
        this.buttonCloseClick = buttonCloseClick;
    }
    private void onChallengeClick(object arg) {
        if (!isOpenedUI())
            return;
        UIButtonTools.onButtonClick();
        if (buttonChallengeClick != null) {
            buttonChallengeClick(null);
        }
        Debug.Log("onChallengeClick");
    }
    private void onCloseClick(object arg) {
        if (!isOpenedUI())
            return;
        UIButtonTools.onButtonCancel();
        if (buttonCloseClick != null) {
            buttonCloseClick(null);
        }
        Debug.Log("onCloseClick");
    }
    public void setRankName(string name) {
        LabelRankName.text = name;
    }
    public void setRank(string rank) {
        LabelRank.text = rank;
    }
    public void setPower(string power) {
        LabelPower.text = power;
    }
    public void setLevel(string level) {
        LabelLV.text = level;
    }
    public void setName(string name) {
        LabelName.text = name;
    }
    /// <summary>
    /// The passed objects are reparented into the grid and so become owned by it; the next
    /// updateFormation or close destroys them. The y of 3000 is only a starting value, because the
    /// grid sets each child's position when it repositions.
    /// </summary>
    public void updateFormation(List<GameObject> children) {
        if (FormationGrid.transform.childCount > 0) {
            for (int i = 0; i < FormationGrid.transform.childCount; i++) {
                Transform item = FormationGrid.transform.GetChild(i);
                Destroy(item.gameObject);
            }
            FormationGrid.transform.DetachChildren();
        }
        foreach (GameObject item in children)
        {
            item.transform.parent = FormationGrid.transform;
            item.transform.localScale = new Vector3(1, 1, 1);
            item.transform.localPosition = new Vector3(0, 3000, 0);
        }
        FormationGrid.repositionNow = true;
    }
    /// <summary>
    /// Only the first existing child is destroyed, though DetachChildren unparents all of them.
    /// icon is dereferenced without a check, so it must not be null.
    /// </summary>
    public void setIcon(GameObject icon) {
        if (IconPos.transform.childCount > 0) {
            Destroy(IconPos.transform.GetChild(0).gameObject);
        }
        IconPos.transform.DetachChildren();
        icon.transform.parent = IconPos.transform;
        icon.transform.localPosition = Vector3.zero;
        icon.transform.localScale = new Vector3(1, 1, 1);
    }
}
