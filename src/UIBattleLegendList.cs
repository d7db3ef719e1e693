/*
 * The legend list view: the manager fills listRoot with copies of listItem taken from CacheRoot
 * (dragging through the root scroll view), and each row's button sends its legend ID here. Row and
 * close presses are ignored until the view has opened, play the click or cancel sound, then go to
 * the registered callbacks (a row passes its ID on, close passes null).
 */
using UnityEngine;

public class UIBattleLegendList : UIComponent
{
	protected OnEvent buttonItemClick;
	protected OnEvent buttonCloseClick;

	public UIGrid listRoot;
	public GameObject root;
	public GameObject CacheRoot;
	public GameObject listItem;

	public void registItemClick(OnEvent buttonItemClick)
	{
		this.buttonItemClick = buttonItemClick;
	}

	public void registCloseClick(OnEvent buttonCloseClick)
	{
		this.buttonCloseClick = buttonCloseClick;
	}

	private void onItemClick(object arg)
	{
		if (!isOpenedUI())
		{
			return;
		}
		UIButtonTools.onButtonClick();
		if (buttonItemClick != null)
		{
			buttonItemClick(arg);
		}
	}

	private void onCloseClick()
	{
		if (!isOpenedUI())
		{
			return;
		}
		UIButtonTools.onButtonCancel();
		if (buttonCloseClick != null)
		{
			buttonCloseClick(null);
		}
	}
}
