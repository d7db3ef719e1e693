/*
 * Chat window with tabbed lists, three send boxes for general, private and guild chat, and labels
 * for cost and remaining count. Every button handler checks that the panel is open and forwards
 * its argument unchanged to the callback the caller registered. This includes close, which, unlike
 * on most panels, is not replaced with null. Opening pushes the root panel onto the pop manager,
 * lifts the list panel above it and rewinds the slide tween, which starts playing only once
 * opening has finished; onCloseComplete pops the panel again.
 */
using System;
using UnityEngine;
using ui;
using utils;
//主界面聊天窗口
public class PopMainChatMenu : UIComponent {
	private OnEvent buttonCloseClick;
	private OnEvent buttonTabClick;
	private OnEvent buttonItemClick;
	private OnEvent buttonAllSendClick;
	private OnEvent buttonPrivateSendClick;
	private OnEvent buttonGuildSendClick;
	
	public GameObject chatItem;		//聊天物品对象
	public GameObject[] rootTab;	//聊天按钮
	public GameObject[] rootMenu;	//聊天内容
	public UIPanel chatListPanel;		//聊天窗口panel
	public UIPanel root;		//聊天窗口总panel
	public UILabel LabelAllSend;	//发送信息按钮
	public UILabel LabelPrivateSend;	//发送私聊按钮
	public UILabel LabelPrivateName;	//私聊对象符
	public UILabel LabelAllCost;		//总聊天消费
	public UISprite resItem;			//钻石类型
	public GameObject chatFree;			//免费
	public GameObject chatCost;			//消耗
	public UILabel LabelChatTimes;		//聊天剩余次数
	public UIInputCustom inputAll;		//综合聊天框
	public UIInputCustom inputPrivate;	//私聊聊天框
	public UIInputCustom inputGuild;	//公会聊天框
	public TweenPosition moveEfx;		//移动

	private String[] tabName = new string[]{"liaotiananniu2","liaotiananniu1"};
	

	//打开界面
	public override void open() {
		UIPopManager.getInstence ().pushWindows (root);
		if(chatListPanel!=null){
			// NGUI draws higher depths on top, so a root at depth 10 puts the list at 11; the
			// depth is read after pushWindows has run.
			chatListPanel.depth=root.depth+1;
		}
		//特别效果
		if (moveEfx != null) {
			// Rewinding here and playing in onOpenComplete makes every opening slide in from the
			// tween's start.
			moveEfx.ResetToBeginning();		
		}
		base.open ();
	}
	
	//打开界面结束后
	public override void onOpenComplete() {
		//特效
		if (moveEfx != null) {
			moveEfx.Play();		
		}		
		base.onOpenComplete ();
	}
	
	
	//关闭界面后
	public override void onCloseComplete() {
		UIPopManager.getInstence ().popWindows (root);
		base.onCloseComplete ();
	}

	//注册公会输入
	public void registerGuildSendButton(OnEvent buttonGuildSendClick) {
		this.buttonGuildSendClick = buttonGuildSendClick;
	}
	
	//注册私聊输入
	public void registerPrivateSendButton(OnEvent buttonPrivateSendClick) {
		this.buttonPrivateSendClick = buttonPrivateSendClick;
	}
	
	//注册全聊输入
	public void registerAllSendButton(OnEvent buttonAllSendClick) {
		this.buttonAllSendClick = buttonAllSendClick;
	}
	
	//注册点击聊天信息item触发事件
	public void registerItemButton(OnEvent buttonItemClick) {
		this.buttonItemClick = buttonItemClick;
	}

	//注册点击关闭聊天窗口
	public void registerCloseButton(OnEvent buttonCloseClick) {
		this.buttonCloseClick = buttonCloseClick;
	}

	//注册切换聊天窗口列表
	public void registerTabButton(OnEvent buttonTabClick) {
		this.buttonTabClick = buttonTabClick;
	}

	//公会发送
	private void onGuildSendClick(object arg) {
		if (!isOpenedUI ()) {
			return;
		}
		UIButtonTools.onButtonClick ();
		if (buttonGuildSendClick != null) {
			buttonGuildSendClick(arg);
		}
		Debug.Log ("onGuildSendClick");
	}
	
	//私信发送
	private void onPrivateSendClick(object arg) {
		if (!isOpenedUI ()) {
			return;
		}
		UIButtonTools.onButtonClick ();
		if (buttonPrivateSendClick != null) {
			buttonPrivateSendClick(arg);
		}
		Debug.Log ("onPrivateSendClick");
	}
	
	//综合发送
	private void onAllSendClick(object arg) {
		if (!isOpenedUI ()) {
			return;
		}
		UIButtonTools.onButtonClick ();
		if (buttonAllSendClick != null) {
			buttonAllSendClick(arg);
		}
		Debug.Log ("onAllSendClick");
	}
	
	//关闭按钮
	private void onCloseClick(object arg) {
		if (!isOpenedUI ()) {
			return;
		}
		// Close uses cancel feedback; every other button here uses click feedback.
		UIButtonTools.onButtonCancel ();
		if (buttonCloseClick != null) {
			buttonCloseClick(arg);
		}
		Debug.Log ("onCloseClick");
	}

	//聊天信息的点击回调
	private void onAllItemClick(object arg) {
		if (!isOpenedUI ()) {
			return;
		}
		UIButtonTools.onButtonClick ();
		if (buttonItemClick != null) {
			buttonItemClick(arg);
		}
		Debug.Log ("onAllItemClick");
	}
	
	//页签切换
	private void onTabClick(object arg) {
		if (!isOpenedUI ()) {
			return;
		}
		UIButtonTools.onButtonClick ();
		if (buttonTabClick != null) {
			buttonTabClick(arg);
		}
		Debug.Log ("onTabClick");
	}
	
	//设置私聊对象名字
	public void setPrivateName(String name){
		LabelPrivateName.text=name;
	}
	
	//设置发送类型(钻石，金币)
	public void setAllCost(String cost){
		LabelAllCost.text=cost;
	}
	
	//设置聊天剩余次数
	public void setChatTimes(String times){ 
		LabelChatTimes.text=times;
	}
	
	//切换聊天窗口
	public void showTab(int index) {
		// rootMenu must be at least as long as rootTab, since the same index reaches both; for an
		// empty tab slot, its menu is left where it is. The chosen tab gets the second tabName
		// sprite and the rest get the first, and an index outside the range hides every menu and
		// marks no tab.
		for (int i = 0; i< rootTab.Length; i++) {
			if (rootTab[i] == null) {
				continue;
			}
			if (i == index) {
				rootMenu [i].transform.localPosition = Vector3.zero;
				rootTab[i].GetComponent<UISprite>().spriteName=tabName[1];
			} else {
				// Menus are hidden by moving them 3000 units up rather than by deactivating them.
				rootMenu [i].transform.localPosition = new Vector3 (0, 3000, 0);
				rootTab[i].GetComponent<UISprite>().spriteName=tabName[0];
			}
		}
	}	
}
