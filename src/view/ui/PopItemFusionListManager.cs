/*
 * Shows a scrollable list of fusion recipes and reports the chosen one's ID to a callback given by
 * the caller. open stores the callback and asks UIManager to load the prefab. onInstantiated wires
 * the menu buttons, takes one hero-head template and one equip-item template from ComponentCache,
 * and records the frame. Update waits for a later frame, then schedules initList, which feeds
 * filtered, sorted recipes to the RecycleList; the list calls transToGameobject to fill each
 * pooled row, cloning the templates into a row the first time it needs them. destory hands the
 * templates back to the pool and closes the menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CYMEZO.Game;
using DrasaNia.Framework;

namespace view.ui
{
    public class PopItemFusionListManager : PopManager
    {
        /// <summary>
        /// Open-completion callback passed to openUI; it does nothing, since all setup runs in
        /// onInstantiated.
        /// </summary>
        private void onOpenCompleted(GameObject go)
        {
        }

        private void onInstantiated(GameObject window)
        {
            this.window = window;
            bool flag = this.window != null;
            if (flag)
            {
                this.menu = this.window.GetComponent<PopItemFusionMenu>();
                this.itemList = this.window.GetComponentInChildren<RecycleList>();
                this.menu.registItemClick(new OnEvent(this.onItemClick));
                this.menu.registCloseClick(new OnEvent(this.close));
                // Stores the current frame so that Update starts the list in a later frame, not in
                // the frame the window was created in.
                this.frameCount = Time.frameCount;
                this.initData();
            }
        }

        private void Update()
        {
            // Runs once per instantiation: frameCount is -1 until onInstantiated sets it and is
            // reset to -1 here, so initList is scheduled a single time, after at least one frame
            // has passed.
            bool flag = this.menu != null && this.frameCount != -1 && this.frameCount < Time.frameCount;
            if (flag)
            {
                this.frameCount = -1;
                // Invoke finds the method by its name string, so renaming initList would stop the
                // list from loading without any compile error.
                base.Invoke("initList", 0.01f);
            }
        }

        private void initData()
        {
            // Both templates are later cloned into each row by NGUITools.AddChild; they are kept
            // in fields so that destory can return them to ComponentCache.
            this.cachedHead = global::ui.ComponentCache.GetInstance().Take<HeroHeadComponent>(this.window, "").gameObject;
            this.cachedHead.transform.localPosition = new Vector3(30000f, 0f, 0f);
            this.cachedItem = global::ui.ComponentCache.GetInstance().Take<EquipItemComponent>(this.window, "").gameObject;
            this.cachedItem.transform.localPosition = new Vector3(30000f, 0f, 0f);
        }

        private void initList()
        {
            bool flag = this.menu != null;
            if (flag)
            {
                // The transform function is set before setContent, because the list uses it to
                // turn each recipe into a row.
                this.itemList.setTransformFunction(new CacheSelector(this.transToGameobject));
                List<RecipeSource> lst = SourceCache<RecipeSource>.GetSourceList().ToList<RecipeSource>();
                // Recipes with an OrderBy of zero or less are left out, and the rest are sorted by
                // OrderBy.
                List<RecipeSource> lstInput = lst.FindAll((RecipeSource r) => r.OrderBy > 0);
                lstInput.Sort(new COTK.Utils.SortComparator<RecipeSource, int>((RecipeSource q) => q.OrderBy, false));
                this.itemList.setContent<RecipeSource>(lstInput);
                // Switching the grid off and on again runs its OnDisable and OnEnable handlers
                // after the content change.
                this.itemList.grid.gameObject.SetActive(false);
                this.itemList.grid.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Row factory for the RecycleList: it takes a pooled row from caches[0] and fills it from
        /// a RecipeSource. It returns null, with cacheIdx left at 0, when obj is not a recipe or
        /// the pool is empty.
        /// </summary>
        protected GameObject transToGameobject(object obj, Queue<GameObject>[] caches, out int cacheIdx)
        {
            cacheIdx = 0;
            bool flag = obj is RecipeSource;
            if (flag)
            {
                cacheIdx = 0;
                Queue<GameObject> queue = caches[0];
                bool flag2 = queue.Count > 0;
                if (flag2)
                {
                    GameObject gameObject = queue.Dequeue();
                    RecipeSource recipe = (RecipeSource)obj;
                    // The recipe ID is stored as text on the row's button; onItemClick parses it
                    // back with int.Parse and passes it on.
                    gameObject.GetComponent<UIButtonMessageWithArg>().args = recipe.RecipeID + "";
                    gameObject.GetComponent<UIButtonMessageWithArg>().enabled = true;
                    UIRefrence comp = gameObject.GetComponent<UIRefrence>();
                    comp.objs[ITEM_LABELDESC].GetComponent<UILabel>().text = recipe.Description;
                    comp.objs[ITEM_LABELRES].GetComponent<UILabel>().text = recipe.Cost.Value + "";
                    // The integer value of the cost type indexes MenuData.ResName to choose the
                    // currency sprite.
                    comp.objs[ITEM_IMGRES].GetComponent<UISprite>().spriteName = MenuData.ResName[(int)recipe.Cost.Type];
                    Item item = new Item(recipe.TargetItem, recipe.Number);
                    // Index into menu.bgName: 1 for a hero fragment, 0 for any other hero item, 3
                    // for an equip or scroll fragment, and 2 for any other item.
                    int bgstyle = 0;
                    bool flag3 = ItemHelper.IsHeroType(item);
                    if (flag3)
                    {
                        bool flag4 = item.Data.Type == ItemType.HeroFragment;
                        if (flag4)
                        {
                            bgstyle = 1;
                        }
                        else
                        {
                            bgstyle = 0;
                        }
                    }
                    else
                    {
                        bool flag5 = item.Data.Type == ItemType.EquipFragment || item.Data.Type == ItemType.ScrollFragment;
                        if (flag5)
                        {
                            bgstyle = 3;
                        }
                        else
                        {
                            bgstyle = 2;
                        }
                    }
                    gameObject.GetComponent<UISprite>().spriteName = this.menu.bgName[bgstyle];
                    // Icons are created only once per row and kept in the row's objs slots, so a
                    // reused row skips AddChild. The colliders of the clones are turned off so the
                    // icon itself takes no clicks.
                    bool flag6 = comp.objs[ITEM_HERO] == null;
                    if (flag6)
                    {
                        GameObject child = NGUITools.AddChild(comp.objs[ITEM_FUSIONICON], this.cachedHead);
                        child.collider.enabled = false;
                        comp.objs[ITEM_HERO] = child;
                    }
                    bool flag7 = comp.objs[ITEM_ITEM] == null;
                    if (flag7)
                    {
                        GameObject child2 = NGUITools.AddChild(comp.objs[ITEM_FUSIONICON], this.cachedItem);
                        child2.collider.enabled = false;
                        comp.objs[ITEM_ITEM] = child2;
                    }
                    // Only one of the two icons is visible: the hero head for hero-type targets,
                    // the equip item for everything else.
                    bool flag8 = ItemHelper.IsHeroType(item);
                    if (flag8)
                    {
                        comp.objs[ITEM_ITEM].SetActive(false);
                        comp.objs[ITEM_HERO].SetActive(true);
                        utils.HeroUtils.ShowItemIcon(comp.objs[ITEM_HERO], item, true);
                    }
                    else
                    {
                        comp.objs[ITEM_ITEM].SetActive(true);
                        comp.objs[ITEM_HERO].SetActive(false);
                        utils.HeroUtils.ShowItemIcon(comp.objs[ITEM_ITEM], item, true);
                    }
                    // Material IDs and counts are turned into Items and shown as the row's
                    // ingredients. ClearRewards first removes any left over from the row's
                    // previous recipe.
                    List<Item> lst = new List<Item>();
                    foreach (MaterialItem m in recipe.MaterialList)
                    {
                        Item itm = new Item(m.ItemID, m.Number);
                        lst.Add(itm);
                    }
                    gameObject.GetComponent<UIRewardsList>().ClearRewards();
                    gameObject.GetComponent<UIRewardsList>().ShowRewards(lst);
                    gameObject.GetComponent<UIRewardsList>().grid.repositionNow = true;
                    // The forced panel update runs as a coroutine on this manager and is started
                    // with the current frame number.
                    base.StartCoroutine(utils.ForcePanelUpdater.ForceUpdate(gameObject.gameObject, Time.frameCount));
                    return gameObject;
                }
            }
            return null;
        }

        /// <summary>
        /// Handler for SpecialActivityUpdate notifications: it unbinds this manager, stops the
        /// waiting indicator and rebuilds the list.
        /// </summary>
        [COTK.Observer(COTK.NotifyType.SpecialActivityUpdate)]
        public void updateSpReward(model.GameEvent evt)
        {
            COTK.ClientNotifier.Instance().Unbind<PopItemFusionListManager>(this);
            WaitingManager.getInstance().StopConnecting();
            this.initList();
        }

        /// <summary>
        /// Closes the pop-up before calling back. The value passed on is the recipe ID taken from
        /// the clicked row's button argument, and a non-numeric argument makes int.Parse throw.
        /// </summary>
        private void onItemClick(object arg)
        {
            int itemID = int.Parse((string)arg);
            this.close(null);
            bool flag = this.itemCallBack != null;
            if (flag)
            {
                this.itemCallBack(itemID);
            }
        }

        /// <summary>
        /// arg, when given, is a List&lt;object&gt; whose first entry is the OnEvent that receives
        /// the chosen recipe ID.
        /// </summary>
        public override void open(object arg)
        {
            bool flag = arg != null;
            if (flag)
            {
                List<object> args = (List<object>)arg;
                bool flag2 = args[0] != null;
                if (flag2)
                {
                    this.itemCallBack = (OnEvent)args[0];
                }
            }
            global::ui.UIManager.getInstance().openUI(PopItemFusionListManager.UI_PREFAB, new global::ui.OnOpenComplete(this.onOpenCompleted), new global::ui.OnInstantiateOver(this.onInstantiated), this.anchor);
        }

        /// <summary>
        /// The grey state is cleared on both templates before they are pooled, so the cache hands
        /// them out again ungreyed.
        /// </summary>
        public override void destory(object arg)
        {
            bool flag = this.cachedHead != null;
            if (flag)
            {
                this.cachedHead.GetComponent<HeroHeadComponent>().setGrey(false);
                global::ui.ComponentCache.GetInstance().Pool<HeroHeadComponent>(this.cachedHead);
            }
            bool flag2 = this.cachedItem != null;
            if (flag2)
            {
                this.cachedItem.GetComponent<EquipItemComponent>().setGrey(false);
                global::ui.ComponentCache.GetInstance().Pool<EquipItemComponent>(this.cachedItem);
            }
            bool flag3 = this.menu != null;
            if (flag3)
            {
                this.menu.close();
            }
            UnityEngine.Object.Destroy(base.gameObject);
        }

        protected const string UI_PREFAB = "PopItemFusionMenu";

        protected RecycleList itemList;

        protected PopItemFusionMenu menu;

        protected GameObject window;

        protected OnEvent itemCallBack;

        private List<ArenaGamerDisplay> history;

        /// <summary>
        /// Slot indexes into a row's UIRefrence.objs array, as used by transToGameobject.
        /// </summary>
        private static readonly int ITEM_LABELRES = 1;

        private static readonly int ITEM_IMGRES = 2;

        private static readonly int ITEM_IMGARROW = 3;

        private static readonly int ITEM_LABELDESC = 4;

        private static readonly int ITEM_HERO = 5;

        private static readonly int ITEM_ITEM = 6;

        /// <summary>
        /// This field has no initializer, so it is 0, and the icons are parented to objs[0].
        /// </summary>
        private static readonly int ITEM_FUSIONICON;

        /// <summary>
        /// -1 means no list load is pending; any other value is the frame in which onInstantiated
        /// ran.
        /// </summary>
        private int frameCount = -1;

        private GameObject cachedHead;

        private GameObject cachedItem;

        private GameObject frameObj;
    }
}
