/*
 * The research menu fills its labels, head sprite and soldier grid by looking up objects in the
 * UIRefrence component's objs array, using the MENU_ and LISTSOLDIER_ index constants. Button
 * handlers play the click sound and forward to callbacks set by the register methods.
 * updateSoldierList maps a soldier id to a column and row in a nested UIRefrence layout. On close
 * the panel is removed from the pop-up manager before the base close runs.
 */
using UnityEngine;
using model;
using COTK;
using COTK.Controllers;

using DrasaNia.Framework;
using CYMEZO.Game;
using DrasaNia;

/// <summary>
/// 所有的消息弹出式的窗口都应该从UIComponent继承，这个基类提供了弹出式窗口的动画，背景打开关闭等，以及一些快速获取基本UI资源的接口
/// </summary>

public class UIResearchMenu : UIComponent
{
	private int index = 0;
	protected OnEvent buttonCloseClick;
	protected OnEvent buttonSoldierClick;
	protected OnEvent buttonFinishClick;
	
	/// <summary>
	/// Positions in this component's UIRefrence.objs; the setters depend on the prefab keeping this
	/// order.
	/// </summary>
	protected static int MENU_LABELFINISH = 1;
	protected static int MENU_LABELTOTALTIME = 2;
	protected static int MENU_LABELSUB = 3;
	protected static int MENU_LABELLEVELNAME = 4;
	protected static int MENU_LABELLEVELNUM = 5;
	protected static int MENU_LABELLEVEL = 6;
	protected static int MENU_LABELTIME = 7;
	protected static int MENU_IMGHEAD = 8;
	
	protected static string PIC_PREFIX = "soldier_";
	protected static string GIRL_PREFIX = "girl";
	
	protected static int MENU_UPGRADEROOT = 9;
	protected static int MENU_LISTSOLDIER = 0;
	
	/// <summary>
	/// Positions within each soldier cell's own UIRefrence.objs.
	/// </summary>
	protected static int LISTSOLDIER_LABELTRIGGER = 2;
	protected static int LISTSOLDIER_LABELLEVEL = 3;
	protected static int LISTSOLDIER_IMGLEVEL = 4;
	protected static int LISTSOLDIER_IMGHEAD = 0;
	protected static int LISTSOLDIER_IMGRES = 5;
	
	public void registCloseClick(OnEvent buttonCloseClick)
	{
		this.buttonCloseClick = buttonCloseClick;
	}
	
	public void registSoldierClick(OnEvent buttonSoldierClick)
	{
		this.buttonSoldierClick = buttonSoldierClick;
	}
	
	public void registFinishButton(OnEvent buttonFinishClick)
	{
		this.buttonFinishClick = buttonFinishClick;
	}
	
	public override void onCloseComplete()
	{
		UIPanel panel = GetComponent<UIPanel>();
		ui.UIPopManager.getInstence().popWindows(panel);
		base.onCloseComplete();
		
	}

	private void onFinishClick()
	{
		utils.UIButtonTools.onButtonClick();
		if (buttonFinishClick != null)
		{
			buttonFinishClick(null);
		}
		Debug.Log("onFinishClick");
	}
	
	private void onSoldierClick(object arg)
	{
		utils.UIButtonTools.onButtonClick();
		// The argument must be a string or null, because this cast runs before the callback.
		string val = (string)arg;
		if (buttonSoldierClick != null)
		{
			buttonSoldierClick(arg);
		}
		Debug.Log("onSoldierClick:" + val + " time:" + Time.time);
	}
	
	/// <summary>
	/// Each setter fetches the UIRefrence again and writes one label; an index beyond objs throws.
	/// </summary>
	public void setTotaltimeTxt(string txt)
	{
		UIRefrence refrence = GetComponent<UIRefrence>();
		UILabel tmpLabel = refrence.objs[MENU_LABELTOTALTIME].GetComponent<UILabel>();
		tmpLabel.text = txt;
	}
	public void setFinishNumTxt(string txt)
	{
		UIRefrence refrence = GetComponent<UIRefrence>();
		UILabel tmpLabel = refrence.objs[MENU_LABELFINISH].GetComponent<UILabel>();
		tmpLabel.text = txt;
	}
	
	public void setLevelNum(string txt)
	{
		UIRefrence refrence = GetComponent<UIRefrence>();
		UILabel tmpLabel = refrence.objs[MENU_LABELLEVELNUM].GetComponent<UILabel>();
		tmpLabel.text = txt;
	}
	public void setLevelName(string txt)
	{
		UIRefrence refrence = GetComponent<UIRefrence>();
		UILabel tmpLabel = refrence.objs[MENU_LABELLEVELNAME].GetComponent<UILabel>();
		tmpLabel.text = txt;
	}
	/// <summary>
	/// Builds the sprite name from the prefix and id; for example id 3 gives "soldier_3".
	/// </summary>
	public void setSoldierHead(int id)
	{
		UIRefrence refrence = GetComponent<UIRefrence>();
		UISprite tmpSprite = refrence.objs[MENU_IMGHEAD].GetComponent<UISprite>();
		tmpSprite.spriteName = PIC_PREFIX + string.Empty + id;
	}
	/// <summary>
	/// The upgrade root and the sub label are always set to opposite states, and SetActive is
	/// called only when a state actually changes. Hiding the upgrade also switches the head sprite
	/// to the GIRL_PREFIX sprite.
	/// </summary>
	public void setUpgradeVisiable(bool isVisiable)
	{
		UIRefrence refrence = GetComponent<UIRefrence>();
		GameObject upRoot = refrence.objs[MENU_UPGRADEROOT];
		GameObject levelLabel = refrence.objs[MENU_LABELSUB];
		if (upRoot.active == !isVisiable)
			upRoot.SetActive(isVisiable);
		if (levelLabel.active == isVisiable)
			levelLabel.SetActive(!isVisiable);
		if (!isVisiable)
		{
			UISprite tmpSprit = refrence.objs[MENU_IMGHEAD].GetComponent<UISprite>();
			tmpSprit.spriteName = GIRL_PREFIX;
		}
	}
	
	/// <summary>
	/// objs of the soldier list holds len columns, and each column's UIRefrence holds the rows.
	/// </summary>
	public void updateSoldierList(int id, int level, bool enable, string trigger = "")
	{
		UIRefrence refrence = GetComponent<UIRefrence>();
		GameObject soldierList = refrence.objs[MENU_LISTSOLDIER];
		UIRefrence soldierListRef = soldierList.GetComponent<UIRefrence>();
		int len = soldierListRef.objs.Length;
		// Only two rows are addressed; any id of len*2 or more is ignored.
		if (id >= len * 2)
			return;
		// Example: with len 4, id 6 gives column 2 and row 1.
		int x = id % len;
		int y = id / len;
		UIRefrence gridRef = soldierListRef.objs[x].GetComponent<UIRefrence>();
		UIRefrence objRef = gridRef.objs[y].GetComponent<UIRefrence>();
		UILabel tmpLabel = objRef.objs[LISTSOLDIER_LABELLEVEL].GetComponent<UILabel>();
		// The stored level starts at zero, so level 0 is shown as "lv.1".
		tmpLabel.text = "lv." + (level + 1);
		
		UILabel tmpLabel2 = objRef.objs[LISTSOLDIER_LABELTRIGGER].GetComponent<UILabel>();
		tmpLabel2.text = trigger;//获得trigger并显示
		
		UIButton button = gridRef.objs[y].GetComponent<UIButton>();
		button.isEnabled = enable;
		
		// Only a disabled button is greyed; a call with enable true leaves the sprite colour as it
		// is.
		if (enable == false)
		{
			utils.NGUItools.SpriteChangeToGrey(button.gameObject,true);
		}
	}
		
}
