/*
 * Shows a reward popup listing earned resources, experience, heroes and items with their amounts.
 * open unpacks the caller's argument list and asks the UI manager to load three prefabs: the
 * reward box, a hero head atlas and an equipment item atlas, each reported through its own
 * callback. Each callback stores its component and raises a loaded flag. Update waits until all
 * three flags and needRefresh are set, then builds the list once in refreshData. Closing runs the
 * caller's close callback before closing the popup, and destory closes the loaded prefabs before
 * destroying this object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using model;
using utils;
using CYMEZO.Game;
using ui;

//奖励面板
public class PopRewardPanel : PopManager
{
    protected const String UI_PREFAB = "UIRewardBox";
    protected const String HEROITEM_PREFAB = "heroSmallHeadPrefab";
    protected const String EQUIPMERGEITEM_PREFAB = "equipItemMergePrefab";
    /// <summary>
    /// Both reward lists start empty so refreshData can read their counts even when the caller
    /// passes null for them.
    /// </summary>
    List<ItemReward> ItemRewards = new List<ItemReward>();
    List<GameValue> ResRewards = new List<GameValue>();
    int expReward = 0;
    /// <summary>
    /// Layout mode handed to the reward box; refreshData forces it to 1 when there are too many
    /// reward types.
    /// </summary>
    int mode = 0;
    protected UIRewardBox menu;
    protected HeroHeadPrefab heroList;
    protected GameObject window;
    protected GameObject[] heroItems;
    protected GameObject playerHead;
    protected GameObject[] equipMergeItems;
    protected EquipItemPrefab equipMergeList;
    /// <summary>
    /// Title shown on the box; it is replaced only when the caller supplies a fifth argument.
    /// </summary>
    String titleName = TxtConstants.TXT_GETREWARD;
    /// <summary>
    /// Raised only once the reward box itself has loaded, so Update never builds the list before
    /// there is a menu to fill.
    /// </summary>
    protected bool needRefresh = false;
    protected Boolean MenuLoaded = false;
    protected Boolean HeadLoaded = false;
    protected Boolean ItemLoaded = false;
    protected OnEvent buttonClose;
    /// <summary>
    /// Polled every frame because the three prefabs finish loading through separate callbacks in no
    /// fixed order; the list is built on the first frame all are ready, and needRefresh is cleared
    /// so it is not built again.
    /// </summary>
    void Update()
    {
        if (needRefresh && MenuLoaded && HeadLoaded && ItemLoaded)
        {
            refreshData();
            needRefresh = false;
        }
    }
    /// <summary>
    /// Sets the box's mode to -1 before closing it, then closes the two atlas prefabs if they
    /// loaded, and destroys this popup's own object.
    /// </summary>
    public override void destory(object arg)
    {
        if (menu != null)
        {
            menu.setMode(-1);
            menu.close();
        }
        if (heroList != null)
            heroList.close();
        if (equipMergeList != null)
            equipMergeList.close();
        Destroy(this.gameObject);
    }
    /// <summary>
    /// Expects a List&lt;object&gt; with at least four entries: resource rewards, item rewards,
    /// close callback and experience; a null entry keeps the default. The fifth (title) and sixth
    /// (mode) are read only when the list is long enough. Values must have exactly the cast types,
    /// so experience and mode must be boxed ints.
    /// </summary>
    public override void open(object arg)
    {
        if (arg != null)
        {
            List<object> openArgs = (List<object>)arg;
            if (openArgs[0] != null)
                ResRewards = (List<GameValue>)openArgs[0];
            if (openArgs[1] != null)
                ItemRewards = (List<ItemReward>)openArgs[1];
            if (openArgs[2] != null)
                buttonClose = (OnEvent)openArgs[2];
            if (openArgs[3] != null)
                expReward = (int)openArgs[3];
            if (openArgs.Count > 4 && openArgs[4] != null)
                titleName = (String)openArgs[4];
            if (openArgs.Count > 5 && openArgs[5] != null)
                mode = (int)openArgs[5];
        }
        // Prefab names and callbacks are paired by position, so both arrays must keep the same
        // order.
        String[] pres = { UI_PREFAB, HEROITEM_PREFAB, EQUIPMERGEITEM_PREFAB};
        ui.OnInstantiateOver[] overs = { onInstantiated, onHeroItemInstantiated, onEquipItemInstantiated};
        ui.UIManager.getInstance().openUI(pres
            , onOpenCompleted
            , overs, anchor
            , true);
    }
    private void onOpenCompleted(GameObject go)
    {
        frameCount = Time.frameCount;
    }
    int frameCount = -1;
    /// <summary>
    /// The caller's callback gets the click argument and runs before the popup closes.
    /// </summary>
    void onCloseClick(object arg)
    {
        if (buttonClose != null)
        {
            buttonClose(arg);
        }
        close(null);
    }
    /// <summary>
    /// Hooks the center button up as the close button; this is the only place needRefresh is
    /// raised.
    /// </summary>
    private void onInstantiated(GameObject window)
    {
        this.window = window;
        if (this.window != null)
        {
            menu = this.window.GetComponent<UIRewardBox>();
            menu.registCenterButtonClick(onCloseClick);
            MenuLoaded = true;
            needRefresh = true;
        }
    }
    /// <summary>
    /// Keeps the atlas's prefab array; refreshData clones its first entry for every hero reward.
    /// </summary>
    private void onHeroItemInstantiated(GameObject heroItem)
    {
        if (heroItem != null)
        {
            heroList = heroItem.GetComponent<HeroHeadPrefab>();
            heroItems = heroList.atlasPrefab;
            HeadLoaded = true;
        }
    }
    private void onEquipItemInstantiated(GameObject equipItem)
    {
        if (equipItem != null)
        {
            equipMergeList = equipItem.GetComponent<EquipItemPrefab>();
            equipMergeItems = equipMergeList.atlasPrefab;
            ItemLoaded = true;
        }
    }
    /// <summary>
    /// Builds one list cell per reward by cloning menu.listItem[0]: resources first, then
    /// experience, then heroes, then other items, and hands them to the box with the mode and a
    /// section count.
    /// </summary>
    protected void refreshData()
    {
        if (menu != null)
        {
            int count = 0;
            // Example: 3 resource rewards plus 5 item rewards give 8; if that exceeds
            // MenuData.maxRewardTypeNum, mode becomes 1 whatever the caller asked for.
            if (ResRewards.Count + ItemRewards.Count > MenuData.maxRewardTypeNum)
            {
                mode = 1;
            }
            menu.setMode(mode);
            menu.setTitle(titleName, mode);
            //刷新奖励列表
            List<GameObject> Items = new List<GameObject>();
            if (ResRewards.Count > 0)
            {
                foreach (GameValue temp in ResRewards)
                {
                    //创建列表
                    GameObject vv = Instantiate(menu.listItem[0]) as GameObject;
                    UISprite icon = vv.GetComponent<UISprite>();
                    // The resource type's integer value indexes MenuData.ResName, so every type
                    // used here needs an entry there.
                    icon.spriteName = MenuData.ResName[(int)temp.Type];
                    UIRefrence comps = vv.GetComponent<UIRefrence>();
                    UILabel HeroName = comps.objs[0].GetComponent<UILabel>();
					HeroName.text = TxtConstants.MULTIPLICATION + temp.Value;
                    Items.Add(vv);
                }
            }
            //刷新经验
            if (expReward > 0)
            {
                //创建列表
                GameObject vv = Instantiate(menu.listItem[0]) as GameObject;
                UISprite icon = vv.GetComponent<UISprite>();
                icon.spriteName = MenuData.ExpName;
                UIRefrence comps = vv.GetComponent<UIRefrence>();
                UILabel HeroName = comps.objs[0].GetComponent<UILabel>();
                HeroName.text = String.Empty + expReward;
                Items.Add(vv);
            }
            // count counts sections; resources and experience together make one, added only if any
            // cell was made.
            if (Items.Count > 0)
            {
                ++count;
            }
            if (ItemRewards.Count > 0)
            {
                List<GameObject> Items2 = new List<GameObject>();
                // ItemHelper splits the item rewards into heroes here and other items below; each
                // group clones a list cell and parents a hero head or equipment icon into
                // comps.objs[1].
                List<ItemReward> heroRewards = ItemHelper.getHeroRewards(ItemRewards);
                if (heroRewards.Count > 0)
                {
                    foreach (ItemReward temp in heroRewards)
                    {
                        //创建列表
                        GameObject vv = Instantiate(menu.listItem[0]) as GameObject;
                        GameObject Item = Instantiate(heroItems[0]) as GameObject;
                        HeroHeadComponent heroHead = Item.GetComponent<HeroHeadComponent>();
                        HeroContainer heroContainer = HeroUtils.convertToHeroContainer(ItemHelper.getItemRewardRealID(temp), 0, 0, null, temp.ItemID);

                        heroHead.setHero(heroContainer);
                        // Fragments hide the level label on the hero head.
                        if (heroContainer.type == ContainerType.HERO_FRAGMENT)
                            heroHead.levelInfo.gameObject.SetActive(false);

                        UISprite icon = vv.GetComponent<UISprite>();
                        // The cell's own sprite is blanked because the hero head placed inside it
                        // supplies the picture.
                        icon.spriteName = String.Empty;
                        UIRefrence comps = vv.GetComponent<UIRefrence>();
						UILabel HeroName = comps.objs[0].GetComponent<UILabel>();
						HeroName.text = TxtConstants.MULTIPLICATION + temp.Number;
                        Item.transform.parent = comps.objs[1].transform;
                        Item.transform.localPosition = Vector3.zero;
                        Item.transform.localScale = Vector3.one;
                        Items.Add(vv);
                    }
                }
                // Two sections are added whenever any item reward exists, even if one group is
                // empty; for example, resources plus one hero give count 1 + 1 + 1 = 3.
                ++count;
                Items2.Clear();
                List<ItemReward> itemRewards = ItemHelper.getItemRewards(ItemRewards);
                if (itemRewards.Count > 0)
                {
                    foreach (ItemReward temp in itemRewards)
                    {
                        //创建列表
                        GameObject vv = Instantiate(menu.listItem[0]) as GameObject;
                        GameObject Item = Instantiate(equipMergeItems[0]) as GameObject;
                        EquipItemComponent equipItem = Item.GetComponent<EquipItemComponent>();
                        // Each item is created with quantity 1; the reward amount appears only in
                        // the cell label.
                        var item = ItemHelper.createItem(ItemHelper.getItemRewardRealID(temp), 1);
                        equipItem.setEquipItem(item, 1);
                        equipItem.setLabel(String.Empty, Color.white);

                        UISprite icon = vv.GetComponent<UISprite>();
                        icon.spriteName = String.Empty;
                        UIRefrence comps = vv.GetComponent<UIRefrence>();
						UILabel HeroName = comps.objs[0].GetComponent<UILabel>();
						HeroName.text = TxtConstants.MULTIPLICATION + temp.Number;
                        Item.transform.parent = comps.objs[1].transform;
                        Item.transform.localPosition = Vector3.zero;
                        Item.transform.localScale = Vector3.one;
                        Items.Add(vv);
                    }
                }
                ++count;
            }
            // With no rewards at all, updateList is never called and the box stays empty.
            if (Items.Count > 0)
            {
                menu.updateList(Items, mode, count);
            }
        }
    }

}
