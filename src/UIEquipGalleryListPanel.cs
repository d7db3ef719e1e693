/*
 * Stores the callbacks registered for the gallery's class, item and close buttons. Each handler
 * calls UIButtonTools first and then invokes its callback with a null GameObject, ignoring the
 * event argument; with no callback registered it only logs.
 */
using UnityEngine;
using CYMEZO.Game;



public class UIEquipGalleryListPanel : UIComponent
{
	protected OnEvent buttonClassClick;
	protected OnEvent buttonCloseClick;
	protected OnEvent buttonItemClick;
	
	
	
	
	public void registerClassClick(OnEvent buttonClassClick)
	{
		this.buttonClassClick = buttonClassClick;
	}

	public void registerItemClick(OnEvent buttonItemClick)
	{
		this.buttonItemClick = buttonItemClick;
	}

	public void registerCloseClick(OnEvent buttonCloseClick)
	{
		this.buttonCloseClick = buttonCloseClick;
	}
	
	
	
	protected void onCloseClick(object arg)
	{
		UIButtonTools.onButtonCancel();
		if (buttonCloseClick != null)
		{
			buttonCloseClick((GameObject)null);
		}
		Debug.Log("onCloseClick");
	}
	
	protected void onClassClick(object arg)
	{
		UIButtonTools.onButtonClick();
		if (buttonClassClick != null)
		{
			buttonClassClick((GameObject)null);
		}
		Debug.Log("onClassClick");
	}
	
	protected void onItemClick(object arg)
	{
		UIButtonTools.onButtonClick();
		if (buttonItemClick != null)
		{
			buttonItemClick((GameObject)null);
		}
		Debug.Log("onItemClick");
	}
}
