/*
 * Lists items for fusion and hands presses to registered handlers: an item press forwards its
 * argument and a close press forwards null. The panel is pushed onto the pop manager in open and
 * popped in onCloseComplete. Both handlers are public and ignore presses while the panel is not
 * open.
 */
using UnityEngine;
using CYMEZO.Utils;
using ui;
using utils;
using CYMEZO.Game;

//物品合成list
public class PopItemFusionMenu : UIComponent {

	protected OnEvent buttonItemClick;
	protected OnEvent buttonCloseClick;

	public UIPanel root;	//最外层
	public UIGrid listRoot;	//列表根
	public GameObject listItem;	//列表物品单位
	public string[] bgName;	//物体颜色背景

	//打开界面
	public override void open() {
		UIPopManager.getInstence ().pushWindows (root);		
		base.open ();
	}
	
	
	//关闭界面后
	public override void onCloseComplete() {
		UIPopManager.getInstence ().popWindows (root);		
		base.onCloseComplete ();
	}

	//注册点击关闭按钮
	public void registCloseClick(OnEvent buttonCloseClick) {
		this.buttonCloseClick = buttonCloseClick;
	}

	//注册点击物品查看具体信息
	public void registItemClick(OnEvent buttonItemClick) {
		this.buttonItemClick = buttonItemClick;
	}

	//点击物品查看具体信息
	public void onItemClick(object arg) {
		if (!isOpenedUI ()) {
			return;
		}
		// An item press uses click feedback and close uses cancel feedback.
		UIButtonTools.onButtonClick ();
		if (buttonItemClick != null) {
			buttonItemClick(arg);
		}
		Debug.Log ("onItemClick");
	}

	//点击关闭按钮
	public void onCloseClick() {
		if (!isOpenedUI ()) {
			return;
		}
		UIButtonTools.onButtonCancel ();
		if (buttonCloseClick != null) {
			buttonCloseClick(null);
		}
		Debug.Log ("onCloseClick");
	}	
}
