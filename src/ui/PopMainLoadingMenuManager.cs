/*
 * Shows a loading overlay. open loads the prefab, and onPanelInstantiated keeps the window and its
 * menu. hide moves the window off to x 30000 instead of destroying it, and reopen puts it back at
 * the origin, so the same instance can be shown again without reloading.
 */
using UnityEngine;
using UI;
using ui;
using utils;
using COTK;
using COTK.Controllers;
using model;


namespace UI{
public class PopMainLoadingMenuManager : PopManager
	{
		protected GameObject window;
		protected PopMainLoadingMenu menu;
		protected bool needRefresh = false;
		protected bool MenuLoaded = false;
		protected string UI_PREFAB = "PopMainLoadingMenu";
		
		// Update is called once per frame
		void  Update ()
		{
			if (MenuLoaded && needRefresh) {
				needRefresh = false;
				
			}
		}
		
		public override void open(object arg)
		{
            openPanel();
		}
		
		public override void destory (object arg)
		{
			if (menu != null) {
				menu.close ();	
			}
			GameObject.Destroy (this.gameObject);
		}
		
		public override void hide (object arg)
		{
			// hide and reopen use window directly, so they must run only after the panel has been
			// instantiated.
			window.transform.localPosition = new Vector3(30000,0,0);
		}
		
		public override void reopen (object arg)
		{
			window.transform.localPosition = new Vector3(0,0,0);
		}
		
		void onOpenCompleted (GameObject go)
		{
		
		}
		
		
		private void openPanel()
		{
			UIManager.getInstance().openUI(new string[] { UI_PREFAB },
				new OnOpenComplete(onOpenCompleted),
				new OnInstantiateOver[] { new OnInstantiateOver(onPanelInstantiated) },
				anchor,
				true);
		}
		
		
		private void onPanelInstantiated (GameObject window)
		{
			this.window = window;
			
			MenuLoaded = true;
            needRefresh = true;
			
			if (this.window != null) {
				menu = window.GetComponent<PopMainLoadingMenu> ();
            }
		}
	}
}
