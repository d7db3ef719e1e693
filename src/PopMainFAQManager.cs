/*
 * Builds an FAQ list from localized strings and shows it in a report-style menu. open takes an
 * optional close callback from slot 1 of the parameter list and loads the prefab. onInstantiated
 * wires close handling and fills the list, and the menu's close-complete event forwards to that
 * callback.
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

	public class PopMainFAQManager : PopManager
	{
		protected const string UI_PREFAB = "PopMainFaqMenu";
		protected PopMainReportMenu menu;
		protected GameObject window;
		
		protected OnEvent closeCallBack;
		
		public Transform parent;
		private Configuration config;
		private List<FormationSource> source;
		
		void onOpenCompleted (GameObject go)
		{	
		}

		private void onInstantiated (GameObject window)
		{		
			this.window = window;
			if (this.window != null) {
				menu = window.GetComponent<PopMainReportMenu> ();	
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
		
		private void initData ()
		{
			if (menu != null) {
				string FAQTotalString = LanguageCache.Get("FAQ_TOTAL"); 
				// If the lookup returns the key text unchanged, the total counts as missing and
				// the list is never filled.
				if (FAQTotalString.Equals("FAQ_TOTAL")) return;
				// The count must parse as an integer. For example, "3" reads FAQ_TITLE_1 to
				// FAQ_TITLE_3 and FAQ_CONTENT_1 to FAQ_CONTENT_3.
				int FAQTotal = int.Parse(FAQTotalString);
				
				Dictionary<string,string> infoList = new Dictionary<string, string>();
				for (int i = 1; i <= FAQTotal; i++)
				{
					string question=LanguageCache.Get("FAQ_TITLE_"+i);
					string answer=LanguageCache.Get("FAQ_CONTENT_"+i);
					
					// Questions are the dictionary keys, so two identical question texts make Add
					// throw.
					infoList.Add(question,answer);
				}
				menu.updateList(infoList);
			}
		}
		
		public override void open(object arg)
		{
			if (arg != null) {
				List<object> param = (List<object>)arg;
				// Slot 0 is never read, but the list still needs at least two entries.
				if (param[1] != null) {
					closeCallBack = (OnEvent)param[1];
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
