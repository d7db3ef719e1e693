/*
 * Shows the rewards of a quick battle in a pop-up. open unpacks the caller's arguments and asks
 * UIManager to build three prefabs: the menu, plus hero-head and equipment templates. Each prefab
 * is reported to its own handler, and each handler sets a loaded flag. Update polls until all
 * three flags and needRefresh are true, then calls refreshData once to fill in money, experience
 * and items. The close button only forwards to the caller's callback.
 */
using System;
using System.Collections.Generic;
using CYMEZO.Game;
using UnityEngine;

public class PopBattleRushResultPanel : PopManager
{
    protected const string UI_PREFAB = "PopBattleRushResultMenu";
    protected const string HEROITEM_PREFAB = "heroHeadPrefab";
    protected const string EQUIPMERGEITEM_PREFAB = "equipItemPrefab";

    protected PopBattleRushResultMenu menu;
    protected HeroHeadPrefab heroList;
    protected GameObject window;
    protected GameObject[] heroItems;
    protected GameObject playerHead;
    protected GameObject[] equipMergeItems;
    protected EquipItemPrefab equipMergeList;
    /// <summary>
    /// Set by onInstantiated and cleared after one refreshData, so the panel is filled only once
    /// per menu load.
    /// </summary>
    protected Boolean needRefresh = false;

    protected Boolean MenuLoaded = false;
    protected Boolean HeadLoaded = false;
    protected Boolean ItemLoaded = false;

    protected OnEvent buttonClose;
    private int expReward = 0;
    private List<ItemReward> ItemRewards = new List<ItemReward>();
	private List<GameValue> ResRewards = new List<GameValue>();

    void Update()
    {
        // The prefabs may arrive in any order, so filling waits for every flag rather than acting
        // inside a single handler.
        if (needRefresh && MenuLoaded && HeadLoaded && ItemLoaded)
        {
            refreshData();
            needRefresh = false;
        }
    }

    public override void destory(object arg)
    {
        if (menu != null)
            menu.close();
        if (heroList != null)
            heroList.close ();
        if (equipMergeList != null)
            equipMergeList.close ();
        Destroy(this.gameObject);
    }

    public override void open(object arg)
    {
        if (arg != null)
        {
            // The list must hold at least four entries, in this order: resource rewards, item
            // rewards, close callback, and a boxed int of experience. A shorter list throws on
            // indexing.
            List<object> args = (List<object>)arg;
            if(args[0] != null){
                ResRewards = (List<GameValue>)args[0];
            }
            if(args[1] != null){
                ItemRewards = (List<ItemReward>)args[1];
            }
            if(args[2] != null){
                buttonClose = (OnEvent)args[2];
            }
            if(args[3] != null){
                expReward = (int)args[3];
                UnityEngine.Debug.Log("expReward" + expReward);
            }
        }

        string[] pathArr = new string[]{UI_PREFAB, HEROITEM_PREFAB, EQUIPMERGEITEM_PREFAB};
        ui.OnInstantiateOver[] handlerArr = new ui.OnInstantiateOver[]{onInstantiated, onHeroItemInstantiated, onEquipItemInstantiated};
        ui.UIManager.getInstance().openUI(pathArr, onOpenCompleted, handlerArr, anchor, true);
    }

    private void onOpenCompleted(GameObject go)
    {
    }

    private void onCloseClick(object arg)
    {
        // Does not close the panel itself; whatever the callback does decides that.
        if (buttonClose != null)
            buttonClose(arg);
    }

    private void onInstantiated(GameObject window)
    {
        this.window = window;
        if (this.window != null)
        {
            menu = this.window.GetComponent<PopBattleRushResultMenu>();
			menu.registCenterButtonClick(onCloseClick);
            MenuLoaded = true;

            needRefresh = true;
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
    
    protected void refreshData()
    {
        if (menu == null) return;

		if (ResRewards.Count > 0) {
				// Money entries are summed, so with two Money entries, say 100 then
				// 50, the menu ends up showing 150.
				bool hasMoney = false;
				int totalMoney = 0;
				foreach(GameValue value in ResRewards){
						if(value.Type == GameValueType.Money){
								totalMoney += value.Value;
								hasMoney = true;
						}
				}
				if(hasMoney){
						menu.setMoney(totalMoney);
				}
		}

        // Experience is always written, so it shows 0 when open got no value.
        menu.setExp(expReward);

        if (ItemRewards.Count > 0){
            UnityEngine.Debug.Log("update~~~");
            menu.updateItem(ItemRewards);
        }
    }
    
}
