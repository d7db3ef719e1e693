/*
 * Shows the guild join dialog: a name input, a count label and buttons for join, search, get, all,
 * rank and close. Each button forwards to a callback the caller registered. The window pushes its
 * panel onto UIPopManager when it opens, sits at z -3000, and pops the panel once the close
 * completes.
 */
using UnityEngine;
using CYMEZO.Game;
using utils;
using model;
using ui;

public class PopGuildJoinMenu : UIComponent
{
	protected OnEvent buttonJoinClick;
	protected OnEvent buttonBackClick;
	protected OnEvent buttonSearchClick;
	protected OnEvent buttonGetClick;
	protected OnEvent buttonAllClick;
	protected OnEvent buttonRankClick;
	

	public UIInput InputName;	

	public UILabel labelTimes;	

	
	public UIPanel root;
	
public override void open()
	{
		ui.UIPopManager.getInstence ().pushWindows (root);

		transform.localPosition = new Vector3(0, 0, -3000);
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
	
	public void registAllClick(OnEvent buttonAllClick)
	{
		this.buttonAllClick = buttonAllClick;
	}
	
	public void registGetClick(OnEvent buttonGetClick)
	{
		this.buttonGetClick = buttonGetClick;
	}
	
	public void registRankClick(OnEvent buttonRankClick)
	{
		this.buttonRankClick = buttonRankClick;
	}
	
	public void registCloseClick(OnEvent buttonBackClick)
	{
		this.buttonBackClick = buttonBackClick;
	}
	
	public void registJoinClick(OnEvent buttonJoinClick)
	{
		this.buttonJoinClick = buttonJoinClick;
	}
	
	public void registSearchClick(OnEvent buttonSearchClick)
	{
		this.buttonSearchClick = buttonSearchClick;
	}
	
	public void setTimes(string times)
	{
		labelTimes.text = times;
	}

    /// <summary>
    /// Every handler is ignored unless the window is open. Close passes null to its callback, and
    /// the other handlers pass along the argument they received.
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

    /// <summary>
    /// A handler whose callback was never registered still plays the click sound and logs, but does
    /// nothing else.
    /// </summary>
    private void onAllClick(object arg) {
        if (!isOpenedUI())
        {
            return;
        }

        UIButtonTools.onButtonClick();

        if (buttonAllClick != null) {
			buttonAllClick (arg);
		}
		Debug.Log("onAllClick");
    }
	
	private void onGetClick(object arg) {
		if (!isOpenedUI())
        {
            return;
        }

        UIButtonTools.onButtonClick();

		if (buttonGetClick != null) {
			buttonGetClick (arg);
		}
		Debug.Log("onGetClick");
	}
	
	private void onRankClick(object arg) {
		if (!isOpenedUI())
        {
            return;
        }
        
        UIButtonTools.onButtonClick();
        
		if (buttonRankClick != null) {
			buttonRankClick (arg);
		}
		Debug.Log("onRankClick");
	}
	
	private void onJoinClick(object arg) {
		if (!isOpenedUI())
        {
            return;
        }

        UIButtonTools.onButtonClick();

		if (buttonJoinClick != null) {
			buttonJoinClick (arg);
		}
		Debug.Log("onJoinClick");
	}
	
	private void onSearchClick(object arg) {
		if (!isOpenedUI())
        {
            return;
        }

        UIButtonTools.onButtonClick();

		if (buttonSearchClick != null) {
			buttonSearchClick (arg);
		}
		Debug.Log("onSearchClick");
	}
}
