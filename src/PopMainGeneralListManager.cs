/*
 * Shows a caller-supplied set of string pairs in a formation-style menu and reports which entry
 * the user picks. open reads a pick callback, a close callback and the dictionary from the
 * parameter list, then loads the prefab. onInstantiated places the window, wires the buttons and
 * fills the list. Picking an entry closes the popup and passes the click argument on to the pick
 * callback.
 */
using UnityEngine;
using System.Collections.Generic;
using UI;
using ui;
using utils;
using COTK;
using COTK.Controllers;
using model;
using CYMEZO.Game;

	public class PopMainGeneralListManager : PopManager
	{
		protected const string UI_PREFAB = "PopMainGeneralList";
		protected PopFormationMenu menu;
		protected GameObject window;
		
		protected OnEvent setCallBack;
		protected OnEvent closeCallBack;
		
		public Transform parent;
		private Configuration config;
		/// <summary>
		/// Starts empty, so an open call without slot 2 shows the hint label instead of a list.
		/// </summary>
		Dictionary<string,string> stringList=new Dictionary<string,string>();
		
		void onOpenCompleted (GameObject go)
		{	
		}

		private void onInstantiated (GameObject window)
		{		
			this.window = window;
			if (this.window != null) {
				window.transform.localPosition=new Vector3(0,0,-3000);
				menu = window.GetComponent<PopFormationMenu> ();	
				menu.registFormSetClick (onSetClick);
				menu.registCloseClick (close);
				menu.AddOnCloseComplete(onClose);
				initData();
			}
		}
		
		private void onClose()
		{
			if (this.closeCallBack != null) {
				this.closeCallBack(null);	
			}
		}
		
		private void onSetClick(object arg)
		{
			close(null);
			if (this.setCallBack != null) {
				this.setCallBack(arg);	
			}
		}
		
		private void initData ()
		{
			if (menu != null) {
				// An empty dictionary shows the hint label in place of the list.
				if(stringList.Count>0){
					menu.updateList(stringList);
					NGUItools.ShowGameObject(menu.labelHint, false);
				}else{
					
					NGUItools.ShowGameObject(menu.labelHint, true);
				}
			}
		}
		
		public override void open(object arg)
		{
			if (arg != null) {
				List<object> param = (List<object>)arg;
				// Needs at least three entries. Null slots keep the earlier values.
				if (param[0] != null) {
					setCallBack = (OnEvent)param[0];
				}
				if (param[1] != null) {
					closeCallBack = (OnEvent)param[1];	
				}
				if (param[2] != null) {
					stringList=(Dictionary<string,string>)param[2];	
				}
			}
			
			UIManager.getInstance().openUI(UI_PREFAB,
				new OnOpenComplete(onOpenCompleted),
				new OnInstantiateOver(onInstantiated),
				anchor);
		}
		
		public override void destory(object arg)
		{
			if (menu != null) {
				menu.close();	
			}
			Destroy(gameObject);
		}
		
	}
