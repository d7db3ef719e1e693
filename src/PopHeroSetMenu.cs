/*
 * Shows a chosen hero's name, level and power and relays four buttons, set, change, cancel and
 * close, to handlers registered by the caller. Unlike most of the other panels, it joins the pop
 * manager in onOpenComplete rather than in open, and it leaves it in onCloseComplete. None of its
 * handlers check whether the panel is open, and every handler passes null, so callers learn which
 * button was pressed only from which callback runs.
 */
using UnityEngine;
using ui;
using CYMEZO.Game;
using CYMEZO.Utils;
using utils;
using model;

//英雄设置对象
public class PopHeroSetMenu : UIComponent {
	
	private int index;
	protected OnEvent buttonSetClick;
	protected OnEvent buttonCancelClick;
	protected OnEvent buttonChangeClick;
	protected OnEvent buttonCloseClick;
	
	public UILabel heroName;	//英雄名字显示
	public UILabel heroLv;	//英雄等级显示
	public UILabel powerName;	//战力
	public UIPanel root;	//最外层	
	
	
	
	//打开界面结束
	public override void onOpenComplete() {
		UIPopManager.getInstence ().pushWindows (root);		
		base.onOpenComplete ();
	}
	
	//关闭界面结束
	public override void onCloseComplete() {
		UIPopManager.getInstence ().popWindows (root);
		base.onCloseComplete ();
	}
	
	//设置英雄名字显示
	public void setHeroName(string name){
		heroName.text = name;
	}
	
	//设置英雄等级显示
	public void setHeroLv(int lv) {
		heroLv.text = lv + "";
	}
	
	//设置英雄战力	
	public void setPower(int power){
		powerName.text = power + "";
	}
	
	//注册选中按钮事件
	public void registSetClick(OnEvent buttonSetClick){
		this.buttonSetClick = buttonSetClick;		
	}
	
	//注册设置替换按钮事件
	public void registChangeClick(OnEvent buttonChangeClick){
		this.buttonChangeClick = buttonChangeClick;
	}
	
	//注册设置取消按钮事件
	public void registCancelClick(OnEvent buttonCancelClick) {
		this.buttonCancelClick = buttonCancelClick;
	}
	
	//注册设置关闭按钮事件
	public void registCloseClick(OnEvent buttonCloseClick) {
		this.buttonCloseClick = buttonCloseClick;
	}
	
	//选中按钮回调函数
	private void onSetClick() {	
		UIButtonTools.onButtonClick ();
		if (buttonSetClick != null) {
			buttonSetClick(null);
		}
		Debug.Log ("onSetClick");
	}
	
	//替换按钮回调函数
	private void onChangeClick() {
		UIButtonTools.onButtonClick ();
		if (buttonChangeClick != null) {
			buttonChangeClick(null);
		}
		Debug.Log ("onChangeClick");
	}
	
	//取消按钮回调函数
	private void onCancelClick() {
		UIButtonTools.onButtonClick ();
		if (buttonCancelClick != null) {
			buttonCancelClick(null);
		}
		Debug.Log ("onCancelClick");			
	}
	
	//关闭按钮回调函数
	private void onCloseClick() {
		// Close is the only button here that uses the cancel feedback instead of the click
		// feedback.
		UIButtonTools.onButtonCancel ();
		if (buttonCloseClick != null) {
			buttonCloseClick(null);
		}
		Debug.Log ("onCloseClick");
	}
}
