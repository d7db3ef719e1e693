/*
 * Runs a recipe fusion screen. It opens the menu prefab, plus a full-screen background unless one
 * is passed in, and lets the player pick a recipe from a pop-up list. It then fills the material
 * slots and the result slot from that recipe, greying any material the player lacks. The chosen
 * recipe id lives in fusionID and the per-slot state in matList; initMat rebuilds the slots from
 * both whenever the recipe, the chosen heroes or the owned goods may have changed. Fusing checks
 * materials and currency, asks for confirmation and sends hero unique ids and item ids to the
 * server. The RecipeMerge notification starts the effect, whose destroy callbacks first reveal the
 * result (endFusion) and then reset the slots (endAnim); while it plays, isPlayingAnim blocks
 * every button handler.
 */
using System.Collections.Generic;
using model;
using model.hero;
using ui;
using UnityEngine;
using CYMEZO.UIData;
using System.Linq;
using DrasaNia.Framework;
using COTK;
using COTK.Utils;
using utils;
using CYMEZO.Game;
using view.ui;

namespace view.ui
{
    /// <summary>
    /// Lifecycle: open loads the prefabs, onInstantiated wires the menu and builds the slots, hide
    /// and reopen park and restore the window, and destory tears everything down.
    /// </summary>
    public class ItemFusionMenuManager : NUIManager
    {
        protected const string UI_PREFAB = "UIItemFusionMenu";
        protected const string BG_PREFAB = "UIFullBG";
        /// <summary>
        /// One entry per filled material slot, in recipe order. Entries are reused across initMat
        /// calls, so a hero chosen for a slot survives a refresh; the list is cleared only on a
        /// recipe change or after the fusion animation.
        /// </summary>
        protected List<ItemFusionData> matList = new List<ItemFusionData>();

        /// <summary>
        /// Slot last clicked, parsed from the click argument; kept so onItemSetDoneClick knows
        /// which slot receives the hero returned by the picker.
        /// </summary>
        protected int index = -1;
        /// <summary>
        /// -1 means no recipe has been chosen, and onOpenCompleted opens the recipe list only in
        /// that case; initMat shows every slot empty whenever no RecipeSource is found for this id.
        /// </summary>
        protected int fusionID = -1;

        protected UIItemFusionMenu menu;

        protected GameObject window;
        protected GameObject windowBG;

        protected int starLevel;

        protected ItemFusionData newItem;
        protected bool isPlayingAnim;
        protected GameObject efx;
        protected GameObject efxHalo;
        protected int costs;

        /// <summary>
        /// Campaign sources handed to the where-to-obtain pop-up for the clicked hero material.
        /// </summary>
        private List<CampaignSource> fromList = new List<CampaignSource>();
        /// <summary>
        /// Template objects taken from ComponentCache once and parked at x=30000; every slot clones
        /// them with NGUITools.AddChild, and destory un-greys them and returns them to the pool.
        /// </summary>
        private GameObject cachedHead;
        private GameObject cachedItem;
        /// <summary>
        /// The active icon in the result slot; endFusion un-greys it, and onShowFrame does nothing
        /// until it is set.
        /// </summary>
        private GameObject targetItem;
        /// <summary>
        /// Last equipment-source pop-up opened from onItemClick; hide, reopen and destory apply the
        /// same action to it.
        /// </summary>
        private PopEquipMergeManager popEquipMergeMgr;

        /// <summary>
        /// Passes windowBG so the background is popped together with this window; nothing happens
        /// while uiname is null.
        /// </summary>
        public override void close(object arg)
        {
            if (uiname != null)
            {
                MainUIManager.getInstence().popWindows(uiname, windowBG);
            }

        }

        /// <summary>
        /// Runs after the prefabs load; with no preset recipe it opens the recipe list, and the
        /// choice comes back through onLisSelectClick. Invoke defers the opening instead of doing
        /// it inside this callback.
        /// </summary>
        private void onOpenCompleted(GameObject go)
        {
            if (fusionID == -1)
            {
                Invoke("openWindows", 0.01f);
            }
        }

        /// <summary>
        /// Same pop-up as onListClick, without the animation guard, because it only runs right
        /// after opening.
        /// </summary>
        private void openWindows()
        {
            List<object> args = new List<object>();
            args.Add(new OnEvent(onLisSelectClick));
            MainUIManager.getInstence().createPopWindows("prefabs/menuControl/PopItemFusionListManager", args, false, false);
        }

        /// <summary>
        /// Wires the menu buttons to this manager, resets the cost label to a white "0" and builds
        /// the slots through initData.
        /// </summary>
        private void onInstantiated(GameObject window)
        {
            this.window = window;

            if (this.window != null)
            {
                menu = this.window.GetComponent<UIItemFusionMenu>();

                menu.registBackClick(new OnEvent(onBackClick));
                menu.registFusionClick(new OnEvent(onFusionClick));
                menu.registItemClick(new OnEvent(onItemClick));
                menu.registListClick(new OnEvent(onListClick));

                menu.setCosts("0", Color.white);

                // Binding lets the Observer methods (onGamerChangeGameValue, fusionResult) receive
                // events; destory undoes it with Unbind.
                ClientNotifier.Instance().Bind(this);

                initData();
            }
        }

        /// <summary>
        /// Pauses the main camera and hides the main menu bars while this screen is up; destory
        /// restores all three, and hide and reopen toggle the bars.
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
        /// arg may be an existing background GameObject. When one is given it is reused, isHasBG is
        /// set so destory does not close a background it didn't create, and onBgInstantiated runs
        /// directly; otherwise both prefabs load and onBgInstantiated runs as a callback.
        /// </summary>
        public override void open(object arg)
        {
            GameObject main = null;
            if (arg != null)
            {
                main = (GameObject)arg;
            }

            windowBG = main;

            if (windowBG == null)
            {
                string[] args = { UI_PREFAB, BG_PREFAB };

                OnInstantiateOver[] overs = { onInstantiated, onBgInstantiated };

                UIManager.getInstance().openUI(args, onOpenCompleted, overs, anchor, true);
            }
            else
            {
                isHasBG = true;

                this.onBgInstantiated(windowBG);

                string[] args = { UI_PREFAB };

                OnInstantiateOver[] overs = { onInstantiated };

                UIManager.getInstance().openUI(args, onOpenCompleted, overs, anchor, true);
            }
        }

        /// <summary>
        /// Reverses hide by bringing the window back from y=3000 and reactivating it and the
        /// pop-up. Slots are rebuilt because owned heroes, items or currency may have changed while
        /// the screen was hidden.
        /// </summary>
        public override void reopen(object arg)
        {
            if (window != null)
            {
                this.window.transform.localPosition = Vector3.zero;
                this.window.gameObject.SetActive(true);

                if (popEquipMergeMgr != null)
                {
                    popEquipMergeMgr.reopen(null);
                }

                UIDataManager.getInstance().getMainMenu().setOtherBarVisiable(false);
                UIDataManager.getInstance().getMainMenu().setHeadBarVisiable(false);

                initMat();
            }
        }

        /// <summary>
        /// Order matters: unbinding first stops events from arriving mid-teardown, and templates
        /// are un-greyed before pooling so a reused component doesn't come back grey. The
        /// background is closed only when this manager created it, then the camera and bars are
        /// restored and the manager's own GameObject is destroyed.
        /// </summary>
        public override void destory(object arg)
        {
            ClientNotifier.Instance().Unbind(this);

            if (cachedHead != null)
            {
                cachedHead.GetComponent<HeroHeadComponent>().setGrey(false);
                ComponentCache.GetInstance().Pool<HeroHeadComponent>(cachedHead);
            }

            if (cachedItem != null)
            {
                cachedItem.GetComponent<EquipItemComponent>().setGrey(false);
                ComponentCache.GetInstance().Pool<EquipItemComponent>(cachedItem);
            }

            freeFrame();

            if (popEquipMergeMgr != null)
            {
                popEquipMergeMgr.close(null);
            }

            if (menu != null)
            {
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

            Destroy(gameObject);
        }

        /// <summary>
        /// Parks the window off-screen at y=3000 and deactivates it, returns the info frame so it
        /// isn't left showing, and shows the main menu bars again for the screen underneath.
        /// </summary>
        public override void hide(object arg)
        {
            if (window != null)
            {
                if (popEquipMergeMgr != null)
                {
                    popEquipMergeMgr.hide(null);
                }

                freeFrame();

                this.window.transform.localPosition = new Vector3(0, 3000, 0);
                this.window.gameObject.SetActive(false);

                UIDataManager.getInstance().getMainMenu().setOtherBarVisiable(true);
                UIDataManager.getInstance().getMainMenu().setHeadBarVisiable(true);
            }
        }

        /// <summary>
        /// menu is set only when the prefab instantiated, and initMat reads it unguarded.
        /// </summary>
        protected void initData()
        {
            if (menu != null)
            {
                initMat();
            }
        }

        /// <summary>
        /// Keeps the cost colour live when a currency amount changes, using the same test as
        /// initMat. Example: a cost of 500 with 300 of that resource type owned shows "500" in red;
        /// with 500 or more owned it shows white.
        /// </summary>
        [Observer(NotifyType.GamerChangeGameValue)]
        public void onGamerChangeGameValue(GameEvent evt)
        {
            if (menu != null)
            {
                RecipeSource recipeSource = SourceCache<RecipeSource>.GetSource(fusionID);

                if (recipeSource != null)
                {
                    if (recipeSource.Cost.Value > GamerHelper.GetGameValue(LocalCache.Gamer, recipeSource.Cost.Type))
                    {
                        menu.setCosts(recipeSource.Cost.Value + string.Empty, Color.red);
                    }
                    else
                    {
                        menu.setCosts(recipeSource.Cost.Value + string.Empty, Color.white);
                    }
                }
            }
        }

        /// <summary>
        /// Main rebuild of the screen. With no recipe every slot shows its placeholder. Otherwise
        /// it shows the cost, fills each material slot with a hero or item icon plus an
        /// availability flag, and fills the result slot with a grey icon.
        /// </summary>
        protected void initMat()
        {
            // Rewinds the fade tweens played by playAnim so a rebuilt screen doesn't start faded.
            for (int i = 0; i < menu.FusionFadeEfx.Length; i++)
            {
                menu.FusionFadeEfx[i].enabled = false;
                menu.FusionFadeEfx[i].ResetToBeginning();
            }
            RecipeSource recipeSource = SourceCache<RecipeSource>.GetSource(fusionID);
            if (recipeSource == null)
            {
                // Slot layout used throughout: objs[0] is the filled content root, objs[1] the
                // empty placeholder, objs[2] the hero head clone and objs[3] the equipment icon
                // clone.
                for (int i = 0; i < menu.Items.Length; i++)
                {
                    UIRefrence refrence = menu.Items[i].GetComponent<UIRefrence>();
                    refrence.objs[1].SetActive(true);
                    refrence.objs[0].SetActive(false);
                }

                UIRefrence reference = menu.FusionItem.GetComponent<UIRefrence>();
                reference.objs[1].SetActive(true);
                reference.objs[0].SetActive(false);
            }
            else
            {
                // Templates are taken once per screen and kept off-screen; only their clones under
                // the slots are seen.
                if (cachedHead == null)
                {
                    cachedHead = ComponentCache.GetInstance().Take<HeroHeadComponent>(window).gameObject;
                    cachedHead.transform.localPosition = new Vector3(30000, 0, 0);
                }

                if (cachedItem == null)
                {
                    cachedItem = ComponentCache.GetInstance().Take<EquipItemComponent>(window).gameObject;
                    cachedItem.transform.localPosition = new Vector3(30000, 0, 0);
                }
                // The cost icon sprite is picked from MenuData.ResName by the cost's resource
                // type.
                menu.ImgCosts.spriteName = MenuData.ResName[(int)recipeSource.Cost.Type];
                if (recipeSource.Cost.Value > GamerHelper.GetGameValue(LocalCache.Gamer, recipeSource.Cost.Type))
                {
                    menu.setCosts(recipeSource.Cost.Value + string.Empty, Color.red);
                }
                else
                {
                    menu.setCosts(recipeSource.Cost.Value + string.Empty, Color.white);
                }

                // The loop below reads only these new Item objects, built from each material's id
                // and number.
                List<CYMEZO.Game.Item> sourceMats = new List<CYMEZO.Game.Item>();
                foreach (MaterialItem mat in recipeSource.MaterialList)
                {
                    CYMEZO.Game.Item copyMat = new CYMEZO.Game.Item(mat.ItemID, (int)mat.Number);
                    sourceMats.Add(copyMat);
                }

                // Hero list copied and sorted by level so heroList.Find below picks the first
                // eligible hero in that order.
                List<HeroContainer> heroList = LocalCache.Gamer.HeroList.ToList();
                heroList.Sort(new SortComparator<HeroContainer, int>(q => q.Hero.Level, false));

                // Running total required per ItemID over the slots processed so far, so repeated
                // materials count cumulatively. Example: the recipe lists item 7 twice, one each,
                // and the player owns one; slot 0 needs 1 and is available, slot 1 needs 2 and is
                // greyed with AlreadyHave false.
                Dictionary<int, int> matDic = new Dictionary<int, int>();

                for (int i = 0; i < menu.Items.Length; i++)
                {
                    UIRefrence refrence = menu.Items[i].GetComponent<UIRefrence>();

                    // Slots past the material count fall through to the placeholder branch.
                    if (i < sourceMats.Count)
                    {
                        ItemFusionData itemData = null;

                        // matList grows to the material count; existing entries keep their
                        // container, so a hero picked by hand stays assigned.
                        if (i >= matList.Count)
                        {
                            itemData = new ItemFusionData();
                            matList.Add(itemData);
                        }
                        else
                        {
                            itemData = matList[i];
                        }

                        refrence.objs[1].SetActive(false);
                        refrence.objs[0].SetActive(true);

                        // Clones are created once per slot and reused on every rebuild; the branch
                        // below activates one of the two and hides the other.
                        if (refrence.objs[2] == null)
                        {
                            GameObject newHead = NGUITools.AddChild(refrence.objs[0], cachedHead);

                            refrence.objs[2] = newHead;
                        }

                        if (refrence.objs[3] == null)
                        {
                            GameObject newItem = NGUITools.AddChild(refrence.objs[0], cachedItem);

                            refrence.objs[3] = newItem;
                        }

                        CYMEZO.Game.Item child = sourceMats[i];

                        itemData.item = child;

                        if (matDic.ContainsKey(child.ItemID))
                        {
                            matDic[child.ItemID] += child.Number;
                        }
                        else
                        {
                            matDic.Add(child.ItemID, child.Number);
                        }

                        if (ItemHelper.IsHeroType(child))
                        {
                            refrence.objs[2].SetActive(true);
                            refrence.objs[3].SetActive(false);

                            utils.HeroUtils.ShowItemIcon(refrence.objs[2], child);

                            int count = 0;
                            // Fragments are counted as owned items; whole heroes are counted as
                            // owned heroes that are not in any formation group.
                            if (child.Data.Type == CYMEZO.Game.ItemType.HeroFragment)
                            {
                                count = ItemHelper.getItemsNum(LocalCache.Gamer, child.ItemID);
                            }
                            else
                            {
                                // Auto-picks a hero only for an empty slot: the first hero with
                                // the right HeroID that no other slot holds and that is in no
                                // formation group. A hero set through onItemSetDoneClick is
                                // therefore never replaced here.
                                if (itemData.container == null)
                                {
                                    itemData.container = heroList.Find(h => h.Hero.HeroID == child.Data.HeroID && !(matList.Has(m => m.container != null && m.container.Hero.UniqueID == h.Hero.UniqueID)) && !(LocalCache.Gamer.FormationGroupList.Has(g => g.HeroList.Has(l => l.HeroUniqueID == h.Hero.UniqueID))));
                                }

                                // This count includes heroes already auto-assigned to other slots,
                                // and it is compared with the running total, so two slots needing
                                // the same hero need two free copies.
                                count = LocalCache.Gamer.HeroList.FindAll(h => h.Hero.HeroID == child.Data.HeroID && !(LocalCache.Gamer.FormationGroupList.Has(g => g.HeroList.Has(l => l.HeroUniqueID == h.Hero.UniqueID)))).Count;
                            }

                            if (child.Data.Type == CYMEZO.Game.ItemType.Hero && itemData.container != null)
                            {
                                refrence.objs[2].GetComponent<HeroHeadComponent>().setHero(itemData.container);
                            }

                            refrence.objs[2].collider.enabled = false;
                            // AlreadyHave feeds the material check in onFusionClick and the choice
                            // between the hero picker and the source list in onItemClick.
                            if (count < matDic[child.ItemID])
                            {
                                refrence.objs[2].GetComponent<HeroHeadComponent>().setGrey(true);
                                itemData.AlreadyHave = false;

                            }
                            else
                            {
                                refrence.objs[2].GetComponent<HeroHeadComponent>().setGrey(false);
                                itemData.AlreadyHave = true;
                            }
                        }
                        else
                        {
                            refrence.objs[2].SetActive(false);
                            refrence.objs[3].SetActive(true);

                            utils.HeroUtils.ShowItemIcon(refrence.objs[3], child);

                            refrence.objs[3].collider.enabled = false;

                            // Non-hero materials are compared with the same running total from
                            // matDic.
                            int count = ItemHelper.getItemsNum(LocalCache.Gamer, child.ItemID);

                            if (count < matDic[child.ItemID])
                            {
                                refrence.objs[3].GetComponent<EquipItemComponent>().setGrey(true);
                                itemData.AlreadyHave = false;
                            }
                            else
                            {
                                refrence.objs[3].GetComponent<EquipItemComponent>().setGrey(false);
                                itemData.AlreadyHave = true;
                            }
                        }
                    }
                    else
                    {
                        refrence.objs[1].SetActive(true);
                        refrence.objs[0].SetActive(false);
                    }
                }

                // The result slot is built like a material slot but always starts grey, and it
                // stays grey until endFusion un-greys it.
                CYMEZO.Game.Item target = new CYMEZO.Game.Item(recipeSource.TargetItem, recipeSource.Number);

                UIRefrence reference = menu.FusionItem.GetComponent<UIRefrence>();

                reference.objs[1].SetActive(false);
                reference.objs[0].SetActive(true);

                if (reference.objs[2] == null)
                {
                    GameObject newHead = NGUITools.AddChild(reference.objs[0], cachedHead);

                    reference.objs[2] = newHead;
                }

                if (reference.objs[3] == null)
                {
                    GameObject newItem = NGUITools.AddChild(reference.objs[0], cachedItem);

                    reference.objs[3] = newItem;
                }

                if (ItemHelper.IsHeroType(target))
                {
                    reference.objs[2].SetActive(true);
                    reference.objs[3].SetActive(false);

                    utils.HeroUtils.ShowItemIcon(reference.objs[2], target);

                    reference.objs[2].collider.enabled = false;
                    reference.objs[2].GetComponent<HeroHeadComponent>().setGrey(true);


                    // Remembered so endFusion can reveal it and onShowFrame knows a result is
                    // shown.
                    targetItem = reference.objs[2];

                    // Pressing the result icon shows its info frame and releasing it hides the
                    // frame again.
                    reference.objs[2].GetComponent<HeroHeadComponent>().setPressListener(new OnEvent(onShowFrame));
                    reference.objs[2].GetComponent<HeroHeadComponent>().setReleaseListener(new OnEvent(onCloseFrame));

                }
                else
                {
                    reference.objs[2].SetActive(false);
                    reference.objs[3].SetActive(true);

                    utils.HeroUtils.ShowItemIcon(reference.objs[3], target);

                    reference.objs[3].collider.enabled = false;
                    reference.objs[3].GetComponent<EquipItemComponent>().setGrey(true);


                    targetItem = reference.objs[3];

                    reference.objs[3].GetComponent<EquipItemComponent>().setPressListener(new OnEvent(onShowFrame));
                    reference.objs[3].GetComponent<EquipItemComponent>().setReleaseListener(new OnEvent(onCloseFrame));

                }
            }
        }

        /// <summary>
        /// Instantiates two effect prefabs under the menu and scales their destroyDelay by the
        /// material count. The last material effect's destroy callback reveals the result through
        /// endFusion, and the halo's destroy callback resets the screen through endAnim.
        /// </summary>
        protected void playAnim()
        {
            isPlayingAnim = true;

            efx = Instantiate(Resources.Load("FX/ui-ronghe-item")) as GameObject;

            efx.transform.parent = menu.transform;

            // Example: 3 materials give a destroyDelay of 0.5 × 3 = 1.5.
            efx.GetComponent<DelayedDestroyController>().destroyDelay = 0.5f * matList.Count;

            efxHalo = Instantiate(Resources.Load("FX/ui-ronghe-ItemIn")) as GameObject;

            efxHalo.transform.parent = menu.transform;

            // Example: 3 materials give a destroyDelay of 0.44 × 3 + 1 = 2.32.
            efxHalo.GetComponent<DelayedDestroyController>().destroyDelay = 0.44f * matList.Count + 1;

            UIRefrence refrence = efx.GetComponent<UIRefrence>();
            // Effect children are matched to material slots by index: children past matList.Count
            // are hidden, and fade tweens play only for indices the menu has.
            for (int i = 0; i < refrence.objs.Length; i++)
            {
                if (i < matList.Count)
                {
                    // Only the last material's effect carries the endFusion hook, so the result
                    // appears once after every material effect.
                    if (i == matList.Count - 1)
                    {
                        refrence.objs[i].GetComponent<DelayedDestroyController>().SetOnDestory(endFusion);
                    }
                    refrence.objs[i].SetActive(true);

                    if (i < menu.FusionFadeEfx.Length)
                    {
                        menu.FusionFadeEfx[i].enabled = true;
                        menu.FusionFadeEfx[i].ResetToBeginning();
                        menu.FusionFadeEfx[i].Play();
                    }
                }
                else
                {
                    refrence.objs[i].SetActive(false);
                }
            }


            efxHalo.GetComponent<DelayedDestroyController>().SetOnDestory(endAnim);
        }

        protected void absorbNextMat()
        {
        }

        /// <summary>
        /// Reveals the fused result: it un-greys whichever component the result icon carries and
        /// toggles the object off and on so its enable logic reruns. Then it plays the fusion
        /// tween; it returns early if no result icon was built.
        /// </summary>
        protected void endFusion()
        {
            if (targetItem == null)
            {
                return;
            }
            UIRefrence refrence = menu.FusionItem.GetComponent<UIRefrence>();
            refrence.objs[1].SetActive(false);
            refrence.objs[0].SetActive(true);
            if (targetItem.GetComponent<HeroHeadComponent>() != null)
            {
                targetItem.GetComponent<HeroHeadComponent>().setGrey(false);
            }
            else if (targetItem.GetComponent<EquipItemComponent>() != null)
            {
                targetItem.GetComponent<EquipItemComponent>().setGrey(false);
            }
            targetItem.SetActive(false);
            targetItem.SetActive(true);

            menu.FusionEfx.enabled = true;
            menu.FusionEfx.ResetToBeginning();
            menu.FusionEfx.Play();
        }

        /// <summary>
        /// Clears the flag that blocks input and destroys any effect object still alive, using
        /// Unity's object truth test. It ends the UI wait started in fusionResult and clears
        /// matList, so the consumed heroes are dropped and initMat picks again from the updated
        /// hero list.
        /// </summary>
        protected void endAnim()
        {
            isPlayingAnim = false;

            if (efx)
            {
                Destroy(efx);
            }

            if (efxHalo)
            {
                Destroy(efxHalo);
            }

            WaitingManager.getInstance().StopUIWaiting();

            matList.Clear();

            initMat();
        }

        /// <summary>
        /// arg is the slot index as a string; a null arg reuses the previous index. Fragments open
        /// their source list; an owned whole hero opens the hero picker; a missing whole hero opens
        /// a source list from forging or campaigns; any other item opens the equipment merge
        /// pop-up.
        /// </summary>
        void onItemClick(object arg)
        {
            if (isPlayingAnim)
            {
                return;
            }

            if (arg != null)
            {
                index = int.Parse((string)arg);
            }
            // The index can point past matList when a placeholder slot was clicked; such clicks
            // are ignored.
            if (index < matList.Count && matList[index] != null)
            {

                if (ItemHelper.IsHeroType(matList[index].item))
                {
                    if (matList[index].item.Data.Type == ItemType.HeroFragment)
                    {
                        fromList = HeroHelper.GetHeroFragementFromStringList(matList[index].item.Data.HeroID);
                        HeroContainer hero = utils.HeroUtils.convertToHeroFragmentContainer((int)matList[index].item.Data.HeroID);

                        List<object> args = new List<object>();
                        args.Add(new OnEvent(onFromListSet));
                        args.Add(new OnEvent(onFromListClose));
                        args.Add(fromList);
                        args.Add(hero);
                        // This fragment list passes false and closes into onFromListClose, while
                        // the missing-hero list below passes true and closes into
                        // onMergeFromListClose, which rebuilds the slots.
                        args.Add(false);

                        MainUIManager.getInstence().createPopWindows("prefabs/menuControl/PopMainHeroFromListControl", args, false, false);
                    }
                    else
                    {
                        // The picker receives matList together with the hero, and its choice
                        // returns through onItemSetDoneClick.
                        if (matList[index].AlreadyHave)
                        {
                            HeroContainer heroContainer = utils.HeroUtils.convertToHeroContainer((int)matList[index].item.Data.HeroID);

                            List<object> args = new List<object>();

                            args.Add(heroContainer);
                            args.Add(matList);
                            args.Add(new OnEvent(onItemSetDoneClick));
                            args.Add(windowBG);

                            MainUIManager.getInstence().pushWindows("prefabs/menuControl/UIItemFusionHeroListManager", args);
                        }
                        else
                        {
                            // The plain ItemSource for this HeroID decides where the hero comes
                            // from: with forge reagents it is built from fragments, otherwise it
                            // drops from campaigns.
                            ItemSource itemSource = SourceCache<ItemSource>.GetSourceList().ToList().Find(it => it.HeroID == matList[index].item.Data.HeroID && it.Type == ItemType.None);

                            HeroContainer heroContainer;

                            if (itemSource.ForgeReagentList.Count > 0)
                            {
                                fromList = HeroHelper.GetHeroFragementFromStringList(matList[index].item.Data.HeroID);
                                heroContainer = utils.HeroUtils.convertToHeroFragmentContainer((int)matList[index].item.Data.HeroID);
                            }
                            else
                            {
                                fromList = HeroHelper.GetHeroFromCampaignList(matList[index].item.Data.HeroID);
                                heroContainer = utils.HeroUtils.convertToHeroContainer((int)matList[index].item.Data.HeroID);
                            }
                            List<object> args = new List<object>();
                            args.Add(new OnEvent(onFromListSet));
                            args.Add(new OnEvent(onMergeFromListClose));
                            args.Add(fromList);
                            args.Add(heroContainer);
                            args.Add(true);

                            MainUIManager.getInstence().createPopWindows("prefabs/menuControl/PopMainHeroFromListControl", args, false, false);
                        }
                    }
                }
                else
                {
                    List<object> args = new List<object>();

                    args.Add(matList[index].item);
                    args.Add(null);
                    args.Add(null);
                    args.Add(4);
                    args.Add(new OnEvent(onGetItemClick));

                    // Kept so hide, reopen and destory can act on this pop-up.
                    popEquipMergeMgr = (PopEquipMergeManager)MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/equipMergeMenuControl", args, false, false);
                }
            }
        }


        /// <summary>
        /// Rebuilds the slots when the source list closes, because the player may have gained the
        /// hero meanwhile.
        /// </summary>
        private void onMergeFromListClose(object arg)
        {
            initMat();
        }

        private void onFromListClose(object arg)
        {

        }

        /// <summary>
        /// Jumps to the campaign chosen in the source list, passing the shared background along; a
        /// null choice is ignored.
        /// </summary>
        private void onFromListSet(object arg)
        {
            if (arg == null)
            {
                return;
            }

            CampaignSource cSource = (CampaignSource)arg;

            HeroHelper.GotoCampaignByCampaignSource(cSource, windowBG);
        }
        /// <summary>
        /// The equipment pop-up's source choice is passed straight to HeroHelper together with the
        /// background.
        /// </summary>
        private void onGetItemClick(object arg)
        {
            HeroHelper.GotoCampaignFromEquipFromList(arg, windowBG);
        }

        /// <summary>
        /// Assigns the hero chosen in the picker to the slot in index and rebuilds; with container
        /// now set, initMat's auto-pick skips that slot.
        /// </summary>
        private void onItemSetDoneClick(object arg)
        {
            if (arg == null)
            {
                return;
            }

            HeroContainer hero = (HeroContainer)arg;

            if (index >= matList.Count || matList[index] == null)
            {
                return;
            }

            matList[index].container = hero;

            initMat();
        }

        /// <summary>
        /// Reopens the recipe list unless the fusion animation is playing.
        /// </summary>
        private void onListClick(object arg)
        {
            if (isPlayingAnim)
            {
                return;
            }

            List<object> args = new List<object>();
            args.Add(new OnEvent(onLisSelectClick));
            MainUIManager.getInstence().createPopWindows("prefabs/menuControl/PopItemFusionListManager", args, false, false);
        }

        /// <summary>
        /// arg is the chosen recipe id. Choosing the current recipe again changes nothing and keeps
        /// chosen heroes, while a new recipe clears matList so old heroes don't carry over.
        /// </summary>
        private void onLisSelectClick(object arg)
        {
            int curFusionID = (int)arg;
            if (curFusionID != fusionID)
            {
                fusionID = curFusionID;
                matList.Clear();
                initMat();
            }
        }

        /// <summary>
        /// Checks run in order: a recipe exists, every slot is marked available (otherwise a tip is
        /// shown), the main menu confirms the cost can be paid, and finally a confirmation dialog
        /// calls onFusionSender.
        /// </summary>
        private void onFusionClick(object arg)
        {
            if (isPlayingAnim)
            {
                return;
            }

            RecipeSource recipeSource = SourceCache<RecipeSource>.GetSource(fusionID);
            if (recipeSource == null)
            {
                return;
            }

            if (matList.Count <= 0 || matList.Has(m => m.AlreadyHave == false))
            {
                TipsManager.GetInstance().ShowTips(TxtConstants.TXT_ITEMFUSION_NOTENOUGH);
                return;
            }

            if (!UIDataManager.getInstance().getMainMenu().checkHaveEnoughResource(recipeSource.Cost.Value, recipeSource.Cost.Type))
            {
                return;
            }

            MessageBoxManager.getInstance().Choose(TxtConstants.TXT_ATTENTION, TxtConstants.TXT_ITEMFUSION_NOMAT,
                                                     TxtConstants.TXT_YES, TxtConstants.TXT_NO, onFusionSender);
        }

        /// <summary>
        /// Builds two semicolon-separated lists: hero unique ids for slots holding a container and
        /// item ids for all other slots. Example: slots [hero with unique id 101, item 5, item 5]
        /// give herosUniqueID "101" and itemsID "5;5". Fragment slots never get a container, so
        /// their ItemID goes into itemsID.
        /// </summary>
        private void onFusionSender(object[] args)
        {
            string herosUniqueID = string.Empty;
            string itemsID = string.Empty;
            bool isFirstHero = true;
            bool isFirstItem = true;
            foreach (ItemFusionData data in matList)
            {
                if (data.container != null)
                {
                    if (isFirstHero)
                    {
                        herosUniqueID += data.container.Hero.UniqueID;
                        isFirstHero = false;
                    }
                    else
                    {
                        herosUniqueID += ";" + data.container.Hero.UniqueID;
                    }
                }
                else
                {
                    if (isFirstItem)
                    {
                        itemsID += data.item.ItemID;
                        isFirstItem = false;
                    }
                    else
                    {
                        itemsID += ";" + data.item.ItemID;
                    }
                }
            }

            // The connecting indicator started here is stopped by fusionResult when the server
            // answers.
            WaitingManager.getInstance().StartConnecting();
            COTK.Controllers.DataSender.Recipe(fusionID, herosUniqueID, itemsID);
        }

        /// <summary>
        /// Back is ignored during the animation so the screen isn't closed under the running
        /// effects.
        /// </summary>
        private void onBackClick(object arg)
        {
            if (isPlayingAnim)
            {
                return;
            }

            close(arg);
        }

        /// <summary>
        /// Server reply to the recipe request: it stops the connecting indicator, starts the effect
        /// and starts a UI wait that endAnim ends.
        /// </summary>
        [Observer(NotifyType.RecipeMerge)]
        public void fusionResult(GameEvent evt)
        {
            WaitingManager.getInstance().StopConnecting();

            playAnim();

            WaitingManager.getInstance().UIWaiting(false);
        }

        /// <summary>
        /// Builds the result item from the recipe and shows its info frame over the result slot;
        /// nothing happens before a result icon exists.
        /// </summary>
        void onShowFrame(object arg)
        {

            if (targetItem != null)
            {
                RecipeSource recipeSource = SourceCache<RecipeSource>.GetSource(fusionID);
                if (recipeSource != null)
                {
                    CYMEZO.Game.Item target = new CYMEZO.Game.Item(recipeSource.TargetItem, recipeSource.Number);
                    FrameVisible(menu.FusionItem, target);
                }
            }
        }

        /// <summary>
        /// Hides the frame on release but keeps it borrowed until freeFrame.
        /// </summary>
        void onCloseFrame(object arg)
        {
            FrameUnVisible();
        }

        /// <summary>
        /// Info frame borrowed from IconInfoComCache; freeFrame hands it back on hide and destory.
        /// </summary>
        GameObject frameObj;
        /// <summary>
        /// Places the frame 0.4 world units above parent and one depth above parent's panel so it
        /// draws on top. Hero-type items show a hero container, fragment or whole hero, and other
        /// items show the item itself; nothing is shown if the cache gives no frame.
        /// </summary>
        public void FrameVisible(GameObject parent, CYMEZO.Game.Item item)
        {		
			frameObj = IconInfoComCache.GetInstance().GetEquipInfoObj();
			if(frameObj != null)
			{
				UIIconFrameInfo frame = frameObj.GetComponent<UIIconFrameInfo>();		

                UIPanel panel = FindTopComponent.findParent<UIPanel>(parent.transform);

                if (panel != null)
                {
					frame.panel.depth = panel.depth + 1;
                }
				
				frameObj.transform.position = parent.transform.position + new Vector3(0, 0.4f, 0);
				frameObj.transform.localScale = Vector3.one;
				
				if (ItemHelper.IsHeroType(item))
				{
					HeroContainer container = null;
					if(item.Data.Type ==CYMEZO.Game.ItemType.HeroFragment)
					{
						container = utils.HeroUtils.convertToHeroFragmentContainer((int)item.Data.HeroID);
					}
					else
					{
						container = utils.HeroUtils.convertToHeroContainer(item.Data.HeroID);
					}
					frame.SetHero(container);
				}else{
					frame.SetItem(item);
				}

				frame.ShowFrame(true);
        }
        }
		
		/// <summary>
		/// Only hides the frame; it stays borrowed until freeFrame.
		/// </summary>
		public void FrameUnVisible()
		{
			if(frameObj != null)
			{
				UIIconFrameInfo frame = frameObj.GetComponent<UIIconFrameInfo>();
				frame.ShowFrame(false);
			}
		}
		
		/// <summary>
		/// Returns the frame to IconInfoComCache when one was borrowed.
		/// </summary>
		public void freeFrame()
		{
			if(frameObj != null)
			{									
				IconInfoComCache.GetInstance().PoolEquipInfoObj();
			}
		}

    }

}
