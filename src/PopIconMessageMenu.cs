/*
 * Pops up after a VIP item is used, showing the item's name, its description, an icon object
 * supplied by the caller and the VIP level. The root panel is pushed onto the pop manager in open
 * and popped in onCloseComplete, which also removes the icon so it does not stay under IconPos.
 * Confirm forwards its argument and close forwards null, and both do nothing while the panel is
 * not open.
 */
using System;
using UnityEngine;
using ui;
using utils;
using model;
using CYMEZO.Game;
using CYMEZO.Utils;
//使用vip后直接弹出新信息对象
public class PopIconMessageMenu : UIComponent{
	
	protected OnEvent buttonConfirmClick;
	protected OnEvent buttonCloseClick;
	public UIPanel root;	//放在最外层
	public UILabel LabelIconName;	//vip信息名字
	public UILabel LabelIconDesc;	//vip信息描述
	public UILabel LabelVip;	//VIP等级
	public UILabel LabelTimes;	//显示资源找回剩余次数
	public GameObject Vip;	//vip类型
	public GameObject IconPos;	//物品位置
	public GameObject IconItem;	//物品对象
	public GameObject btnVip;	//vipbutton

	//打开界面
	public override void open() {
		UIPopManager.getInstence ().pushWindows (root);
		base.open ();
	}

	//打开界面结束后
	public override void onOpenComplete() {
		base.onOpenComplete ();
	}


	//关闭界面后
	public override void onCloseComplete() {
		UIPopManager.getInstence ().popWindows (root);
		if (IconPos.transform.childCount > 0) {
			GameObject.Destroy (IconPos.transform.GetChild (0).gameObject);
		}
		IconPos.transform.DetachChildren ();
		base.onCloseComplete ();
	}

	//确认按钮事件回调初始
	public void registerConfirmClick(OnEvent buttonConfirmClick) {
		this.buttonConfirmClick = buttonConfirmClick;
	}

	//关闭按钮事件回调初始
	public void registerCloseClick(OnEvent buttonCloseClick) {
		this.buttonCloseClick = buttonCloseClick;
	}

	//确认按钮事件
	protected void onConfirmClick(object arg) {
		if (!isOpenedUI ()) {
			return;
		}
		UIButtonTools.onButtonClick ();
		if (buttonConfirmClick != null) {
			buttonConfirmClick(arg);
		}
		Debug.Log ("onConfirmClick");
	}

	//关闭按钮事件
	protected void onCloseClick(object arg) {
		if (!isOpenedUI ()) {
			return;
		}
		UIButtonTools.onButtonCancel ();
		if (buttonCloseClick != null) {
			buttonCloseClick(null);
		}
		Debug.Log ("onCloseClick");
	}

	//设置vip等级
	public void setVip(int viplv){
		LabelVip.text=viplv+"";
		// The label gets the number even for zero, but its parent, which holds the label, is shown
		// only for levels above zero: level 0 hides it, and level 3 shows "3".
		if (viplv > 0) {
			NGUItools.ShowGameObject (LabelVip.transform.parent.gameObject,true,0f);
		}
		else{
			NGUItools.ShowGameObject (LabelVip.transform.parent.gameObject,false,0f);
		}
	}
	
	//设置vip信息名字
	public void setIconName(String name){
		LabelIconName.text=name;
	}
	
	//设置对应名字的vip信息描述
	public void setIconDesc(String desc){
		LabelIconDesc.text=desc;
	}

	//设置vip图片icon
	public void setIcon(GameObject icon) {
		if (IconPos.transform.childCount > 0) {
			UnityEngine.Object.Destroy (IconPos.transform.GetChild (0).gameObject);
		}
		IconPos.transform.DetachChildren ();
		icon.transform.parent = IconPos.transform;
		icon.transform.localPosition = Vector3.zero;
		icon.transform.localScale = new Vector3 (1, 1, 1);
		// Turning IconPos off and on again runs the disable and enable callbacks on it and on the
		// newly parented icon.
		IconPos.SetActive (false);
		IconPos.SetActive (true);
	}
}
