/*
 * Runs the hero evolution screen: it loads the panel and an optional full-screen background, shows
 * the selected hero's 3D model, material heads, gold cost and before/after skills, then sends the
 * evolve request. The normal confirm path and the paid shortcut path both bind this object to
 * ClientNotifier before sending, so HeroEvoFinish receives the HeroEvolve reply. That reply hides
 * the window, plays the gacha reveal prefab and closes the screen when the reveal ends. initData
 * is the central refresh: it runs when the panel is instantiated, when another hero is picked and,
 * through initMatData, when a source list closes. close is ignored until the hero model has
 * finished loading.
 */
using UnityEngine;
using model;
using model.hero;
using modelFactory;
using System.Collections.Generic;
using view.ui;
using ui;
using utils;
using System.Linq;
using COTK;
using CYMEZO.Game;
using CYMEZO.UIData;
using DrasaNia.Framework;
using COTK.Controllers;
using COTK.Helpers;
using COTK.Views;

namespace view.ui
{
	/// <summary>
	/// Screen manager for one evolution target held in heroContainer. The material heads in matList
	/// are borrowed from ComponentCache and must go back through freeMatHead before they are
	/// rebuilt or the screen goes away.
	/// </summary>
	public class HeroEvoMenuManager : NUIManager
	{
		protected const string UI_PREFAB = "UIHeroEvoPanel";
		protected const string BG_PREFAB = "UIFullBG";
		protected UIHeroEvoMenu menu;
		protected GameObject window;
		protected GameObject windowBG;
		protected bool MenuLoaded;
		protected bool BGLoaded;
		protected bool HeadLoaded;
		protected HeroContainer heroContainer;
		/// <summary>
		/// Materials required for the current hero, rebuilt by initMatData; isAvaliable marks the
		/// ones the player already owns.
		/// </summary>
		protected List<utils.heroEvoData> heroMaterials = new List<utils.heroEvoData>();
		protected bool needRefrsh;
		/// <summary>
		/// Root for the 3D model: a UIPanel at depth 5 on UI_LAYER. heroPos1 is its child and holds
		/// the model itself.
		/// </summary>
		private GameObject heroPos;
		private GameObject heroPos1;
		private GameObject heroPos2;
		private bool HeroModelLoaded;
		private PopMainHeroFromListManager srcListPanel;
		private Transform evoHeroTrans;
		private int currentIndex = -1;
		private const int UI_LAYER = 10;
		/// <summary>
		/// False from the start of initData until onLoadHeroFinish runs; close returns without
		/// effect while it is false.
		/// </summary>
		private bool initHeroDone;

		/// <summary>
		/// Campaign sources handed to the "where to find" popup for the last material that was
		/// clicked.
		/// </summary>
		private List<CampaignSource> fromList = new List<CampaignSource>();

		private List<GameObject> matList = new List<GameObject>();

		protected const string UI_GACHAANIMPREFAB = "GUI/GachaShowUI/gachaShowUI";
		private GameObject gachaShowUI;

		/// <summary>
		/// Callback passed in through open; it receives the evolved Hero after the server confirms.
		/// </summary>
		private OnEvent EvoCallback;

		/// <summary>
		/// Runs on the HeroEvolve reply. Unbinding first means later HeroEvolve events no longer
		/// reach this screen.
		/// </summary>
		[Observer(NotifyType.HeroEvolve)]
		public void HeroEvoFinish(GameEvent evt)
		{
			ClientNotifier.Instance().Unbind(this);

            AudioManager.getInstance().PlaySound(AudioConstants.SOUND_HEROEVO, false);

			WaitingManager.getInstance ().StopConnecting ();
			
			// The first event argument is the evolved Hero. heroContainer is cleared because the
			// old hero no longer applies.
			HeroContainer newHero = new HeroContainer ((Hero)evt.getArgs()[0]);
			this.heroContainer = null;
			if (this.heroPos1 != null)Destroy (this.heroPos1);
			freeMatHead ();
			menu.updateGroup (new List<GameObject> ());
			// Material heads are pooled and the group is emptied before the reveal opens, so none
			// are left behind the reveal.
			openShowHero (newHero);

			if (EvoCallback != null)
			{
				EvoCallback(newHero.Hero);
			}
		}

		/// <summary>
		/// Creates the reveal under the same anchor and hides this window and its background while
		/// the reveal plays. The reveal gets one id and one rank, in matching list positions.
		/// </summary>
		private void openShowHero(HeroContainer newHero)
		{
			gachaShowUI = Instantiate( Resources.Load(UI_GACHAANIMPREFAB) ) as GameObject;
			gachaShowUI.transform.parent = anchor;
			if (window != null)
				window.SetActive (false);
			if (windowBG != null)
				windowBG.SetActive (false);
			WaitingManager.getInstance ().StopConnecting ();
			GachaShowUIManager mng = gachaShowUI.GetComponent<GachaShowUIManager> ();
			mng.SetOnShowClosed (OnShowClosed);
			List<int> ids = new List<int> ();
			ids.Add(newHero.Hero.Data.HeroID);
			List<int> ranks = new List<int> ();
			ranks.Add(newHero.Hero.Rank);
			
			bool isMoon = false;
			
			mng.SetStyle(GachaShowType.EVOLVE, isMoon);
			mng.SetContent(ids);
			mng.SetRanks(ranks);
			
			gachaShowUI.transform.localScale = Vector3.one;
			mng.Play ();
		}

		/// <summary>
		/// Shows the window and background again before closing, because they were hidden for the
		/// reveal.
		/// </summary>
		private void OnShowClosed()
		{
			if (window != null)
				window.SetActive (true);
			if (windowBG != null)
				windowBG.SetActive (true);

			close (null);
		}
		
		private void onOpenCompleted (GameObject go)
		{
			
		}
		
		/// <summary>
		/// Panel instantiation callback: binds the UIHeroEvoMenu, fills it through initData, then
		/// wires the buttons. initData needs menu to be set, so it has to run after GetComponent.
		/// </summary>
		private void onInstantiated (GameObject window)
		{
			this.window = window;
			if (this.window != null) {
				menu = this.window.GetComponent<UIHeroEvoMenu>();
				initData();
				menu.registHeroClick(this.onHeroClick);
				menu.registMatClick(this.onMatClick);
				menu.registConfirmClick(this.onConfirmClick);
				menu.registBackClick(this.close);
				menu.registShortClick(this.onShortClick);
				MenuLoaded = true;
				HeadLoaded = true;
			}
		}

		/// <summary>
		/// Background callback. It pauses the main camera and hides the main menu bars; destory
		/// undoes both.
		/// </summary>
		private void onBgInstantiated (GameObject windowBG)
		{
			this.windowBG = windowBG;
			if (this.windowBG != null) {
				UIFullBGMenu menu = this.windowBG.GetComponent<UIFullBGMenu> ();
				BGLoaded = true;
				GameManager.getInstance ().pauseMainCamera ();
				UIDataManager.getInstance ().getMainMenu ().setOtherBarVisiable (false);
				UIDataManager.getInstance ().getMainMenu ().setHeadBarVisiable (false);
			}
		}

		/// <summary>
		/// arg must be a List&lt;object&gt; with at least three entries: [HeroContainer, OnEvent
		/// callback, background GameObject]. Any of the three may be null.
		/// </summary>
		public override void open(object arg)
		{
			GameObject arg1 = null;
			if (arg != null) {
				List<object> objs = (List<object>)arg;
				if (objs[0] != null)
					heroContainer = (HeroContainer)objs[0];
				if (objs[1] != null)
					EvoCallback = (OnEvent)objs[1];
				if (objs[2] != null)
					arg1 = (GameObject)objs[2];
			}
			
			// A background supplied by the caller is reused and marked with isHasBG, so destory
			// leaves it open. Without one, the panel and a new background are loaded together,
			// each with its own callback.
			windowBG = arg1;
			if (windowBG == null) {
				string[] prefab = new string[] {UI_PREFAB, BG_PREFAB};
				OnInstantiateOver[] overAction = new OnInstantiateOver[]{onInstantiated, onBgInstantiated};
				UIManager.getInstance ().openUI (prefab, onOpenCompleted, overAction, this.anchor, true);
			}else{
				isHasBG = true;
				onBgInstantiated (windowBG);
				string[] prefab = new string[] {UI_PREFAB};
				OnInstantiateOver[] overAction = new OnInstantiateOver[]{onInstantiated};
				UIManager.getInstance ().openUI (prefab, onOpenCompleted, overAction, this.anchor, true);
			}
		}

		/// <summary>
		/// This guard keeps the screen open while the hero model is still loading.
		/// </summary>
		public override void close(object arg){
			if(!initHeroDone){
				return;
			}
			base.close (arg);
		}

		/// <summary>
		/// Rebuilds only the panel, and only when a background is still present. The background
		/// callback is run again to reapply the camera pause and hide the bars.
		/// </summary>
		public override void reopen (object arg)
		{
			if (windowBG != null) {
				onBgInstantiated (windowBG);
				string[] prefab = new string[] {UI_PREFAB};
				OnInstantiateOver[] overAction = new OnInstantiateOver[]{onInstantiated};
				UIManager.getInstance ().openUI (prefab, onOpenCompleted, overAction, anchor, true);
			}
		}

		/// <summary>
		/// Returns the heads, resets the model's star display to the source star level, closes any
		/// open source list and the panel, and closes the background only if this screen created
		/// it. Then it restores the camera and bars and destroys this manager.
		/// </summary>
		public override void destory(object arg)
		{
			freeMatHead ();
			if (evoHeroTrans != null) {
				UIHeroDetail hero = evoHeroTrans.GetComponentInChildren<UIHeroDetail> ();
				int heroID = heroContainer.Hero.Data.HeroID;
				HeroSource heroSrc = SourceCache<HeroSource>.GetSource (heroID);
				hero.GetUIStar ().FadeAndShow (heroSrc.StarLevel, false);
			}
			if(srcListPanel != null){
				srcListPanel.close(null);
			}
			if (menu != null) {
				Destroy (this.heroPos);
				menu.updateGroup (new List<GameObject> ());
				menu.close ();
			}
			if (!isHasBG && windowBG != null) {
				UIFullBGMenu menu = this.windowBG.GetComponent<UIFullBGMenu> ();
				menu.close ();
			}
			GameManager.getInstance ().restoreMainCamera ();
			UIDataManager.getInstance ().getMainMenu ().setOtherBarVisiable (true);
			UIDataManager.getInstance ().getMainMenu ().setHeadBarVisiable (true);
			Destroy (gameObject);
		}
		
		/// <summary>
		/// Tears down the panel, heads and source list, but leaves the background, camera and menu
		/// bars as they are; reopen builds the panel again.
		/// </summary>
		public override void hide(object arg)
		{
			freeMatHead ();
			
			if (srcListPanel != null) {
				srcListPanel.close (null);
			}
			if (menu != null) {
				Destroy (this.heroPos);
				menu.updateGroup (new List<GameObject> ());
				menu.close ();
			}
		}

		/// <summary>
		/// Paid shortcut. The gold check uses the cost of all materials, just as a normal evolve
		/// does. The paid price comes only from the materials marked not available. For example,
		/// with three materials of which one is missing, only that one goes into rmbTargetList.
		/// </summary>
		private void onShortClick(object arg){
			if(HeroHelper.IsShortEvolveShow(LocalCache.Gamer, heroContainer)){
				List<HeroSource> targetList = new List<HeroSource>();
				foreach(utils.heroEvoData obj in this.heroMaterials){
					HeroSource heroSrc = SourceCache<HeroSource>.GetSource(obj.heroID);
					targetList.Add(heroSrc);					
				}
				int realCost = Calculation.Instance ().GetHeroEvolveCost (this.heroContainer.Hero, targetList);
				if(!UIDataManager.getInstance().getMainMenu().checkHaveEnoughResource (realCost, GameValueType.Money, true)){
					return;
				}

				// If the shortcut is not allowed, the player is asked whether to go to the charge
				// screen instead of buying.
				if(HeroHelper.CheckShortEvolveRMBCanUse(LocalCache.Gamer, this.heroContainer)){
					List<HeroSource> rmbTargetList = new List<HeroSource>();
					foreach(utils.heroEvoData obj in this.heroMaterials){
						if(!obj.isAvaliable){
							HeroSource heroSrc = SourceCache<HeroSource>.GetSource(obj.heroID);
							rmbTargetList.Add(heroSrc);		
						}
					}
					int rmbRealCost = Calculation.Instance ().GetHeroEvolveRMBCost (this.heroContainer.Hero, rmbTargetList);

					// Popup arguments in order: purchase callback, paid cost as a string, prompt
					// text and the value 2.
					List<object> args = new List<object> ();
					args.Add (new OnEvent(ToBuyHeroEvolve));
					args.Add (rmbRealCost + "");
					args.Add (TxtConstants.TXT_USERMBBUYEVOLVE);
					args.Add (2);
					MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/PopMainResourceBuyControl",args, false, false);
				}else{
					MessageBoxManager.getInstance().Choose(TxtConstants.TXT_ATTENTION, TxtConstants.TXT_VIPNOTENOUGH, TxtConstants.TXT_YES, TxtConstants.TXT_NO, toCharge);
				}
			}
		}

		/// <summary>
		/// Purchase confirmed. It binds for the HeroEvolve reply before sending, then sends the
		/// request with the shortcut flag set to true.
		/// </summary>
		private void ToBuyHeroEvolve(object arg){
			ClientNotifier.Instance().Bind(this);
			WaitingManager.getInstance().StartConnecting();

			DataSender.EvoHero (heroContainer.Hero.UniqueID, true);
		}
		
		private void toCharge(object[] args){
			UIDataManager.getInstance().getMainMenu().OnChargeClick(null);
		}

		/// <summary>
		/// Checks run in this order: required level, then materials, then gold; only the first
		/// failed check shows a tip. Heroes with NormalMaxLevel &lt;= 0 must reach MaxLevel.
		/// Otherwise they must reach NormalMaxLevel; for example, NormalMaxLevel 40 at level 35
		/// shows the tip with 40.
		/// </summary>
		private void onConfirmClick(object arg){
			if (heroContainer != null) {
				if(this.heroContainer.Hero.Level < this.heroContainer.Hero.MaxLevel && heroContainer.Hero.Data.NormalMaxLevel <= 0){
					string tips = LanguageCache.Get("TXT_HEROLV_NOT_ENOUGH");
					tips = string.Format(tips, heroContainer.Hero.Data.Name, heroContainer.Hero.MaxLevel);
					TipsManager.GetInstance().ShowTips(tips);
				}else if(this.heroContainer.Hero.Level < this.heroContainer.Hero.Data.NormalMaxLevel && heroContainer.Hero.Data.NormalMaxLevel > 0){
					string tips = LanguageCache.Get("TXT_HEROLV_NOT_ENOUGH");
					tips = string.Format(tips, heroContainer.Hero.Data.Name, heroContainer.Hero.Data.NormalMaxLevel);
					TipsManager.GetInstance().ShowTips(tips);
				}else if (utils.Calculator.checkHeroEvoMaterial (heroContainer)) {
					// Owned materials resolve to the first owned hero with that HeroID, and
					// missing ones to a freshly built container. The cost formula receives the
					// same set that initMatData showed.
					List<HeroSource> targetList = new List<HeroSource>();
					foreach(utils.heroEvoData obj in this.heroMaterials){
						HeroContainer heroCon = null;
						if(obj.isAvaliable){
							heroCon = LocalCache.Gamer.HeroList.Find(
								h=>h.Hero.HeroID == obj.heroID
								);
						}else{
							heroCon = HeroUtils.convertToHeroContainer(obj.heroID, 0, 0, null, 0);
						}
						targetList.Add(heroCon.Hero.Data);
					}
					int realCost = Calculation.Instance ().GetHeroEvolveCost (this.heroContainer.Hero, targetList);
					if (UIDataManager.getInstance().getMainMenu().checkHaveEnoughResource (realCost, GameValueType.Money, true)) {
						// Bound before sending so the reply reaches HeroEvoFinish. The request is
						// sent with the shortcut flag set to false.
						ClientNotifier.Instance().Bind(this);
						WaitingManager.getInstance().StartConnecting();

						DataSender.EvoHero (heroContainer.Hero.UniqueID, false);
					}
				}
                else
                {
                    TipsManager.GetInstance().ShowTips(LanguageCache.Get("TXT_HEROFOOD_NOT_ENOUGH"));
                }
			}
		}
		
		/// <summary>
		/// Opens the hero picker with the current hero, the selection callback and the shared
		/// background.
		/// </summary>
		private void onHeroClick(object arg){
			object[] objs = new object[]{
				this.heroContainer,
				new OnEvent(onHeroSelectClick),
				windowBG
			};
			MainUIManager.getInstence().pushWindows("prefabs/menuControl/heroEvoListControl",objs);
		}

		/// <summary>
		/// arg is the slot index as a string. A popup opens only when an ItemSource with this
		/// HeroID and Type None exists; otherwise the click does nothing.
		/// </summary>
		private void onMatClick(object arg){
			if (heroContainer == null)
				return;
			string val = (string)arg;
			int index = int.Parse(val);
			if (this.heroMaterials != null && index < this.heroMaterials.Count) {
				currentIndex = index;
				if (index >= this.heroMaterials.Count) {
					return;
				}
				Dictionary<string,string> dict = new Dictionary<string,string>();
				ItemSource itemSource = SourceCache<ItemSource>.GetSourceList()
					.ToList<ItemSource>().Find(it=>it.HeroID == heroMaterials[index].heroID 
				                           && it.Type == ItemType.None);
				HeroContainer container = HeroUtils.convertToHeroContainer(heroMaterials[index].heroID, 0, 0, null, 0);
				bool isFrag = false;
				// An item with forge reagents makes the material count as obtained through
				// fragments. The popup then lists fragment sources and shows a fragment container.
				// Otherwise it lists the campaigns that drop the hero.
				if(itemSource != null){
					if(itemSource.ForgeReagentList.Count > 0){
						this.fromList = HeroHelper.GetHeroFragementFromStringList(heroMaterials[index].heroID);
						container = HeroUtils.convertToHeroFragmentContainer(heroMaterials[index].heroID);
						isFrag = true;
					}else{
						this.fromList = HeroHelper.GetHeroFromCampaignList(heroMaterials[index].heroID);
					}
					List<object> args = new List<object> ();
					args.Add (new OnEvent(onListSet));
					args.Add (new OnEvent(onListClose));
					args.Add (this.fromList);
					args.Add (container);
					args.Add (isFrag);
					srcListPanel = (PopMainHeroFromListManager)MainUIManager.getInstence ().createPopWindows ("prefabs/menuControl/PopMainHeroFromListControl", args, false, false);
				}
			}
		}
		
		/// <summary>
		/// Closing the source list rebuilds the materials, since the player may have gained some
		/// while it was open.
		/// </summary>
		private void onListClose(object arg){
			initMatData ();
		}
		
		/// <summary>
		/// A chosen campaign leads to that campaign. The shared background is passed along, and a
		/// null selection is ignored.
		/// </summary>
		private void onListSet(object arg){
			if (arg == null)
				return;
			CampaignSource cs = (CampaignSource)arg;
			HeroHelper.GotoCampaignByCampaignSource(cs, windowBG);
		}
		
		/// <summary>
		/// Reloads only when a different container is chosen. Destroying heroPos also removes its
		/// child heroPos1, so both are set to null and initData builds them again.
		/// </summary>
		private void onHeroSelectClick(object arg){
			if (arg != null) {
				HeroContainer hcon = (HeroContainer)arg;
				if(this.heroContainer != hcon){
					Destroy (this.heroPos);
					this.heroPos = null;
					this.heroPos1 = null;
					this.heroContainer = (HeroContainer)arg;
					initData ();
					needRefrsh = true;
				}
			}
		}

		/// <summary>
		/// Fills three rows (Leader, Passive, Normal) that compare the current hero's skills with
		/// those of the hero it evolves into. oldSkillList actually holds the evolved hero's
		/// skills. The "after" side is filled and its tween played only when the current hero lacks
		/// that skill type, or when the evolved hero has a different SkillID. If the ids match, the
		/// after side is left unchanged.
		/// </summary>
		private void initSkillData(){
			HeroSource curHeroSrc = heroContainer.Hero.Data;
			HeroContainer heroConEvo = HeroUtils.convertToHeroContainer (curHeroSrc.EvolveID, 0, 0, null, 0);

			List<MobSkill> oldSkillList = CYMEZO.Game.HeroHelper.GetSkillList (heroConEvo.Hero);
			List<MobSkill> currentSkillList = CYMEZO.Game.HeroHelper.GetSkillList (heroContainer.Hero);

			MobSkill beforeAuraSkill = currentSkillList.Find (s => s.Data.Type == SkillType.Leader);
			MobSkill afterAuraSkill = oldSkillList.Find (s => s.Data.Type == SkillType.Leader);

			if (beforeAuraSkill != null) {
				SkillSource skillSrc = SourceCache<SkillSource>.GetSource (beforeAuraSkill.SkillID);
				menu.setAuraName (skillSrc.Name);
				// Leader descriptions show only the text before the first '|'; passive and normal
				// rows show the full description.
				string[] descArr = skillSrc.Description.Split ('|');
				menu.setAuraDesc (descArr [0]);

				if (afterAuraSkill != null) {
					SkillSource skillSrcTmp = SourceCache<SkillSource>.GetSource (afterAuraSkill.SkillID);
					if (afterAuraSkill.SkillID != beforeAuraSkill.SkillID) {
						menu.setAuraAfterName (skillSrcTmp.Name);
						string[] descArrTmp = skillSrcTmp.Description.Split ('|');
						menu.setAuraAfterDesc (descArrTmp [0]);
						menu.auraSrcTween.ResetToBeginning ();
						menu.auraSrcTween.Play ();
					}
				}
			} else {
				menu.setAuraName (TxtConstants.TXT_NULL);
				// With no current skill, the row shows the star count that unlocks this type when
				// it is positive, and a "none" text otherwise.
				int starNum = HeroHelper.GetHeroSkillSourceUnlock(curHeroSrc, SkillType.Leader);
				if (starNum > 0) {
					menu.setAuraDesc (starNum + TxtConstants.TXT_STARUNLOCKTHESKILL);
				} else {
					menu.setAuraDesc (TxtConstants.TXT_NULLTECH);
				}
				if (afterAuraSkill != null) {
					SkillSource skillSrcTmp = SourceCache<SkillSource>.GetSource (afterAuraSkill.SkillID);
					menu.setAuraAfterName (skillSrcTmp.Name);
					string[] descArrTmp = skillSrcTmp.Description.Split ('|');
					menu.setAuraAfterDesc (descArrTmp [0]);
					menu.auraSrcTween.ResetToBeginning ();
					menu.auraSrcTween.Play ();
				}
			}

			beforeAuraSkill = currentSkillList.Find (s => s.Data.Type == SkillType.Passive);
			afterAuraSkill = oldSkillList.Find (s => s.Data.Type == SkillType.Passive);

			if (beforeAuraSkill != null) {
				SkillSource skillSrc = SourceCache<SkillSource>.GetSource (beforeAuraSkill.SkillID);
				menu.setPassiveName (skillSrc.Name);
				menu.setPassiveDesc (skillSrc.Description);

				if (afterAuraSkill != null) {
					SkillSource skillSrcTmp = SourceCache<SkillSource>.GetSource (afterAuraSkill.SkillID);
					if (afterAuraSkill.SkillID != beforeAuraSkill.SkillID) {
						menu.setPassiveAfterName (skillSrcTmp.Name);
						menu.setPassiveAfterDesc (skillSrcTmp.Description);
						menu.passiveSrcTween.ResetToBeginning ();
						menu.passiveSrcTween.Play ();
					}
				}
			} else {
				menu.setPassiveName (TxtConstants.TXT_NULL);
				int starNum = HeroHelper.GetHeroSkillSourceUnlock(curHeroSrc, SkillType.Passive);
				if (starNum > 0) {
					menu.setPassiveDesc (starNum + TxtConstants.TXT_STARUNLOCKTHESKILL);
				} else {
					menu.setPassiveDesc (TxtConstants.TXT_NULLTECH);
				}
				if (afterAuraSkill != null) {
					SkillSource skillSrcTmp = SourceCache<SkillSource>.GetSource (afterAuraSkill.SkillID);
					menu.setPassiveAfterName (skillSrcTmp.Name);
					menu.setPassiveAfterDesc (skillSrcTmp.Description);
					menu.passiveSrcTween.ResetToBeginning ();
					menu.passiveSrcTween.Play ();
				}
			}

			bool showTech = false;
			// The tech cost is reset to 0 before lookup, so a hero without a normal skill shows 0
			// rather than the previous hero's value.
			menu.SetTechIconVisible (true);
			menu.setTechCost (0);
			beforeAuraSkill = currentSkillList.Find (s => s.Data.Type == SkillType.Normal);
			afterAuraSkill = oldSkillList.Find (s => s.Data.Type == SkillType.Normal);

			if (beforeAuraSkill != null) {
				showTech = true;
				SkillSource skillSrc = SourceCache<SkillSource>.GetSource (beforeAuraSkill.SkillID);
				menu.setTechName (skillSrc.Name);
				menu.setTechDesc (skillSrc.Description);
				menu.setTechCost (COTK.Helpers.SkillHelper.GetSkillCost(skillSrc, beforeAuraSkill.Level));
				if (afterAuraSkill != null) {
					SkillSource skillSrcTmp = SourceCache<SkillSource>.GetSource (afterAuraSkill.SkillID);
					if (afterAuraSkill.SkillID != beforeAuraSkill.SkillID) {
						menu.setTechAfterName (skillSrcTmp.Name);
						menu.setTechAfterDesc (skillSrcTmp.Description);
						menu.setTechAfterCost (COTK.Helpers.SkillHelper.GetSkillCost(skillSrcTmp, afterAuraSkill.Level) + "");
						menu.techSrcTween.ResetToBeginning ();
						menu.techSrcTween.Play ();
					}
				}
			} else {
				menu.setTechName (TxtConstants.TXT_NULL);
				int starNum = HeroHelper.GetHeroSkillSourceUnlock(curHeroSrc, SkillType.Normal);
				if (starNum > 0) {
					menu.setTechDesc (starNum + TxtConstants.TXT_STARUNLOCKTHESKILL);
				} else {
					menu.setTechDesc (TxtConstants.TXT_NULLTECH);
				}
				if (afterAuraSkill != null) {
					SkillSource skillSrcTmp = SourceCache<SkillSource>.GetSource (afterAuraSkill.SkillID);
					menu.setTechAfterName (skillSrcTmp.Name);
					menu.setTechAfterDesc (skillSrcTmp.Description);
					menu.setTechAfterCost (COTK.Helpers.SkillHelper.GetSkillCost(skillSrcTmp, afterAuraSkill.Level) + "");
					menu.techSrcTween.ResetToBeginning ();
					menu.techSrcTween.Play ();
				}
			}
		}
		
		/// <summary>
		/// Clears the grey state before returning each head to the pool, so a reused head does not
		/// start out greyed.
		/// </summary>
		private void freeMatHead(){
			foreach(GameObject go in matList){
				go.GetComponent<HeroHeadComponent>().setGrey(false);
				ComponentCache.GetInstance().Pool<HeroHeadComponent>(go);
			}
			matList.Clear ();
		}
		
		/// <summary>
		/// Rebuilds the material heads from scratch. Each head has its collider disabled, shows the
		/// hero name, hides level and rarity, and is greyed when the material is missing. The
		/// displayed cost is computed over all materials, owned or not.
		/// </summary>
		private void initMatData(){
			//clear mat data
			freeMatHead();
			
			heroMaterials = Calculator.getHeroEvoMaterial(heroContainer);
			List<HeroSource> heroList = new List<HeroSource>();
			foreach(utils.heroEvoData obj in this.heroMaterials){
				int heroId = obj.heroID;
				// A null head from the pool is skipped, so the material gets no head and does not
				// count toward the displayed cost.
				HeroHeadComponent headComp = ComponentCache.GetInstance().Take<HeroHeadComponent>(this.window,"");
				HeroSource hs = SourceCache<HeroSource>.GetSource(obj.heroID);
				if(headComp != null){
					headComp.gameObject.collider.enabled = false;
					HeroHeadComponent hroHeadComp = headComp as HeroHeadComponent;
					HeroContainer heroCon = null;
					if(obj.isAvaliable){
						heroCon = LocalCache.Gamer.HeroList.Find(
							h=>h.Hero.HeroID == obj.heroID
						);
					}else{
						heroCon = HeroUtils.convertToHeroContainer(obj.heroID, 0, 0, null, 0);
					}
					heroList.Add(heroCon.Hero.Data);
					hroHeadComp.setHero(heroCon);
					// Flags materials that can be merged right away from chips.
					if(ItemHelper.checkHeroChipsCanMergeByHero(heroCon.Hero.HeroID)){
						hroHeadComp.setDesc(TxtConstants.TXT_CHIPSCANMERGE, Color.green);
					}else{
						hroHeadComp.setDesc(string.Empty, Color.green);
					}

					hroHeadComp.levelInfo.gameObject.SetActive(false);
					hroHeadComp.nameInfo.GetComponent<UILabel>().text = hs.Name;
					hroHeadComp.rarityInfo.gameObject.SetActive(false);
					if(obj.isAvaliable){
						hroHeadComp.setGrey(false);
					}else{
						hroHeadComp.setGrey(true);
					}
					matList.Add(headComp.gameObject);
				}
			}
			menu.updateGroup (matList);

			int realCost = Calculation.Instance().GetHeroEvolveCost(this.heroContainer.Hero, heroList);
			menu.setHeroCost(realCost);
		}

		/// <summary>
		/// Requires menu. With no hero it only zeroes the cost; otherwise it rebuilds materials,
		/// model, stars, skills and the shortcut button.
		/// </summary>
		protected void initData(){
			if (menu != null) {
				if(heroContainer != null){
					initMatData();

					HeroModelLoaded = false;
					if (this.heroPos == null) {
						this.heroPos = new GameObject();
						UIPanel p = heroPos.AddComponent<UIPanel>();
						p.depth = 5;
						this.heroPos.layer = UI_LAYER;
					}
					// heroPos1 is reused when it still exists and is placed at a fixed offset
					// inside heroPos before the model is created under it.
					this.heroPos.transform.localPosition = Vector3.zero;
					if(this.heroPos1 == null){
						this.heroPos1 = new GameObject();
					}
					this.heroPos1.transform.parent = this.heroPos.transform;
					this.heroPos1.transform.localPosition = new Vector3(-0.54f,-0.63f,1f);
					NMainUnitFactory factory = new NMainUnitFactory();
					evoHeroTrans = factory.createHero(heroContainer, this.heroPos1.transform,
					                                  UI_LAYER,
					                                                    2.3f,
					                                                    true,
					                                                    0,
					                                                    true,
					                                                    new HeroModelCreateDone(this.onLoadHeroFinish)
					                                                    );

					// Star display compares the evolved hero's source star level with the current
					// hero's star level.
					int evoHeroId = heroContainer.Hero.Data.EvolveID;
					HeroContainer evoHeroCon = HeroUtils.convertToHeroContainer(evoHeroId, 0, 0, null, 0);
					UIHeroDetail hero = evoHeroTrans.GetComponentInChildren<UIHeroDetail>();
					hero.uiRoot.transform.localScale = new Vector3(hero.uiRoot.transform.localScale.x * 0.8f, hero.uiRoot.transform.localScale.y * 0.8f, hero.uiRoot.transform.localScale.z * 0.8f);
					hero.uiRoot.transform.localPosition = new Vector3(0.03f, 0.57f, 0f);
					hero.level.gameObject.SetActive(false);
					hero.AllowFrameClick(false);
					hero.ResetStars(evoHeroCon.Hero.Data.StarLevel, heroContainer.Hero.Data.StarLevel);
					hero.GetUIStar().FadeAndShow(evoHeroCon.Hero.Data.StarLevel - 1, true);

					WaitingManager.getInstance().UIWaiting(false);

					// Cleared here and set again in onLoadHeroFinish, which keeps close blocked
					// until the new model is in place.
					initHeroDone = false;

					initSkillData ();
					// The shortcut button shows only when the shortcut applies. It stays clickable
					// when grey, and a click then leads to the charge prompt.
					if (HeroHelper.IsShortEvolveShow (LocalCache.Gamer, this.heroContainer)) {
						NGUItools.ShowGameObject (menu.btnShort, true, 0);
						if (HeroHelper.CheckShortEvolveRMBCanUse (LocalCache.Gamer, this.heroContainer)) {
							NGUItools.SpriteChangeToColor (menu.btnShort, Color.white, false);
						} else {
							NGUItools.SpriteChangeToGrey (menu.btnShort, false);
						}
					} else {
						NGUItools.ShowGameObject (menu.btnShort, false, 0);
					}
				}else{
					menu.setHeroCost (0);
				}
			}
		}

		/// <summary>
		/// Model load callback: it stops the UI wait and allows close again. It moves the loaded
		/// object's parent under heroPos1 with zero offset, unit scale and a 165-degree turn around
		/// Y.
		/// </summary>
		private void onLoadHeroFinish(GameObject obj){
			if (!this.HeroModelLoaded) {
				this.HeroModelLoaded = true;
			}
			WaitingManager.getInstance ().StopUIWaiting ();
			initHeroDone = true;
			if (obj != null) {
				obj.transform.parent.parent = this.heroPos1.transform;
				obj.transform.parent.localPosition = Vector3.zero;
				obj.transform.parent.localRotation = Quaternion.AngleAxis (165, new Vector3 (0, 1, 0));
				obj.transform.parent.localScale = Vector3.one;
			}
		}

	}
}
