/*
 * Quick-battle menu pop-up. The owning controller fills its labels with strings it has already
 * formatted, rebuilds the formation grid from objects it supplies, and registers callbacks that
 * the private click handlers forward to. The root panel is pushed onto the pop-up manager when the
 * window opens and popped once closing completes. Every click handler does nothing unless
 * isOpenedUI reports the window open.
 */
using UnityEngine;
using CYMEZO.Game;
using System.Collections.Generic;

public class PopBattleRushMenu : UIComponent
{
	protected OnEvent buttonRushClick;
	protected OnEvent buttonCloseClick;
    protected OnEvent buttonFormationClick;

    public UIPanel root;

    public UILabel LabelRushTimes;
    public UILabel LabelRushEnergy;
    public UILabel LabelTotalEnergy;
    public UILabel LabelTotalCoupon;
    public UILabel LabelRushTenTimes;
    public UIGrid FormationGrid;
    public override void open()
    {
        ui.UIPopManager.getInstence().pushWindows(this.root);
        base.open();
    }
    public override void onOpenComplete()
    {
        base.onOpenComplete();
    }

    public override void onCloseComplete()
    {
        ui.UIPopManager.getInstence().popWindows(this.root);
        base.onCloseComplete();
    }

	public void registerRushClick(OnEvent buttonRushClick)
	{
		this.buttonRushClick = buttonRushClick;
	}

    public void registerFormationClick(OnEvent buttonFormationClick)
    {
        this.buttonFormationClick = buttonFormationClick;
    }

	public void registerCloseClick(OnEvent buttonCloseClick)
	{
		this.buttonCloseClick = buttonCloseClick;
	}

    void onFormationClick(object arg)
    {
        // Drops the click while the window is not open, so no sound plays and no callback fires.
        if (!this.isOpenedUI()) return;

        UIButtonTools.onButtonClick();

        if (this.buttonFormationClick != null)
        {
            // The formation callback always receives null and the button's argument is dropped,
            // unlike onRushClick, which forwards it.
            this.buttonFormationClick(null);
        }

        Debug.Log("onFormationClick");
    }

	void onRushClick(object arg)
	{
		if(!this.isOpenedUI()) return;

		UIButtonTools.onButtonClick();
		
		if(this.buttonRushClick != null)
		{
			this.buttonRushClick(arg);
		}
		
		Debug.Log("onRushClick");
	}
	
	void onCloseClick(object arg)
	{
		if(!this.isOpenedUI()) return;
			
		// Close plays the cancel sound, while the other handlers play the normal click sound.
		UIButtonTools.onButtonCancel();
		
		if(this.buttonCloseClick != null)
		{
			this.buttonCloseClick(null);
		}
		Debug.Log("onCloseClick");
	}


    public void setRushCoupon(string num)
    {
        LabelTotalCoupon.text = num;
    }

	public void setRushTimes(string times)
	{
		LabelRushTimes.text = times;
	}

	public void setRushTenTimes(string times)
	{
		LabelRushTenTimes.text = times;
	}

    public void setRushEnergy(string power)
    {
        LabelRushEnergy.text = power;
    }

    public void setTotalEnergy(string power)
    {
        LabelTotalEnergy.text = power;
    }

    /// <summary>
    /// Replaces the grid's contents with the given objects. They become children of the grid and
    /// are destroyed on the next call.
    /// </summary>
    public void updateFormation(List<GameObject> children)
    {
        if (FormationGrid.transform.childCount > 0)
        {
            for (int i = 0; i < FormationGrid.transform.childCount; i++)
            {
                Transform old = FormationGrid.transform.GetChild(i);
                // Destroy only takes effect at the end of the frame, so the old objects are still
                // children at this point.
                Object.Destroy(old.gameObject);
            }
            // Detaching now leaves the grid empty, so the reposition below lays out only the new
            // objects and not the ones still waiting to be destroyed.
            FormationGrid.transform.DetachChildren();
        }
        foreach (GameObject g in children)
        {
            g.transform.parent = FormationGrid.transform;
            g.transform.localScale = new Vector3(1, 1, 1);
            // Each object is parked at y=3000, the offset this code uses elsewhere to move content
            // out of place, until the grid reposition sets its real slot.
            g.transform.localPosition = new Vector3(0, 3000, 0);
        }
        FormationGrid.repositionNow = true;
    }
}
