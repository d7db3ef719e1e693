/*
 * Shows a general message box with a title, text and up to three buttons; a pressed button runs
 * its callback and then closes the box. A button appears only when its regist ButtonClick call
 * moves it to z 0 and sets its label. After each close all three buttons are pushed back to z
 * 30000, so every showing must register its buttons again. Opening and closing also push and pop
 * root on UIPopManager.
 */
using UnityEngine;
using ui;

public class UIGeneralMsgBox : UIComponent
{
	private int index;
	public GameObject stringDesc;
	public GameObject stringName;
	public GameObject buttonCenter;
	public GameObject buttonRight;
	public GameObject buttonLeft;
	protected OnEvent buttonLeftClick;
	protected OnEvent buttonRightClick;
	protected OnEvent buttonCenterClick;
	public UIPanel root;
	
	private void closeWindows()
	{
		close();
	}

	public override void open ()
	{
		// Registers the panel with UIPopManager before opening, then places the box at z -3000.
		UIPopManager.getInstence().pushWindows(root);
		this.transform.localPosition = new UnityEngine.Vector3(0,0,-3000);
		base.open ();
	}
	
	public override void onOpenComplete ()
	{
		
		base.onOpenComplete ();
	}
	
	public override void onCloseComplete ()
	{
		UIPopManager.getInstence().popWindows(root);
		buttonCenter.transform.localPosition = new UnityEngine.Vector3(buttonCenter.transform.localPosition.x,buttonCenter.transform.localPosition.y,30000);
		buttonRight.transform.localPosition = new UnityEngine.Vector3(buttonRight.transform.localPosition.x,buttonRight.transform.localPosition.y,30000);
		buttonLeft.transform.localPosition = new UnityEngine.Vector3(buttonLeft.transform.localPosition.x,buttonLeft.transform.localPosition.y,30000);
		base.onCloseComplete ();
	}
	
	private void onRightButtonClick()
	{
		// Ignores presses unless isOpenedUI reports the box open; the callback runs before the box
		// closes.
		if(!isOpenedUI())
		{
			return;
		}
		UIButtonTools.onButtonClick();
		if(buttonRightClick!=null)
		{
			buttonRightClick(null);
		}
		closeWindows();
	}
	private void onLeftButtonClick()
	{
		if(!isOpenedUI())
		{
			return;
		}
		UIButtonTools.onButtonClick();
		if(buttonLeftClick!=null)
		{
			buttonLeftClick(null);
		}
		closeWindows();
	}
	private void onCenterButtonClick()
	{
		if(!isOpenedUI())
		{
			return;
		}
		UIButtonTools.onButtonClick();
		if(buttonCenterClick!=null)
		{
			buttonCenterClick(null);
		}
		closeWindows();
	}
	
	public void registLeftButtonClick(string labelName,OnEvent onClick)
	{
		buttonLeftClick= onClick;
		registrButtonClick(buttonLeft,labelName);
	}
	
	public void registRightButtonClick(string labelName,OnEvent onClick)
	{
		buttonRightClick=onClick;
		registrButtonClick(buttonRight,labelName);
	}
	
	public void registCenterButtonClick(string labelName,OnEvent onClick)
	{
		buttonCenterClick=onClick;
		registrButtonClick(buttonCenter,labelName);	
	}
	
	protected void registrButtonClick(UnityEngine.GameObject button,string labelName)
	{
		button.transform.localPosition = new UnityEngine.Vector3(button.transform.localPosition.x,button.transform.localPosition.y,0);
		// The label is read from the button object itself.
		UILabel label = button.GetComponent<UILabel>();
		label.text = labelName;	
	}
	
	public void setTitle(string titleName)
	{
		// Activates the title object if it is inactive before writing to it.
		if(!stringName.active)
		{
			stringName.SetActive(true);
		}
		UILabel label = stringName.GetComponent<UILabel>();
		label.text = titleName;		
	}
		
	public void setTxt(string txt)
	{
		if(!stringDesc.active)
		{
			stringDesc.SetActive(true);
		}
		UILabel label = stringDesc.GetComponent<UILabel>();
		label.text = txt;		
	}

}
