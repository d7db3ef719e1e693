/*
 * Plays a draw effect in a pop-up, then reveals the hero or equipment won. open takes the item and
 * a back callback and asks UIManager for the menu, hero-head and equipment templates. As soon as
 * the menu arrives, doEfx starts an effect chosen by the item's rarity and blocks the reward
 * button. It also schedules initIcon to build the icon from a template 0.7 s later. When the
 * effect object is destroyed, endAni unblocks the button, and clicking the reward closes the
 * pop-up and calls the back callback.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using ui;
using model.hero;
using utils;
using CYMEZO.Game;

public class PopDailyGachaRewardManager : PopManager
{
	protected const string UI_PREFAB = "PopDailyGachaRewardMenu";
	protected const string HEROITEM_PREFAB = "heroHeadPrefab";
	protected const string EQUIPMERGEITEM_PREFAB = "equipItemPrefab";
	
	protected PopArenaRewardMenu menu;
	protected GameObject window;

	private Boolean MenuLoaded = false;
	private Boolean ItemLoaded = false;
	private Boolean HeadLoaded = false;
	private Boolean needRefresh = false;
	
	protected HeroHeadPrefab heroList;
	protected GameObject[] heroItems;

	protected GameObject[] equipMergeItems;
	protected EquipItemPrefab equipMergeList;
	
	private int ItemIndex = 0;

	protected GameObject efx = null;

    private OnEvent onBack = null;
    private Boolean isOpen = false;
    private int level = 0;

    private OnEvent buttonAgainClick = null;

    private int times = 0;
    private int totalTimes;

    private Item item = null;
    private int step = 0;

	public override void destory(object arg)
	{
		if (efx != null)
			Destroy (efx);
		if(heroList){
            heroList.close ();
        }
        if(equipMergeList){
            equipMergeList.close ();
        }
        if (menu != null)
			menu.close();
		Destroy(this.gameObject);
	}
	
	public override void open(object arg)
	{
		if(arg != null){
			// The list must hold at least two entries: the drawn Item, then the callback run after
			// closing.
			List<object> args = (List<object>)arg;
			if(args[0] != null){
				item = (Item)args[0];
			}
			if(args[1] != null){
				onBack = (OnEvent)args[1];
			}
		}

		string[] pathArr = new string[]{UI_PREFAB, HEROITEM_PREFAB, EQUIPMERGEITEM_PREFAB};
		OnInstantiateOver[] handlerArr = new OnInstantiateOver[]{onInstantiated, onHeroItemInstantiated, onEquipItemInstantiated};
		ui.UIManager.getInstance().openUI(pathArr, onOpenCompleted, handlerArr, anchor, true);
	}
	
	private void onOpenCompleted(GameObject go)
	{
	}

	private void onInstantiated(GameObject window)
	{
		this.window = window;
		if (this.window != null)
		{
			menu = this.window.GetComponent<PopArenaRewardMenu>();	
			menu.registRewardClick(onRewardClick);
            // The icon slot starts empty; initIcon fills it after the delay.
            menu.setIcon(null);
			
			MenuLoaded = true;
			needRefresh = true;

			// The effect starts here without waiting for the template flags, but initIcon later
			// relies on those templates.
			initData();
		}
	}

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

	private void initData()
	{
		if (menu != null)
		{
			doEfx ();
		}
	}

	/// <summary>
	/// Reads item.Data without a null check, so open must have received an item. Any effect left
	/// from an earlier call is destroyed first, so only one plays at a time.
	/// </summary>
	private void doEfx(){
        if(efx != null){
            Destroy(efx);
        }
        string path = string.Empty;
        // Rarity 3 and 4 each have their own effect and 5 to 7 share one. Anything else, such as 2
        // or 8, falls back to the default path.
        switch((int)item.Data.Rarity){
            case 3:
                path = "choujiang/choujiangfx-lan";
                break;
            case 4:
                path = "choujiang/choujiangfx-zi";
                break;
            case 5:case 6:case 7:
                path = "choujiang/choujiangfx-chen";
                break;
            default:
                path = "choujiang/choujiangfx-bai";
                break;
        }

		efx = Instantiate(Resources.Load(path)) as GameObject;
		efx.transform.parent = menu.posEfx.transform;
		efx.transform.localPosition = Vector3.zero;
		efx.transform.localScale = new Vector3(1f, 1f, 1f);

        // The reward button stays unclickable until endAni re-enables it, so the reward cannot
        // dismiss the pop-up while the effect plays.
        menu.pos.collider.enabled = false;

        // Invoked by name, so renaming initIcon silently stops the reveal.
        Invoke("initIcon", 0.7f);
		// The effect object's own delayed destruction drives endAni, so the effect prefab must
		// carry a DelayedDestroyController.
		efx.GetComponent<DelayedDestroyController>().SetOnDestory(endAni);
	}

	private void endAni(){
		if (efx != null)
			Destroy (efx);

		menu.pos.collider.enabled = true;
	}

    /// <summary>
    /// Indexes heroItems[0] or equipMergeItems[0], so the matching template's handler must have run
    /// before the 0.7 s delay ends.
    /// </summary>
    private void initIcon(){
        if (menu != null)
        {
            GameObject gObj = null;
            if (item != null)
            {
                ItemSource source = ItemHelper.getItemSource(item.ItemID);
                if (ItemHelper.IsHeroType(item))
                {
                    gObj = Instantiate(heroItems [0]) as GameObject;
                    HeroHeadComponent head = gObj.GetComponent<HeroHeadComponent>();
                    HeroContainer hero = HeroUtils.convertToHeroContainer(source.HeroID, 0, 0, null, source.ItemID);
                    head.setHero(hero);

                    // Only fragments show a count; for example, Number 5 gives "x5". Whole heroes
                    // and a zero count leave the label empty.
                    if (hero.type == ContainerType.HERO_FRAGMENT)
                    {
                        if (item.Number > 0)
                        {
                            head.levelInfo.GetComponent<UILabel>().text = "x" + item.Number;
                        }
                        else
                        {
                            head.levelInfo.GetComponent<UILabel>().text = string.Empty;
                        }
                    }
                    else
                    {
                        head.levelInfo.GetComponent<UILabel>().text = string.Empty;
                    }
                    head.setLongPressListener(null);
                    head.setClickListener(null);
                }
                else
                {
                    gObj = Instantiate(equipMergeItems [0]) as GameObject;
                    EquipItemComponent equipItem = gObj.GetComponent<EquipItemComponent>();
                    Item equip = ItemHelper.createItem(source.ItemID, 1);
                    // A fresh Item is built from the source ID with count 1 for display, and the
                    // drawn count goes in the label instead.
                    equipItem.setEquipItem(equip, 10);

                    if (item.Number > 0)
                    {
                        equipItem.setLabel("x" + item.Number + string.Empty, Color.white);
                    }
                    else
                    {
                        equipItem.setLabel(string.Empty, Color.white);
                    }
                    equipItem.setClickListener(null);
                }
            }
            // With no item there is nothing to show, so the pop-up closes and the back callback
            // runs as if the reward had been clicked.
            if (gObj == null)
            {
                onRewardClick(null);
                return;
            }
            menu.setIcon(gObj);
        }
    }

    private void onRewardClick(System.Object arg)
    {
        close(null);
        if(onBack != null){
            onBack(null);
        }
    }
}
