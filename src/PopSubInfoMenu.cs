/*
 * Shows a small popup with a name and a description. UIPopManager puts it on top when it opens,
 * and its close button reports to one registered callback.
 */
using UnityEngine;
using ui;

public class PopSubInfoMenu: UIComponent  
{
	//按钮事件
	protected OnEvent buttonCloseClick;
	//UI控件
	public UIPanel root;

	public UILabel LabelName;
	public UILabel LabelDesc;
	
	public UIStretch strectch;
	
	#region UIComponent
	public override void open()
	{
		UIPopManager.getInstence().setPanelWindowsTop(root);
		base.open();
	}
	
	public override void onOpenComplete()
	{
		base.onOpenComplete();
	}
	
	public override void onCloseComplete()
	{
		base.onCloseComplete();
	}
	
	/// <summary>
	/// Turns on the UIStretch so the widget resizes to its stretch target; nothing here turns it
	/// off again.
	/// </summary>
	public void AutoFit()
	{
		strectch.enabled = true;
	}
	public void registerCloseClick(OnEvent buttonCloseClick)
	{
		this.buttonCloseClick=buttonCloseClick;
	}

	#endregion UIComponent


	#region UIListener
	
	private void onCloseClick(object arg)
	{
		if(isOpenedUI()==false)
		{
			return;
		}
		
		UIButtonTools.onButtonCancel();
		
		if (buttonCloseClick!=null)
		{
			// The callback receives null, not the click argument.
			buttonCloseClick(null);
		}
		Debug.Log("onCloseClick");
	}

	#endregion UIListener
	
	
	public void setName(string name)
	{
		LabelName.text=name;
	}
	
	public void setDesc(string desc)
	{
		LabelDesc.text=desc;
	}



}
