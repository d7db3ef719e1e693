/*
 * Arena power bar that reaches its child widgets through a UIRefrence component on the same
 * GameObject. It looks the component up on every call and indexes its objs list with the MENU_
 * constants.
 */
using UnityEngine;

public class UIArenaPowerBar : UIComponent
{
	
	/// <summary>
	/// Fixed slots in UIRefrence.objs; the prefab must place each object at the matching index.
	/// </summary>
	protected static int MENU_PROGRASSBARSELF  = 0;
	protected static int MENU_POSNAMESELF   = 1;
	protected static int MENU_POSNAMEENEMY  = 2;
	protected static int MENU_LABELENEMYNAME = 3;
	protected static int MENU_LABELSELFNAME = 4;
	protected static int MENU_PROGRASSBARENEMY = 5;
	protected static int MENU_THUMBSELF = 6;
	protected static int MENU_THUMBENEMY = 7;
	

	private int index;


	public void setNameSelfTxt(string name)
	{
		UIRefrence refrence = this.GetComponent<UIRefrence>();
		UILabel label =refrence.objs[MENU_LABELSELFNAME].GetComponent<UILabel>();
		label.text = name;
	}
	
	public void setNameEnemyTxt(string name)
	{
		UIRefrence refrence = this.GetComponent<UIRefrence>();
		UILabel label =refrence.objs[MENU_LABELENEMYNAME].GetComponent<UILabel>();
		label.text = name;
	}
	
	/// <summary>
	/// Returns the referenced GameObject itself, so changes the caller makes to it show on screen.
	/// </summary>
	public GameObject getSelfThumb()
	{
		UIRefrence refrence = this.GetComponent<UIRefrence>();
		return refrence.objs[MENU_THUMBSELF];
	}

	public GameObject getEnemyThumb()
	{
		UIRefrence refrence = this.GetComponent<UIRefrence>();
		return refrence.objs[MENU_THUMBENEMY];
	}

	public float getSelfPower()
	{
		return 0f;
	}
	
	public float getEnemyPower()
	{
		return 0f;
	}

	public void updateSelfPower(float val)
	{
	}
	
	public void updateEnemyPower(float val)
	{
	}
	
}
