/*
 * Drives the breakthrough screen, where the chosen hero is shown with greyed slots for the
 * material heroes its current max level requires. Materials are picked in a separate window, and
 * confirm validates the choice before the request is sent. open binds the manager to
 * ClientNotifier and loads the panel and hero-item prefabs, reusing a passed background when one
 * is given. onInstantiated wires the clicks after initData and initBG have set up the slots and
 * mat. onMatClick hands the shared matList and mat to the picker, and updateMatInfo turns the
 * current selection into cost and preview. doBreakThrough clones the hero into srcHero and sends
 * the request.
 */
using COTK;
using COTK.Controllers;
using model;
using model.hero;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CYMEZO.Definitions;
using CYMEZO.Game;
using CYMEZO.UIData;
using utils;

namespace view.ui
{
    public class HeroBreakThroughMenuManager : HeroMergeMenuManager
    {
        protected const string UI_PREFAB = "UIHeroBreakThroughPanel";

        /// <summary>
        /// Typed view of the panel, also stored in the inherited ccb so both refer to the same
        /// component.
        /// </summary>
        protected UIHeroBrkMenu menu;
        /// <summary>
        /// Money cost set by updateMatInfo when materials are selected; it stays 0 until then and
        /// is checked again by doBreakThrough.
        /// </summary>
        int resFeed;
        /// <summary>
        /// Requirement picked by initBG; it is left unchanged if initBG finds anything other than
        /// exactly one match.
        /// </summary>
        PowerUpMaterial mat;

        public HeroBreakThroughMenuManager() { }

        public override void open(object arg)
        {
            // Bound here and again in doBreakThrough; updateList carries the Observer attribute
            // for HeroBrk.
            ClientNotifier.Instance().Bind<HeroBreakThroughMenuManager>(this);
            GameObject bg = null;

            if (arg != null)
            {
                // Unlike the picker's object[] argument, this is a List<object>: slot 0 is the
                // hero, slot 1 an optional background to reuse.
                List<object> datas = (List<object>)arg;
                if (datas[0] != null)
                {
                    heroContainer = (HeroContainer)datas[0];
                }
                if (datas[1] != null)
                {
                    bg = (GameObject)datas[1];
                }
            }
            windowBG = bg;
            // With no background, the background prefab loads alongside the panel. Otherwise the
            // given background is set up first, and isHasBG records that it came from the caller.
            if (windowBG == null)
            {
                string[] prefab = { HEROITEM_PREFAB, BG_PREFAB, UI_PREFAB };
                OnInstantiateOver[] onInstances = { new OnInstantiateOver(onHeroItemInstantiated), new OnInstantiateOver(onBgInstantiated), new OnInstantiateOver(this.onInstantiated) };
                UIManager.getInstance().openUI(prefab,
                    new OnOpenComplete(onOpenCompleted), onInstances, this.anchor, true);
            }
            else
            {
                isHasBG = true;
                onBgInstantiated(windowBG);
                string[] prefab = { HEROITEM_PREFAB, UI_PREFAB };
                OnInstantiateOver[] onInstances = { new OnInstantiateOver(onHeroItemInstantiated), new OnInstantiateOver(this.onInstantiated) };
                UIManager.getInstance().openUI(prefab,
                    new OnOpenComplete(onOpenCompleted), onInstances, this.anchor, true);
            }
        }

        protected override void onInstantiated(GameObject window)
        {
            this.window = window;
            if (this.window != null)
            {
                menu = this.window.GetComponent<UIHeroBrkMenu>();
                ccb = menu;
                
                // initData, through initBG, sets mat before any click handler is registered, so
                // onMatClick and onConfirmClick cannot run ahead of it.
                initData();

                if(matList == null || matList.Count == 0)
                    initPlus(null, heroContainer);

                menu.registHeroClick(new OnEvent(onHeroClick));
                menu.registMatClick(new OnEvent(onMatClick));
                menu.registConfirmClick(new OnEvent(onConfirmClick));
                menu.registSkipClick(new OnEvent(onSkipClick));
                menu.registBackClick(close);
                menu.showAuto(false);
                MenuLoaded = true;
            }
        }

        /// <summary>
        /// Only a held background triggers a rebuild; heroPos, if present, is moved back to
        /// HERO_TARGET_POS either way.
        /// </summary>
        public override void reopen(object arg)
        {
            if (windowBG != null)
            {
                onBgInstantiated(windowBG);
                string[] prefab = { HEROITEM_PREFAB, UI_PREFAB };
                OnInstantiateOver[] onInstances = { new OnInstantiateOver(onHeroItemInstantiated), new OnInstantiateOver(this.onInstantiated) };
                UIManager.getInstance().openUI(prefab,
                    new OnOpenComplete(onOpenCompleted), onInstances, this.anchor, true);
            }
            if (heroPos != null)
            {
                heroPos.transform.localPosition = HERO_TARGET_POS;
            }
        }

        public override void destory(object arg)
        {
            base.destory(arg);
            menu.resetBG();
        }

        private void onOpenCompleted(GameObject go)
        {
        }

        protected override void initData()
        {
            base.initData();
            initBG();
        }

        /// <summary>
        /// At or above the max power level, the material area is hidden and the title shows the
        /// maxed text. Otherwise the requirement whose RequireLevel equals the hero's MaxLevel is
        /// used: MaxLevel 40 selects the entry with RequireLevel 40, and a Number of 3 builds three
        /// grey heads of that template hero. Any match count other than one only logs an error, and
        /// menu.initBG is not called.
        /// </summary>
        protected void initBG()
        {
            if (heroContainer.Hero.PowerLevel >= Calculation.Instance().GetHeroMaxPowerLevel(heroContainer.Hero))
            {
                menu.matRoot.gameObject.SetActive(false);
                menu.title.text = TxtConstants.TXT_MAXPOWERLEVEL;
            }
            else
            {
                List<GameObject> gos = new List<GameObject>();
                menu.matRoot.gameObject.SetActive(true);
                menu.title.text = TxtConstants.TXT_TOPOWERLEVEL;
                // This local list of requirements hides the inherited matList of selected heroes
                // inside this block.
                List<PowerUpMaterial> matList = heroContainer.Hero.Data.PowerUpMaterialList.FindAll(m => m.RequireLevel == heroContainer.Hero.MaxLevel);
                if (matList.Count == 1)
                {
                    mat = matList[0];
                    for (int i = 0; i < mat.Number; i++)
                    {
                        GameObject go = UnityEngine.Object.Instantiate(heroItems[0]) as GameObject;
                        if (go != null)
                        {
                            // The slots ignore touches. Depths stack the background at 6, the icon
                            // at 7 and the name at 8.
                            go.collider.enabled = false;
                            HeroHeadComponent head = go.GetComponent<HeroHeadComponent>();
                            HeroContainer mob = HeroUtils.convertToHeroContainer(mat.HeroID, 0, 0);
                            head.setHero(mob);
                            head.levelInfo.gameObject.SetActive(false);
                            head.nameInfo.GetComponent<UILabel>().text = mob.Hero.Data.Name;
                            head.nameInfo.GetComponent<UILabel>().depth = 8;
                            head.background.GetComponent<UISprite>().depth = 6;
                            head.headIcon.GetComponent<UISprite>().depth = 7;
                            head.setGrey(true);
                            gos.Add(go);
                        }
                    }
                    menu.initBG(gos);
                }
                else
                    Debug.LogError("PowerUpMaterial not 1");
            }
        }

        /// <summary>
        /// Negative values are shown as 0 against a fixed cap: 3 becomes "+3/+10" and -2 becomes
        /// "+0/+10".
        /// </summary>
        protected override void setLvPlus(int lvPlus)
        {
            string heroLvPlus = string.Empty;
            if (lvPlus < 0)
            {
                lvPlus = 0;
            }
            heroLvPlus = "+" + lvPlus;
            heroLvPlus += "/+10";
            menu.setHeroLvPlus(heroLvPlus);
        }

        /// <summary>
        /// Checks run in order, and each failing one shows a message and returns: capped power and
        /// star pair, fewer materials than mat.Number, no materials, no hero. After that, if
        /// checkHaveEnoughResource reports too little money, nothing more happens here. A hero
        /// whose Level is at least Mob.MaxLevel + 10 gets a notice; with Mob.MaxLevel 60, this
        /// stops heroes from level 70. Otherwise a one-button warning appears, and its confirm
        /// passes param to doBreakThrough.
        /// </summary>
        protected override void onConfirmClick(object arg)
        {
            if (heroContainer != null)
            {
                // && binds tighter than ||, so this is HERO_POWER_3 with HERO_STAR_5, or
                // HERO_POWER_6 with HERO_STAR_6.
                if (heroContainer.Hero.PowerLevel == (int)HeroPowerLevel.HERO_POWER_3 && heroContainer.Hero.Data.StarLevel == (int)HeroStarLevel.HERO_STAR_5 ||
                    heroContainer.Hero.PowerLevel == (int)HeroPowerLevel.HERO_POWER_6 && heroContainer.Hero.Data.StarLevel == (int)HeroStarLevel.HERO_STAR_6)
                {
                    MessageBoxManager.getInstance().Choose(TxtConstants.TXT_TRUEBRK, TxtConstants.TXT_MAXPOWERLEVEL,
                        TxtConstants.TXT_YES, TxtConstants.TXT_NO);
                    return;
                }
                if (matList.Count > 0)
                {
                    if (matList.Count < mat.Number)
                    {
                        MessageBoxManager.getInstance().Choose(TxtConstants.TXT_TRUEBRK, TxtConstants.TXT_MOREBRKMAT,
                            TxtConstants.TXT_YES, TxtConstants.TXT_NO);
                        return;
                    }
                    // Joins UniqueIDs with ';' and no trailing separator, so ids A, B, C give
                    // "A;B;C"; flag marks the first item.
                    bool flag = true;
                    string guidList = string.Empty;
                    foreach (HeroContainer h in matList)
                    {
                        if (flag)
                        {
                            guidList = string.Empty + h.Hero.UniqueID;
                            flag = false;
                        }
                        else
                        {
                            guidList = guidList + ";" + h.Hero.UniqueID;
                        }
                    }
                    // doBreakThrough reads these back by position, casting slot 1 to Guid.
                    object[] param = { guidList, heroContainer.Hero.UniqueID };
                    List<Hero> ms = matList.Select<HeroContainer, Hero>(h => h.Hero).ToList<Hero>();
                    int cost = Calculation.Instance().GetHeroPowerUpCost(heroContainer.Hero);
                    if (UIDataManager.getInstance().getMainMenu().checkHaveEnoughResource(cost, GameValueType.Money))
                    {
                        if (heroContainer.Hero.Level >= heroContainer.Hero.Mob.MaxLevel + 10)
                        {
                            MessageBoxManager.getInstance().Choose(TxtConstants.TXT_TRUEBRK, TxtConstants.TXT_HEROLVMAXEAT,
                                TxtConstants.TXT_YES, TxtConstants.TXT_NO);
                        }
                        else
                        {
                            MessageBoxManager.getInstance().Choose(TxtConstants.TXT_ATTENTION, TxtConstants.TXT_BRKTHROUGHWARNING, TxtConstants.TXT_CONFIRM, string.Empty, doBreakThrough, null, param, (int)CYMEZO.Definitions.MessageBoxStyle.MBBTN_1, null, null);
                        }
                    }
                }
                else
                {
                    MessageBoxManager.getInstance().Choose(TxtConstants.TXT_TRUEBRK, TxtConstants.TXT_PLEASECHOOSEBRKMAT,
                        TxtConstants.TXT_YES, TxtConstants.TXT_NO);
                }
            }
            else
            {
                MessageBoxManager.getInstance().Choose(TxtConstants.TXT_TRUEBRK, TxtConstants.TXT_PLEASECHOOSEBRKHERO,
                    TxtConstants.TXT_YES, TxtConstants.TXT_NO);
            }
        }

        /// <summary>
        /// Checks money against resFeed, and keeps a clone of the hero's current state in srcHero
        /// before anything is sent. It then rebinds, shows the waiting indicator, and sends the
        /// joined material IDs with the target's Guid.
        /// </summary>
        protected void doBreakThrough(object[] hobj)
        {
            if (!UIDataManager.getInstance().getMainMenu().checkHaveEnoughResource(resFeed, GameValueType.Money))
            {
                return;
            }
            Hero hero = HeroHelper.GetHeroClone(heroContainer.Hero);
            srcHero = new HeroContainer(hero);
            string guidstr = (string)hobj[0];
            System.Guid masterId = (System.Guid)hobj[1];
            ClientNotifier.Instance().Bind<HeroBreakThroughMenuManager>(this);
            WaitingManager.getInstance().StartConnecting();
            DataSender.BrkHero(guidstr, masterId);
        }

        /// <summary>
        /// Handles HeroBrk notifications entirely through the base updateList.
        /// </summary>
        [Observer(NotifyType.HeroBrk)]
        override public void updateList(model.GameEvent evt)
        {
            base.updateList(evt);
        }

        /// <summary>
        /// Builds one head per selected hero, always from heroItems[0], with touches off and icon
        /// depth 11, then passes them to menu.updateGroup. Nothing happens while matList or menu is
        /// null.
        /// </summary>
        protected override void initMat()
        {
            if (matList != null && menu != null)
            {
                List<GameObject> gos = new List<GameObject>();
                foreach (HeroContainer hero in matList)
                {
                    int heroID = hero.Hero.Data.HeroID;
                    int index = 0;
                    GameObject go = UnityEngine.Object.Instantiate(heroItems[index]) as GameObject;
                    if (go != null)
                    {
                        go.collider.enabled = false;
                        HeroHeadComponent head = go.GetComponent<HeroHeadComponent>();
                        head.setHero(hero);
                        head.headIcon.GetComponent<UISprite>().depth = 11;
                        gos.Add(go);
                    }
                }
                menu.updateGroup(gos);
            }
        }

        protected override void updateMatInfo()
        {
            // Cost depends only on the target hero, not on how many materials are picked; gained
            // experience comes from GetHeroMergeExp over the material heroes. The preview is a
            // fresh hero of the same template with the current Exp and Rank, and its Level is
            // computed for Exp plus the gain: Exp 1000 with 500 gained gives a preview at Exp
            // 1500. initPlus then receives the real hero and the preview.
            if (matList != null && matList.Count > 0 && menu != null)
            {
                List<Hero> heroList = matList.Select<HeroContainer, Hero>(h => h.Hero).ToList<Hero>();
                resFeed = Calculation.Instance().GetHeroPowerUpCost(heroContainer.Hero);
                int addExp = Calculation.Instance().GetHeroMergeExp(heroList);
                HeroContainer hero = HeroUtils.convertToHeroContainer(heroContainer.Hero.Data.HeroID, heroContainer.Hero.Exp, 0);
                hero.Hero.Rank = heroContainer.Hero.Rank;
                // ToList makes a new list, so changing the preview's EquipList leaves the real
                // hero's list untouched.
                hero.Hero.EquipList = heroContainer.Hero.EquipList.ToList<CYMEZO.Game.Item>();
                int level = HeroUtils.getHeroBreakLevel(heroContainer.Hero.Exp + addExp, hero);
                hero.Hero.Level = level;
                hero.Hero.Exp += addExp;
                initPlus(heroContainer, hero);
                menu.setTotalCost(resFeed);
                menu.setGainExp(addExp + string.Empty);
                totalCost = resFeed;
                totalExp = addExp;
            }
            else
            {
                // With no materials, the preview and both readouts reset to 0, but resFeed,
                // totalCost and totalExp keep their last values.
                initPlus(null, null);
                menu.setTotalCost(0);
                menu.setGainExp(0 + string.Empty);
            }
        }

        protected override void onMatClick(object arg)
        {
            if (heroContainer == null)
            {
                return;
            }
            // Uses the same five-slot layout that HeroBreakThroughListManager.openList unpacks.
            // matList is passed by reference, so picks edit it in place.
            object[] param = { this.heroContainer, matList, new OnEvent(onMatSelectClick), windowBG, mat };
            MainUIManager.getInstence().pushWindows("prefabs/menuControl/heroBreakThroughListControl", param);
        }
    }
}
