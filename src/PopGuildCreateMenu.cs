/*
 * Shows the guild creation dialog: a name input, a resource count, an icon and a hint line. The
 * buttons forward to callbacks set by the caller. The window pushes its panel onto UIPopManager
 * when it opens and pops it when the close completes.
 */
using UnityEngine;
using CYMEZO.Game;
using utils;
using model;
using ui;

public class PopGuildCreateMenu : UIComponent
{
	protected OnEvent buttonCreateClick;
	protected OnEvent buttonBackClick;
	protected OnEvent buttonIconClick;
	

	public UIInput InputName;	

	public UILabel resNum;	
	
	public GameObject icon;
	
	public UILabel labelHint;
	
	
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
	
	public void registCreateClick(OnEvent buttonCreateClick)
	{
		this.buttonCreateClick = buttonCreateClick;
	}
	
	public void registIconClick(OnEvent buttonIconClick)
	{
		this.buttonIconClick = buttonIconClick;
	}

    public void setResNum(string num)
	{
		resNum.text = num;
	}
	
	public void setHint(string hint)
	{
		labelHint.text = hint;
	}

    /// <summary>
    /// Ignored unless the window is open. The close and create handlers pass null to their
    /// callbacks.
    /// </summary>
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

	private void onCreateClick() {
		if (!isOpenedUI())
        {
            return;
        }
        
        UIButtonTools.onButtonClick();
        
		if (buttonCreateClick != null) {
			buttonCreateClick (null);
		}
		Debug.Log ("onCreateClick");
	}
	
	/// <summary>
	/// Unlike the other handlers, this one forwards the argument it receives to the callback
	/// unchanged.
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
