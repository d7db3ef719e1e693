/*
 * Shows a feature-unlock notice for a DeblockSource, with its image, its name and an optional
 * forward button that jumps to the feature. As with the level-up notice, the texts appear and
 * forwarding is enabled 1.5 seconds after instantiation, and an effect is attached to the
 * background after 0.1 seconds. destory also clears the UIDataManager flag for the level-up unlock
 * check.
 */
using UnityEngine;
using System.Collections.Generic;
using UI;
using ui;
using COTK;
using COTK.Controllers;
using model;
using CYMEZO;
using utils;
using CYMEZO.Game;
using DrasaNia.Framework;
using UnityEngine.Events;
using CYMEZO.UIData;

public class PopMainLevelUpUnlockManager : PopManager {
	protected const string UI_PREFAB = "PopMainLevelUpUnlockMenu";
	protected PopMainLevelUpMenu menu;
	protected GameObject window; 
	
	protected bool needRefresh = false;
	protected bool MenuLoaded = false;
	
	private float lastTime;
	
	private DeblockSource unlockSource;
	
	private GameObject efx;
	
	private bool isStart = false;
	
	public override void destory (object arg)
	{
		
		// Cleared whenever this popup is destroyed, whichever button closed it.
		UIDataManager.getInstance().setNeedCheckLevelupUnlock(false);
		
		if (this.efx != null)
		{
			Destroy(this.efx);
		}
		if (menu != null) {
			menu.close ();
		}
		GameObject.Destroy (this.gameObject);
	}
	
	public override void open(object arg)
	{
		if (arg != null) {
			List<object> param = (List<object>)arg;
			if (param[0] != null) {
				unlockSource = (DeblockSource) param[0];
			}
		}
		UIManager.getInstance().openUI(new string[] { UI_PREFAB }, 
				new OnOpenComplete(onOpenCompleted), 
				new OnInstantiateOver[] { new OnInstantiateOver(onInstantiated) }, 
				anchor,
				true);
	}
	
	void onOpenCompleted (GameObject go)
	{

	}
	
	private void onInstantiated (GameObject window)
	{		
		this.window = window;
		if (this.window != null) {
			menu = window.GetComponent<PopMainLevelUpMenu> ();
			menu.registerForwardClick (OnForwardClick);
			menu.registerCloseClick (OnCloseClick);
					
			MenuLoaded = true;
            needRefresh = true;
			
			lastTime = Time.time;
			
			initData ();
		}
	}
	
	
	// Update is called once per frame
	void Update()
	{
		// menu is set before needRefresh becomes true, so it is non-null here.
		if (needRefresh && Time.time-lastTime > 1.5f)
		{
			menu.showTxt(true);
			needRefresh = false;
			isStart = true;
		}
	}
	
    private void OnCloseClick(object arg)
    {
		// When the unlock has a non-default redirection, the close button does nothing, and the
		// user leaves through the forward button.
		if (unlockSource != null)
		{
			if (unlockSource.Redirection == null || unlockSource.Redirection.Type == RedirectionType.Default)
			{
				close(null);
			}
		}
		else
		{
			close(null);
		}
	}
	
	private void OnForwardClick(object arg){
        // Ignored until Update has revealed the texts.
        if (!isStart)
        {
            return;
        }
		if (unlockSource != null)
		{
			// Calls popWindows on the main UI manager before following the redirection. With no
			// unlock source, the click only closes this popup.
			MainUIManager.getInstence().popWindows("",null,true);
			RedirectionManager.UIRedirection(unlockSource.Redirection);
		}
		close(null);
	}
	
	void initData()
	{
		if (menu != null ) {
			if (unlockSource != null)
			{
				// A missing image falls back to the sprite named "0".
				if (unlockSource.Image == null)
				{
					menu.imgIcon.GetComponent<UISprite>().spriteName="0";
				}else
				{
					menu.imgIcon.GetComponent<UISprite>().spriteName=unlockSource.Image;
				}
				menu.setDesc(unlockSource.Name);
				
				// The forward button appears only for a redirection whose type is not Default,
				// which matches the case where close clicks are ignored.
				if (unlockSource.Redirection == null || unlockSource.Redirection.Type == RedirectionType.Default)
				{
					menu.btnForward.SetActive(false);
				}
				else
				{
					menu.btnForward.SetActive(true);
				}
			}
			else
			{
				menu.btnForward.SetActive(false);
			}
			
			menu.showTxt(false);
            
            Invoke("initEfx", 0.1f);
		}
	}
	
	void initEfx()
	{
		this.efx = Instantiate(Resources.Load("FX/qizhi")) as GameObject;
		this.efx.transform.parent = menu.bg.transform;
		
		efx.transform.localPosition = Vector3.zero;
		efx.transform.localScale = Vector3.one;
	}
}
