/*
 * Shows the guild icon picker. It pushes its panel onto UIPopManager on open and pops it once the
 * close completes. An icon pick forwards its argument to the caller's callback, and the back
 * button passes null.
 */
using UnityEngine;
using CYMEZO.Game;
using utils;
using model;
using ui;

public class PopGuildIconMenu : UIComponent
{
	protected OnEvent buttonIconClick;
	protected OnEvent buttonBackClick;

	
	public UIPanel root;
	
	 public override void open()
	{
		ui.UIPopManager.getInstence ().pushWindows (root);
		base.open ();
	}
	
	public override void onOpenComplete()
	{
		base.onOpenComplete();
	}
	
	public override void onCloseComplete()
	{
		ui.UIPopManager.getInstence ().popWindows (root);
		base.onCloseComplete();
	}
	
	public void registCloseClick(OnEvent buttonBackClick)
	{
		this.buttonBackClick = buttonBackClick;
	}
	
	public void registIconClick(OnEvent buttonIconClick)
	{
		this.buttonIconClick = buttonIconClick;
	}
	


    private void onCloseClick() {
        if (!isOpenedUI())
        {
            return;
        }

        UIButtonTools.onButtonCancel();
        
        if (buttonBackClick != null) {
			buttonBackClick (null);
		}
		Debug.Log ("onCloseClick");
    }

	/// <summary>
	/// Does nothing unless the window is open. The received argument goes straight to the callback.
	/// </summary>
	private void onIconClick(object arg) {
		if (!isOpenedUI())
        {
            return;
        }
        
        UIButtonTools.onButtonClick();
        
		if (buttonIconClick != null) {
			buttonIconClick (arg);
		}
		Debug.Log ("onIconClick");
	}
}
