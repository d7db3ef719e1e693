/*
 * Shows a hero's rank and power before and after promotion side by side, with two icon slots that
 * receive the caller's icon objects. The panel joins the pop manager in open and leaves it in
 * onCloseComplete, so every open must be followed by a close to keep the pushes and pops matched.
 * Labels take ready-formatted strings, while the rank frames take an integer whose decimal text
 * becomes the sprite name. The close handler reaches the registered callback only while the panel
 * reports itself open.
 */
using System;
using UnityEngine;
using ui;
using utils;
using model;

//英雄升级经验对象
public class PopHeroPromotionMenu : UIComponent {
	protected OnEvent buttonCloseClick;
	
	public UIPanel root;	//最外层
	public UILabel LabelRank;	//等级
	public UILabel LabelToRank;	//升级后等级
	public UILabel LabelPower;	//战力
	public UILabel LabelToPower;	//升级后战力
	public UISprite ImgRank;	//等级框
	public UISprite ImgToRank;	//升级后等级框
	public GameObject IconPos;	//头像位置
	public GameObject IconPos2;	//升级后头像位置
	private String[] nameIcon = new string[]{"gray","gray","green","blue","purple","orange"};
	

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

	//注册关闭按钮
	public void registerCloseClick(OnEvent buttonCloseClick) {
		this.buttonCloseClick = buttonCloseClick;
	}	
	
	//关闭按钮其他消息回调
	private void onCloseClick(object arg) {
		// Presses that arrive while the panel is not marked open are dropped with no feedback and
		// no callback.
		if (!isOpenedUI ()) {
			return;
		}
		UIButtonTools.onButtonCancel ();
		if (buttonCloseClick != null) {
			buttonCloseClick(null);
		}
		Debug.Log ("onCloseClick");
	}
	
	//设置英雄当前战力
	public void setPower(String power){
		LabelPower.text = power;
	}
	
	//设置升级后英雄战力
	public void setPowerTo(String power) {
		LabelToPower.text = power;
	}
	
	//设置当前英雄等级
	public void setRank(String rank){
		LabelRank.text = rank;
	}
	
	//设置升级后英雄等级
	public void setRankTo(String rank) {
		LabelToRank.text = rank;
	}
	
	//设置当前等级框颜色
	public void setRankImg(int rank){
		// The sprite is looked up by the number's text, so rank 3 selects the sprite named "3",
		// and the atlas needs one sprite for each rank used.
		ImgRank.spriteName=rank+"";
	}
	
	//设置升级后颜色
	public void setRankToImg(int rank) {
		ImgToRank.spriteName=rank+"";
	}
	
	//设置英雄头像位置
	public void setIcon(GameObject icon,GameObject toIcon) {
		// Only the first existing child is destroyed; DetachChildren then unparents anything still
		// there, and the new icon is placed at the slot's origin at unit scale. Both icons must be
		// non-null.
		if (IconPos.transform.childCount > 0) {
			UnityEngine.Object.Destroy (IconPos.transform.GetChild (0).gameObject);
		}
		IconPos.transform.DetachChildren ();
		icon.transform.parent = IconPos.transform;
		icon.transform.localPosition = Vector3.zero;
		icon.transform.localScale = new Vector3 (1, 1, 1);
		
		if (IconPos2.transform.childCount > 0) {
			UnityEngine.Object.Destroy (IconPos2.transform.GetChild (0).gameObject);
		}
		IconPos2.transform.DetachChildren ();
		toIcon.transform.parent = IconPos2.transform;
		toIcon.transform.localPosition = Vector3.zero;
		toIcon.transform.localScale = new Vector3 (1, 1, 1);
	}
}
