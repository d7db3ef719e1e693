/*
 * Fills one list with either game servers or a player's accounts, and relays the chosen row and
 * the close press to registered handlers. Each row is a copy of listItem: its UIRefrence objs hold
 * three labels, and its UIButtonMessageWithArg carries the row's index as a string, which is how
 * the handler learns which entry was picked. The panel joins the pop manager in onOpenComplete and
 * leaves it in onCloseComplete. Neither handler checks whether the panel is open, and close uses
 * the click feedback rather than the cancel one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CYMEZO.Game;
using CYMEZO.Utils;
using ui;
using utils;
using model;

//登陆选择服务器界面
public class PopLoginServerMenu : UIComponent {
	
	/// <summary>
	/// These slot numbers match the label positions that updateList uses: slot 0 holds the
	/// description, slot 1 the name and slot 2 the status.
	/// </summary>
	protected const int ITEM_NAME = 1;
	protected const int ITEM_DESC = 0;
	protected const int ITEM_STATUS = 2;
	protected OnEvent buttonCloseClick;
	protected OnEvent buttonServerClick;
	
	
	public UILabel LabelName;	//服务器名字
	public UILabel LabelDesc;	//服务器描述
	public UILabel LabelStatus;	//服务器状态
	public UIPanel root;	//最外层

	public UIGrid listRoot;		//列表根
	public GameObject listItem;	//列表物品


	//打开界面结束后
	public override void onOpenComplete() {
		UIPopManager.getInstence ().pushWindows (root);
		
		base.onOpenComplete ();
	}
	
	
	//关闭界面后
	public override void onCloseComplete() {
		UIPopManager.getInstence ().popWindows (root);
		base.onCloseComplete ();
	}
	
	//注册选择服务器
	public void registServerClick(OnEvent buttonServerClick) {
		this.buttonServerClick = buttonServerClick;
	}
	
	//注册关闭界面
	public void registCloseClick(OnEvent buttonCloseClick) {
		this.buttonCloseClick = buttonCloseClick;
	}
	
	//关闭界面
	private void onServerCloseClick() {
		UIButtonTools.onButtonClick ();
		if (buttonCloseClick != null) {
			buttonCloseClick(null);
		}
		Debug.Log ("onServerCloseClick");
	}
	
	//选择服务器
	private void onServerItemClick(object arg) {
		UIButtonTools.onButtonClick ();
		if (buttonServerClick != null) {
			buttonServerClick(arg);
		}
		Debug.Log ("onServerItemClick");
	}
	
	//设置服务器名
	public void setServerName(String name){
		LabelName.text=name;
	}
	
	//设置服务器详情
	public void setServerDesc(String desc){
		LabelDesc.text=desc;
	}	
	
	//设置服务器状态
	public void setServerStatus(String desc,Color color){
		LabelStatus.text=desc;
		LabelStatus.color=color;
	}	
	
	//更新列表
	public void updateList(List<GameServerStatus> listData) {

		GameObject root=listRoot.gameObject;
		//先删除原来的
		for (int i = 0; i < root.transform.childCount; i++) {
			Transform child =root.transform.GetChild(i);
			UnityEngine.Object.Destroy(child.gameObject);
		}
		root.transform.DetachChildren ();
		int i1 = 0;
		int size = listData.Count - 1;
		List<GameServerStatus> lsdata = listData.ToList ();	
		// Rows are built in reverse order and labelled size minus their position, so each argument
		// is still the entry's index in listData: for three servers A, B and C, the rows show C,
		// B, A with arguments "2", "1", "0".
		lsdata.Reverse ();
		foreach (GameServerStatus m in lsdata) {
			GameObject childItem = NGUITools.AddChild(root, listItem);		
			UIRefrence refrence=childItem.GetComponent<UIRefrence>();
			
			UILabel label0=refrence.objs[0].GetComponent<UILabel>();
			label0.text=m.desc;
			
			UILabel label1=refrence.objs[1].GetComponent<UILabel>();
			label1.text=m.name;
			
			UILabel label2=refrence.objs[2].GetComponent<UILabel>();
						
			if(m.isBusy){
				label2.text=TxtConstants.TXT_SERVERSTATUS_BUSY;
				label2.color=Color.red;
			}
			else{
				label2.text=TxtConstants.TXT_SERVERSTATUS_NEW;
				label2.color=Color.green;
			}
			UIButtonMessageWithArg start=childItem.GetComponent<UIButtonMessageWithArg>();
			start.args=(size-i1)+"";
			i1++;
		}
		listRoot.repositionNow = true;
	}
	
	
	//更新账户列表
	public void updateAccountList(List<GamerDisplay> listData) {
		GameObject root=listRoot.gameObject;
		//先删除原来的
		for (int i = 0; i < root.transform.childCount; i++) {
			Transform child =root.transform.GetChild(i);
			UnityEngine.Object.Destroy(child.gameObject);
		}
		root.transform.DetachChildren ();
		int i1 = 0;
		int size = listData.Count - 1;
		List<GamerDisplay> lsdata = listData.ToList ();	
		foreach (GamerDisplay m in lsdata) {
			GameObject childItem = NGUITools.AddChild(root, listItem);		
			UIRefrence refrence=childItem.GetComponent<UIRefrence>();
			
			// Here slot 1 takes the level and slot 0 the gamer name, the reverse of the server
			// layout. Rows keep listData order, so the argument equals the index directly.
			UILabel label0=refrence.objs[1].GetComponent<UILabel>();
			label0.text="Lv."+m.Level;
			
			UILabel label1=refrence.objs[0].GetComponent<UILabel>();
			label1.text=m.GamerName;
			
			UILabel label2=refrence.objs[2].GetComponent<UILabel>();
			label2.text="VIP"+m.VIPLevel;
			
			UIButtonMessageWithArg start=childItem.GetComponent<UIButtonMessageWithArg>();
			start.args=(i1)+"";
			i1++;	
		}
		
		listRoot.repositionNow = true;
	}
}
