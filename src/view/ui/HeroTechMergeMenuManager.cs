/*
 * Runs a screen that raises one skill of a chosen hero by consuming material heroes. open (or
 * reopen) asks the UI manager to instantiate the menu, background and hero-head prefabs, and each
 * instantiation callback sets its own loaded flag. Update redraws the material row and the cost
 * and experience figures only once all three flags are set and needRefrsh is raised. The picker,
 * auto-select and remove clicks only replace matList and raise needRefrsh. Confirming sends the
 * upgrade request and binds this object to ClientNotifier. The heroUpgradeSkill observer then
 * plays a result effect, after which Update steps a cloned skill once per frame to animate the
 * experience bar and level-ups.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using COTK;
using modelFactory;
using model;
using model.hero;
using COTK.Controllers;
using COTK.Helpers;
using utils;
using CYMEZO.UIData;
using CYMEZO.Game;
using DrasaNia.Framework;
using System.Linq;
using ui;

namespace view.ui
{
    public class HeroTechMergeMenuManager : NUIManager
    {
		protected const string UI_PREFAB = "UIHeroMergePanel";
		protected const string BG_PREFAB = "UIFullBG";
        protected const string HEROITEM_PREFAB = "heroHeadPrefab";
        /// <summary>
        /// Head-prefab component whose atlasPrefab array supplies the templates that initMat clones
        /// for each material head.
        /// </summary>
        protected HeroHeadPrefab heroList;

        /// <summary>
        /// Layer given to the hero model holder and passed to the unit factory, so the model
        /// renders alongside the UI.
        /// </summary>
        protected const int UI_LAYER = 10;

        /// <summary>
        /// Local position of the model holder while visible; hide parks it at y=3000 and reopen
        /// moves it back here.
        /// </summary>
        protected static readonly Vector3 HERO_TARGET_POS = new Vector3(-0.54f, -0.63f, 1f);

        protected UIHeroMergeMenu menu;
        protected GameObject window;
        protected GameObject windowBG;

        /// <summary>
        /// These three flags gate the refresh in Update; hide clears MenuLoaded, so no refresh runs
        /// until onInstantiated sets it again.
        /// </summary>
        protected bool MenuLoaded = false;
        protected bool BGLoaded = false;
        protected bool HeadLoaded = false;
        /// <summary>
        /// close is ignored while this is false; initData clears it when it starts creating a model
        /// and onLoadHeroFinish sets it.
        /// </summary>
        private bool initHeroDone = false;
        protected HeroContainer heroContainer = null;
		/// <summary>
		/// Heroes to consume, in slot order; onMatClick uses a slot index to remove an entry from
		/// this list.
		/// </summary>
		protected List<HeroContainer> matList = new List<HeroContainer>();
        protected GameObject[] heroItems;
        protected GameObject playerHead;

        /// <summary>
        /// Raised by every material change and consumed by at most one refresh per frame in Update.
        /// </summary>
        protected bool needRefrsh = false;

        protected GameObject heroPos;

        /// <summary>
        /// Per-frame experience and cost decrements for the animation, recomputed in
        /// heroUpgradeSkill from the server's result.
        /// </summary>
        protected int expStep = 10;
        protected int costStep = 10;
        protected bool isAnimOn = false;
        protected AudioSource expLevelSound;
        protected AudioSource expLevelUpSound;
        protected GameObject efx;
        protected GameObject ExpEfx;
        /// <summary>
        /// Last previewed cost and gain; during the animation both count down toward zero on
        /// screen.
        /// </summary>
        protected int totalCost = 0;
        protected int totalExp = 0;
        /// <summary>
        /// Live skill read from the hero; srcSkill is a deep copy taken before the request, so the
        /// animation steps the copy and leaves the live skill alone.
        /// </summary>
        protected MobSkill skill;
        protected MobSkill srcSkill;
        /// <summary>
        /// Level of the copy when the request was sent, used as the base of the "+N" label during
        /// the animation.
        /// </summary>
        protected int srcLevel;
        /// <summary>
        /// Cumulative experience at which the animation stops: the copy's experience plus the
        /// experience the server reports.
        /// </summary>
        protected int targetExp;
        private SkillType skillType;
        private GameObject successEfx;

        void Update()
        {
            //refresh params
            if (needRefrsh && MenuLoaded && BGLoaded && HeadLoaded)
            {
                // Cleared first, so a flag raised by a click during this refresh is not lost.
                needRefrsh = false;

				// initMat rebuilds the head icons, then updateMatInfo recomputes cost, gain and
				// the level preview from the same matList.
				initMat();
				updateMatInfo();
            }

            if (isAnimOn)
            {
                // One animation step per frame; onLevelUpAnim itself does nothing while a level-up
                // effect object exists.
                onLevelUpAnim();
            }
        }

        private void onOpenCompleted(GameObject go)
		{
        }
		
		/// <summary>
		/// Runs when the menu prefab is instantiated; menu must be assigned before initData, which
		/// writes every label through it.
		/// </summary>
		protected virtual void onInstantiated(GameObject window)
        {
            this.window = window;
            
            if(this.window != null)
            {
				menu = this.window.GetComponent<UIHeroMergeMenu>();
				initData();

				// With no materials, initPlus(-1, 0) blanks the "+N" label rather than showing a
				// zero preview.
				if (matList == null || matList.Count == 0)
				{
					initPlus(-1, 0);
				}

                menu.registMatClick(new OnEvent(onMatClick));
                menu.registConfirmClick(new OnEvent(onConfirmClick));
                menu.registBackClick(new OnEvent(close));
                menu.registSelectClick(new OnEvent(onAutoSelectClick));

                menu.registSkipClick(new OnEvent(onSkipClick));
                menu.showAuto(false);

                // Only the skill section of this panel is shown; the merge section stays hidden.
                NGUItools.ShowGameObject(menu.rootMergeRef, false, 0);
                NGUItools.ShowGameObject(menu.rootSkillRef, true, 0);
				
                MenuLoaded = true;
                // Requests a first material refresh, which Update runs once the background and
                // head prefabs are also loaded.
                needRefrsh = true;
            }
        }
		
        /// <summary>
        /// Pauses the main camera and hides the main menu bars while the screen is up; destory
        /// restores all three.
        /// </summary>
        protected void onBgInstantiated(GameObject windowBG)
        {
            this.windowBG = windowBG;

            if (this.windowBG != null)
            {
                UIFullBGMenu bgMenu = this.windowBG.GetComponent<UIFullBGMenu>();

                BGLoaded = true;

                GameManager.getInstance().pauseMainCamera();
                UIDataManager.getInstance().getMainMenu().setOtherBarVisiable(false);
                UIDataManager.getInstance().getMainMenu().setHeadBarVisiable(false);
            }
        }

        protected void onHeroItemInstantiated(GameObject heroItem)
        {
            if (heroItem != null)
            {
                heroList = heroItem.GetComponent<HeroHeadPrefab>();
                // initMat always clones element 0 of this array, so it must hold at least one
                // prefab before a refresh runs.
                heroItems = heroList.atlasPrefab;

                HeadLoaded = true;
            }
        }

        public override void close(object arg)
        {
            // Closing is refused while the hero model is still loading, so onLoadHeroFinish never
            // reparents into a torn-down screen.
            if (!initHeroDone)
            {
                return;
            }

            base.close(arg);
        }

        /// <summary>
        /// arg must be a List&lt;object&gt; with at least three entries: the hero container, the
        /// skill type boxed as an int, and an optional background object; a shorter list throws on
        /// indexing.
        /// </summary>
        public override void open(object arg)
        {
			GameObject bgPrefab = null;
            if (arg != null)
            {
                List<object> args = (List<object>)arg;
                if(args[0] != null)
                {
                    heroContainer = (HeroContainer)args[0];
                }
                if (args[1] != null)
                {
                    skillType = (SkillType)(int)args[1];
                }
				if (args[2] != null)
				{
					bgPrefab = (GameObject)args[2];
				}
            }

			
			// A background passed in is reused: isHasBG stops destory from closing it, and
			// onBgInstantiated is called directly because no instantiation callback will fire for
			// it.
			windowBG = bgPrefab;
			if (windowBG == null)
			{
				UIManager.getInstance().openUI(new string[] { UI_PREFAB, BG_PREFAB, HEROITEM_PREFAB },
                                           new OnOpenComplete(onOpenCompleted),
                                           new OnInstantiateOver[] { new OnInstantiateOver(onInstantiated), new OnInstantiateOver(onBgInstantiated), new OnInstantiateOver(onHeroItemInstantiated) },
                                           anchor, true);
			}
			else
			{
				isHasBG = true;
				onBgInstantiated(windowBG);
				UIManager.getInstance().openUI(new string[] { UI_PREFAB, HEROITEM_PREFAB },
                                           new OnOpenComplete(onOpenCompleted),
                                           new OnInstantiateOver[] { new OnInstantiateOver(onInstantiated), new OnInstantiateOver(onHeroItemInstantiated) },
                                           anchor, true);
			}
        }


        /// <summary>
        /// The UI is instantiated again only when a background object is still held; in either case
        /// the model holder is moved back into view.
        /// </summary>
        public override void reopen(object arg)
        {
			if (windowBG != null)
			{
				onBgInstantiated(windowBG);
				UIManager.getInstance().openUI(new string[] { UI_PREFAB, HEROITEM_PREFAB },
                                           new OnOpenComplete(onOpenCompleted),
                                           new OnInstantiateOver[] { new OnInstantiateOver(onInstantiated), new OnInstantiateOver(onHeroItemInstantiated) },
                                           anchor, true);
			}

            if (heroPos != null)
            {
                heroPos.transform.localPosition = HERO_TARGET_POS; 
            }
		}

        /// <summary>
        /// Stops the animation, destroys effects and the model holder, and closes the menu and head
        /// prefab before restoring the camera and bars.
        /// </summary>
        public override void destory(object arg)
        {
            isAnimOn = false;
            if (menu != null)
            {
                menu.showSkip(false);
            }
            if (efx != null)
            {
                Destroy(efx);
            }
            if (ExpEfx != null)
            {
                Destroy(ExpEfx);
            }
            if (successEfx != null)
            {
                Destroy(successEfx);
            }

            if (heroList != null)
            {
                heroList.close();
            }
            if (heroPos != null)
            {
                Destroy(heroPos);
            }
            if (menu != null)
            {
                // Passing an empty list clears the material row before the menu closes.
                menu.updateGroup(new List<GameObject>());
                menu.close();
            }
            
            // The background is closed only when this screen instantiated it, not when it came in
            // through open's arguments.
            if (!isHasBG && windowBG != null)
            {
                UIFullBGMenu bgMenu = windowBG.GetComponent<UIFullBGMenu>();
                bgMenu.close();
            }
            GameManager.getInstance().restoreMainCamera();
            UIDataManager.getInstance().getMainMenu().setOtherBarVisiable(true);
            UIDataManager.getInstance().getMainMenu().setHeadBarVisiable(true);
            
            // Destroying the manager's own GameObject last, after every call that still goes
            // through its fields.
            Destroy(gameObject);
        }

        /// <summary>
        /// Unlike destory, this keeps the background and the model holder and only moves the model
        /// off screen. menu is nulled and MenuLoaded cleared, so Update stays idle until the menu
        /// is instantiated again.
        /// </summary>
        public override void hide(object arg)
        {
            isAnimOn = false;

            if (menu != null)
            {
                menu.showSkip(false);
                menu.close();
                menu = null;
                MenuLoaded = false;
            }

            if (heroList != null)
            {
                heroList.close();
            }
            
            if (efx != null)
            {
                Destroy(efx);
            }
            if (ExpEfx != null)
            {
                Destroy(ExpEfx);
            }

            if (heroPos != null)
            {
                heroPos.transform.localPosition = new Vector3(0, 3000, 0);
            }
        }
        
        /// <summary>
        /// Replaces the selection with the list HeroHelper builds for the current hero and skill;
        /// heroContainer must be set, because its Hero is read directly.
        /// </summary>
        protected virtual void onAutoSelectClick(object arg)
        {
            matList.Clear();
            matList = HeroHelper.GetAutoHeroSkillFeedList(heroContainer.Hero, skill);
            
            needRefrsh = true;
        }
		
		/// <summary>
		/// Joins the material IDs with ";" (three materials A, B and C give "A;B;C") and checks
		/// money through the main menu before anything is sent. A skill already at its last level
		/// (Level &gt;= TotalLevel - 1, e.g. index 9 of 10) gets a message with no callback, so
		/// nothing is sent. A material of type Hero with StarLevel 3 or more opens a warning whose
		/// confirm callback is doMerge with objs. Otherwise the request goes out at once.
		/// </summary>
		protected virtual void onConfirmClick(object arg)
		{
            if (heroContainer != null)
            {
                if (matList.Count > 0)
                {
                    bool firstItem = true;
                    string matIDs = string.Empty;
                    foreach (HeroContainer item in matList)
                    {
                        if (firstItem)
                        {
                            matIDs = string.Empty + item.Hero.UniqueID;
                            firstItem = false;
                        }
                        else
                        {
                            matIDs = matIDs + ";" + item.Hero.UniqueID;
                        }
                    }

                    object[] objs = new object[] { matIDs, heroContainer.Hero.UniqueID };

                    List<Hero> selectedHeros = matList.Select(h => h.Hero).ToList();
                    int moneyCost = Calculation.Instance().GetHeroUpgradeSkillCost(skill, selectedHeros.Count);
                    if (UIDataManager.getInstance().getMainMenu().checkHaveEnoughResource(moneyCost, GameValueType.Money, true))
                    {
                        if (skill.Level >= (skill.Data.TotalLevel - 1))
                        {
                            MessageBoxManager.getInstance().Choose(TxtConstants.TXT_TRUEEAT,
                                                                   TxtConstants.TXT_HEROLVMAXEAT,
                                                                   TxtConstants.TXT_YES,
                                                                   TxtConstants.TXT_NO,
                                                                   null, null, null,
                                                                   (int)msgBoxButton.msgBoxButton_yesAndNo);
                        }
                        else if (selectedHeros.Find(h => h.Data.StarLevel >= 3 && h.Data.Type == HeroType.Hero) != null)
                        {
                            MessageBoxManager.getInstance().Choose(TxtConstants.TXT_ATTENTION,
                                                                   TxtConstants.TXT_WANING_USERAREHERO,
                                                                   TxtConstants.TXT_CONFIRM,
                                                                   string.Empty,
                                                                   doMerge,
                                                                   null, objs,
                                                                   (int)msgBoxButton.msgBoxButton_yesOrNo);
                        }
                        else
                        {
                            doMerge(objs);
                        }
                    }
                }
                else
                {
                    MessageBoxManager.getInstance().Choose(TxtConstants.TXT_TRUEEAT,
                                                                    TxtConstants.TXT_PLEASECHOOSEMERGEMAT,
                                                                    TxtConstants.TXT_YES,
                                                                    TxtConstants.TXT_NO,
                                                                    null, null, null,
                                                                    (int)msgBoxButton.msgBoxButton_yesAndNo);
                }
            }
            else
            {
                MessageBoxManager.getInstance().Choose(TxtConstants.TXT_TRUEEAT,
                                                                TxtConstants.TXT_PLEASECHOOSEMERGEHERO,
                                                                TxtConstants.TXT_YES,
                                                                TxtConstants.TXT_NO,
                                                                null, null, null,
                                                                (int)msgBoxButton.msgBoxButton_yesAndNo);  
            }
		}

        private void doMerge(object[] hobj)
        {
            // Cloned before the request so the animation starts from the pre-upgrade level and
            // experience, whatever happens to the live skill afterwards.
            srcSkill = DrasaNia.Framework.SerializationHelper.DeepClone<MobSkill>(skill);

            string matlist = (string)hobj[0];
            Guid heroID = (Guid)hobj[1];

            // Binding lets the HeroUpgradeSkill observer below receive the response; the handler
            // unbinds and stops the connecting indicator.
            ClientNotifier.Instance().Bind<HeroTechMergeMenuManager>(this);
            WaitingManager.getInstance().StartConnecting();

            DataSender.UpgradeSkill(heroID, skill.SkillID, matlist);
        }
		
		/// <summary>
		/// arg is a slot index as a string; int.Parse throws on anything non-numeric. With two
		/// materials, slot "1" removes the second, while slot "3" opens the picker with the hero,
		/// the current list, onMatSelectClick, the background and the skill.
		/// </summary>
		protected virtual void onMatClick(object arg)
		{
            if (heroContainer == null)
            {
                return;
            }

            if (arg == null)
            {
                return;
            }

            int index = int.Parse((string)arg);

            if (index < matList.Count)
            {
                matList.RemoveAt(index);
                needRefrsh = true;
            }
            else
            {
                object[] data = new object[5];
                data[0] = heroContainer;
                data[1] = matList;
                data[2] = new OnEvent(onMatSelectClick);
				data[3] = windowBG;
                data[4] = skill;

                MainUIManager.getInstence().pushWindows("prefabs/menuControl/HeroTechMergeListControl", data);

            }
		}

        /// <summary>
        /// Choosing a different hero destroys the current model and clears the materials; heroPos
        /// is nulled so that initData builds a model for the new hero.
        /// </summary>
        private void onHeroSelectClick(object arg)
        {
            if (arg != null)
            {
                HeroContainer selectedHero = (HeroContainer)arg;

                if (heroContainer != selectedHero)
                {
                    Destroy(heroPos);
                    heroPos = null;
                    heroContainer = (HeroContainer)arg;
                    matList.Clear();
                    initData();
                    needRefrsh = true;
                }
            }
        }
        
        protected void onMatSelectClick(object arg)
        {
            if (arg != null)
            {
                // The list returned by the picker replaces matList as a whole instead of being
                // merged into it.
                matList = (List<HeroContainer>)arg;
                needRefrsh = true;
            }
        }

        /// <summary>
        /// Previews cost, gained experience and the level reached. The "+N" label compares the
        /// current level with the level SkillHelper computes for the current experience plus the
        /// gain; level 2 rising to 4 shows "+2".
        /// </summary>
        protected virtual void updateMatInfo()
        {
            if (matList != null && matList.Count > 0 && menu != null)
            {
                List<Hero> selectedHeros = matList.Select(h => h.Hero).ToList();
                int moneyCost = Calculation.Instance().GetHeroUpgradeSkillCost(skill, matList.Count);
                int expAdd = Calculation.Instance().GetHeroUpgradeSkillExp(selectedHeros, skill.SkillID);

                
                initPlus(skill.Level, SkillHelper.GetMobSkillLevel(skill, expAdd + skill.Exp));

                menu.setTotalCost(moneyCost);
                menu.setGainExp(string.Empty + expAdd);
                // Kept for the animation, which counts these totals down and derives costStep from
                // their ratio.
                totalCost = moneyCost;
                totalExp = expAdd;
            }
            else
            {
                initPlus(0, 0);
                menu.setTotalCost(0);
                menu.setGainExp(string.Empty + 0);
            }
        }

        /// <summary>
        /// One head is cloned per material and given that hero; its collider is turned off so the
        /// heads in the row do not take clicks.
        /// </summary>
        protected virtual void initMat()
        {
            if (matList != null && menu != null)
            {
                List<GameObject> matItems = new List<GameObject>();

                foreach(var item in matList)
                {
                    int heroID = item.Hero.Data.HeroID;
                    int heroPic = 0;
                    GameObject head = Instantiate(heroItems[heroPic]) as GameObject;

                    if (head != null)
                    {
                        head.collider.enabled = false;
                        HeroHeadComponent hero = head.GetComponent<HeroHeadComponent>();
                        hero.setHero(item);

                        matItems.Add(head);
                    }
                }
                
                menu.updateGroup(matItems);
            }
        }

        /// <summary>
        /// Zero or negative differences show an empty label instead of "+0".
        /// </summary>
        protected virtual void setLvPlus(int lvPlus)
        {
            if (lvPlus > 0)
            {
                menu.setSkillLvPlus("+" + lvPlus);
            }
            else
            {
                menu.setSkillLvPlus(string.Empty);
            }
        }

        /// <summary>
        /// A negative oldSkill means "no preview" and blanks the label; otherwise the label shows
        /// newSkill minus oldSkill.
        /// </summary>
        protected void initPlus(int oldSkill, int newSkill)
        {
            if (oldSkill < 0)
            {
                menu.setSkillLvPlus(string.Empty);
            }
            else
            {
                int plus = newSkill - oldSkill;
                setLvPlus(plus);
            }
        }

		/// <summary>
		/// Fills the labels from the live skill, whose Level is zero-based and shown as Level + 1
		/// of TotalLevel. At the last level the experience bar is set with zeros and the capped
		/// flag; otherwise it shows progress within the current level.
		/// </summary>
		protected virtual void initData()
        {
            if (menu != null)
            {
                if (heroContainer != null)
                {    
                    Hero heroElement = heroContainer.Hero;
                    HeroSource heroElementData = heroContainer.Hero.Data;
                    MobSource heroElementBase = heroContainer.Hero.Mob;

                    skill = HeroHelper.GetHeroSkillByType(heroElement, skillType);
                    if (skill == null)
                    {
                        // A hero without a skill of this type leaves the labels and the model
                        // untouched.
                        return;
                    }
                    SkillSource skillSource = SourceCache<SkillSource>.GetSource(skill.SkillID);
                   
                    if(skillSource.Name != null)
                    {
                        menu.setTechName(skillSource.Name + "(Lv." + (skill.Level + 1) + ")");
                        menu.setTechDesc(skillSource.Description);
                    }

                    int cost = SkillHelper.GetSkillCost(skillSource, skill.Level);
                    if (cost > 0)
                    {
                        NGUItools.ShowGameObject(menu.ImgTechCost, true, 0);
                        menu.setTechCost(string.Empty + cost);
                    }
                    else
                    {
                        NGUItools.ShowGameObject(menu.ImgTechCost, false, 0);
                    }

                    menu.setSkillLv(skill.Level + 1, skill.Data.TotalLevel);
                    menu.setTotalCost(0);
                    menu.setGainExp(string.Empty + 0);
                    if (skill.Level >= (skill.Data.TotalLevel - 1))
                    {
                        menu.setSkillExp(0, 0, true);
                    }
                    else
                    {
                        showSkillExp(skill, skill.Exp);
                    }
                    

                    // The tip comes from the same Level + 1 index as the displayed level.
                    string descript = skill.Data.GetTip(skill.Level + 1);
                    menu.setTechADD(descript);


                    // The model is created only once per hero; onHeroSelectClick nulls heroPos to
                    // force a rebuild.
                    if (heroPos == null)
                    {
                        heroPos = new GameObject();
                        heroPos.layer = UI_LAYER;
                        UIPanel uipanel = heroPos.AddComponent<UIPanel>();
                        uipanel.depth = 5;
                        heroPos.transform.localPosition = HERO_TARGET_POS;

                        NMainUnitFactory fac = new NMainUnitFactory();
                        // onLoadHeroFinish is the load callback; it stops the waiting indicator
                        // started below and sets initHeroDone.
                        Transform hero = fac.createHero(heroContainer, heroPos.transform, UI_LAYER, 2.3f, true, 0, true, onLoadHeroFinish, BattleUnitState.IDLE, false, 5.0f, 10f, false, false, 3000);
                        UIHeroDetail heroDetail = hero.GetComponentInChildren<UIHeroDetail>();

                        // Shrinks the model's detail overlay to 80% on every axis and hides its
                        // level text and frame clicks.
                        heroDetail.uiRoot.transform.localScale = new Vector3(heroDetail.uiRoot.transform.localScale.x * 0.8f,
                                                                       heroDetail.uiRoot.transform.localScale.y * 0.8f,
                                                                       heroDetail.uiRoot.transform.localScale.z * 0.8f);

                        heroDetail.uiRoot.transform.localPosition = new Vector3(0.03f, 0.57f, 0.0f);

                        heroDetail.level.gameObject.SetActive(false);
                        heroDetail.AllowFrameClick(false);

                        WaitingManager.getInstance().UIWaiting(false);

                        initHeroDone = false;
                    }
                }
                else
                {
                    menu.setSkillLv(0, 0);
                    menu.setSkillLvPlus(string.Empty);
                    menu.setSkillExp(0, 0, true);
                    menu.setTechName(string.Empty);
                    menu.setTechDesc(string.Empty);
                    menu.setTechCost(string.Empty);
                }
            }
        }

        /// <summary>
        /// Places the loaded object's parent under the model holder at the origin at unit scale,
        /// turned 165 degrees about the Y axis.
        /// </summary>
        private void onLoadHeroFinish(GameObject obj)
        {
            WaitingManager.getInstance().StopUIWaiting();
            initHeroDone = true;
            if (obj != null)
            {
                obj.transform.parent.parent = heroPos.transform;
                obj.transform.parent.localPosition = Vector3.zero;
                obj.transform.parent.localRotation = Quaternion.AngleAxis(165, new Vector3(0, 1, 0));
                obj.transform.parent.localScale = Vector3.one;
            }
        }

        /// <summary>
        /// Ends the animation early and redraws everything from the live skill, so the final values
        /// appear at once.
        /// </summary>
        void onSkipClick(object arg)
        {
            if (isAnimOn)
            {
                isAnimOn = false;
                initData();
                initPlus(-1, 0);
                menu.showSkip(false);
                if (ExpEfx != null)
                {
                    Destroy(ExpEfx);
                }
            }
        }

        /// <summary>
        /// Event args: [0] is the updated hero container, [2] the experience gained and [3] a rate
        /// that picks the result effect.
        /// </summary>
        [COTK.Observer(NotifyType.HeroUpgradeSkill)]
        public void heroUpgradeSkill(GameEvent evt)
        {
            ClientNotifier.Instance().Unbind<HeroTechMergeMenuManager>(this);
            WaitingManager.getInstance().StopConnecting();

            object[] objs = evt.getArgs();
            HeroContainer heroContainer = (HeroContainer)objs[0];
            int expAdd = (int)objs[2];
            int rate = (int)objs[3];

            this.heroContainer = heroContainer;

            // The consumed materials are cleared and the row is redrawn empty.
            matList.Clear();
            initMat();

            // About 50 frames per full animation: a gain of 1000 steps by 20 per frame, while a
            // gain of 30 steps by 1.
            expStep = Mathf.Max(expAdd / 50, 1);

            targetExp = srcSkill.Exp + expAdd;
            srcLevel = srcSkill.Level;

            // Cost falls in proportion to experience: a cost of 500 for 1000 experience and an
            // expStep of 20 give a costStep of 10.
            costStep = (int)(expStep * ((float)totalCost / (float)totalExp));

            // rate 0 and rate 1 each have their own effect; every other value shares the third.
            if (rate == 0)
            {
                successEfx = Instantiate(Resources.Load("FX/UI-juanzhou-jineng")) as GameObject;
            }
            else if (rate == 1)
            {
                successEfx = Instantiate(Resources.Load("FX/UI-juanzhou-jineng2")) as GameObject;
            }
            else
            {
                successEfx = Instantiate(Resources.Load("FX/UI-juanzhou-jineng3")) as GameObject;
            }

            successEfx.transform.parent = window.transform;
            successEfx.transform.localPosition = Vector3.zero;
            successEfx.transform.localScale = Vector3.one;
            // The effect's DelayedDestroyController calls onSuccessOver, which starts the bar
            // animation.
            successEfx.GetComponent<DelayedDestroyController>().SetOnDestory(onSuccessOver);

            WaitingManager.getInstance().UIWaiting(false);
        }

        private void onSuccessOver()
        {
            // From here Update runs onLevelUpAnim each frame, and the skip button stays visible
            // until the animation ends.
            isAnimOn = true;
            menu.showSkip(true);

            if (successEfx != null)
            {
                Destroy(successEfx);
            }
            WaitingManager.getInstance().StopUIWaiting();
        }

        /// <summary>
        /// Works on the copy's cumulative experience against the curve. Once the threshold for the
        /// next level is reached, one frame raises the level and spawns the effects without adding
        /// experience. Other frames add expStep, capped at the threshold so it is hit exactly, and
        /// count down the displayed cost and gain. With Exp 90, threshold 100 and a step of 20, Exp
        /// becomes 100 and the level rises on the next frame.
        /// </summary>
        private void onLevelUpAnim()
        {
            // Returns early while the level-up effect object still exists, so each level-up holds
            // the bar until that object is gone.
            if (efx != null)
            {
                return;
            }

            if (ExpEfx != null)
            {
                Destroy(ExpEfx);
            }

            //check level up
            int currentLevelExp = srcSkill.Data.ExpCurve.GetCurveValue(srcSkill.Level + 1, srcSkill.Data.TotalLevel);

            if (srcSkill.Exp >= currentLevelExp)
            {
                srcSkill.Level++;

                menu.setTechADD(srcSkill.Data.GetTip(srcSkill.Level + 1));
                menu.setSkillLv(srcSkill.Level + 1, srcSkill.Data.TotalLevel);

                expLevelUpSound = null;
                expLevelUpSound = AudioManager.getInstance().PlaySound(AudioConstants.SOUND_HEROLEVELUP, false);
                // "+N" is measured from the level at request time, so two level-ups during the
                // animation show "+2".
                initPlus(srcLevel, srcSkill.Level);
                if (efx == null)
                {
                    efx = Instantiate(Resources.Load("FX/renwu-shengji")) as GameObject;
                }
                // The level-up effect is attached to the first child of the model holder, which is
                // the loaded model.
                efx.transform.parent = heroPos.transform.GetChild(0);
                efx.transform.localPosition = Vector3.zero;

                //exp efx
                if (ExpEfx == null)
                {
                    ExpEfx = Instantiate(Resources.Load("FX/jingyantiao")) as GameObject;
                }

                ExpEfx.transform.parent = menu.sliderExp.transform;
                ExpEfx.transform.localPosition = Vector3.zero;
                ExpEfx.transform.localScale = Vector3.one;
            }
            else
            {
                totalCost = Math.Max(0, totalCost - costStep);
                totalExp = Math.Max(0, totalExp - expStep);

                menu.setTotalCost(totalCost);
                menu.setGainExp(string.Empty + totalExp);

                if (srcSkill.Exp + expStep > currentLevelExp)
                {
                    srcSkill.Exp = currentLevelExp;
                }
                else
                {
                    srcSkill.Exp += expStep;
                }

                //soundSource play
                if(expLevelSound == null || !expLevelSound.isPlaying)
                {
                    expLevelSound = null;
                    expLevelSound = AudioManager.getInstance().PlaySound(AudioConstants.SOUND_EXPLEVELUP, false);
                }

                // Also stops at the last level, clamping the copy's level there; initData then
                // redraws from the live skill.
                if (srcSkill.Exp >= targetExp || srcSkill.Level >= (srcSkill.Data.TotalLevel - 1))
                {
                    if (srcSkill.Level >= (srcSkill.Data.TotalLevel - 1))
                    {
                        srcSkill.Level = srcSkill.Data.TotalLevel - 1;
                    }

                    initData();
                    initPlus(-1, 0);
                    isAnimOn = false;
                    menu.showSkip(false);
                    return;
                }

                showSkillExp(srcSkill, srcSkill.Exp);
            }
        }

        /// <summary>
        /// Shows progress within the current level. With a curve value of 100 at Level, 250 at
        /// Level + 1 and skillExp 160, the bar reads 60 of 150.
        /// </summary>
        private void showSkillExp(MobSkill skill, int skillExp)
        {
            if (menu != null)
            {
                int currentLevelExp = skill.Data.ExpCurve.GetCurveValue(skill.Level, skill.Data.TotalLevel);
                int currentExp  = skillExp - currentLevelExp;
                int upgradeExp = skill.Data.ExpCurve.GetCurveValue(skill.Level + 1, skill.Data.TotalLevel) - currentLevelExp;

                menu.setSkillExp(currentExp, upgradeExp, false);
            }
        }
    }
}
