/*
 * Drives a reward reveal pop-up. It loads the menu, hero-head and equipment-item prefabs together,
 * then plays the menu's opening effects one step at a time, and each tap on the effect spot
 * advances to the next step. When the last step's effect destroys itself, initIcon builds a hero
 * head or equipment icon for the rewarded item from the first loaded hero or equipment prefab. A
 * further tap closes the pop-up and runs onBack, while the again button closes it and runs
 * buttonAgainClick. The step counter, the live effect and the loaded prefab arrays are state
 * shared by these callbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using COTK;
using ui;
using CYMEZO.Game;

public class PopShopRewardManager : PopManager
{
    protected const string UI_PREFAB = "PopShopRewardMenu"; //UI预设体路径

    protected PopArenaRewardMenu menu;
    protected GameObject window;
    private bool MenuLoaded = false; //预设体是否加载完成
    private bool ItemLoaded = false; //预设体是否加载完成
    private bool HeadLoaded = false; //头像预设体是否加载完成

    private bool needRefresh = false;
    protected HeroHeadPrefab heroList;
    protected GameObject[] heroItems;

    protected GameObject[] equipMergeItems;
    protected EquipItemPrefab equipMergeList;

    protected const string HEROITEM_PREFAB = "heroHeadPrefab";
    protected const string EQUIPMERGEITEM_PREFAB = "equipItemPrefab";

    private int ItemIndex = -1;

    private string[] BaoXiangOpenEfx = new string[]{
        "FX/china1-b",
        "FX/china1-b",
		"FX/china1-b",
		"FX/china1-b",
		"FX/china2-b",
		"FX/china3-b",
		"FX/china3-b"
    };

    protected GameObject efx = null;

    #region 构造和析构函数

    public PopShopRewardManager()
        : base()
    {

    }

    #endregion 构造和析构函数

    /// <summary>
    /// Destroys the live effect and closes both prefab lists and the menu before removing this
    /// manager's own object, so nothing spawned here outlives the pop-up.
    /// </summary>
    public override void destory(object arg)
    {
        if (efx != null)
        {
            GameObject.Destroy(efx);
        }

        if (heroList != null)
        {
            heroList.close();
        }

        if (equipMergeList != null)
        {
            equipMergeList.close();
        }

        if (menu != null)
        {
            menu.close();
        }
        GameObject.Destroy(gameObject);
    }

    OnEvent onBack = null;
    bool isOpen = false;
    int level = 0;
    /// <summary>
    /// Expects a list of at least six entries: item, back callback, level, again callback,
    /// remaining times and total times. A null entry leaves that field's current value in place.
    /// </summary>
    public override void open(object arg)
    {
        //参数: arg[0]:item  arg[1]:onBack  arg[2]:level
        if (arg != null)
        {
            List<object> paramList = (List<object>)arg;
            if (paramList[0] != null)
            {
                item = (CYMEZO.Game.Item)paramList[0];
            }
            if (paramList[1] != null)
            {
                onBack = (OnEvent)paramList[1];
            }
            if (paramList[2] != null)
            {
                level = (int)paramList[2];
            }
            if (paramList[3] != null)
            {
                buttonAgainClick = (OnEvent)paramList[3];
            }

            if (paramList[4] != null)
            {
                times = (int)paramList[4];
            }

            if (paramList[5] != null)
            {
                totalTimes = (int)paramList[5];
            }
        }

        string[] prefabList = new string[] { UI_PREFAB, HEROITEM_PREFAB, EQUIPMERGEITEM_PREFAB };
        OnInstantiateOver[] instantiateList = new OnInstantiateOver[] { onInstantiated, onHeroItemInstantiated, onEquipItemInstantiated };

        // Each prefab gets its own instantiation callback in the same order as prefabList, so the
        // menu can start its effects before the hero and equipment prefabs arrive.
        UIManager.getInstance().openUI(prefabList, onOpenCompleted, instantiateList, anchor, true);
    }

    void onOpenCompleted(GameObject go)
    {
    }

    void onInstantiated(GameObject window)
    {
        this.window = window;
        if (this.window != null)
        {
            menu = this.window.GetComponent<PopArenaRewardMenu>();
            menu.registRewardClick(onRewardClick);
            menu.registAgainClick(onAgainClick);

            // Clears any icon so the reward stays hidden until the final effect finishes.
            menu.setIcon(null);

            MenuLoaded = true;
            needRefresh = true;

            // initData starts the first effect step right away.
            initData();
        }
    }

    void onHeroItemInstantiated(GameObject heroItem)
    {


        if (heroItem != null)
        {
            heroList = heroItem.GetComponent<HeroHeadPrefab>();
            // heroItems[0] is the template that initIcon clones for hero rewards, so this callback
            // must have run before the last effect ends.
            heroItems = heroList.atlasPrefab;
            HeadLoaded = true;
        }
    }

    void onEquipItemInstantiated(GameObject equipItem)
    {
        if (equipItem != null)
        {
            equipMergeList = equipItem.GetComponent<EquipItemPrefab>();
            equipMergeItems = equipMergeList.atlasPrefab;
            ItemLoaded = true;
        }
    }

    private void initData()
    {
        if (menu != null)
        {
            // The again button stays hidden during the effects; initIcon reveals it only when
            // times is above zero.
            menu.setTimes(times + string.Empty);
            menu.btnAgain.SetActive(false);

            doEfx();
        }
    }

    private void doEfx()
    {
        if (efx != null)
        {
            GameObject.Destroy(efx);
        }

        // Picks the effect variant from level, capped at 3: level 4 gives 2 and level 9 gives 3.
        // The resource path is the current step's entry in menu.EfxStep with this index appended.
        int efxIndex = Mathf.Min(level - 2, 3);
        efx = GameObject.Instantiate(Resources.Load(menu.EfxStep[step] + efxIndex)) as GameObject;

        efx.transform.parent = menu.pos.transform;
        efx.transform.position = menu.pos.transform.position;
        efx.transform.localPosition = Vector3.zero;
        efx.transform.localScale = new Vector3(1, 1, 1);
        // On the last step the spot's collider is turned off so taps cannot skip ahead, and
        // initIcon runs when the effect's DelayedDestroyController destroys it. Earlier steps
        // leave the collider on, so a tap calls onRewardClick for the next step.
        if (step == (menu.EfxStep.Length - 1))
        {
            menu.pos.collider.enabled = false;

            efx.GetComponent<DelayedDestroyController>().SetOnDestory(initIcon);
        }
        else
        {
            menu.pos.collider.enabled = true;
        }
    }

    private void initIcon()
    {
        if (menu != null)
        {
            if (efx != null)
            {
                GameObject.Destroy(efx);
            }

            if (times > 0)
            {
                menu.btnAgain.SetActive(true);
            }

            // Turning the collider back on lets the next tap reach onRewardClick, which at the
            // last step closes the pop-up.
            menu.pos.collider.enabled = true;

            GameObject icon = null;
            if (item != null)
            {
                CYMEZO.Game.ItemSource itemSource = ItemHelper.getItemSource(item.ItemID);
                // Hero rewards use the hero head prefab, and fragments show the item count in
                // place of the level label. Click and long-press listeners are cleared so the icon
                // is display only.
                if (ItemHelper.IsHeroType(item))
                {
                    icon = UnityEngine.Object.Instantiate((UnityEngine.Object)heroItems[0]) as UnityEngine.GameObject;

                    HeroHeadComponent heroComp = icon.GetComponent<HeroHeadComponent>();
                    model.hero.HeroContainer hc = utils.HeroUtils.convertToHeroContainer(itemSource.HeroID, 0, 0, null, itemSource.ItemID);
                    heroComp.setHero(hc);
                    if (hc.type == ContainerType.HERO_FRAGMENT)
                    {
                        heroComp.levelInfo.GetComponent<UILabel>().text = "x" + item.Number;
                    }
                    heroComp.setLongPressListener(null);
                    heroComp.setClickListener(null);
                }
                else
                {
                    // Other rewards use the equipment prefab with orange quality and the item
                    // count as the label.
                    icon = UnityEngine.Object.Instantiate(equipMergeItems[0]) as GameObject;
                    EquipItemComponent equipComp = icon.GetComponent<EquipItemComponent>();
                    Item equip = ItemHelper.createItem(itemSource.ItemID, 1);
                    equipComp.setEquipItem(equip, UI.QUALITY_LEVEL.ORANGE);
                    equipComp.setLabel("x" + item.Number + string.Empty, Color.white);
                    equipComp.setClickListener(null);
                }
            }

            // With no item there is nothing to show, so this acts like a tap: step is already
            // last, so the pop-up closes and onBack runs.
            if (icon == null)
            {
                onRewardClick(null);

                return;
            }

            menu.setIcon(icon);
        }
    }

    /// <summary>
    /// Each tap moves one step through menu.EfxStep; once at the last step, the tap closes the
    /// pop-up and notifies onBack.
    /// </summary>
    void onRewardClick(object arg)
    {
        if (step < menu.EfxStep.Length - 1)
        {
            step++;
            doEfx();
        }
        else
        {
            close();
            if (onBack != null)
            {
                onBack(null);
            }
        }
    }

    OnEvent buttonAgainClick = null;
    int times = 0;
    int totalTimes = 0;
    Item item = null;
    /// <summary>
    /// Index into menu.EfxStep; it starts at 0 and only grows, so one instance plays the sequence
    /// once.
    /// </summary>
    int step = 0;
    void onAgainClick(object arg)
    {

        // Closes before invoking buttonAgainClick, so the callback runs after this pop-up's close
        // has been requested.
        close();
        if (buttonAgainClick != null)
        {
            buttonAgainClick(null);
        }
    }


}
