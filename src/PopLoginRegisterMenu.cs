/*
 * Account registration form with name, password, repeated password and email inputs. Field checks
 * and the confirm and close buttons are all relayed to handlers registered by the caller, and each
 * handler receives null, so the handlers must read the UIInput fields themselves. The panel is
 * pushed onto the pop manager in open and popped in onCloseComplete. None of the handlers check
 * whether the panel is open.
 */
using UnityEngine;
using ui;
using utils;
using CYMEZO.Game;

//普通登陆界面
public class PopLoginRegisterMenu : UIComponent {
		
	
	protected OnEvent buttonCloseClick;
	
	protected OnEvent buttonConfirmClick;
	protected OnEvent buttonCheckRegisterClick;	
	protected OnEvent buttonCheckPswRegisterClick;	
	protected OnEvent buttonCheckPswReRegisterClick;	
	
	public UIPanel root;	//为最外层
	public UIInput InputName;	//名字
	public UIInput InputPsw;	//密码
	public UIInput InputPswRe;	//重复密码
	public UIInput InputEmail;	//邮件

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
	
	//检测注册
	public void registerConfirmClick(OnEvent buttonConfirmClick) {
		this.buttonConfirmClick = buttonConfirmClick;
	}

	//关闭界面
	public void registerCloseClick(OnEvent buttonCloseClick) {
		this.buttonCloseClick = buttonCloseClick;
	}

	//注册界面
	public void registerCheckRegClick(OnEvent buttonCheckRegisterClick) {
		this.buttonCheckRegisterClick = buttonCheckRegisterClick;
	}

	//注册密码
	public void registerCheckPswRegClick(OnEvent buttonCheckPswRegisterClick) {
		this.buttonCheckPswRegisterClick = buttonCheckPswRegisterClick;
	}
	
	//注册重复密码
	public void registerCheckPswReRegClick(OnEvent buttonCheckPswReRegisterClick) {
		this.buttonCheckPswReRegisterClick = buttonCheckPswReRegisterClick;
	}

	//注册密码被修改
	public void onCheckPswRegister() {
		if (buttonCheckPswRegisterClick != null) {
			buttonCheckPswRegisterClick(null);
		}
		Debug.Log ("onCheckPswRegister");
	}
	
	//检测重复密码修改
	public void onCheckPswReRegister() {
		if (buttonCheckPswReRegisterClick != null) {
			buttonCheckPswReRegisterClick(null);
		}
		Debug.Log ("onCheckPswReRegister");
	}
	
	//注册名字修改
	public void onCheckRegister(){
		if (buttonCheckRegisterClick != null) {
			buttonCheckRegisterClick(null);
		}
		Debug.Log ("onCheckRegister");		
	}
	
	//检测注册
	private void onConfirmClick(object arg) {
		// Whatever arg the button carries, the handler receives null.
		UIButtonTools.onButtonClick ();
		if (buttonConfirmClick != null) {
			buttonConfirmClick(null);
		}
		Debug.Log ("onConfirmClick");
	}
	
	//关闭
	private void onCloseClick(object arg) {
		// Close uses cancel feedback, while confirm uses click feedback.
		UIButtonTools.onButtonCancel ();
		if (buttonCloseClick != null) {
			buttonCloseClick(null);
		}
		Debug.Log ("onCloseClick");
	}
}
