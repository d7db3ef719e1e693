/*
 * Level-up pop-up. Setters fill the level, energy, max energy, formation and description labels,
 * and showTxt shows or parks the rooPos group. When opening completes, root is pushed onto
 * UIPopManager and the extra panels in rootLevel are layered from root's depth; closing pops root.
 * Forward and close both use cancel feedback, pass null to their handlers and have no open-state
 * check.
 */
using UnityEngine;
using UI;
using ui;

public class PopMainLevelUpMenu : UIComponent
{


    protected OnEvent buttonCloseClick;
    protected OnEvent buttonForwardClick;
    public UIPanel root;
    public UIPanel[] rootLevel;
    public UILabel LabelLv;
    public UILabel LabelEnergy;
    public UILabel LabelMaxEnergy;
    public UILabel LabelFormation;
    public GameObject rooPos;
    public GameObject IconPos;
    public UILabel labelDesc;
    public GameObject imgIcon;
    public GameObject btnForward;
    public GameObject bg;


    public override void onOpenComplete()
    {
        UIPopManager.getInstence().pushWindows(root);
        // This runs after pushWindows, so the base is whatever depth root has at that moment. For
        // example, root depth 10 with three panels gives 10, 11 and 12, with the first panel
        // sharing root's depth.
        for (int i = 0; i < rootLevel.Length; i++ )
        {
            rootLevel[i].depth = root.depth + i;
        }
        base.onOpenComplete();

    }

    public override void onCloseComplete()
    {
        UIPopManager.getInstence().popWindows(root);
        base.onCloseComplete();
    }

    public void registerForwardClick(OnEvent buttonForwardClick)
    {
        this.buttonForwardClick = buttonForwardClick;
    }
    public void registerCloseClick(OnEvent buttonCloseClick)
    {
        this.buttonCloseClick = buttonCloseClick;
    }

    private void onForwardClick(object arg)
    {
        UIButtonTools.onButtonCancel();
        if (buttonForwardClick != null)
        {
            buttonForwardClick(null);
        }
        Debug.Log("onForwardClick");
    }
    private void onCloseClick(object arg)
    {
        UIButtonTools.onButtonCancel();
        if (buttonCloseClick != null)
        {
            buttonCloseClick(null);
        }
        Debug.Log("onCloseClick");
    }

    public void setDesc(string desc)
    {
        labelDesc.text = desc;
    }

    public void setLv(string lv)
    {
        LabelLv.text = lv;
    }

    public void setEnergy(string energy)
    {
        LabelEnergy.text = energy;
    }
    public void setMaxEnergy(string energy)
    {
        LabelMaxEnergy.text = energy;
    }

    public void setFormation(string formation)
    {
        LabelFormation.text = formation;
    }

    /// <summary>
    /// rooPos is moved rather than deactivated: it sits at the origin when shown and at y 3000 when
    /// hidden.
    /// </summary>
    public void showTxt(bool isShow)
    {
        if (isShow)
        {
            rooPos.transform.localPosition = Vector3.zero;
        }
        else
        {
            rooPos.transform.localPosition = new Vector3(0f, 3000f, 0f);
        }
    }
}
