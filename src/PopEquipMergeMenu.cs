/*
 * Equipment merge pop-up that the controller drives through setters and registered callbacks. It
 * shows the selected item in three slots (the merge target, base and current), one of several
 * recipe grids chosen by index, a where-to-obtain list of campaign stages, a history list, and
 * exactly one of four action buttons. Every click handler returns early unless the window is open,
 * plays a sound, then forwards to its callback. Closing destroys every object added at run time
 * and moves panels and tweeners back, so the next open starts empty.
 */
using UnityEngine;
using System.Collections.Generic;
using CYMEZO.Game;
public class PopEquipMergeMenu : ui.UIWithDynamicComponent
{

    protected OnEvent buttonEquipClick;
    protected OnEvent buttonMergeClick;
    protected OnEvent buttonBackClick;
    protected OnEvent buttonHistoryClick;
    protected OnEvent buttonMergeItemClick;
    protected OnEvent buttonGetItemClick;
    protected OnEvent DetailMoveOverCallBack;
    protected OnEvent MergeMoveOverCallBack;
    protected OnEvent buttonCloseClick;
    protected OnEvent buttonMergeFormClick;


    public UIPanel root;
    public UIGrid mergelistRoot;
    public UIGrid historylistRoot;
    public GameObject mergelistItem;
    public GameObject historylistItem;
    public GameObject rootMergeGrid;
    public GameObject rootMergeList;
    public GameObject rootHistory;
    public GameObject[] subMergeGrid;

    public GameObject rootMergeContent;
    public GameObject mergeItem;
    public GameObject buttonConfirm;
    public GameObject buttonEquip;
    public GameObject buttonMergeForm;
    public GameObject buttonFrom;
    public GameObject equipItemPos;
    public GameObject equipItemBasePos;
    public GameObject equipItemCurrentPos;

    public UILabel labelMergeCost;
    public UILabel labelEquipDesc;
    public UILabel labelEquipName;
    public UILabel labelEquipProp;
    public UILabel labelMergeItemName;
    public UILabel labelEquipLimit;
    public UILabel labelEquipNum;
    public UISprite mergeListBG;

    public UITweener tweenerDetail;
    public UITweener tweenerMerge;
    public UIScrollView listPanel;

    public GameObject propBG;
    /// <summary>
    /// Index 0 is empty and 1 to 4 name sprites. setMergeListBG indexes this array directly, so its
    /// id must be 0 to 4.
    /// </summary>
    private string[] mergeBGName = { string.Empty, "levelTree1", "levelTree2", "levelTree3", "levelTree4", };
    public override void open()
    {
        ui.UIPopManager.getInstence().pushWindows(this.root);
            // The window's z is set to -3000 before the base open runs.
            base.transform.localPosition = new Vector3(0, 0,-3000);
            base.open();
    }
    public override void onOpenComplete()
    {
        base.onOpenComplete();
    }

    public override void onCloseComplete()
    {
        ui.UIPopManager.getInstence().popWindows(this.root);
        GameObject u = historylistRoot.gameObject;
        for (int i = 0; i < u.transform.childCount; i++)
        {
            Transform n = u.transform.GetChild(i);
            Object.Destroy(n.gameObject);
        }
        // Destroy is deferred to the end of the frame, so the children are detached now to leave
        // the roots empty at once.
        u.transform.DetachChildren();
        u = mergelistRoot.gameObject;
        for (int i = 0; i < u.transform.childCount; i++)
        {
            Transform n = u.transform.GetChild(i);
            Object.Destroy(n.gameObject);
        }
        u.transform.DetachChildren();
        // The content and every recipe grid are moved to y=3000, the same offset showMergeGrid and
        // showMergeList use for panels not shown.
        rootMergeContent.transform.localPosition = new Vector3(0, 3000, 0);
        for (int i = 0; i < subMergeGrid.Length; i++)
        {
            subMergeGrid[i].transform.localPosition = new Vector3(0, 3000, 0);
        }
        removeAllButton();
        // In the item and base slots every child is destroyed, in the current slot the first
        // child; all three slots are then detached from their children.
        if (equipItemPos.transform.childCount > 0)
        {
            for (int i = 0; i < equipItemPos.transform.childCount; i++)
            {
                UnityEngine.Object.Destroy(equipItemPos.transform.GetChild(i).gameObject);
            }
            equipItemPos.transform.DetachChildren();
        }

        if (equipItemBasePos.transform.childCount > 0)
        {
            for (int i = 0; i < equipItemBasePos.transform.childCount; i++)
            {
                UnityEngine.Object.Destroy(equipItemBasePos.transform.GetChild(i).gameObject);
            }
            equipItemBasePos.transform.DetachChildren();
        }

        if (equipItemCurrentPos.transform.childCount > 0)
        {
            Transform oldChild = equipItemCurrentPos.transform.GetChild(0);
            UnityEngine.Object.Destroy(oldChild.gameObject);
            equipItemCurrentPos.transform.DetachChildren();
        }
        // onMergeFormClick snaps both tweeners to their end positions, so they are returned to the
        // origin here for the next open.
        tweenerDetail.transform.localPosition = Vector3.zero;
        tweenerMerge.transform.localPosition = Vector3.zero;
        base.onCloseComplete();
    }

    /// <summary>
    /// Returns the first object in the base class's cache list 0 without removing it. If that list
    /// is empty, First is null and reading Value throws.
    /// </summary>
    public GameObject getEquipItem()
    {
        System.Collections.Generic.LinkedListNode<GameObject> tmp;
        tmp = cache[0].First;

        return tmp.Value;
    }

    public GameObject getEquipSmallItem()
    {
        System.Collections.Generic.LinkedListNode<GameObject> tmp;
        // Same as getEquipItem but reads cache list 1.
        tmp = cache[1].First;
        return tmp.Value;
    }

    /// <summary>
    /// Re-parents the object into the merge slot at the slot's origin with unit scale. This slot is
    /// not cleared first; old children are removed only on close.
    /// </summary>
    public void setMergeItem(GameObject mergeItem)
    {
        mergeItem.transform.parent = this.equipItemPos.transform;
        mergeItem.transform.localPosition = Vector3.zero;
        mergeItem.transform.localScale = new Vector3(1, 1, 1);
            
        // Tells NGUI the object's parent changed, so its widgets find their new panel.
        NGUITools.MarkParentAsChanged(mergeItem);

    }

    public void setMergeBaseItem(GameObject mergeItem)
    {
        mergeItem.transform.parent = this.equipItemBasePos.transform;
        mergeItem.transform.localPosition = Vector3.zero;
        mergeItem.transform.localScale = new Vector3(1, 1, 1);

        NGUITools.MarkParentAsChanged(mergeItem);

    }

    public void setMergeCurrentItem(GameObject mergeItem)
    {
        // Unlike the other two slots, this one replaces any item already shown: the old item is
        // destroyed and detached before the new one goes in.
        if (this.equipItemCurrentPos.transform.childCount > 0)
        {
            Transform oldChild = this.equipItemCurrentPos.transform.GetChild(0);
            UnityEngine.Object.Destroy(oldChild.gameObject);
            this.equipItemCurrentPos.transform.DetachChildren();
        }
        mergeItem.transform.parent = this.equipItemCurrentPos.transform;
        mergeItem.transform.localPosition = Vector3.zero;
        mergeItem.transform.localScale = new Vector3(1, 1, 1);

        NGUITools.MarkParentAsChanged(mergeItem);

    }
    

    public void setEquipNum(string num)
    {
        this.labelEquipNum.text = num;
    }

    public void setEquipLimit(string limit,Color color)
    {
        // The limit label's parent must also carry a UILabel, because it is given the same color.
        // Otherwise GetComponent returns null and this line throws.
        this.labelEquipLimit.transform.parent.GetComponent<UILabel>().color = color;
        this.labelEquipLimit.text = limit;
        this.labelEquipLimit.color = color;
    }

    public void setMergeListBG(int id)
    {
        this.mergeListBG.spriteName = this.mergeBGName[id];
    }

    public void setMergeItemName(string name)
    {
        this.labelMergeItemName.text = name;
    }

    public void setEquipDesc(string desc)
    {
        this.labelEquipDesc.text = desc;
    }

    public void setEquipName(string name)
    {
        this.labelEquipName.text = name;
    }

    public void setEquipProp(string prop)
    {
        this.labelEquipProp.text = prop;
        // The background behind the property text is hidden when the text is null or empty, and
        // shown otherwise.
        if(prop == null || prop.Equals(string.Empty))
        {
            utils.NGUItools.ShowGameObject(this.propBG,false);
        }
        else
        {
            utils.NGUItools.ShowGameObject(this.propBG, true);
        }
    }

    public void setMergeCost(string cost)
    {
        this.labelMergeCost.text = cost;
    }

    public void registCloseClick(OnEvent buttonCloseClick)
    {
        this.buttonCloseClick = buttonCloseClick;
    }

    public void registBackClick(OnEvent buttonBackClick)
    {
        this.buttonBackClick = buttonBackClick;
    }

    public void registEquipClick(OnEvent buttonEquipClick)
    {
        this.buttonEquipClick = buttonEquipClick;
    }

    public void registMergeClick(OnEvent buttonMergeClick)
    {
        this.buttonMergeClick = buttonMergeClick;
    }

    public void registHistoryItemClick(OnEvent buttonHistoryClick)
    {
        this.buttonHistoryClick = buttonHistoryClick;
    }

    public void registMergeItemClick(OnEvent buttonMergeItemClick)
    {
        this.buttonMergeItemClick = buttonMergeItemClick;
    }

    public void registGetItemClick(OnEvent buttonGetItemClick)
    {
        this.buttonGetItemClick = buttonGetItemClick;
    }

    public void registMergeMoveOverClick(OnEvent MergeMoveOverCallBack)
    {
        this.MergeMoveOverCallBack = MergeMoveOverCallBack;
    }

    public void registDetailMoveOverClick(OnEvent DetailMoveOverCallBack)
    {
        this.DetailMoveOverCallBack = DetailMoveOverCallBack;
    }

    public void registMergeFormClick(OnEvent buttonMergeFormClick)
    {
        this.buttonMergeFormClick = buttonMergeFormClick;
    }

    private void onCloseClick()
    {
        if (!this.isOpenedUI()) return;
        UIButtonTools.onButtonCancel();
        if (this.buttonCloseClick != null)
        {
            this.buttonCloseClick(null);
        }
        Debug.Log("onCloseClick");
    }

    private void onConfirmClick()
    {
        if (!this.isOpenedUI()) return;

        UIButtonTools.onButtonClick();

        // Confirm calls the same callback as close, but with the click sound instead of the cancel
        // sound.
        if (this.buttonCloseClick != null)
        {
            this.buttonCloseClick(null);
        }

        Debug.Log("onConfirmClick");
    }
    
    public void onMergeFormClick()
    {
        if (!this.isOpenedUI()) return;

        UIButtonTools.onButtonClick();
        if (this.buttonMergeFormClick != null)
        {
            this.buttonMergeFormClick(null);
        }
        // Instead of playing the tweens, both panels are snapped to their TweenPosition end
        // points. Both tweeners must be TweenPosition, or the cast throws.
        this.tweenerDetail.transform.localPosition = ((TweenPosition)this.tweenerDetail).to;
        // Invoke finds the method by name after 0.01 seconds, so renaming onDetailMoveOver or
        // onMergeMoveOver silently stops these callbacks.
        Invoke("onDetailMoveOver", 0.01f);
        this.tweenerMerge.transform.localPosition = ((TweenPosition)this.tweenerMerge).to;
        Invoke("onMergeMoveOver", 0.01f);
        Debug.Log("onMergeFormClick");
    }

    private void onDetailMoveOver()
    {
        if (this.DetailMoveOverCallBack != null)
        {
            this.DetailMoveOverCallBack(null);
        }
    }

    private void onMergeMoveOver()
    {
        if (this.MergeMoveOverCallBack != null)
        {
            this.MergeMoveOverCallBack(null);
        }
    }
    private void onGetItemClick(object arg)
    {
        if (!this.isOpenedUI()) return;

        UIButtonTools.onButtonClick();

        if(this.buttonGetItemClick != null)
        {
            this.buttonGetItemClick(arg);
        }

        Debug.Log("onGetItemClick");
    }

    private void onMergeItemClick(object arg)
    {
        if (!this.isOpenedUI()) return;

        UIButtonTools.onButtonClick();

        if(this.buttonMergeItemClick != null)
        {
            this.buttonMergeItemClick(arg);
        }

        Debug.Log("onMergeItemClick");
    }

    private void onHistoryItemClick(object arg)
    {
        if (!this.isOpenedUI()) return;

        UIButtonTools.onButtonClick();

        if(this.buttonHistoryClick != null)
        {
            this.buttonHistoryClick(arg);
        }

        Debug.Log("onHistoryItemClick");
    }

    private void onMergeClick(object arg)
    {
        if (!this.isOpenedUI()) return;

        UIButtonTools.onButtonClick();

        if(this.buttonMergeClick != null)
        {
            this.buttonMergeClick(arg);
        }

        Debug.Log("onMergeClick");
    }

    private void onEquipClick(object arg)
    {
        if (!this.isOpenedUI()) return;

        UIButtonTools.onButtonClick();

        if (this.buttonEquipClick != null)
        {
            this.buttonEquipClick(arg);
        }

        Debug.Log("onEquipClick");
    }

    private void onBackClick()
    {
        if (!this.isOpenedUI()) return;

        UIButtonTools.onButtonCancel();

        if(this.buttonBackClick != null)
        {
            this.buttonBackClick(null);
        }

        Debug.Log("onBackClick");
    }

    /// <summary>
    /// Appends one entry. A new historylistItem copy is added under the grid, and the given object
    /// is placed in slot 1 of that copy's UIRefrence. Entries build up until close clears them.
    /// </summary>
    public void addHistoryList(GameObject history)
    {
        GameObject main = this.historylistRoot.gameObject;
        GameObject child = NGUITools.AddChild(main, this.historylistItem);
        UIRefrence r = child.GetComponent<UIRefrence>();
        history.transform.parent = r.objs[1].transform;
        history.transform.localPosition = Vector3.zero;
        history.transform.localScale = new Vector3(1, 1, 1);
        this.historylistRoot.repositionNow = true;
        NGUITools.MarkParentAsChanged(history);
    }

    /// <summary>
    /// Rebuilds the where-to-obtain list: one row per Redirection whose ID resolves to a
    /// CampaignSource, with grey text when that stage cannot be entered yet.
    /// </summary>
    public void updateMergeGetList(List<Redirection> children)
    {
        GameObject main = this.mergelistRoot.gameObject;
        for (int i = 0; i < main.transform.childCount; i++)
        {
            Transform old = main.transform.GetChild(i);
            Object.Destroy(old.gameObject);
        }
        main.transform.DetachChildren();
        int i1 = 0;
        foreach (Redirection r in children)
        {
            // int.Parse throws if the ID is not numeric, and that ends the whole rebuild.
            int id = int.Parse(r.ID);
            CampaignSource child = DrasaNia.Framework.SourceCache<CampaignSource>.GetSource(id);
            // Redirections with no matching source are skipped without using up a number.
            if (child == null) 
                continue;
            GameObject init = NGUITools.AddChild(main, this.mergelistItem);
            UIRefrence ur = init.GetComponent<UIRefrence>();
            UILabel label = ur.objs[0].GetComponent<UILabel>();
            string spaces = "    ";
            // Prefix must hold at least three dash-separated integers, read as chapter, scene and
            // heroIndex. Otherwise indexing or parsing throws.
            string[] pre = child.Prefix.Split('-');
            int chapter = int.Parse(pre[0]);
            int scene = int.Parse(pre[1]);
            int heroIndex = int.Parse(pre[2]);
            // Time-limited stages skip the campaign unlock check and use only the activity
            // accessibility check. All other types use only the unlock check.
            if (!CampaignHelper.CheckCampaignBattleCanOpen(chapter, scene, heroIndex, child.Type) && (child.Type != CampaignType.TimeLimit))
            {
                label.color = Color.grey;
            }
            else if (child.Type == CampaignType.TimeLimit && !COTK.Controllers.Helpers.ActivityCampaignHelper.IsAccessible(child.CampaignID))
            {
                label.color = Color.grey;
            }
            else
            {
                label.color = Color.white;
            }
            // Numbering counts only the rows shown. If the second redirection has no source, the
            // third appears as "2.".
            label.text = (i1+1)+".  "+child.Name+spaces;
            UIButtonMessageWithArg meg = init.GetComponent<UIButtonMessageWithArg>();
            // The button argument is a type tag plus the prefix: Main gives "a-", Elite "e-" and
            // every other type "b-". For example, an Elite stage with prefix 3-2-1 sends
            // "e-3-2-1".
            if (child.Type == CampaignType.Main)
            {
                meg.args = "a-" + child.Prefix;
            }
            else if (child.Type == CampaignType.Elite)
            {
                meg.args = "e-" + child.Prefix;
            }
            else
            {
                meg.args = "b-" + child.Prefix;
            }
            i1++;
        }
        this.mergelistRoot.repositionNow = true;
        // The scroll view is reset so the rebuilt list is shown from its start.
        this.listPanel.ResetPosition();
    }

    /// <summary>
    /// Fills the recipe grid at index, one child per UIRefrence slot in order. children must have
    /// at least as many entries as the grid has slots, or indexing throws.
    /// </summary>
    public void updateMergeGrid(List<GameObject> children,int index)
    {
        UIRefrence r = subMergeGrid[index].GetComponent<UIRefrence>();
        for (int j = 0; j < r.objs.Length; j++)
        {
            if (r.objs[j].transform.childCount > 0)
            {
                // Each slot's previous item is destroyed and detached before the new one is
                // placed.
                Transform oldChild = r.objs[j].transform.GetChild(0);
                Object.Destroy(oldChild.gameObject);
            }
            r.objs[j].transform.DetachChildren();

            children[j].transform.parent = r.objs[j].transform;
            children[j].transform.localPosition = Vector3.zero;
            children[j].transform.localScale = new Vector3(1, 1, 1);
            NGUITools.MarkParentAsChanged(children[j]);
        }
    }

    /// <summary>
    /// Shows the content with the recipe grid in place and the list moved away. Of the sub-grids,
    /// only the one at index is brought back to the origin.
    /// </summary>
    public void showMergeGrid(int index)
    {
        rootMergeContent.transform.localPosition = Vector3.zero;
        rootMergeContent.SetActive(false);
        // Toggling the active state reruns OnDisable and OnEnable on the object's components after
        // the move.
        rootMergeContent.SetActive(true);
        rootMergeGrid.transform.localPosition = Vector3.zero;
        rootMergeList.SetActive(false);
        rootMergeList.SetActive(true);
        rootMergeList.transform.localPosition = new Vector3(0, 3000, 0);
        for (int i = 0; i < subMergeGrid.Length; i++)
        {
            subMergeGrid[i].transform.localPosition = new Vector3(0, 3000, 0);
        }
        subMergeGrid[index].transform.localPosition = Vector3.zero;
            subMergeGrid[index].SetActive(false);
            subMergeGrid[index].SetActive(true);
    }

    /// <summary>
    /// Shows the where-to-obtain list and moves the grid root away. The sub-grids keep their last
    /// positions.
    /// </summary>
    public void showMergeList()
    {
        rootMergeContent.transform.localPosition = Vector3.zero;
        rootMergeContent.SetActive(false);
        rootMergeContent.SetActive(true);
        rootMergeList.transform.localPosition = Vector3.zero;
        rootMergeList.SetActive(false);
        rootMergeList.SetActive(true);
        rootMergeGrid.transform.localPosition = new Vector3(0, 3000, 0);
    }

    /// <summary>
    /// Hides all four action buttons. Each show method below calls this first, so at most one
    /// button is visible.
    /// </summary>
    private void removeAllButton()
    {
        utils.NGUItools.ShowGameObject(this.buttonConfirm, false);
        utils.NGUItools.ShowGameObject(this.buttonEquip, false);
        utils.NGUItools.ShowGameObject(this.buttonMergeForm, false);
        utils.NGUItools.ShowGameObject(this.buttonFrom, false);
        
    }

    public void showConfirmButton()
    {
        this.removeAllButton();
        utils.NGUItools.ShowGameObject(this.buttonConfirm, true);
    }

    public void showEquipButton()
    {
        this.removeAllButton();
        utils.NGUItools.ShowGameObject(this.buttonEquip, true);
    }

    public void showMergeFormButton()
    {
        this.removeAllButton();
        utils.NGUItools.ShowGameObject(this.buttonMergeForm, true);
    }

    public void showFromListButton()
    {
        this.removeAllButton();
        utils.NGUItools.ShowGameObject(this.buttonFrom, true);
    }
}
