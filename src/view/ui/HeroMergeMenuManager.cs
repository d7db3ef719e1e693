/*
 * Runs the screen where one hero is fed other heroes for experience, from picking through the
 * post-merge animation. Three prefabs (menu, background, head atlas) load asynchronously, and each
 * callback sets a loaded flag. Selection handlers only edit heroContainer or matList and raise
 * needRefrsh, so Update rebuilds the icons and gain preview once all three flags are true. Confirm
 * runs money, level and rare-material checks, then doMerge snapshots the hero and sends the
 * request. The HeroMerge notification in updateList starts a per-frame animation that moves a
 * clone of the old hero toward the returned hero until it gets there or the player skips.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using COTK;
using COTK.Controllers;
using model;
using model.hero;
using modelFactory;
using CYMEZO.Game;
using CYMEZO.UIData;
using ui;
using UnityEngine;
using utils;
using view.ui;

namespace view.ui
{
	/// <summary>
	/// Every UI write goes through the menu component fetched in onInstantiated, and hide drops it,
	/// so the selection and animation state kept here outlive a hide and are redrawn on reopen.
	/// </summary>
	public class HeroMergeMenuManager : NUIManager
	{
		protected const string UI_PREFAB   = "UIHeroMergePanel";
		protected const string BG_PREFAB   = "UIFullBG";
		protected const string HEROITEM_PREFAB = "heroHeadPrefab";
		protected const int UI_LAYER       = 10;

		protected HeroHeadPrefab heroList;
		protected UIHeroMergeMenu ccb;

		protected GameObject window;
		protected GameObject windowBG;

		protected bool MenuLoaded;
		protected bool BGLoaded;
		protected bool HeadLoaded;

		protected HeroContainer heroContainer;
		/// <summary>
		/// Slot order on screen follows list order: onMatClick treats its slot number as an index
		/// into this list.
		/// </summary>
		protected List<HeroContainer> matList = new List<HeroContainer>();
		protected GameObject[] heroItems;
		protected GameObject playerHead;

		/// <summary>
		/// Any change that arrives before all three prefabs are loaded stays pending, because
		/// Update consumes this flag only when MenuLoaded, BGLoaded and HeadLoaded are all true.
		/// </summary>
		protected bool needRefrsh;
		protected GameObject heroPos;

		/// <summary>
		/// isAnimOn makes Update call onLevelUpAnim every frame; targetHero is the copy advanced
		/// step by step, and srcHero is the pre-merge snapshot used as the baseline for the gain
		/// labels.
		/// </summary>
		protected bool isAnimOn;
		protected HeroContainer targetHero;
		protected HeroContainer srcHero;
		protected AudioSource expLevelSound;
		protected AudioSource expLevelUpSound;
		/// <summary>
		/// Per-frame decrements for the experience and cost counters, recalculated in updateList
		/// for each merge.
		/// </summary>
		protected int expStep = 10;
		protected int costStep = 10;
		protected GameObject efx;
		protected GameObject ExpEfx;
		/// <summary>
		/// Hold the last preview from updateMatInfo, then count down on screen during the
		/// animation.
		/// </summary>
		protected int totalCost = 0;
		protected int totalExp = 0;

		/// <summary>
		/// Stays false from the moment initData starts loading a model until onLoadHeroFinish runs,
		/// and close does nothing while it is false.
		/// </summary>
		private bool initHeroDone = false;

		/// <summary>
		/// hide parks the model holder at y=3000 and reopen puts it back here.
		/// </summary>
		protected static readonly Vector3 HERO_TARGET_POS = new Vector3(-0.54f, -0.63f, 1f);
		private GameObject successEfx = null;

		void Update()
		{
			// The refresh runs before the animation step, so a selection made during a frame is
			// drawn before that frame's animation.
			if( needRefrsh && MenuLoaded && BGLoaded && HeadLoaded ){
				needRefrsh = false;
				initMat();
				updateMatInfo();
			}

			if( isAnimOn ){
				onLevelUpAnim();
			}
		}

		void onOpenCompleted(GameObject go)
		{

		}

		/// <summary>
		/// Passing null as the first argument to initPlus clears every gain label; the second
		/// argument is only read when the first is non-null.
		/// </summary>
		protected virtual void onInstantiated( GameObject window )
		{
			this.window = window;
			if( this.window != null ){
				ccb = this.window.GetComponent<UIHeroMergeMenu>();
				initData();
				if( matList == null || matList.Count == 0 ){
					initPlus( null, heroContainer );
				}
				ccb.registHeroClick( onHeroClick );
				ccb.registMatClick( onMatClick );
				ccb.registConfirmClick( onConfirmClick );
				ccb.registBackClick( close );
				ccb.registSelectClick( onAutoSelectClick );
				ccb.registSkipClick( onSkipClick );
				ccb.showAuto( true );
				NGUItools.ShowGameObject( ccb.rootMergeRef, true, 0f );
				NGUItools.ShowGameObject( ccb.rootSkillRef, false, 0f );
				// Setting both flags lets Update build the material icons once the background and
				// head prefabs are also ready.
				MenuLoaded = true;
				needRefrsh = true;
			}
		}

		/// <summary>
		/// Also called directly from open and reopen when a background already exists, so it must
		/// tolerate repeat calls.
		/// </summary>
		protected void onBgInstantiated( GameObject windowBG )
		{
			this.windowBG = windowBG;
			if( this.windowBG != null ){
				UIFullBGMenu ccb = this.windowBG.GetComponent<UIFullBGMenu>();
				BGLoaded = true;
				GameManager.getInstance().pauseMainCamera();
				UIDataManager.getInstance().getMainMenu().setOtherBarVisiable( false );
				UIDataManager.getInstance().getMainMenu().setHeadBarVisiable( false );
			}
		}

		protected void onHeroItemInstantiated( GameObject heroItem )
		{
			if( heroItem != null ){
				this.heroList = heroItem.GetComponent<HeroHeadPrefab>();
				// initMat always instantiates element 0 of this array for every material icon.
				this.heroItems = this.heroList.atlasPrefab;
				HeadLoaded = true;
			}
		}

		/// <summary>
		/// Requests to close are dropped while the hero model is still loading.
		/// </summary>
		public override void close(object arg) {
			if( !initHeroDone ){
				return;
			}
			base.close( arg );
		}

		/// <summary>
		/// arg must be a List&lt;object&gt; with at least two entries: [0] the hero container and
		/// [1] an existing background, either of which may be null.
		/// </summary>
		public override void open( object arg )
		{
			ClientNotifier.Instance().Bind(this);
			GameObject bg = null;
			if( arg != null ){
				List<object> ali = (List<object>) arg;
				if( ali[0] != null )
					heroContainer = (HeroContainer) ali[0];
				if( ali[1] != null )
					bg = (GameObject) ali[1];
			}
			windowBG = bg;
			if( windowBG == null ){
				global::ui.UIManager.getInstance().openUI( new string[] { UI_PREFAB, BG_PREFAB, HEROITEM_PREFAB }, onOpenCompleted, new OnInstantiateOver[] { onInstantiated, onBgInstantiated, onHeroItemInstantiated }, anchor, true );
			}else{
				// A supplied background is marked as borrowed so destory leaves it open, and only
				// the menu and head prefabs are loaded.
				isHasBG = true;
				onBgInstantiated( windowBG );
				global::ui.UIManager.getInstance().openUI( new string[] { UI_PREFAB, HEROITEM_PREFAB }, onOpenCompleted, new OnInstantiateOver[] { onInstantiated, onHeroItemInstantiated }, anchor, true );
			}
		}

		/// <summary>
		/// hide cleared the menu component and MenuLoaded, so the menu and head prefabs are loaded
		/// again; this happens only when a background is still held.
		/// </summary>
		public override void reopen( object arg )
		{
			if( windowBG != null ){
				onBgInstantiated( windowBG );
				global::ui.UIManager.getInstance().openUI( new string[] { UI_PREFAB, HEROITEM_PREFAB }, onOpenCompleted, new OnInstantiateOver[] { onInstantiated, onHeroItemInstantiated }, anchor, true );
			}
			if( heroPos != null ){
				heroPos.transform.localPosition = HERO_TARGET_POS;
			}
		}

		/// <summary>
		/// Full teardown: effects, notifier binding, head list, model holder and menu go away, the
		/// background closes only if this screen opened it, and the main camera and bars come back
		/// before the object destroys itself.
		/// </summary>
		public override void destory( object arg )
		{
			isAnimOn = false;
			if( ccb != null ){
				ccb.showSkip( false );
			}
			if( successEfx != null ){
				GameObject.Destroy( successEfx );
			}
			if( efx != null ){
				GameObject.Destroy( efx );
			}
			if( ExpEfx != null ){
				GameObject.Destroy( ExpEfx );
			}
			ClientNotifier.Instance().Unbind(this);
			if( heroList != null ){
				heroList.close();
			}
			if( ccb != null ){
				GameObject.Destroy( heroPos );
				ccb.updateGroup( new List<GameObject>() );
				ccb.close();
			}
			if( !isHasBG ){
				if( windowBG != null ){
					UIFullBGMenu bgMenu = windowBG.GetComponent<UIFullBGMenu>();
					bgMenu.close();
				}
			}
			GameManager.getInstance().restoreMainCamera();
			UIDataManager.getInstance().getMainMenu().setOtherBarVisiable( true );
			UIDataManager.getInstance().getMainMenu().setHeadBarVisiable( true );
			GameObject.Destroy( gameObject );
		}

		/// <summary>
		/// Unlike destory, this keeps the background, the notifier binding and the model holder,
		/// and only moves the holder off-screen so reopen can reuse it.
		/// </summary>
		public override void hide( object arg )
		{
			isAnimOn = false;
			if( ccb != null ){
				ccb.showSkip( false );
			}
			if( successEfx != null ){
				GameObject.Destroy( successEfx );
			}
			if( ccb != null ){
				ccb.close();
				ccb = null;
				MenuLoaded = false;
			}
			if( heroList != null ){
				heroList.close();
			}
			if( efx != null ){
				GameObject.Destroy( efx );
			}
			if( ExpEfx != null ){
				GameObject.Destroy( ExpEfx );
			}
			if( heroPos != null ){
				heroPos.transform.localPosition = new Vector3(0f, 3000f, 0f);
			}
		}

		/// <summary>
		/// Replaces the whole selection with the helper's pick for the current hero; it does
		/// nothing when no hero is chosen.
		/// </summary>
		protected virtual void onAutoSelectClick( object arg )
		{
			if( heroContainer == null )
				return;
			matList.Clear();
			matList = HeroHelper.GetAutoHeroFeedList( heroContainer.Hero );
			needRefrsh = true;
		}

		/// <summary>
		/// Checks run in order: a hero is chosen, at least one material is chosen, there is enough
		/// money, the hero is below max level, and finally the rare-material warning.
		/// </summary>
		protected virtual void onConfirmClick( object arg )
		{
			if( heroContainer != null ){
				if( matList.Count > 0 ){
					bool isFirst = true;
					string matListStr = string.Empty;
					// IDs are joined with semicolons and no trailing separator, for example
					// "a;b;c" for three materials.
					foreach( HeroContainer c in matList ){
						if( isFirst ){
							matListStr += c.Hero.UniqueID;
							isFirst = false;
						}else{
							matListStr += String.Format( ";{0}", c.Hero.UniqueID ); 
						}
					}
					object[] args = new object[]{ matListStr, heroContainer.Hero.UniqueID };
					var heroMatList = matList.Select( h => h.Hero ).ToList();
					int cost = Calculation.Instance().GetHeroMergeCost( heroContainer.Hero, heroMatList );
					if( UIDataManager.getInstance().getMainMenu().checkHaveEnoughResource( cost, GameValueType.Money, true ) ){
						// At or above max level the player only gets a message box, and no merge
						// is sent.
						if( heroContainer.Hero.Level >= Calculation.Instance().GetHeroMaxLevel( heroContainer.Hero.HeroID, heroContainer.Hero.Mob.MobID, heroContainer.Hero.PowerLevel ) ){
							MessageBoxManager.getInstance().Choose( TxtConstants.TXT_TRUEEAT, TxtConstants.TXT_HEROLVMAXEAT, TxtConstants.TXT_YES, TxtConstants.TXT_NO, null, null, null, 1, null, null );
						}else{
							// A material counts as rare when its star level is at least 3 and it
							// is either a Legend type or gives under 10000 merge exp; the warning
							// dialog's confirm callback is doMerge with the same args.
							if( heroMatList.Find( h => h.Data.StarLevel >= 3 && ( h.Data.Type == HeroType.Legend || Calculation.Instance().GerHeroMergeExp(h) < 10000 ) ) != null ){
								MessageBoxManager.getInstance().Choose( TxtConstants.TXT_ATTENTION, TxtConstants.TXT_WANING_USERAREHERO, TxtConstants.TXT_CONFIRM, string.Empty, doMerge, null, args, 0, null, null );
							}else{
								doMerge( args );
							}
						}	
					}
				}else{
					MessageBoxManager.getInstance().Choose( TxtConstants.TXT_TRUEEAT, TxtConstants.TXT_PLEASECHOOSEMERGEMAT, TxtConstants.TXT_YES, TxtConstants.TXT_NO, null, null, null, 1, null, null );
				}
			}else{
				MessageBoxManager.getInstance().Choose( TxtConstants.TXT_TRUEEAT, TxtConstants.TXT_PLEASECHOOSEMERGEHERO, TxtConstants.TXT_YES, TxtConstants.TXT_NO, null, null, null, 1, null, null );
			}
		}

		/// <summary>
		/// The clone is taken before sending, so srcHero keeps the pre-merge level and exp after
		/// updateList swaps heroContainer for the server's hero.
		/// </summary>
		void doMerge( object[] hobj )
		{
			Hero heroClone = HeroHelper.GetHeroClone( heroContainer.Hero );
			this.srcHero = new HeroContainer( heroClone );
			string matList = (string) hobj[0];
			Guid heroUID = (Guid) hobj[1];
			// The notifier binding made here is released by updateList when the HeroMerge response
			// arrives.
			ClientNotifier.Instance().Bind(this);
			WaitingManager.getInstance().StartConnecting();
			DataSender.FeedHero( matList, heroUID );
		}

		protected void onHeroClick( object arg )
		{
			object[] args = new object[]{ heroContainer, new OnEvent(onHeroSelectClick), windowBG };
			// The pushed list window reports the chosen hero back through onHeroSelectClick.
			MainUIManager.getInstence().pushWindows("prefabs/menuControl/heroMergeListControl", args );
		}

		/// <summary>
		/// arg is the slot number as a string. With two materials, slot "1" removes the second one,
		/// and slot "3" is past the end, so it opens the material picker with the current list.
		/// </summary>
		protected virtual void onMatClick( object arg )
		{
			if( heroContainer == null )
				return;
			if( arg == null )
				return;
			int idx = int.Parse( (string) arg );
			if( idx < matList.Count ){
				matList.RemoveAt(idx);
				needRefrsh = true;
			}else{
				object[] args = new object[]{ heroContainer, matList, new OnEvent(onMatSelectClick), windowBG };
				MainUIManager.getInstence().pushWindows("prefabs/menuControl/heroMatListControl", args );
			}
		}

		/// <summary>
		/// Reference comparison: picking the same hero does nothing, while a different one destroys
		/// the model holder so initData builds a new model and clears the materials.
		/// </summary>
		void onHeroSelectClick( object arg )
		{
			if( arg != null ){
				HeroContainer hero = (HeroContainer) arg;
				if( (object) heroContainer != hero ){
					GameObject.Destroy( heroPos );
					heroPos = null;
					heroContainer = (HeroContainer) arg;
					matList.Clear();
					initData();
					needRefrsh = true;
				}
			}
		}

		/// <summary>
		/// The picker's list replaces matList as a whole instead of being merged into it.
		/// </summary>
		protected virtual void onMatSelectClick( object arg )
		{
			if( arg != null ){
				matList = (List<HeroContainer>) arg;
				needRefrsh = true;
			}
		}

		/// <summary>
		/// Builds a preview hero with the same ID, rank, equipment and power level, adds the merge
		/// exp and derives its level. For example, current exp 900 plus a gain of 300 gives a
		/// preview at 1200 exp and the level getHeroLevel returns for 1200.
		/// </summary>
		protected virtual void updateMatInfo()
		{
			if( matList != null && matList.Count > 0 && ccb != null ){
				var heroMatList = matList.Select( h => h.Hero ).ToList();
				int cost = Calculation.Instance().GetHeroMergeCost( heroContainer.Hero, heroMatList );
				int exp = Calculation.Instance().GetHeroMergeExp( heroMatList );
				HeroContainer h = HeroUtils.convertToHeroContainer( heroContainer.Hero.Data.HeroID, heroContainer.Hero.Exp, 0, null, 0 );
				h.Hero.Rank = heroContainer.Hero.Rank;
				h.Hero.EquipList = heroContainer.Hero.EquipList.ToList();
				int level = HeroUtils.getHeroLevel( (heroContainer.Hero.Exp + exp), heroContainer );
				h.Hero.Level = level;
				h.Hero.Exp += exp;
				h.Hero.PowerLevel = heroContainer.Hero.PowerLevel;
				initPlus( heroContainer, h );
				ccb.setTotalCost( cost );
				ccb.setGainExp( String.Empty + exp );
				totalCost = cost;
				totalExp = exp;
			}else{
				// With no materials, all gain labels, the cost and the gained exp are reset to
				// blank or zero.
				initPlus( null, null );
				ccb.setTotalCost( 0 );
				ccb.setGainExp( String.Empty + 0 );
			}
		}

		/// <summary>
		/// Rebuilds one icon per material from the first atlas prefab, with colliders off so the
		/// icons ignore taps. updateGroup replaces the previous icons, so an empty list clears
		/// them.
		/// </summary>
		protected virtual void initMat()
		{
			if( matList != null ){
				if( ccb != null ){
					List<GameObject> items = new List<GameObject>();
					foreach( HeroContainer hero in matList ){
						int heroId = hero.Hero.Data.HeroID;
						int itemIdx = 0;
						GameObject item = Instantiate( heroItems[itemIdx] ) as GameObject;
						if( item != null ){
							item.collider.enabled = false;
							HeroHeadComponent comp = item.GetComponent<HeroHeadComponent>();
							comp.setHero( hero );
							items.Add( item );
						}
					}
					ccb.updateGroup( items );
				}
			}
		}

		/// <summary>
		/// Only a positive level gain is shown, as "+n", and anything else blanks the label.
		/// </summary>
		protected virtual void setLvPlus( int lvPlus )
		{
			if( lvPlus > 0 ){
				ccb.setHeroLvPlus( "+" + lvPlus );
			}else{
				ccb.setHeroLvPlus( string.Empty );
			}
		}

		/// <summary>
		/// Each stat label shows newHero minus oldHero only when the difference is positive, for
		/// example 540 and 500 max HP show "+40", while a zero or negative change leaves the label
		/// blank.
		/// </summary>
		protected void initPlus( HeroContainer oldHero, HeroContainer newHero )
		{
			if( oldHero == null ){
				ccb.setHeroLvPlus( string.Empty );
				ccb.setHeroLifePlus( string.Empty );
				ccb.setHeroAtkPlus( string.Empty );
				ccb.setSpellAtkPlus( string.Empty );
				ccb.setHeroExpPlus( string.Empty );
				ccb.setHeroPowerPlus( string.Empty );
			}else{
				int lvPlus = newHero.Hero.Level - oldHero.Hero.Level;
				setLvPlus( lvPlus );

				int hpPlus = CYMEZO.Game.HeroHelper.GetAttributeValue( newHero.Hero, AttributeType.MaxHitPoint ) - CYMEZO.Game.HeroHelper.GetAttributeValue( oldHero.Hero, AttributeType.MaxHitPoint );
				if( hpPlus > 0 ){
					ccb.setHeroLifePlus( "+" + hpPlus );
				}else{
					ccb.setHeroLifePlus( string.Empty );
				}
				int atkPlus = CYMEZO.Game.HeroHelper.GetAttributeValue( newHero.Hero, AttributeType.PhysicalAttack ) - CYMEZO.Game.HeroHelper.GetAttributeValue( oldHero.Hero, AttributeType.PhysicalAttack );
				if( atkPlus > 0 ){
					ccb.setHeroAtkPlus( "+" + atkPlus );
				}else{
					ccb.setHeroAtkPlus( string.Empty );
				}
				int spellPlus = CYMEZO.Game.HeroHelper.GetAttributeValue( newHero.Hero, AttributeType.SpellAttack ) - CYMEZO.Game.HeroHelper.GetAttributeValue( oldHero.Hero, AttributeType.SpellAttack );
				if( spellPlus > 0 ){
					ccb.setSpellAtkPlus( "+" + spellPlus );
				}else{
					ccb.setSpellAtkPlus( string.Empty );
				}

				int newPower = Calculation.Instance().CalculateHeroPower( newHero.Hero );
				int oldPower = Calculation.Instance().CalculateHeroPower( oldHero.Hero );
				int powerPlus = newPower - oldPower;
				if( powerPlus > 0 ){
					ccb.setHeroPowerPlus( "+" + powerPlus );
				}else{
					ccb.setHeroPowerPlus( string.Empty );
				}
				int expPlus = ( newHero.Hero.Exp - oldHero.Hero.Exp );
				if( expPlus > 0 ){
					ccb.setHeroExpPlus( "+" + expPlus );
				}else{
					ccb.setHeroExpPlus( string.Empty );
				}
			}
		}

		/// <summary>
		/// Draws the current hero's base stats and resets the cost and gained exp. At max level the
		/// exp bar gets the flag form instead of in-level progress.
		/// </summary>
		protected virtual void initData()
		{
			if( ccb != null ){
				if( heroContainer != null ){
					Hero h = heroContainer.Hero;
					
					ccb.setHeroName( h.Data.Name );
					if( h.PowerLevel > 0 ){
						ccb.setHeroLv( h.Level, Calculation.Instance().GetHeroMaxLevel( h.HeroID, h.Mob.MobID, h.PowerLevel ), true );
					}else{
						ccb.setHeroLv( h.Level, Calculation.Instance().GetHeroMaxLevel( h.HeroID, h.Mob.MobID, h.PowerLevel ), false );
					}
					ccb.setHeroAtk( CYMEZO.Game.HeroHelper.GetAttributeValue( h, AttributeType.PhysicalAttack ) );
					ccb.setHeroLife( CYMEZO.Game.HeroHelper.GetAttributeValue( h, AttributeType.MaxHitPoint ) );
					ccb.setSpellAtk( CYMEZO.Game.HeroHelper.GetAttributeValue( h, AttributeType.SpellAttack ) + String.Empty );
					ccb.setHeroProp( (int) h.Mob.PrimeType - 1 );
					ccb.setRankImg( h.Rank );
					int power = Calculation.Instance().CalculateHeroPower( heroContainer.Hero );
					ccb.setHeroPower( power );
					ccb.setTotalCost( 0 );
					ccb.setGainExp( String.Empty + 0 );
					if( h.Level >= Calculation.Instance().GetHeroMaxLevel( h.HeroID, h.Mob.MobID, h.PowerLevel ) ){
						ccb.setHeroExp( 0, 0, true );
					}else{
						shopHeroExp( h, h.Exp );
					}
					// A model is created only when no holder exists, so redraws during animation
					// or skip reuse the current model.
					if( heroPos == null ){
						heroPos = new GameObject();
						heroPos.layer = UI_LAYER;
						UIPanel uip = heroPos.AddComponent<UIPanel>();
						uip.depth = 5;
						heroPos.transform.localPosition = HERO_TARGET_POS;
						NMainUnitFactory uf = new NMainUnitFactory();
						// onLoadHeroFinish runs once the model is loaded and places it under
						// heroPos.
						Transform hero = uf.createHero( heroContainer, heroPos.transform, UI_LAYER, 2.3f, true, 0, true, onLoadHeroFinish, BattleUnitState.IDLE, false, 5f, 10f, false, false, 3000 );
						UIHeroDetail heroBlood = hero.GetComponentInChildren<UIHeroDetail>();
						heroBlood.uiRoot.transform.localScale = new Vector3( heroBlood.uiRoot.transform.localScale.x * 0.8f, heroBlood.uiRoot.transform.localScale.y * 0.8f , heroBlood.uiRoot.transform.localScale.z * 0.8f );
						heroBlood.uiRoot.transform.localPosition = new Vector3( 0.03f, 0.57f, 0);
						heroBlood.level.gameObject.SetActive(false);
						heroBlood.AllowFrameClick(false);
						WaitingManager.getInstance().UIWaiting( false );
						initHeroDone = false;
					}
				}else{
					ccb.setHeroName( string.Empty );
					ccb.setHeroProp( 0 );
					ccb.setHeroLv( 0, 0, false );
					ccb.setHeroLvPlus( string.Empty );
					ccb.setHeroLife( 0 );
					ccb.setHeroLifePlus( string.Empty );
					ccb.setHeroAtk( 0 );
					ccb.setHeroAtkPlus( string.Empty );
					ccb.setSpellAtk( string.Empty );
					ccb.setSpellAtkPlus( string.Empty );
					ccb.setHeroExp( 0, 0, true );
					ccb.setHeroExpPlus( string.Empty );
					ccb.setHeroPower( 0 );
					ccb.setHeroPowerPlus( string.Empty );
					ccb.setTotalCost( 0 );
				}
			}
		}

		/// <summary>
		/// The loaded object's parent is moved under heroPos, reset to the origin at unit scale,
		/// and turned 165 degrees about the Y axis.
		/// </summary>
		void onLoadHeroFinish( GameObject obj )
		{
			initHeroDone = true;
			if( obj != null ){
				obj.transform.parent.parent = heroPos.transform;
				obj.transform.parent.localPosition = Vector3.zero;
				obj.transform.parent.localRotation = Quaternion.AngleAxis( 165, new Vector3(0,1,0) );
				obj.transform.parent.localScale = Vector3.one;
			}
		}

		/// <summary>
		/// Ends the animation at once by redrawing from heroContainer, which already holds the
		/// server's result, and removes the bar effect.
		/// </summary>
		protected void onSkipClick( object arg )
		{
			if( isAnimOn ){
				isAnimOn = false;
				initData();
				initPlus( null, heroContainer );
				ccb.showSkip( false );
				if( ExpEfx != null ){
					GameObject.Destroy( ExpEfx );
				}
			}
		}

		/// <summary>
		/// Handles the HeroMerge notification: msg[0] is the merged hero, and an optional msg[2]
		/// double picks one of three success effects (at least 2, at least 1.5, below that).
		/// </summary>
		[Observer(NotifyType.HeroMerge)]
		public virtual void updateList( GameEvent evt )
		{
			ClientNotifier.Instance().Unbind(this);
			WaitingManager.getInstance().StopConnecting();
			object[] msg = evt.getArgs();
			
			HeroContainer oldHero = heroContainer;
			HeroContainer hc = new HeroContainer( (Hero) msg[0] );
			heroContainer = hc;
			matList.Clear();
			// matList is empty at this point, so this clears the material icons.
			initMat();
			// Aims for about 50 frames of animation, with a floor of 1 per frame. For example, a
			// gain of 1200 exp gives 24 per frame.
			expStep = Mathf.Max( (hc.Hero.Exp - srcHero.Hero.Exp) / 50, 1 );
			targetHero = new HeroContainer( HeroHelper.GetHeroClone( srcHero.Hero ) );
			totalExp = Mathf.Max( hc.Hero.Exp - srcHero.Hero.Exp, 0 );
			if( msg.Length > 2 ){
				double lifeCnt = (double) msg[2];
				if( lifeCnt >= 2d ){
					successEfx = Instantiate( Resources.Load("FX/UI-juanzhou-wujiang3") ) as GameObject;
				}else if( lifeCnt >= 1.5d ){
					successEfx = Instantiate( Resources.Load("FX/UI-juanzhou-wujiang2") ) as GameObject;
				}else{
					successEfx = Instantiate( Resources.Load("FX/UI-juanzhou-wujiang1") ) as GameObject;
				}
				successEfx.transform.parent = window.transform;
				successEfx.transform.localPosition = Vector3.zero;
				successEfx.transform.localScale = Vector3.one;
				// The effect's destroy callback starts the animation; when no msg[2] is sent,
				// onSuccessOver starts it at once.
				successEfx.GetComponent<DelayedDestroyController>().SetOnDestory( onSuccessOver );
				WaitingManager.getInstance().UIWaiting( false );
			}else{
				onSuccessOver();
			}
			// Scales the cost countdown to finish with the exp countdown. With a preview cost of
			// 6000, 1200 exp and a step of 24, the cost drops by 120 per frame.
			costStep = (int) ( expStep * ( (float) totalCost / (float) totalExp ) ); 
		}

		/// <summary>
		/// Starts the per-frame animation and shows the skip button.
		/// </summary>
		void onSuccessOver()
		{
			isAnimOn = true;
			ccb.showSkip( true );
			if( successEfx != null ){
				GameObject.Destroy( successEfx );
			}
			WaitingManager.getInstance().StopUIWaiting();
		}

		/// <summary>
		/// Advances one step per frame and returns early while the level-up effect object is
		/// non-null, which holds the bar during that effect.
		/// </summary>
		void onLevelUpAnim()
		{
			if( efx != null )
				return;
			if( ExpEfx != null ){
				GameObject.Destroy( ExpEfx );
			}
			// Threshold for the next level, compared against the clone's total Exp.
			int levelExp = Calculation.Instance().GetLevelExp( targetHero.Hero.Level + 1, ExpType.Curve, targetHero.Hero.Data.ExpCurve, 100 );
			// On reaching the threshold, the clone gains a level, the gain labels are redrawn
			// against srcHero, and the level-up and bar effects are attached.
			if( targetHero.Hero.Exp >= levelExp ){
				targetHero.Hero.Level++;
				expLevelUpSound = null;
				expLevelUpSound = AudioManager.getInstance().PlaySound( AudioConstants.SOUND_HEROLEVELUP, false );
				initPlus( srcHero, targetHero );
				if( this.efx == null ){
					this.efx = Instantiate( Resources.Load( "FX/renwu-shengji" ) ) as GameObject;
				}
				this.efx.transform.parent = heroPos.transform.GetChild(0);
				this.efx.transform.localPosition = Vector3.zero;
				if( ExpEfx == null ){
					ExpEfx = Instantiate( Resources.Load( "FX/jingyantiao" ) ) as GameObject;
				}
				ExpEfx.transform.parent = ccb.sliderExp.transform;
				ExpEfx.transform.localPosition = Vector3.zero;
				ExpEfx.transform.localScale = Vector3.one;
			}else{
				totalCost = Math.Max( 0, totalCost - costStep );
				totalExp = Math.Max( 0, totalExp - expStep );
				ccb.setTotalCost( totalCost );
				ccb.setGainExp( String.Empty + totalExp ); 				
				// Clamps to the threshold so the bar stops on the level boundary and the level-up
				// happens next frame. For example, 980 plus 24 against 1000 becomes 1000, not
				// 1004.
				if( targetHero.Hero.Exp + expStep > levelExp ){
					targetHero.Hero.Exp = levelExp;
				}else{
					targetHero.Hero.Exp += expStep;
				}
				
				if( expLevelSound == null || !expLevelSound.isPlaying ){
					expLevelSound = null;
					expLevelSound = AudioManager.getInstance().PlaySound( AudioConstants.SOUND_EXPLEVELUP, false );
				}

				// Stops when the clone reaches the server's exp or its max level, then redraws
				// from the real hero.
				if( targetHero.Hero.Exp >= heroContainer.Hero.Exp || targetHero.Hero.Level >= targetHero.Hero.MaxLevel ){
					initData();
					initPlus( null, heroContainer );
					isAnimOn = false;
					ccb.showSkip( false );
				}else{
					shopHeroExp( targetHero.Hero, targetHero.Hero.Exp );
				}
			}
		}

		/// <summary>
		/// Shows progress within the current level. For example, if the level starts at 1000 total
		/// exp and the next one at 1500, 1200 exp is drawn as 200 of 500.
		/// </summary>
		void shopHeroExp( Hero hero, int heroExp )
		{
			if( ccb != null ){
				int totalLvExp = HeroHelper.getTotalLevelExp( hero );
				int levelExp = heroExp - totalLvExp;
				int levelUpExp = Calculation.Instance().GetLevelExp( hero.Level + 1, ExpType.Curve, hero.Data.ExpCurve, 100 );
				int leftExp = levelUpExp - totalLvExp;
				ccb.setHeroExp( levelExp, leftExp, false );
			}
		}
	}
}
