/*
 * Runs the hero fusion screen. open loads the menu prefab, plus the background when none is passed
 * in. The menu's buttons are then wired and the screen starts in high fusion mode. Picking
 * materials opens the material picker with matList and onHeroMatSelectClick, which recomputes the
 * money cost from the matching forge group. onFusionClick checks the count and money, registers
 * this object for the server reply and sends the request. fusionResult then clears the materials
 * and plays the fusion effects. isPlayingAnim blocks buttons from playAnim until the halo effect
 * ends.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

using COTK;
using COTK.Controllers;
using model;
using model.hero;
using ui;
using utils;
using CYMEZO.Game;
using CYMEZO.UIData;
using DrasaNia.Framework;

namespace view.ui
{
	//----------------------------------英雄融合面板----------------------------------
	public class HeroFusionMenuManager : NUIManager
	{
		protected const string UI_PREFAB 		= "UIHeroFusionPanel";
		protected const string BG_PREFAB 		= "UIFullBG";
		protected const string HEROITEM_PREFAB 	= "heroHeadPrefab";
		
		protected UIHeroFusionMenu	menu;
		
		protected GameObject 		window;
		protected GameObject 		windowBG;
		
		/// <summary>
		/// Passed to the material picker, which adds and removes heroes in this same list.
		/// </summary>
		protected List<HeroContainer> matList	= new List<HeroContainer >();
		
		//----------------animation----------------
		//---变量---
		protected int 				fusionType;	//融合类型（同名...）
		/// <summary>
		/// Taken from the first material in onHeroMatSelectClick and sent with the fusion request.
		/// </summary>
		protected int				starLevel;	//星级
		protected HeroContainer 	newHero;	//新武将
		/// <summary>
		/// Read from the fusion reply and shown in the result.
		/// </summary>
		protected int 				heroNum;
		protected bool				isPlayingAnim;
		protected bool				isHigh;
		protected GameObject		efx;
		protected GameObject		efxHalo;
		/// <summary>
		/// Money cost of the current selection, recomputed whenever materials change.
		/// </summary>
		protected int 				costs;
		private GameObject			successEfx;
		
		
		public HeroFusionMenuManager()	: base()
		{
		}
		
		//close logic
		public override void close(object arg)
		{
			if(uiname != null)
			{
				MainUIManager.getInstence().popWindows(uiname, windowBG, true);
			}
		}
		
		private void onOpenCompleted(GameObject go)
		{
		}
		
		//------------------------------open or destroy ui------------------------------
		//instance ui fun
		private void onInstantiated(GameObject window)
		{
			this.window = window;
			
			if(this.window != null)
			{
				menu	= this.window.GetComponent<UIHeroFusionMenu>();
				
				//---注册事件---
				menu.registBackClick(onBackClick);
				menu.registFusionClick(onFusionClick);
				menu.registSameFusionClick(onSameFusionClick);
				menu.registHighFusionClick(onHighFusionClick);
				menu.registHeroClick(onHeroClick);
				menu.registRuleClick(onRuleClick);
				menu.setCosts("0", Color.white);
				
				//---init---
				fusionType	= UIHeroFusionMenu.HEROFUSION_HIGH;
				menu.setFusionType(fusionType);
				menu.init();
			}
		}
		
		/// <summary>
		/// Pauses the main camera and hides the main menu's bars; destory restores both.
		/// </summary>
		private void onBgInstantiated(GameObject windowBG)
		{
			this.windowBG = windowBG;
			
			if (this.windowBG != null)
			{
                UIFullBGMenu bg = this.windowBG.GetComponent<UIFullBGMenu>();
				GameManager.getInstance().pauseMainCamera();

				UIDataManager.getInstance().getMainMenu().setOtherBarVisiable(false);
				UIDataManager.getInstance().getMainMenu().setHeadBarVisiable(false);
			}
		}
		
		/// <summary>
		/// arg is an optional background. When one is given, it is set up directly through
		/// onBgInstantiated and only the menu prefab is loaded. isHasBG is set so destory does not
		/// close a background it does not own.
		/// </summary>
		public override void open(object arg)
		{
			GameObject parent = null;
			if(arg != null)
			{
				parent = (GameObject)arg;
			}
			
			windowBG	= parent;
			
			if (windowBG == null)
			{
				string[] assetPath				= new string[2];
				assetPath[0]					= UI_PREFAB;
				assetPath[1]					= BG_PREFAB;
				
				OnInstantiateOver[] listenerArr = new OnInstantiateOver[2];
				listenerArr[0]					= onInstantiated;
				listenerArr[1]					= onBgInstantiated;
				
				UIManager.getInstance().openUI(assetPath, onOpenCompleted, listenerArr, anchor, true);
			} else 
			{
				isHasBG	= true;
				onBgInstantiated(windowBG);
				
				string[] assetPath				= new string[1];
				assetPath[0]					= UI_PREFAB;
				OnInstantiateOver[] listenerArr	= new OnInstantiateOver[1];
				listenerArr[0]					= onInstantiated;
				
				UIManager.getInstance().openUI (assetPath, onOpenCompleted, listenerArr, anchor, true);
			}
		}
		
		//destroy window
		public override void destory(object arg)
		{
			// Teardown destroys any success effect, closes the menu, and closes the background
			// only if this screen created it. It then restores the camera and bars and destroys
			// this object.
			if (successEfx != null) GameObject.Destroy(successEfx);
			
			if(menu != null)
			{
				menu.destory();
				menu.close();
			}
			
			if (!isHasBG && windowBG != null)
            {
                UIFullBGMenu bg = windowBG.GetComponent<UIFullBGMenu>();
                bg.close();
			}
			GameManager.getInstance().restoreMainCamera();
			
			UIDataManager.getInstance().getMainMenu().setOtherBarVisiable(true);
			UIDataManager.getInstance().getMainMenu().setHeadBarVisiable(true);
			UnityEngine.GameObject.Destroy(gameObject);
		}
		
		public override void reopen(object arg)
		{
			if(window != null)
			{
				window.transform.localPosition = Vector3.zero;
				window.gameObject.SetActive(true);
			}
		}
		
		public override void hide(object arg)
		{
			// Hiding destroys a pending success effect, moves the window far up and deactivates
			// it; reopen puts it back at the origin.
			if (successEfx != null) GameObject.Destroy(successEfx);
			
			if(window != null)
			{
				window.transform.localPosition = new Vector3(0f, 3000f, 0f);
				window.gameObject.SetActive(false);
			}
		}
		
		//------------------------------tools fun------------------------------
		//---初始化材料---
		protected void initMat()
		{
			menu.initMat();
		}
		
		//---刷新材料---
		protected void refreshMat()
		{
			if(matList != null && menu != null)
			{
				menu.refreshMat(matList, fusionType);
			}
			
			UIPanel	panel	= menu.GetComponent<UIPanel>();
			panel.RebuildAllDrawCalls();
			panel.Refresh();
		}
		
		//------------------------------animation------------------------------
		//---播放融合动画---
		protected void playAnim(bool isHigh)
		{
			isPlayingAnim	= true;
			//---播放动画---
			//---凝聚
			if(isHigh){
				efx	= Instantiate(Resources.Load("FX/ui-ronghe-out5")) as GameObject;
			}else{
				efx	= Instantiate(Resources.Load("FX/ui-ronghe-out3")) as GameObject;
			}
			
			efx.transform.parent	= menu.transform;
			
			//---光环---
			if(fusionType == UIHeroFusionMenu.HEROFUSION_HIGH)
			{
				efxHalo	= Instantiate(Resources.Load("FX/ui-ronghe-in5")) as GameObject;
			}else{
				efxHalo	= Instantiate(Resources.Load("FX/ui-ronghe-in3")) as GameObject;
			}
			efxHalo.transform.parent	= menu.transform;
			
			
			//---time and call---
			foreach(Transform t in efx.transform)
			{
				if(t.gameObject.name == "1")
				{
					t.gameObject.GetComponent<Delay>().SetOnStart(absorbNextMat);
				}else if(t.gameObject.name == "2")
				{
					t.gameObject.GetComponent<Delay>().SetOnStart(absorbNextMat);
				}else if(t.gameObject.name == "3" && isHigh)
				{
					t.gameObject.GetComponent<Delay>().SetOnStart(absorbNextMat);
				}else if(t.gameObject.name == "3" && !isHigh)
				{
					t.gameObject.GetComponent<Delay>().SetOnStart(absorbNextMat);
					t.gameObject.GetComponent<DelayedDestroyController> ().SetOnDestory (endFusion);
				}else if(t.gameObject.name == "4")
				{
					t.gameObject.GetComponent<Delay>().SetOnStart(absorbNextMat);
				}else if(t.gameObject.name == "5")
				{
					t.gameObject.GetComponent<Delay>().SetOnStart(absorbNextMat);
					t.gameObject.GetComponent<DelayedDestroyController> ().SetOnDestory (endFusion);
				}
			}
			// END融合
			efxHalo.GetComponent<DelayedDestroyController> ().SetOnDestory (endAnim);
		}
		
		protected void absorbNextMat()
		{
			menu.absorbNextMat(fusionType);
		}
		
		//---融合结束---
		protected void endFusion()
		{
			menu.showFusionResult(newHero, heroNum, fusionType);
		}
		
		//---融合动画播放结束---
		protected void endAnim()
		{
			isPlayingAnim	= false;
			
			if(efx)		GameObject.Destroy(efx);
			if(efxHalo)	GameObject.Destroy(efxHalo);
		}
		
		//----------------------------------按钮操作事件----------------------------------
		//--融合
		private void onFusionClick(object arg)
		{
			if(isPlayingAnim) return;
			
			if(matList.Count == 3 && fusionType == UIHeroFusionMenu.HEROFUSION_SAME 
				||matList.Count == 5 && fusionType == UIHeroFusionMenu.HEROFUSION_HIGH)
			{
                if (!UIDataManager.getInstance().getMainMenu().checkHaveEnoughResource(costs, GameValueType.Money, true))
                {
                    return;
                }
			}
			else
			{
				return;
			}


			bool isFirst		= true;
			string matStrs	= string.Empty;
			// Material ids are joined with ";". Example: three heroes give "id1;id2;id3".
			foreach(HeroContainer hc in matList)
			{
				if(isFirst)
				{
					matStrs	= string.Empty + hc.Hero.UniqueID;
					isFirst	= false;
				}
				else
				{
					matStrs	= matStrs + ";" + hc.Hero.UniqueID;
				}
			}
			
			// Binding comes before the request so that fusionResult can receive the reply;
			// fusionResult unbinds again.
			COTK.ClientNotifier.Instance().Bind<HeroFusionMenuManager>(this);
			COTK.WaitingManager.getInstance().StartConnecting();
			COTK.Controllers.DataSender.FusionHero(fusionType == UIHeroFusionMenu.HEROFUSION_HIGH, starLevel, matStrs);
		}
		
		//--同名融合--
		private void onSameFusionClick(object arg)
		{
			if(isPlayingAnim) return;
			
			// Switching mode resets the cost label and clears the materials, since the required
			// count and star rule differ. Choosing the mode already active does nothing.
			if(fusionType != UIHeroFusionMenu.HEROFUSION_SAME)
			{
				menu.labelCosts.text	= "0";
				fusionType				= UIHeroFusionMenu.HEROFUSION_SAME;
				menu.setFusionType(UIHeroFusionMenu.HEROFUSION_SAME);
				matList.Clear();
				refreshMat();
			}
		}
		//--高级融合--
		private void onHighFusionClick(object arg)
		{
			if(isPlayingAnim) return;
			
			if(fusionType != UIHeroFusionMenu.HEROFUSION_HIGH)
			{
				menu.labelCosts.text	= "0";
				fusionType				= UIHeroFusionMenu.HEROFUSION_HIGH;
				menu.setFusionType(UIHeroFusionMenu.HEROFUSION_HIGH);
				matList.Clear();
				refreshMat();
			}
		}
		
		private void onBackClick(object arg)
		{
			if(isPlayingAnim) return;
			close(arg);
		}
		
		private void onRuleClick(object arg)
		{
			RuleTxt rule	= new RuleTxt(LanguageCache.Get("rules-fusion-title"), LanguageCache.Get("rules-fusion-content"));
			MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/arenaRuleControl", rule, false, false);
		}
		
		private void onHeroClick(object arg)
		{
			if(isPlayingAnim) return;
			
			object[] args	= new object[4];
			args[0]			= matList;
			args[1]			= new OnEvent(onHeroMatSelectClick);
			args[2]			= windowBG;
			// args[3] becomes the picker's maximum: 3 for same-name fusion, 5 for high fusion.
			if(fusionType == UIHeroFusionMenu.HEROFUSION_SAME)
			{
				args[3]		= 3;
			}
			else if(fusionType == UIHeroFusionMenu.HEROFUSION_HIGH)
			{
				args[3]		= 5;
			}

            MainUIManager.getInstence().pushWindows("prefabs/menuControl/heroFusionMatListControl", args);
        }
		
		//--选择融合材料--
		private void onHeroMatSelectClick(object arg)
		{
			// With no materials the cost is 0. Otherwise starLevel comes from the first material,
			// and the first forge group with that star level and matching IsAdvance gives the cost
			// (IsAdvance false for same-name, true for high). If no group matches, the cost stays
			// 0. The cost turns red when the gamer's money is below it.
			if(isPlayingAnim) return;
			
            costs = 0;
            if (matList.Count > 0)
            {
                starLevel = matList[0].Hero.Data.StarLevel;
                if (fusionType == UIHeroFusionMenu.HEROFUSION_SAME)
                {
                    HeroForgeGroupSource forge = SourceCache<HeroForgeGroupSource>.GetSourceList().FirstOrDefault(u => u.StarLevel == starLevel
                        && !u.IsAdvance);
                    if (forge != null)
                    {
                        costs = forge.Cost;
                    }
                }
                else if (fusionType == UIHeroFusionMenu.HEROFUSION_HIGH)
                {
                    HeroForgeGroupSource forge = SourceCache<HeroForgeGroupSource>.GetSourceList().FirstOrDefault(u => u.StarLevel == starLevel
                        && u.IsAdvance);
                    if (forge != null)
                    {
                        costs = forge.Cost;
                    }
                }

            }
            Color colors = Color.white;
            GameValue gameV = LocalCache.Gamer.ValueList.Find(p => p.Type == GameValueType.Money);
            if (gameV.Value < costs)
            {
                colors = Color.red;
            }

			menu.setCosts(costs.ToString(), colors);
			refreshMat();
		}
		
		//--------------------------------------------------当玩家更新后数据更新--------------------------------------------------
		[Observer(NotifyType.GamerBuyMoney)]
		public void onGamerBuyMoney(GameEvent evt)
		{
			// Recomputes the cost after money is bought, so its colour updates.
			onHeroMatSelectClick(null);
		}
		
		//--------------------------------------------------当接收到融合的回复时--------------------------------------------------
		[Observer(NotifyType.HeroFusion)]
		public void fusionResult(GameEvent evt)
		{
			// Reply arguments: [0] high flag, [2] item id, [3] success flag, [4] hero count.
			COTK.ClientNotifier.Instance().Unbind<HeroFusionMenuManager>(this);
			COTK.WaitingManager.getInstance().StopConnecting();
			
			object[] args	= evt.getArgs();
			int itemID		= (int)args[2];
			bool isSuccess	= (bool)args[3];
			heroNum			= (int)args[4];	
			isHigh			= (bool)args[0];
			//---新增武将---
			ItemSource source	= SourceCache<ItemSource>.GetSource(itemID);
			
			// Both branches build the new hero from the item's HeroID and ItemID the same way.
			if(source.IsHero)
			{
				newHero	= HeroUtils.convertToHeroContainer(source.HeroID, 0, 0, null , source.ItemID);
			}else{
				newHero	= HeroUtils.convertToHeroContainer(source.HeroID, 0, 0, null, source.ItemID);
			}
			
			//--reset--
			menu.setCosts("0", Color.white);
			
			// Materials and cost are reset before any effect plays.
			matList.Clear();
			
			// On success, the success effect plays first, and its destruction calls onSuccessOver,
			// which then starts the fusion animation. Otherwise the fusion animation starts at
			// once.
			if(isSuccess)
			{
				successEfx	= Instantiate(Resources.Load("FX/UI-juanzhou-hecheng")) as GameObject;
				successEfx.transform.parent			= window.transform;
				successEfx.transform.localPosition	= Vector3.zero;
				successEfx.transform.localScale		= Vector3.one;
				successEfx.GetComponent<DelayedDestroyController> ().SetOnDestory(onSuccessOver);
				COTK.WaitingManager.getInstance().UIWaiting(false);
			}else{
				//--播巨炮--
				playAnim(isHigh);
				
				UIPanel	panel	= menu.GetComponent<UIPanel>();
				panel.RebuildAllDrawCalls();
				panel.Refresh();
			}
		}
		
		/// <summary>
		/// Second stage after the success effect: it stops the UI wait, plays the fusion animation
		/// and redraws the panel.
		/// </summary>
		private void onSuccessOver()
		{
			if (successEfx != null)		Destroy(successEfx);
			
			COTK.WaitingManager.getInstance().StopUIWaiting();
			//--播巨炮--
			playAnim(isHigh);
			
			UIPanel	panel	= menu.GetComponent<UIPanel>();
			panel.RebuildAllDrawCalls();
			panel.Refresh();
		}
	}
}
