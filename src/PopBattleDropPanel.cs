/*
 * Shows the drop preview for one campaign, listing the heroes and items it can drop and greying
 * out those not found in the campaign's drop history. open expects a list holding the
 * CampaignHistory and a close callback. onInstantiated wires the centre button to that callback
 * and raises the readiness flags, and Update then calls refreshData once. refreshData swaps the
 * passed campaign for the matching entry in LocalCache so that it reads the latest drop history.
 */
using UnityEngine;
using System.Collections.Generic;
using ui;
using CYMEZO.Game;

public class PopBattleDropPanel : PopManager
{
    protected const string UI_PREFAB = "PopBattleDropMenu";
    protected const string HEROITEM_PREFAB = "heroHeadPrefab";
    protected const string EQUIPMERGEITEM_PREFAB = "equipItemPrefab";

    protected PopBattleDropMenu menu;
    protected HeroHeadPrefab heroList;
    protected GameObject window;
    protected GameObject[] heroItems;
    protected GameObject playerHead;
    protected GameObject[] equipMergeItems;
    protected EquipItemPrefab equipMergeList;
    protected bool needRefresh = false;
    /// <summary>
    /// Update waits for all three flags. onInstantiated sets all of them, so in practice the
    /// refresh waits only for the main prefab.
    /// </summary>
    protected bool MenuLoaded = false, HeadLoaded = false, ItemLoaded = false;

    protected OnEvent buttonClose = null;

    CampaignHistory campaign;

    void Update()
    {
        if (needRefresh && MenuLoaded && HeadLoaded && ItemLoaded)
        {
            // 刷新界面
            refreshData();

            // 刷新成功
            needRefresh = false;
        }
    }

    /// <summary>
    /// Closes each part that was built, in turn, before destroying this object.
    /// </summary>
    public override void destory(object arg)
    {
        if(menu != null)
        {
            menu.close();
        }
        if (heroList != null)
        {
            heroList.close();
        }
        if(equipMergeList != null)
        {
            equipMergeList.close();
        }
        Destroy(gameObject);
    }

    public override void open(object arg)
    {
        if (arg != null)
        {
            // arg must be a List<object> with at least two entries: index 0 a CampaignHistory and
            // index 1 an OnEvent. A null entry keeps the field's current value, and a shorter list
            // throws ArgumentOutOfRangeException.
            List<object> args = (List<object>)arg;
            if (args[0] != null)
            {
                campaign = (CampaignHistory)args[0];
            }

            if (args[1] != null)
            {
                buttonClose = (OnEvent)args[1];
            }
        }

        string[] uiNames = new string[] { UI_PREFAB};
        ui.OnInstantiateOver[] ops = new ui.OnInstantiateOver[] { onInstantiated };
        UIManager.getInstance().openUI(uiNames, onOpenCompleted, ops, anchor, true);
    }

    void onOpenCompleted(GameObject go)
    {
    }

    /// <summary>
    /// The button does not close the pop-up itself; it forwards to the caller's callback, which
    /// decides what happens.
    /// </summary>
    void onCloseClick(object arg)
    {
        if (buttonClose != null)
        {
            buttonClose(arg);
        }
    }
    void onInstantiated(GameObject window)
    {
        this.window = window;
        if (this.window != null)
        {
            // 获取控制器脚本
            menu = window.GetComponent<PopBattleDropMenu>();

            menu.registCenterButtonClick(onCloseClick);
            MenuLoaded = true;
            needRefresh = true;
            ItemLoaded = true;
            HeadLoaded = true;
        }
    }

    void onHeroItemInstantiated(GameObject heroItem)
    {
        if (heroItem != null)
        {
            // 获取控制器脚本
            heroList = heroItem.GetComponent<HeroHeadPrefab>();
            // Keeps the prefab's atlasPrefab array and marks the heads as loaded.
            heroItems = heroList.atlasPrefab;

            HeadLoaded = true;
        }

    }

    void onEquipItemInstantiated(GameObject equipItem)
    {
        if(equipItem != null)
        {
            equipMergeList = equipItem.GetComponent<EquipItemPrefab>();
            equipMergeItems = equipMergeList.atlasPrefab;

            ItemLoaded = true;
        }
    }

    protected void refreshData()
    {
        if (menu != null)
        {
            // campaign must have been set in open. When LocalCache has an entry with the same
            // CampaignID, that entry replaces it; otherwise the passed object is used.
            CampaignHistory tmpCam = LocalCache.Gamer.CampaignHistoryList.Find(c => c.CampaignID == campaign.CampaignID);
            if (tmpCam != null)
            {
                campaign = tmpCam;
            }

            List<GameObject> heroHeadItem_temp = new List<GameObject>();          
            List<ItemDrop> heroLists = campaign.Data.HeroDropList;
            List<ItemDrop> equipLists = campaign.Data.ItemDropList;

            // The menu builds its hero and item components from these lists first; the loops below
            // then walk the menu's component lists.
            menu.UpdateHeroList(heroLists);
            menu.UpdateEquipList(equipLists);

            foreach(HeroHeadComponent heroCom in menu.heroUIList.heroComs)
            {
                // A hero whose item ID appears in DropHistoryList is shown in normal colour; any
                // other hero is greyed out.
                if (campaign.DropHistoryList.Contains(heroCom.getHero().itemID))
                {
                    heroCom.setGrey(false);
                }
                else
                {
                    heroCom.setGrey(true);
                }

                // Hero fragments also hide their level label.
                if(heroCom.getHero().type == ContainerType.HERO_FRAGMENT)
                {
                    heroCom.levelInfo.gameObject.SetActive(false);
                }
            }

            foreach(EquipItemComponent equipCom in menu.equipUIList.itemComs)
            {
                // Items follow the same rule, matched by ItemID.
                if (campaign.DropHistoryList.Contains(equipCom.getEquipItem().ItemID))
                {
                    equipCom.setGrey(false);
                }
                else
                {
                    equipCom.setGrey(true);
                }
            }
        }
    }
}
