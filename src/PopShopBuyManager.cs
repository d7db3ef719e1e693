/*
 * Shows a purchase confirmation popup for one shop sale: the goods' icon, name, description, how
 * many the player already owns, and the price. open takes the sale, the shop and a confirm
 * callback, then loads four prefabs whose callbacks store their components and set loaded flags.
 * Once the panel and all three atlases are loaded, Update fills the panel once through initData.
 * Confirming hands the sale and shop to the callback without closing the popup; the close button
 * only closes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using model;
using utils;
using CYMEZO.Game;
using ui;
public class PopShopBuyManager : PopManager
{
    protected const String PANEL_PREFAB = "PopShopBuyMenu";
    protected const String HEROITEM_PREFAB = "heroHeadPrefab";         //实例化英雄列表
    protected const String EQUIPMERGEITEM_PREFAB = "equipItemPrefab";   //实例化物品条目
    protected const String SHOPICON_PREFAB = "shopIconPrefab";   //实例化商品条目
    protected HeroHeadPrefab heroList;
    protected GameObject[] heroItems;
    protected GameObject[] equipMergeItems;
    protected EquipItemPrefab equipMergeList;
    protected GameObject[] shopIcons;
    protected ShopIconPrefab shopIconList;
    protected GameObject windowPanel;
    protected PopShopBuyMenu panelmenu;
    private Boolean MenuLoaded = false;
    private Boolean ItemLoaded = false;
    private Boolean HeadLoaded = false;
    private Boolean ShopLoaded = false;
    /// <summary>
    /// Raised only when the panel loads; Update clears it after initData runs.
    /// </summary>
    private Boolean needRefresh = false;
    private ShopSale shopSale = null;
    private Shop shop = null;
    private OnEvent buttonConfirmClick;

    /// <summary>
    /// Expects a List&lt;object&gt; with at least three entries: ShopSale, Shop and confirm
    /// callback; null entries keep earlier values. With a null argument, as reopen passes, the
    /// stored sale, shop and callback stay as they were.
    /// </summary>
    public override void open(object arg)
    {
        if (arg != null)
        {
            List<object> openArgs = (List<object>)arg;
            if (openArgs[0] != null)
                shopSale = (ShopSale)openArgs[0];
            if (openArgs[1] != null)
                shop = (Shop)openArgs[1];
            if (openArgs[2] != null)
                buttonConfirmClick = (OnEvent)openArgs[2];
        }

        // Prefab names and callbacks are paired by position, so both arrays must keep the same
        // order.
        String[] pres = { PANEL_PREFAB, HEROITEM_PREFAB, EQUIPMERGEITEM_PREFAB, SHOPICON_PREFAB };
        ui.OnInstantiateOver[] overs = { onPanelInstantiated, onHeroItemInstantiated, onEquipItemInstantiated, onShopIconInstantiated };
        ui.UIManager.getInstance().openUI(pres
            , onOpenCompleted
            , overs, anchor
                , true);
    }
    /// <summary>
    /// Unity's object truth test skips any atlas whose component was never set or has been
    /// destroyed.
    /// </summary>
    public override void destory(object arg)
    {
        if (heroList)
            heroList.close();
        if (equipMergeList)
            equipMergeList.close();
        if (shopIconList)
            shopIconList.close();
        //关闭窗口
        if (panelmenu != null)
        {
            panelmenu.close();
        }
        Destroy(this.gameObject);
    }
    /// <summary>
    /// Closes only the panel; the atlas prefabs and this object stay alive, so reopen can load the
    /// panel again with the stored sale.
    /// </summary>
    public override void hide(object arg)
    {
        //关闭窗口
        if (panelmenu != null)
        {
            panelmenu.close();
        }
    }
    /// <summary>
    /// Skips argument parsing, so the same sale is shown again; the panel callback raises
    /// needRefresh, and the other loaded flags are still true from the first open.
    /// </summary>
    public override void reopen(object arg)
    {
        open(null);
    }
    void Update()
    {
        if (needRefresh && MenuLoaded && ShopLoaded && ItemLoaded && HeadLoaded)
        {
            initData();
            needRefresh = false;
        }
    }
    private void onOpenCompleted(GameObject go)
    {

    }
    /// <summary>
    /// Clears icon, name and description so the panel shows nothing stale until initData fills it.
    /// </summary>
    private void onPanelInstantiated(GameObject window)
    {
        windowPanel = window;
        if (windowPanel != null)
        {
            panelmenu = windowPanel.GetComponent<PopShopBuyMenu>();
            panelmenu.registerConfirmClick(onConfirmClick);
            panelmenu.registerCloseClick(onCloseClick);
            //初始化数据
            panelmenu.setIcon(null);
            panelmenu.setIconName(String.Empty);
            panelmenu.setIconDesc(String.Empty);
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
    private void onShopIconInstantiated(GameObject shopItem)
    {
        if (shopItem != null)
        {
            shopIconList = shopItem.GetComponent<ShopIconPrefab>();
            shopIcons = shopIconList.atlasPrefab;
            ShopLoaded = true;
        }
    }
    /// <summary>
    /// Picks the icon by the sale's item source: heroes use a hero head, anything else an equipment
    /// icon. Either way the sale number is drawn on the icon at 1.5 times scale, and the owned
    /// count comes from LocalCache.Gamer.
    /// </summary>
    private void initData()
    {
        if (panelmenu != null)
        {
            GameObject Icon = null;
            ItemSource itemSource = ItemHelper.getItemSource(shopSale.ItemID);
            if (itemSource.IsHero)
            {
                Icon = Instantiate(heroItems[0]) as GameObject;
                HeroHeadComponent item = Icon.GetComponent<HeroHeadComponent>();
                HeroContainer temp = HeroUtils.convertToHeroContainer(itemSource.HeroID, 0, 0, null, itemSource.ItemID);
                item.setHero(temp);
                item.setLabel(String.Empty, Color.white);
                panelmenu.setIconName(temp.Hero.Data.Name);
                // A fragment shows the item source's own description; a whole hero shows the
                // hero's.
                if (itemSource.Type == ItemType.HeroFragment)
                {
                    panelmenu.setIconDesc(itemSource.Description);
                }
                else
                {
                    panelmenu.setIconDesc(temp.Hero.Data.Description);
                }

                item.levelInfo.GetComponent<UILabel>().text = ("x" + shopSale.Number);
                item.levelInfo.localScale = new Vector3(1.5f, 1.5f, 1.5f);

                int herosNum = HeroHelper.GetHerosNum(LocalCache.Gamer, itemSource);
                panelmenu.setIconNum(herosNum + String.Empty);
            }
            else
            {
                Icon = Instantiate(equipMergeItems[0]) as GameObject;
                EquipItemComponent item = Icon.GetComponent<EquipItemComponent>();
                Item temp = ItemHelper.createItem(itemSource.ItemID, 1);
                item.setEquipItem(temp, 10);
                item.setLabel("x" + shopSale.Number, Color.white);

                item.quantityInfo.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                // The name label under the icon is blanked because the panel shows the name
                // separately.
                item.setNameLabel(String.Empty,Color.white);
                panelmenu.setIconName(temp.Data.Name);
                panelmenu.setIconDesc(temp.Data.Description);

                int num = ItemHelper.getItemsNum(LocalCache.Gamer, itemSource.ItemID);
                panelmenu.setIconNum(num + String.Empty);
            }

            // Without an icon, the price and cost sprite are left unset too.
            if (Icon == null)
                return;
            panelmenu.setIcon(Icon);
            panelmenu.setCost(shopSale.CostValue + String.Empty);
            // The cost sprite is named after the cost type's enum name, so each cost type needs a
            // sprite with that exact name.
            panelmenu.SpriteIcon.spriteName = shopSale.CostType.ToString();
           
        }
    }

    //关闭页面/
    private void onCloseClick(object arg)
    {
        close(null);
    }
    /// <summary>
    /// The callback receives a two-entry list, sale first and shop second; without a callback
    /// nothing happens, and the popup stays open either way.
    /// </summary>
    void onConfirmClick(object arg)
    {
        if (buttonConfirmClick != null)
        {
            List<object> sales = new List<object>();
            sales.Add(shopSale);
            sales.Add(shop);
            buttonConfirmClick(sales);
        }
    }

}
