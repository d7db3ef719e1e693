/*
 * Shows how many heroes are selected for sale and how much the sale yields, and hands the confirm
 * and close presses to handlers the caller registers. open pushes the root panel onto the pop
 * manager and onCloseComplete pops it again. Confirm forwards the button's argument unchanged,
 * while close always sends null.
 */
using UnityEngine;
using ui;
using CYMEZO.Game;

//英雄出售界面
public class PopHeroSellMenu : UIComponent {
	protected OnEvent buttonConfirmClick;
	protected OnEvent buttonCloseClick;
	
	public UIPanel root;		//包括所有物品
	public UIGrid listRoot;		//物品界面根
	public GameObject listItem;	//出售物品
	public UILabel labelSellNum;//显示英雄数量
	public UILabel labelSellRes;//显示英雄出售资源数量
	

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
		base.onCloseComplete ();
	}

	//设置英雄数量
	public void setSellNum(int sellNum) {
		labelSellNum.text = sellNum + "";
	}
	
	//设置英雄出售资源数量
	public void setResNum(int resNum) {
		labelSellRes.text = resNum + "";
	}

	//注册关闭按钮事件
	public void registCloseClick(OnEvent buttonCloseClick) {
		this.buttonCloseClick = buttonCloseClick;		
	}
	
	//注册出售按钮事件
	public void registConfirmClick(OnEvent buttonConfirmClick) {
		this.buttonConfirmClick = buttonConfirmClick;
	}
	
	//出售按钮回调
	private void onConfirmClick(object arg) {
		if (!isOpenedUI ()) {
			return;
		}
		// Confirm uses the click feedback while close uses the cancel feedback; both skip
		// everything if the panel is not open.
		UIButtonTools.onButtonClick ();
		if (buttonConfirmClick != null) {
			buttonConfirmClick (arg);
		}
		Debug.Log ("onConfirmClick");
	}

	//关闭按钮回调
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
}
