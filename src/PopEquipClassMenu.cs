/*
 * Equipment category chooser pop-up. It holds a class-click callback and a close callback
 * registered by its owner, and forwards button events to them only while the window is open.
 * Opening pushes the root panel onto the pop-up manager, and close completion pops it.
 */
using UnityEngine;
using CYMEZO.Game;

public class PopEquipClassMenu : UIComponent
{
    protected OnEvent buttonClassClick;
    protected OnEvent buttonCloseClick;

    public UIPanel root;

    public override void open()
    {
        ui.UIPopManager.getInstence().pushWindows(root);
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

    public void registerClassClick(OnEvent buttonClassClick)
    {
        this.buttonClassClick = buttonClassClick;
    }

    public void registerCloseClick(OnEvent buttonCloseClick)
    {
        this.buttonCloseClick = buttonCloseClick;
    }

    protected void onClassClick(object arg)
    {
        if (!this.isOpenedUI()) return;

        UIButtonTools.onButtonClick();

        if (this.buttonClassClick != null)
        {
            // The button's argument is passed through unchanged, while the close callback always
            // gets null.
            this.buttonClassClick(arg);
        }

        Debug.Log("onClassClick");
    }

    protected void onCloseClick(object arg)
    {
        if (!this.isOpenedUI()) return;

        UIButtonTools.onButtonCancel();

        if (this.buttonCloseClick != null)
        {
            this.buttonCloseClick(null);
        }
        Debug.Log("onCloseClick");
    }
}
