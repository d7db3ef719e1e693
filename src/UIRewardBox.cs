/*
 * Shows a popup holding one or more scrollable grids of reward items, with switchable layout modes
 * and titles. open registers the root panel with the pop manager and raises every extra panel one
 * depth above the root so it draws on top, then opens the base component. onCloseComplete
 * unregisters the panel and empties grid 0. A controller fills grids through updateList and
 * receives the centre button through the registered callback.
 */
using System.Collections.Generic;

using UnityEngine;

public class UIRewardBox : UIComponent
{

    int index = 0;

    public GameObject[] stringName;

    public GameObject buttonCenter;
    public GameObject[] rootPos;

    public GameObject[] rootList;
    public GameObject[] rootGrid;
    public GameObject[] listItem;

    public UIPanel root;

    private readonly Vector3 oldGridPos = new Vector3(-150,40,0);

    protected OnEvent buttonCenterClick;

    public GameObject[] rootMode;

    public UIPanel[] rootPanel;

    public override void open()
    {

        // Paired with popWindows in onCloseComplete, so every open must reach its close to keep
        // the pop manager's stack balanced.
        ui.UIPopManager.getInstence().pushWindows(root);
        transform.localPosition = new Vector3(0, 0, -3100);
        for (int i = 0; i < rootPanel.Length; ++i)
        {
            if (rootPanel[i] != null)
            {
                // NGUI draws higher panel depths on top, so with the root at depth 10 every list
                // panel sits at 11. Null slots are skipped.
                rootPanel[i].depth = root.depth + 1;
            }
        }
        base.open();
    }

    public override void onOpenComplete()
    {
        base.onOpenComplete();
    }

    public override void onCloseComplete()
    {
        ui.UIPopManager.getInstence().popWindows(root);
        // Only grid 0 is cleared here; items in the other grids stay until the next updateList for
        // that index.
        updateList(new List<GameObject>(), 0,0);
        base.onCloseComplete();
    }

    private void onCenterButtonClick()
    {
        // Clicks are dropped while isOpenedUI() is false, before any sound or callback, and the
        // callback always receives null.
        if (!isOpenedUI())
        {
            return;
        }
        UIButtonTools.onButtonClick();
        if (buttonCenterClick != null)
        {
            buttonCenterClick(null);
        }
    }

    public void registCenterButtonClick(OnEvent onClick)
    {
        buttonCenterClick = onClick;
    }


    /// <summary>
    /// Exactly one mode root stays active: setMode(1) with three roots shows only rootMode[1], and
    /// a mode outside the array hides them all.
    /// </summary>
    public void setMode(int mode)
    {
        for (int i = 0; i < rootMode.Length; ++i)
        {
            if (i == mode)
            {
                rootMode[i].SetActive(true);
            }
            else
            {
                rootMode[i].SetActive(false);
            }
        }
    }


    /// <summary>
    /// Only activates the chosen title label and leaves titles shown for other modes as they were;
    /// mode must index stringName.
    /// </summary>
    public void setTitle(string titleName,int mode)
    {
        if (!stringName[mode].active)
        {
            stringName[mode].SetActive(true);
        }
        UILabel label = stringName[mode].GetComponent<UILabel>();
        label.text = titleName;
    }

    public void updateList(List<GameObject> objs,int index,int pos)
    {
        int childrenCount = rootGrid[index].transform.childCount;

        if (childrenCount > 0)
        {
            for (int i = 0; i < childrenCount; i++)
            {
                Transform child = rootGrid[index].transform.GetChild(i);
                // Destroy takes effect at the end of the frame, so the children are still attached
                // here; DetachChildren below removes them at once so that Reposition lays out only
                // the new items.
                UnityEngine.Object.Destroy(child.gameObject);
            }
        }
        rootGrid[index].transform.DetachChildren();

        foreach (GameObject item in objs)
        {
            // Setting the parent keeps the world transform, so position and scale are reset to put
            // the item in grid space before Reposition arranges it.
            item.transform.parent = rootGrid[index].transform;

            item.transform.localPosition = Vector3.zero;
            item.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        rootGrid[index].GetComponent<UIGrid>().Reposition();
        rootList[index].GetComponent<UIScrollView>().ResetPosition();
    }
}
