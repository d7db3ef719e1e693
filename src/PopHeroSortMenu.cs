/*
 * Lets the player pick a sort order for the hero list: sortBtn holds the sort buttons and rootMenu
 * holds the content lists, which are shown one at a time. Sort presses forward their argument to
 * the registered handler and close presses forward null, and both are ignored while the panel is
 * not open. Closing hides every list, so the next open starts with none visible.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using utils;
using ui;

//英雄排序对象
public class PopHeroSortMenu : UIComponent {
	protected OnEvent buttonSortClick;
	protected OnEvent buttonCloseClick;
	
	public UIPanel root;	//为最外层
	public GameObject[] sortBtn;	//排序按钮
	public GameObject[] rootMenu;	//排序内容
	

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
		//切换列表
		switchMenu (-1);
		base.onCloseComplete ();
	}

	//注册排序按钮
	public void registerSortClick(OnEvent buttonSortClick) {
		this.buttonSortClick = buttonSortClick;
	}

	//注册关闭按钮
	public void registerCloseClick(OnEvent buttonCloseClick) {
		this.buttonCloseClick = buttonCloseClick;
	}

	//排序按钮信息回调
	private void onSortClick(object arg) {
		if (!isOpenedUI ()) {
			return;
		}
		UIButtonTools.onButtonClick ();
		if (buttonSortClick != null) {
			buttonSortClick(arg);
		}
		Debug.Log ("onSortClick");
	}
	
	//关闭按钮信息回调
	private void onCloseClick(object arg) {
		if (!isOpenedUI ()) {
			return;
		}
		UIButtonTools.onButtonCancel ();
		if (buttonCloseClick != null) {
			buttonCloseClick(null);
		}
		Debug.Log ("onCloseClick");
	}

	//更新过滤列表
	public void UpdateMenuFilter(List<int> filters) {
		// filters holds indexes into sortBtn and must not be null. With four buttons and filters
		// {1,3}, buttons 1 and 3 turn grey and lose their collider so they cannot be pressed,
		// while 0 and 2 turn white and respond; an empty list enables all of them.
		for (int i = 0; i < sortBtn.Length; i++) {
			if (filters.Contains (i)) {
				
				NGUItools.SpriteChangeToColor (sortBtn [i], Color.grey, true);
				sortBtn [i].collider.enabled = false;
			} else {
				
				NGUItools.SpriteChangeToColor (sortBtn [i], Color.white, true);
				sortBtn [i].collider.enabled = true;
			}
		}
	}
	
	//切换列表
	public void switchMenu(int index) {
		for (int i = 0; i < rootMenu.Length; i++) {
			if (i == index) {
				rootMenu [i].transform.localPosition = Vector3.zero;		
			} else {
				// Lists are hidden by moving them 3000 units up rather than by deactivating them;
				// an index that matches none, such as -1, hides them all.
				rootMenu [i].transform.localPosition = new Vector3 (0, 3000, 0);		
			}
		}
	}	
}
