/*
 * Builds the action list for a building. addMenuItem clones the listItem prefab into the list
 * grid, tags its button with the item id, and shows either a resource icon with its cost or plain
 * text. updateMenuItem later rewrites an item's sprite, label and enabled state. Presses come back
 * through onButtonClick, which forwards the argument to the callback stored by registButtonClick.
 */
using System.Collections.Generic;
using UnityEngine;
using model;

public class UIBuilderMenu : UIComponent
{
	private int index;
	protected OnEvent buttonCloseClick;
	protected OnEvent buttonClick;
	protected static int MENU_LISTMENU = 0;
	protected static int MENU_LABELTITLE = 1;
	protected static int ITEM_LABEL = 0;
	protected static int ITEM_IMGRES = 1;
	/// <summary>
	/// Sprite names indexed by the integer value of the resource type, so the type order must match
	/// this array.
	/// </summary>
	protected static string[] RES_IMG = new string[] {"food-A","silver-A","wine-A","gold-A"};
	public GameObject listItem;
	protected List<GameObject> listItems = new List<GameObject>();
	
	public void registCloseClick(OnEvent buttonCloseClick)
	{
		this.buttonCloseClick = buttonCloseClick;
	}
	public void registButtonClick(OnEvent buttonClick)
	{
		this.buttonClick = buttonClick;
	}
	private void onButtonClick(System.Object arg)
	{
		UIButtonTools.onButtonClick();
		string arg2 = (string)arg;
		if(buttonClick != null)
		{
			buttonClick(arg);
		}
		Debug.Log("onButtonRelease:" + arg2);	
	}
	public void addMenuItem(int id,string picName,ResourceCost res,string txt)
	{
		UIRefrence refrence = GetComponent<UIRefrence>();	
		GameObject list = refrence.objs[MENU_LISTMENU];
		GameObject obj = NGUITools.AddChild(list,listItem);
		UIButtonMessageWithArg msg = obj.GetComponent<UIButtonMessageWithArg>();
		// Items are later looked up by list position, so ids must be 0, 1, 2 and so on, in the
		// order the items are added.
		msg.args = id + "";
		listItems.Add(obj);
		UIRefrence itemRefrence = obj.GetComponent<UIRefrence>();
		GameObject res_obj = itemRefrence.objs[ITEM_IMGRES];
		if(res!=null)
		{
			res_obj.SetActive(true);
			
			UISprite resImg = res_obj.GetComponent<UISprite>();
			resImg.spriteName = RES_IMG[(int)res.getType()];
			updateMenuItem(id,picName,res.getCost()+"",true);
		}
		else 
		{
			res_obj.SetActive(false);
			updateMenuItem(id,picName,txt,true);
		}
		UIGrid listGrid = list.GetComponent<UIGrid>();
		utils.NGUItools.centerGridList(list,listItems.Count);
		listGrid.repositionNow = true;
	}
	public void updateMenuItem(int id,string picName,string txt,bool enable)
	{
		// Indexing throws for an id outside the list; the null check only catches entries whose
		// object was destroyed.
		GameObject go = listItems[id];
		if(go==null)
		{
			return;
		}
		UIRefrence refrence = go.GetComponent<UIRefrence>();
		UILabel label = refrence.objs[ITEM_LABEL].GetComponent<UILabel>();
		UIButton button = go.GetComponent<UIButton>();
        UISprite sprite = go.GetComponent<UISprite>();
		sprite.spriteName = picName;
		label.text = txt;
		button.isEnabled = enable;
	}
	public void setTitle(string name, int level)
	{
		UIRefrence refrence = GetComponent<UIRefrence>();	
		UILabel label = refrence.objs[MENU_LABELTITLE].GetComponent<UILabel>();	
		// Level is shown one-based, e.g. level 2 reads "(lv.3)".
		label.text = name+"(lv."+(level+1)+")";

	}
    
}
