/*
 * Shows a one-off reward notice whose resource icon and amount come from a GameValue passed in
 * slot 0. Once the prefab is instantiated, initData picks the sprite name by indexing
 * MenuData.ResName with the reward's type and prints the value.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UI;
using ui;
using utils;
using COTK;
using COTK.Controllers;
using model;
using CYMEZO.Game;

	public class PopMainGetRewardManager : PopManager
	{
		protected const string UI_PREFAB = "PopMainGetRewardMenu";
		protected PopMainGetRewardMenu menu;
		protected GameObject window;
		protected bool needRefresh = false;
		protected bool MenuLoaded = false;
		private float lastTime;
		
		private GameValue RewardValue;
		
		public override void destory (object arg)
		{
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
					RewardValue = (GameValue)param[0];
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
				menu = window.GetComponent<PopMainGetRewardMenu> ();
				menu.registerCloseClick (close);
				MenuLoaded = true;
				needRefresh = true;
				
				initData ();
			}
		}
		
		private void initData ()
		{
			// Without a reward value, the menu keeps its prefab defaults.
			if (menu != null && RewardValue!=null) {
				// The type's integer value is used as an array index, so every reward type needs a
				// matching entry in ResName. For example, a type whose value is 2 shows
				// ResName[2].
				menu.ResIcon.spriteName=MenuData.ResName[(int)RewardValue.Type];
				menu.setRewardGet(""+RewardValue.Value);
			}
		}
	}
