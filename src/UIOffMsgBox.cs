/*
 * A pop-up box with up to two hero portraits, a name and a line of text. Each setter activates its
 * element if hidden, then sets its sprite or text. On close the panel is removed from the pop-up
 * manager before the base close runs.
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

public class UIOffMsgBox : UIComponent
{
	private int index = 0;
	private float lastTime = 0;


	public GameObject heroHead1;
	public GameObject heroHead2;
	public GameObject stringDesc;
	public GameObject stringName;
	
	/// <summary>
	/// isLeft chooses heroHead1; otherwise heroHead2 is used. The other portrait is left as it was.
	/// </summary>
	public void setHeroHead(string headName,bool isLeft)
	{
		if (isLeft)
		{
			if (!(heroHead1.active))
				heroHead1.SetActive(true);
			UISprite tmpSprite = heroHead1.GetComponent<UISprite>();
			tmpSprite.spriteName = headName;
		}
		else
		{
			if (!(heroHead2.active))
				heroHead2.SetActive(true);
			UISprite tmpSprite = heroHead2.GetComponent<UISprite>();
			tmpSprite.spriteName = headName;
		}
		
	}
	
	public void setHeroName(string heroName)
	{
		if (!(stringName.active))
			stringName.SetActive(true);
		UILabel tmpLabel = stringName.GetComponent<UILabel>();
		tmpLabel.text = heroName;
	}
	
	public void setHeroTxt(string txt)
	{
		if (!(stringDesc.active))
			stringDesc.SetActive(true);
		UILabel tmpLabel = stringDesc.GetComponent<UILabel>();
		tmpLabel.text = txt;
	}
	
	/// <summary>
	/// Removes this panel from the pop-up manager's stack before the base close handling.
	/// </summary>
	public override void onCloseComplete()
	{
		UIPanel panel = GetComponent<UIPanel>();
		ui.UIPopManager.getInstence().popWindows(panel);
		base.onCloseComplete();
	}
	
	private void closeWindows()
	{
		utils.UIButtonTools.onButtonCancel();
		close();
	}
}
