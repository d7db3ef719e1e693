/*
 * Builds the hero shard list screen and routes taps on it. openList either reuses a background
 * passed in or opens the background prefab, and openMain opens the list panel. refreshHeroList
 * turns inventory fragments and unowned fragment items into containers and orders them in five
 * fixed groups. It then applies the attribute tab filter and hands the result to a RecycleList,
 * which calls transToGameobject for each row. A tap opens the merge window or a source popup;
 * onViewSource sets heroChipsCon and fromList, and onListSet reads them when a stage is chosen.
 */
using System.Linq;

using UnityEngine;
using COTK.Utils;
using model.hero;
using ui;
using CYMEZO.Game;
using OBRONEX.IntroSystem;

using DrasaNia.Framework;
using System.Collections.Generic;
using utils;

public class HeroInfoFragmentListManager : HeroFormationListManager
{
	/// <summary>
	/// Shard whose source popup is open; written only by onViewSource, since onFragmentClick
	/// declares its own local of the same name.
	/// </summary>
	private HeroContainer heroChipsCon;
	/// <summary>
	/// Campaign sources for the shard in heroChipsCon, handed to the source popup.
	/// </summary>
	private List<CampaignSource> fromList;

    public HeroInfoFragmentListManager()
    {
    }
		
    /// <summary>
    /// A null arg opens BG_PREFAB through UIManager; a GameObject arg is used as the background and
    /// passed straight to onBgInstantiated.
    /// </summary>
    protected override void openList(object arg)
    {
		GameObject tempBg = null;
		if (null != arg)
		{
			tempBg = (GameObject)arg;
		}
		
        windowBG = tempBg;
        if (windowBG == null)
        {
            UIManager.getInstance().openUI(new string[] { BG_PREFAB }, onOpenCompleted, new OnInstantiateOver[] { onBgInstantiated }, anchor, true);
        }
        else
        {
            isHasBG = true;
            onBgInstantiated(windowBG);
        }
    }

    protected override void openMain()
    {
        UIManager.getInstance().openUI(new string[] { PANEL_PREFAB, "herofragmentList" }, onOpenCompleted, new OnInstantiateOver[] { onPanelInstantiated, onInstantiated }, anchor, true);
    }

    protected override void refreshHeroList()
    {
        // This list has its own grouped order, so the sort button is hidden and every non-null
        // attribute tab is shown.
        if (panelMenu.btnSort.active) 
        {
            panelMenu.btnSort.SetActive(false);
        }
        for (int i = 0; i < panelMenu.tabButton.Length; i++)
        {
            if (panelMenu.tabButton[i] != null && !panelMenu.tabButton[i].active)
            {
                panelMenu.tabButton[i].SetActive(true);
            }
        }

        RecycleList heroList = this.window.GetComponentInChildren<RecycleList>();
		
		// Rebuilt on each refresh; transToGameobject fills it as rows are bound.
		listHeroBtn = new List<GameObject>();

        List<HeroContainer> heroChipsList = new List<HeroContainer>();

        List<CYMEZO.Game.Item> itemList = null;
        //背包里碎片
        itemList = LocalCache.Gamer.ItemList.FindAll(h => h.Data.Type == CYMEZO.Game.ItemType.HeroFragment);
        //有分类的英雄列表里的碎片英雄
        List<ItemSource> itemSourceList = SourceCache<ItemSource>.GetSourceList().ToList().FindAll(h => h.Type == CYMEZO.Game.ItemType.HeroFragment).ToList();

        #region 包含碎片的英雄，在英雄有分类的里面
        // First pass, over fragments the player holds. A fragment's required count comes from the
        // hero's non-fragment item: its ForgeReagentList entry for this fragment's ItemID. For
        // example, holding 12 of a fragment whose reagent Number is 30 gives FragmentCount 12 and
        // FragmentTotal 30. Fragments with no such item or no reagent list are dropped without a
        // log.
        foreach (var src in itemList)
        {
            if (src.Data.HeroID > 0)
            {
                HeroContainer heroCon = utils.HeroUtils.convertToHeroContainer(src.Data.HeroID, 0, 0, null, 0);
                heroCon.FragmentCount = src.Number;
                var itemCodeList = SourceCache<ItemSource>.GetSourceList().ToList();
                var code = itemCodeList.Find(it => it.HeroID == src.Data.HeroID && it.Type != CYMEZO.Game.ItemType.HeroFragment);
                if (code != null && code.ForgeReagentList != null)
                {
                    var reagent = code.ForgeReagentList.Find(it => it.ItemID == src.Data.ItemID);
                    if (reagent != null)
                    {
                        heroCon.FragmentTotal = reagent.Number;
                        heroChipsList.Add(heroCon);
                        var source = itemSourceList.Find(it => it.ItemID == src.ItemID);
                        if (source != null)
                        {
                            // Removing the matched entry leaves the second pass with only
                            // fragments the player holds none of, so no hero appears twice.
                            itemSourceList.Remove(source);
                        }
                    }
                    else
                    {
                        Debug.LogError(code.ItemID + " reagent not exist");
                    }
                }
            }
        }
        #endregion

        #region 剩余的碎片没有在英雄有分类中，在碎片代码表中
        // Second pass, over fragment items not held. Each one gets FragmentCount 0 and the same
        // reagent lookup for its total.
        foreach (var src in itemSourceList)
        {
            if (src.HeroID > 0)
            {
                HeroContainer heroCon = utils.HeroUtils.convertToHeroContainer(src.HeroID, 0, 0, null, 0);
                heroCon.FragmentCount = 0;
                var itemCodeList = SourceCache<ItemSource>.GetSourceList().ToList();
                var code = itemCodeList.Find(it => it.HeroID == src.HeroID && it.Type != CYMEZO.Game.ItemType.HeroFragment);
                if (code != null && code.ForgeReagentList != null)
                {
                    var reagent = code.ForgeReagentList.Find(it => it.ItemID == src.ItemID);
                    if (reagent != null)
                    {
                        heroCon.FragmentTotal = reagent.Number;
                        heroChipsList.Add(heroCon);
                    }
                    else
                    {
                        Debug.LogError(code.ItemID + " reagent not exist");
                    }
                }
            }
        }
        #endregion

        // Each entry is rewrapped as a HERO_FRAGMENT container. Heroes whose DexIndex is 0 or less
        // are left out.
        List<HeroContainer> conList = new List<HeroContainer>();
        foreach (var fragment in heroChipsList)
        {
            HeroContainer cont = new HeroContainer(fragment.Hero);
            cont.type = ContainerType.HERO_FRAGMENT;
            cont.FragmentCount = fragment.FragmentCount;
            cont.FragmentTotal = fragment.FragmentTotal ;
            if (fragment.Hero.Data.DexIndex > 0)
            {
                conList.Add(cont);
            }
        }
        // Sorting by FragmentCount first fixes the order inside each group below, because
        // List.FindAll keeps the source order.
        conList.Sort(new SortComparator<HeroContainer, int>(container => container.FragmentCount, true));
		// Splits by ItemHelper.getCanMergeHeroChips and hero type. Result 1 means mergeable.
		// Result 0 is split by held versus none held, and then by Hero versus any other type.
		// Entries with any other result fall into no group and are dropped.
		var canMergeFragments 			   = conList.FindAll(h => ItemHelper.getCanMergeHeroChips(h) == 1).ToList();
		var canGetHeros					   = conList.FindAll(h => ItemHelper.getCanMergeHeroChips(h) == 0 && h.Hero.Data.Type == HeroType.Hero && h.FragmentCount > 0).ToList();
		var canGetPartners                 = conList.FindAll(h => ItemHelper.getCanMergeHeroChips(h) == 0 && h.Hero.Data.Type != HeroType.Hero && h.FragmentCount > 0).ToList();

		var canNotGetHeros                 = conList.FindAll(h => ItemHelper.getCanMergeHeroChips(h) == 0 && h.Hero.Data.Type == HeroType.Hero && !(h.FragmentCount > 0)).ToList();
		var canNotGetPartners               = conList.FindAll(h => ItemHelper.getCanMergeHeroChips(h) == 0 && h.Hero.Data.Type != HeroType.Hero && !(h.FragmentCount > 0)).ToList();

		// The list is rebuilt in this order: mergeable, then held heroes, held partners, unheld
		// heroes and unheld partners.
		conList.Clear ();
		conList.AddRange (canMergeFragments);		
		conList.AddRange (canGetHeros);
		conList.AddRange (canGetPartners);
		conList.AddRange (canNotGetHeros);
		conList.AddRange (canNotGetPartners);

        HeroSortedList = conList;

		heroList.setTransformFunction(transToGameobject);
		
        #region 选项卡不再有过滤选项 只能过滤武将 御灵师 辅助师
        // The strength, agility and intelligence tabs keep only Hero-type entries of that prime
        // type. TAB_MAT keeps every non-Hero type. Any other tab index shows the whole grouped
        // list.
        if (currentTabIndex == HeroFormationListManager.TAB_LI)
        {
            HeroSortedList = HeroSortedList.FindAll(h => h.Hero.Mob.PrimeType == CYMEZO.Game.PrimeType.Strength && h.Hero.Data.Type == CYMEZO.Game.HeroType.Hero).ToList();
        }
        else if (currentTabIndex == HeroFormationListManager.TAB_MING)
        {
            HeroSortedList = HeroSortedList.FindAll(h => h.Hero.Mob.PrimeType == CYMEZO.Game.PrimeType.Agility && h.Hero.Data.Type == CYMEZO.Game.HeroType.Hero).ToList();
        }
        else if (currentTabIndex == HeroFormationListManager.TAB_ZHI)
        {
            HeroSortedList = HeroSortedList.FindAll(h => h.Hero.Mob.PrimeType == CYMEZO.Game.PrimeType.Intelligence && h.Hero.Data.Type == CYMEZO.Game.HeroType.Hero).ToList();
        }
        else if (currentTabIndex == HeroFormationListManager.TAB_MAT)
        {
            HeroSortedList = HeroSortedList.FindAll(h => h.Hero.Data.Type != CYMEZO.Game.HeroType.Hero).ToList();
        }
		
        #endregion

        this.heroList = heroList;
		this.heroList.setContent(HeroSortedList);
        // Restores the previous scroll position when one was saved.
        if (lastPos != null)
        {
            this.heroList.SetPosition(lastPos);
        }
    }

    /// <summary>
    /// Only cache slot 0 is used. Null is returned for objects that are not HeroContainers or when
    /// the pool is empty. Pooled rows are fully rebound here, so click, long press, fragment data,
    /// icon and grey state all come from the current entry.
    /// </summary>
    protected override GameObject transToGameobject(object obj, Queue<GameObject>[] caches, out int cacheIdx)
    {
        cacheIdx = 0;
        if (obj is HeroContainer)
        {
            cacheIdx = 0;
            Queue<GameObject> cache = caches[cacheIdx];
            if (cache.Count > 0)
            {
                GameObject go = cache.Dequeue();
                HeroContainer herochips = (HeroContainer)obj;
				
                go.GetComponent<HeroHeadComponent>().setClickListener(new OnEvent(onFragmentClick));
				go.GetComponent<HeroHeadComponent>().setLongPressListener(null);
                go.GetComponent<HeroHeadComponent>().setFragment(herochips);

                // Locations are cleared because the row may be recycled from another shard.
                // "canMerge" is added only for full shards.
                GuideLocator locator = go.GetComponent<GuideLocator>();
                if (locator == null)
                {
                    locator = go.AddComponent<GuideLocator>();
                }
                locator.guideLocations.Clear();
				
                // At 30/30 the description is blanked and the selected icon shown; at 12/30 the
                // icon is hidden.
                if (herochips.FragmentCount >= herochips.FragmentTotal)
                {
                    go.GetComponent<HeroHeadComponent>().descInfo.GetComponent<UILabel>().text = string.Empty;
                    go.GetComponent<HeroHeadComponent>().selectedIcon.gameObject.SetActive(true);
                    locator.guideLocations.Add("canMerge");
                }
                else
                {
                    go.GetComponent<HeroHeadComponent>().selectedIcon.gameObject.SetActive(false);
                }

                // Shards the player holds none of are shown grey.
                if (herochips.FragmentCount <= 0)
                {
                    go.GetComponent<HeroHeadComponent>().setGrey(true);
                }
                else
                {
                    go.GetComponent<HeroHeadComponent>().setGrey(false);
                }


                // Reused pool objects come back through here, so the Contains check keeps the list
                // free of duplicates.
                if (!listHeroBtn.Contains(go))
                {
                    listHeroBtn.Add(go);
                }
                return go;
            }
        }
        return null;
    }

    protected void onFragmentClick(object arg)
    {
        var heroChipsCon = (HeroContainer)arg;
		// The merge window opens only when the shard is full and the total is positive. For
		// example, 30/30 opens the merge window, while 12/30 or 0/0 opens the drop sources. Its
		// args are, in order: the container, the background, null, false and the FRAGMENTS mode.
		if (heroChipsCon.FragmentCount >= heroChipsCon.FragmentTotal && heroChipsCon.FragmentTotal > 0)
        {
            List<object> popArgs = new List<object>();
			
            popArgs.Add(heroChipsCon);
			popArgs.Add(windowBG);		
			popArgs.Add(null);
			popArgs.Add(false);
			
			popArgs.Add (COTK.Models.HeroListMode.FRAGMENTS);
			
            MainUIManager.getInstence().pushWindows("prefabs/menuControl/heroFragmentMerge", popArgs);
        }
		else
		{
            onViewSource (heroChipsCon);
		}
    }

    /// <summary>
    /// Keeps the shard and its campaign sources in fields so that onListSet can act on the popup's
    /// choice.
    /// </summary>
    private void onViewSource(object arg)
    {
        if (null != arg)
        {
            heroChipsCon = (HeroContainer)arg;

            fromList = HeroHelper.GetHeroFragementFromStringList(heroChipsCon.Hero.HeroID);
            List<object> popArgs = new List<object>();
            popArgs.Add(new OnEvent(onListSet));
            popArgs.Add(new OnEvent(onListClose));
            popArgs.Add(fromList);
            popArgs.Add(heroChipsCon);
			popArgs.Add(false);
            MainUIManager.getInstence().createPopWindows("prefabs/menuControl/PopMainHeroFromListControl", popArgs , false, false);
        }
    }

    /// <summary>
    /// The arg is the CampaignSource picked in the popup. Nothing happens when it is null or when
    /// no shard has been viewed. Otherwise the game goes to that campaign with the current
    /// background.
    /// </summary>
    private void onListSet(object arg)
    {
        if (null == arg)
            return;

        CampaignSource source = (CampaignSource)arg;
        if (null != heroChipsCon)
        {
            HeroHelper.GotoCampaignByCampaignSource(source, windowBG);
        }
    }

    /// <summary>
    /// Passed to the popup as its close callback; nothing needs restoring here.
    /// </summary>
    private void onListClose(object arg)
    {

    }
}
