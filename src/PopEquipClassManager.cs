/*
 * Lets the player choose an equipment class in a pop-up. open takes the caller's callback directly
 * as arg rather than from a list, then asks UIManager for the menu. The menu's handler wires up
 * the class and close clicks, and both clicks close the pop-up before calling the callback.
 */
using UnityEngine;
using ui;

public class PopEquipClassManager : PopManager
{
	protected const string UI_PREFAB = "PopEquipClassMenu";

	protected GameObject window;
	protected PopEquipClassMenu menu;
	protected OnEvent buttonEquipClassClick;

	public override void open(object arg)
	{
		if(arg != null){
			buttonEquipClassClick = (OnEvent)arg;
		}
		string[] pathArr = new string[]{UI_PREFAB};
		OnInstantiateOver[] handlerArr = new OnInstantiateOver[]{onInstantiated};
		ui.UIManager.getInstance().openUI(pathArr, onOpenCompleted, handlerArr, anchor, true);
	}

	public override void destory(object arg)
	{
		//close all window
		if (menu != null)
			menu.close();
		Destroy(this.gameObject);
	}

	private void onOpenCompleted(GameObject go)
	{
	}

	private void initData()
	{
		if (menu != null)
		{
		}
	}
	
	private void onInstantiated(GameObject window)
	{
		this.window = window;
		if (this.window != null)
		{
			menu = this.window.GetComponent<PopEquipClassMenu>();
			menu.registerClassClick(onClassClick);
			menu.registerCloseClick(onCloseClick);
			initData();
		}
	}
	
	private void onClassClick(object arg)
	{
		close(null);
		if (buttonEquipClassClick!= null){
			buttonEquipClassClick(arg);
		}
	}

	private void onCloseClick(object arg){
		if (menu != null)
		{
			close(null);
			if (buttonEquipClassClick!= null){
				// Closing passes null, so the caller tells a cancel from a chosen class by the
				// null argument.
				buttonEquipClassClick(null);
			}
		}
	}
}
