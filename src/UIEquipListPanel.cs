/*
 * Equipment list panel that forwards its button events to callbacks set through the register
 * methods and marks the current tab. Close calls UIButtonTools.onButtonCancel and every other
 * handler calls onButtonClick before invoking its callback. Only item and menu clicks pass their
 * argument on; the rest pass null. switchTab and switchTabMenu restyle the tabButton and tabMenu
 * rows separately.
 */
using UnityEngine;
using CYMEZO.Game;



public class UIEquipListPanel : UIComponent
{
	/// <summary>
	/// Consecutive indices 0 to 7. switchTab compares its argument with array positions, so a
	/// constant marks a button only if tabButton has that many entries.
	/// </summary>
	public static readonly int TAB_ALL = 0;
	public static readonly int TAB_WUQI = 1;
	public static readonly int TAB_TOUKUI = 2;
	public static readonly int TAB_HUJIA = 3;
	public static readonly int TAB_HUWAN = 4;
	public static readonly int TAB_XUEZI = 5;
	public static readonly int TAB_SHIPIN = 6;
	public static readonly int TAB_QITA = 7;
	
	protected OnEvent buttonClassClick;
	protected OnEvent buttonCloseClick;
	protected OnEvent buttonItemClick;
	protected OnEvent buttonGalleryClick;
	protected OnEvent buttonBackClick;
	protected OnEvent buttonItemChipsClick;
	protected OnEvent buttonItemConsumerClick;
	protected OnEvent buttonMenuClick;
	
	public GameObject buttonGallery;
	public GameObject buttonItem;
	public GameObject buttonClass;
	
	public GameObject buttonItemChips;
	public GameObject buttonItemConsumer;
	public GameObject[] tabButton;
	public GameObject[] tabMenu;
	
	public GameObject rootTabButton;
	public GameObject rootTabMenu;
	protected UIButton UIBtnClass;
	
	/// <summary>
	/// Entry 0 is the sprite for an unselected tab, entry 1 the sprite for the selected tab.
	/// </summary>
	private string[] tabName = new string[] {"biaoqian2", "biaoqian1"};
	
	
	
	public void registerItemConsumerClick(OnEvent buttonItemConsumerClick)
	{
		this.buttonItemConsumerClick = buttonItemConsumerClick;
	}
	
	public void registerItemChipsClick(OnEvent buttonItemChipsClick)
	{
		this.buttonItemChipsClick = buttonItemChipsClick;
	}

	public void registerClassClick(OnEvent buttonClassClick)
	{
		this.buttonClassClick = buttonClassClick;
	}

	public void registerItemClick(OnEvent buttonItemClick)
	{
		this.buttonItemClick = buttonItemClick;
	}
	
	public void registerMenuClick(OnEvent buttonMenuClick)
	{
		this.buttonMenuClick = buttonMenuClick;
	}

	public void registerBackClick(OnEvent buttonBackClick)
	{
		this.buttonBackClick = buttonBackClick;
	}
	
	public void registerGalleryClick(OnEvent buttonGalleryClick)
	{
		this.buttonGalleryClick = buttonGalleryClick;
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
	
	protected void onItemConsumerClick(object arg)
	{
		UIButtonTools.onButtonClick();
		if (buttonItemConsumerClick != null)
		{
			buttonItemConsumerClick((GameObject)null);
		}
		Debug.Log("onItemConsumerClick");
	}
	
	protected void onItemChipsClick(object arg)
	{
		UIButtonTools.onButtonClick();
		if (buttonItemChipsClick != null)
		{
			buttonItemChipsClick((GameObject)null);
		}
		Debug.Log("onItemChipsClick");
	}
	
	protected void onBackClick(object arg)
	{
		UIButtonTools.onButtonClick();
		if (buttonBackClick != null)
		{
			buttonBackClick((GameObject)null);
		}
		Debug.Log("onBackClick");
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
	
	protected void onGalleryClick(object arg)
	{
		UIButtonTools.onButtonClick();
		if (buttonGalleryClick != null)
		{
			buttonGalleryClick((GameObject)null);
		}
		Debug.Log("onGalleryClick");
	}
	
	/// <summary>
	/// Forwards the received argument unchanged instead of null.
	/// </summary>
	protected void onItemClick(object arg)
	{
		UIButtonTools.onButtonClick();
		if (buttonItemClick != null)
		{
			buttonItemClick(arg);
		}
		Debug.Log("onItemClick");
	}
	
	protected void onMenuClick(object arg)
	{
		UIButtonTools.onButtonClick();
		if (buttonMenuClick != null)
		{
			buttonMenuClick(arg);
		}
		Debug.Log("onMenuClick");
	}
	
	
	/// <summary>
	/// Gives tabButton[tab] the selected sprite and every other button the unselected one, so tab 2
	/// with 8 buttons marks only the third. A negative or too large tab leaves all of them
	/// unselected.
	/// </summary>
	public void switchTab(int tab)
	{
		for (int i = 0; i < tabButton.Length; i++)
		{
			if (i == tab)
			{
				tabButton[i].GetComponent<UISprite>().spriteName = tabName[1];
			}
			else 
			{
				tabButton[i].GetComponent<UISprite>().spriteName = tabName[0];
			}
		}
	}
	
	/// <summary>
	/// Applies the same rule to the tabMenu row; the two rows are not kept in step with each other.
	/// </summary>
	public void switchTabMenu(int tab)
	{
		for (int i = 0; i < tabMenu.Length; i++)
		{
			if (i == tab)
			{
				tabMenu[i].GetComponent<UISprite>().spriteName = tabName[1];
			}
			else 
			{
				tabMenu[i].GetComponent<UISprite>().spriteName = tabName[0];
			}
		}
	}
}
