/*
 * Prompts the player when the hero bag is full, offering to buy room, fuse, sell or go to heroes,
 * and shows how many capacity coupons they hold. open stores four button callbacks and a
 * background object. onInstantiated wires the buttons, prints the coupon count and binds to
 * notifications, so a HeroBuyCapacity event refreshes that count. Each button closes the popup and
 * then passes the stored background object to its callback, and destory removes the binding.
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

	public class PopMainHeroFullPanel : PopManager {
		protected const string UI_PREFAB = "PopMainHeroFullMenu";
		protected PopMainHeroFullMenu menu;
		protected GameObject window; 
		protected bool needRefresh = false;
		protected bool MenuLoaded = false;
		
		/// <summary>
		/// Passed unchanged to every callback and not otherwise used here.
		/// </summary>
		private GameObject windowBG;
		
		private OnEvent buttonBuyRoomClick;
		private OnEvent buttonFusionClick;
		private OnEvent buttonSellClick;	
		private OnEvent buttonHeroClick;
		
		public override void destory (object arg)
		{
			COTK.ClientNotifier.Instance().Unbind<PopMainHeroFullPanel>(this);
			if (menu != null) {
				menu.close ();	
			}
			GameObject.Destroy (this.gameObject);
		}

		public override void open(object arg)
		{
			// All five slots are read, so the list needs at least five entries.
			if (arg != null) {
				List<object> param = (List<object>)arg;
				
				if (param[0] != null) {
					buttonBuyRoomClick = (OnEvent)param[0];
				}
				if (param[1] != null) {
					buttonFusionClick = (OnEvent)param[1];
				}	
				if (param[2] != null) {
					buttonSellClick = (OnEvent)param[2];	
				}
				if (param[3] != null) {
					this.buttonHeroClick = (OnEvent)param[3];
				}
				if (param[4] != null) {
					windowBG = (GameObject)param[4];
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
			// Holding at least one coupon triggers the intro step for a full hero bag.
			var capacityCouponItem = ItemHelper.getCapacityCoupon(LocalCache.Gamer);
			if (capacityCouponItem != null && capacityCouponItem.Number > 0)
			{
				GameManager.getInstance().introductionManager.UpdateIntro(COTK.IntroImpl.IntroductionConstants.ON_ONHEROPACKAGEFULL);
			}
		}
		
		private void onInstantiated (GameObject window)
		{		
			this.window = window;
			if (this.window != null) {
				menu = window.GetComponent<PopMainHeroFullMenu> ();
				menu.registerBuyRoomClick (onBuyRoomClick);
				menu.registerFusionClick (onFusionClick);
				menu.registerSellClick (onSellClick);
				menu.registerHeroClick(onHeroClick);
				menu.registerCloseClick (close);
				
				var capacityCouponItem = ItemHelper.getCapacityCoupon(LocalCache.Gamer);
				
				// A missing coupon item and a zero or negative number both show 0.
				if (capacityCouponItem == null || capacityCouponItem.Number <= 0)
				{
					menu.setKeyNum("0"+"");
				}
				else
				{
					menu.setKeyNum(capacityCouponItem.Number+"");
				}
				
				MenuLoaded = true;
				needRefresh = true;
				
				// Binding happens only once menu exists, because HeroBuyCapacity writes to it
				// without a null check.
				COTK.ClientNotifier.Instance().Bind<PopMainHeroFullPanel>(this);
			}
		}
		
		[COTK.Observer(COTK.NotifyType.HeroBuyCapacity)]
		public void HeroBuyCapacity(model.GameEvent evt)
		{
			var capacityCouponItem = ItemHelper.getCapacityCoupon(LocalCache.Gamer);
			// Reads the coupon count again after a purchase. A missing item shows 0.
			menu.setKeyNum((capacityCouponItem == null ? 0 : capacityCouponItem.Number)+"");
		}
		
		private void onBuyRoomClick (object arg)
		{
			// Closing first means the popup is already gone when the callback runs.
			close (null);
			if (buttonBuyRoomClick != null) {
				buttonBuyRoomClick (windowBG);
			}
		}
		
		private void onFusionClick (object arg)
		{
			close (null);
			if (buttonFusionClick != null) {
				buttonFusionClick(windowBG);	
			}	
		}
		
		private void onSellClick (object arg)
		{
			close (null);
			if (buttonSellClick != null) {
				buttonSellClick(windowBG);	
			}	
		}
		
		private void onHeroClick (object arg)
		{
			close (null);
			if (buttonHeroClick != null) {
				buttonHeroClick (windowBG);
			}
		}
	}
