/*
 * Shows one chat player's card (level, name, avatar icon and two caption labels) and offers
 * private chat and blacklisting for that player. open unpacks a five-slot parameter list into
 * fields and asks UIManager to load the prefab. onInstantiated then wires the menu's buttons and
 * fills the card from those fields through initData. Both action buttons close the popup first and
 * then hand the stored ChatMessage to the caller's callback.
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
using model.hero;
using CYMEZO.Game;

	public class PopMainChatSingleManager : PopManager
	{
		protected const string UI_PREFAB = "PopMainChatSingleMenu";
		protected PopMainChatSingleMenu menu;
		protected GameObject window;
		protected bool needRefresh = false;
		protected bool MenuLoaded = false;
		private float lastTime;
		private ChatMessage chatPlayer;
		private OnEvent buttonBlackList;
		private OnEvent buttonPrivateChat;
		private string leftName;
		private string rightName;
		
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
				// All five indexes are read, so the list needs at least five entries. A null slot
				// leaves the matching field unchanged.
				List<object> param = (List<object>)arg;
				if (param[0] != null) {
					chatPlayer = (ChatMessage)param[0];
				}
				if (param[1] != null) {
					buttonPrivateChat = (OnEvent)param[1];
				}
				if (param[2] != null) {
					buttonBlackList = (OnEvent)param[2];
				}
				if (param[3] != null) {
					leftName = (string)param[3];	
				}
				if (param[4] != null) {
					rightName = (string)param[4];
				}
			}
			// The fields must already be set here, because onInstantiated reads them once the
			// prefab has been created.
			UIManager.getInstance().openUI(new string[] { UI_PREFAB }, 
					new OnOpenComplete(onOpenCompleted), 
					new OnInstantiateOver[] { new OnInstantiateOver(onInstantiated) }, 
					anchor,
					true);
		}
		
		private void onOpenCompleted(GameObject go)
		{
			
		}
		
		// Update is called once per frame
		void  Update ()
		{
			
			if (needRefresh && MenuLoaded) {
				needRefresh = false;
				
			}
		}
		
		private void onInstantiated (GameObject window)
		{		
			this.window = window;
			if (this.window != null) {
				menu = window.GetComponent<PopMainChatSingleMenu> ();
				menu.registerCloseClick (close);
				menu.registerChatClick (OnChatClick);
				menu.registerBlackListClick (OnBlackListClick);
				
				MenuLoaded = true;
				needRefresh = true;
				
				initData ();
			}
		}
		
		private void initData ()
		{
			if (menu != null) {
				// initData dereferences chatPlayer, so open must have received a non-null
				// ChatMessage in slot 0.
				menu.setLV(chatPlayer.Level.ToString()+"");
				menu.setName(chatPlayer.GamerName);
				menu.setDesc(string.Empty); 
				menu.setLeft(leftName);
				menu.setRight(rightName);
				// The avatar falls back to 1 when the message has no avatar text. Otherwise the
				// text must parse as an integer: "12" passes 12 as the first argument to
				// convertToHeroContainer, and non-numeric text makes int.Parse throw.
				int avatar = 1;
				
				if(chatPlayer.Avatar != null && !chatPlayer.Avatar.Equals(string.Empty)){
					avatar = int.Parse(chatPlayer.Avatar);	
				}
				HeroContainer herocontainer = HeroUtils.convertToHeroContainer(avatar,0,0,null,0);
				menu.setIcon(herocontainer);
			}
		}
		
		private void OnChatClick(object arg)
		{
			// The popup is closed before the callback runs, so whatever the callback opens appears
			// after this card is gone.
			close(null);
			if (buttonPrivateChat != null) {
				buttonPrivateChat(chatPlayer);
			}
		}
		
		
		private void OnBlackListClick(object arg)
		{
			close(null);
			if (buttonBlackList != null) {
				buttonBlackList(chatPlayer);
			}	
		}
	}
