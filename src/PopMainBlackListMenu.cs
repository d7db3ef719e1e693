/*
 * Shows a blocked player's name and description and relays two presses to registered handlers:
 * remove, with its argument, and close, with null. Unlike the other panels, open calls base.open
 * before pushing the root panel onto the pop manager; onCloseComplete pops it again. Both handlers
 * ignore presses while the panel is not open.
 */
using UnityEngine;
using ui;
using utils;

public class PopMainBlackListMenu : UIComponent {

	protected OnEvent buttonRemoveClick;
	protected OnEvent buttonCloseClick;

	public UIPanel root;	//外层UIPanel
	public UIGrid listRoot;	//列表UIGrid
	public GameObject listItem;	//列表物体对象
	public UILabel labelName;	//名字
	public UILabel labelDesc;	//描述

	//打开界面
	public override void open() {
		base.open ();
		UIPopManager.getInstence ().pushWindows (root);
	}
	
	//打开界面结束后
	public override void onOpenComplete() {
		base.onOpenComplete ();
	}
	
	//关闭界面后
	public override void onCloseComplete() {
		UIPopManager.getInstence ().popWindows (root);
		base.onCloseComplete ();
	}

	//注册关闭按钮
	public void registCloseClick(OnEvent buttonCloseClick) {
		this.buttonCloseClick = buttonCloseClick;		
	}
	
	//注册消除按钮
	public void registRemoveClick(OnEvent buttonRemoveClick) {
		this.buttonRemoveClick = buttonRemoveClick;
	}

	//消除按钮回调函数
	private void onRemoveClick(object arg) {
		if (!isOpenedUI ()) {
			return;
		}
		// Remove uses click feedback and close uses cancel feedback.
		UIButtonTools.onButtonClick ();
		if (buttonRemoveClick != null) {
			buttonRemoveClick(arg);
		}
		Debug.Log ("onRemoveClick");
	}
	
	//关闭按钮回调函数
	private void onCloseClick() {
		if (!isOpenedUI ()) {
			return;
		}
		UIButtonTools.onButtonCancel ();
		if (buttonCloseClick != null) {
			buttonCloseClick(null);
		}
		Debug.Log ("onCloseClick");
	}

	//设置描述
	public void setDesc(string desc) {
		labelDesc.text = desc;
	}

	//设置名字
	public void setName(string name) {
		labelName.text=name;
	}
}
