/*
 * Shows the guild worship dialog. The caller fills the name, description and time and resource
 * labels through the setters. The get and close buttons call the registered callbacks with null.
 * The window's panel is pushed onto UIPopManager on open and popped after the close completes.
 */
using UnityEngine;
using CYMEZO.Game;
using utils;
using model;
using ui;

public class PopGuildWorshipMenu : UIComponent
{
		protected OnEvent buttonCloseClick;
		protected OnEvent buttonGetClick;
		
		public UIPanel root;
		
		public UILabel LabelName;
		public UILabel LabelDesc;
		public UILabel LabelRemainTime;
		public UILabel LabelMaxTime;
		public UILabel LabelWorshipTime;
		public UILabel LabelGetRes;
		public GameObject btnGet;
		public GameObject rootGet;
	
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
	
	public void registGetClick(OnEvent buttonGetClick)
	{
		this.buttonGetClick = buttonGetClick;
	}
	
	public void registCloseClick(OnEvent buttonCloseClick)
	{
		this.buttonCloseClick = buttonCloseClick;
	}
	
	/// <summary>
	/// The get and close handlers both return early if the window is not open. A callback that was
	/// never registered is skipped.
	/// </summary>
	private void onGetClick() {
		if (!isOpenedUI())
        {
            return;
        }
        
        UIButtonTools.onButtonClick();
        
		if (buttonGetClick != null) {
			buttonGetClick (null);
		}
		Debug.Log ("onGetClick");
	}

    private void onCloseClick() {
        if (!isOpenedUI())
        {
            return;
        }

        UIButtonTools.onButtonCancel();

        if (buttonCloseClick != null) {
			buttonCloseClick (null);
		}
        Debug.Log ("onCloseClick");
    }

	public void setRemainTime(string time)
	{
		LabelRemainTime.text = time;
	}
	
	public void setMaxTime(string time)
	{
		LabelMaxTime.text = time;
	}
	
	public void setWorshipTime(string time)
	{
		LabelWorshipTime.text = time;
	}
	
	public void setGetRes(string num)
	{
		LabelGetRes.text = num;
	}
	
	public void setDesc(string desc)
	{
		LabelDesc.text = desc;
	}
	
	public void setName(string name)
	{
		LabelName.text = name;
	}
}
