/*
 * Shows an inventory item's detail popup and lets the player pick a count to sell or use, list the
 * heroes who hold it, or go to merging for fragments. open reads the item and the caller's
 * callbacks from an argument list, classifies the item, and asks the UI manager to build the panel
 * and the hero list prefab. The two instantiation callbacks fill fields and raise load flags.
 * Update then parents the hero list once all flags are set, and onOpenCompleted places the icons.
 * Button handlers share one count, itemSellNum, and one mode, openType, which onSellMoveOver turns
 * into the visible sub menu; confirm handlers close the popup and hand the item and count back to
 * the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CYMEZO.Game;
using DrasaNia.Framework;

public class PopEquipSellManager : PopManager
{
                                   protected const string UI_PREFAB                    = "PopEquipSellPanel";
                                   protected const string HERO_PREFAB                  = "equipHeroList";
                                   
                                   /// <summary>
                                   /// Sub menu modes stored in openType; openType starts at 0, so
                                   /// the sell menu is the default if onSellMoveOver runs before
                                   /// any mode button was pressed.
                                   /// </summary>
                                   private const int      OPENTYPE_SELL                = 0;
                                   private const int      OPENTYPE_DETAIL              = 1;

                                   private const int      OPENTYPE_USE                 = 2;
                                   
                                   protected HeroList     heroMenu;
                                   protected RecycleList  heroList;
    
                                   protected GameObject     window;
                                   protected GameObject[] equipItems;
                                   protected EquipItemPrefab equipList;
                                   
                                   /// <summary>
                                   /// HeadLoaded is set when the hero list prefab arrives,
                                   /// MenuLoaded and ItemLoaded when the panel arrives; Update
                                   /// waits for all three.
                                   /// </summary>
                                   protected bool         HeadLoaded                   = false;
                                   protected bool         ItemLoaded                   = false;
                                   protected bool         MenuLoaded                   = false;

                                   protected PopEquipSellMenu menu;
                                   private int                openType;   

                                   /// <summary>
                                   /// Caller callbacks taken from the open argument list; any of
                                   /// them may stay null, and each confirm handler then does
                                   /// nothing beyond closing.
                                   /// </summary>
                                   private    OnEvent             buttonConfirmSellClick       = null;
                                   private    OnEvent             buttonConfirmUseClick        = null;
                                   private    OnEvent             buttonHeroCheckClick         = null;
                                   private    OnEvent             buttonEquipGetClick          = null;
                                   private    OnEvent             buttonMergeClick             = null;
                                   private    Item                equipItem                    = null;
                                   /// <summary>
                                   /// One count serves both selling and using: plus, minus and max
                                   /// change it and update both the sell and the use labels, and
                                   /// initSell and initUse each reset it to 0.
                                   /// </summary>
                                   private    int                 itemSellNum                  = 0;
                                   private    bool                needRefresh                  = false;
                                   /// <summary>
                                   /// isChips marks an equipment fragment and takes precedence over
                                   /// isUseItem, which marks a Reagent or Token; together they
                                   /// decide which action button onInstantiated shows.
                                   /// </summary>
                                   private    bool                isChips                      = false;
                                   private    bool                isUseItem                    = false;

    /// <summary>
    /// Polls each frame because the two prefabs arrive through separate callbacks; clearing
    /// needRefresh first makes the hero list placement run once for each time onInstantiated raises
    /// it.
    /// </summary>
    void Update()
    {
        if (MenuLoaded && HeadLoaded && ItemLoaded && needRefresh)
        {
            needRefresh = false;
            initHeroList();    
        }
    }

    /// <summary>
    /// Expects a list of at least five slots: the item, then the sell, hero check, equip get and
    /// use callbacks. Slot 0 must hold an Item, because its Data is read right after.
    /// </summary>
    public override void open(System.Object arg) 
                                                                                  
    {
       if(arg != null) {
            List<System.Object> args = (List<System.Object>)arg;
            if (args[0] != null)
            {
                equipItem = (Item)args[0];
            }

            if (args[1] != null)
            {
                buttonConfirmSellClick = (OnEvent) args[1];
            }
            
            
            if (args[2] != null)
            {
                buttonHeroCheckClick = (OnEvent) args[2];
            }

            if (args[3] != null)
            {
                buttonEquipGetClick = (OnEvent) args[3];
            }
            if (args[4] != null)
            {
                buttonConfirmUseClick = (OnEvent) args[4];
            }
        }
        
        // The fragment check comes first, so a fragment that is also a Reagent or Token is handled
        // only as a fragment.
        if (ItemHelper.IsEquipFragment(equipItem.Data))
        {
            isChips = true;
        }
        else if (equipItem.Data.Type == ItemType.Reagent || equipItem.Data.Type == ItemType.Token)
        {
            isUseItem = true;
        }
        // The instantiation callbacks are given in the same order as the prefab names: the panel
        // first, the hero list second.
        ui.UIManager.getInstance().openUI(new string[]
                                            {UI_PREFAB, HERO_PREFAB}, new ui.OnOpenComplete(onOpenCompleted), 
                                          new ui.OnInstantiateOver[]
                                            {new ui.OnInstantiateOver(onInstantiated),
                                             new ui.OnInstantiateOver(onHeroItemInstantiated)}, anchor,true);
    }
    
    /// <summary>
    /// Returns the cached icons first. It then unparents the hero list from the panel's
    /// equipHeroPos, where initHeroList put it, so the list is closed on its own before the panel
    /// is.
    /// </summary>
    public override void destory(System.Object arg)                 
                                                                                  
    {
        freeItemCache();
        if (heroMenu != null)
        {
            menu.equipHeroPos.transform.DetachChildren();
            heroMenu.close();
        }                      
        if (menu != null)                                                         
                                                                                  
        {                                                                         
            menu.close();                                                         
        }                                                                         
                                                                                  
        Destroy(this.gameObject);                                                 
                                                                                  
    }
    /// <summary>
    /// Runs once equipList has been set by onInstantiated. Toggling the window off and on sends its
    /// components through disable and enable again after the icons are attached.
    /// </summary>
    private void onOpenCompleted(GameObject go)
    {
        initIcon();
        window.SetActive(false);
        window.SetActive(true);
    }
    
    
    private void freeItemCache()
    {
        equipList.freeAll();
    }                                
                                                                                  
    private void initData()                                                       
                                                                                  
    {                                                                             
       
        // Both initSell and initUse reset itemSellNum to 0, so calling this restarts the chosen
        // count.
        if (menu != null && equipItem != null)                                    
                                                                                  
        {                                                                         
            initSell();                                                           
            initDetail();
            initUse();
        }                                                                         
                                                                                  
    }
    private void initHeroList()
    {
        if (heroMenu != null && menu != null)                                      
                                                                                  
        {
            // Moves the hero list under the panel's hero slot at 95% scale and puts its panel 20
            // depth levels above the panel root, so it draws on top of it.
            heroMenu.transform.parent           = menu.equipHeroPos.transform;
            heroMenu.transform.localPosition    = Vector3.zero;
            heroMenu.transform.localScale       = new Vector3(0.95f, 0.95f, 0.95f);
            UIPanel panel                       = heroMenu.transform.GetComponentInChildren<UIPanel>();
            panel.depth                         = menu.root.depth + 20;

        } 
    }
    private void initIcon()
    {
        if (menu != null)                  
        {
            // Four separate icons are taken from the same cache pool, one for each sub view: the
            // full size detail icon and the half scale sell, hero and use icons. Each one shows
            // the item with its text labels cleared.
            GameObject image = equipList.getCacheObj(0);
            EquipItemComponent iconCom = image.GetComponent<EquipItemComponent>();
            iconCom.setEquipItem(equipItem, 10);
            iconCom.setLabel(string.Empty, Color.white);
            iconCom.setNameLabel(string.Empty, Color.white);
            menu.setEquipItem(image);
            
            
            
            image = equipList.getCacheObj(0);
            iconCom = image.GetComponent<EquipItemComponent>();
            iconCom.setEquipItem(equipItem, 10);
            iconCom.setLabel(string.Empty, Color.white);
            iconCom.setNameLabel(string.Empty, Color.white);
            menu.setSellEquipItem(image);
            image.transform.localScale = new Vector3(0.5f,0.5f,0.5f);
            
            
            image = equipList.getCacheObj(0);
            iconCom = image.GetComponent<EquipItemComponent>();
            iconCom.setEquipItem(equipItem, 10);
            iconCom.setLabel(string.Empty, Color.white);
            iconCom.setNameLabel(string.Empty, Color.white);
            menu.setHeroEquipItem(image);
            image.transform.localScale = new Vector3(0.5f,0.5f,0.5f);            
            
            image = equipList.getCacheObj(0);
            iconCom = image.GetComponent<EquipItemComponent>();
            iconCom.setEquipItem(equipItem, 10);
            iconCom.setLabel(string.Empty, Color.white);
            iconCom.setNameLabel(string.Empty, Color.white);
            menu.setUseEquipItem(image);
            image.transform.localScale = new Vector3(0.5f,0.5f,0.5f);
            

            // Gives the icon pool's panel the same depth as the popup panel, so the icons draw at
            // the popup's layer.
            equipList.transform.GetComponent<UIPanel>().depth = menu.transform.GetComponent<UIPanel>().depth;
        }  
    }                                                                             

    private void initSell()                                                       
                                                                                  
    {                                                                             
        // The sell view starts at a count of 0; with 7 items priced 30, the labels read 0/7, unit
        // cost 30 and total 0.
        itemSellNum = 0;                                                          
                                                                                  
        menu.setSellItemName(equipItem.Data.Name);                                
                                                                                  
        menu.setSellNum(itemSellNum + "/" + equipItem.Number);                    
                                                                                  
        menu.setSingleCost(equipItem.Data.Price + string.Empty);
        
        menu.setNowSellCost((itemSellNum * equipItem.Data.Price) + string.Empty); 

        menu.setItemName(equipItem.Data.Name);
    }                                                                             

    private void initUse()
    {
        itemSellNum = 0;
        
        menu.setUseItemName(equipItem.Data.Name);
        
        menu.setUseNum(itemSellNum + "/" + equipItem.Number);
    }
    
    private void initDetail()                                                     
                                                                                  
    {                                                                             
        menu.setEquipName(equipItem.Data.Name);                                   
                                                                                  
        menu.setEquipDesc(equipItem.Data.Description);                            
                                                                                  
        // The limit label shows the item's price.
        menu.setEquipLimit(equipItem.Data.Price + string.Empty);
        
        // The owned count is looked up by item ID in the player's whole inventory rather than
        // taken from equipItem.Number.
        menu.setEquipNum(ItemHelper.getItemsNum(LocalCache.Gamer, equipItem.ItemID) + string.Empty);
        
        List<AttributeValue> attList = equipItem.Data.AttributeTable;             
                                                                                  
        string propDesc = string.Empty;                                           
                                                                                  
        // Builds one line per attribute: the localized type name, a sign, the value and an
        // optional percent sign. A percent type of value 5 gives " +5%". A value of -3 gives "
        // -3", because negatives carry their own minus sign after the single space, and 0 gives "
        // 0".
        foreach (AttributeValue att in attList)                                   
                                                                                  
        {                                                                         
                                                                                  
            propDesc += LanguageCache.Get(att.Type.ToString());                   
                                                                                  
            string pecent = string.Empty;                                         
                                                                                  
            string plus   = " ";                                                  
                                                                                  
            float value = (float) att.Value;

            if (ItemHelper.isEquipPropPecentValue(att.Type))
            {
                pecent = "%";
            }
            if (att.Value > 0)
            {
                plus = " +";
            }
            propDesc += plus + value + pecent + "\n";
                                                                                  
        }                                                                         
                                                                                  
        menu.setEquipProp(propDesc); 
    }                                                                             

    /// <summary>
    /// Wires every panel button to this class, with close and back both going to onCloseClick. It
    /// then fills the texts before raising MenuLoaded and needRefresh, so Update can place the hero
    /// list.
    /// </summary>
    private void onInstantiated(GameObject window)                                
                                                                                  
    {                                                                             
        this.window = window;                                                     

        if (this.window != null)
        {
            this.menu       = this.window.GetComponent<PopEquipSellMenu>();
            menu.registConfirmSellClick(onConfirmSellClick);                      
            menu.registPlusClick(onPlusClick);                                    
            menu.registMaxClick(onMaxClick);                                      
            menu.registMinusClick(onMinusClick);                                  
            menu.registDetailClick(onDetailClick);                                
            menu.registSellClick(onSellClick);                                    
            menu.registCloseClick(onCloseClick);
            menu.registSellMoveOverClick(onSellMoveOver);
            menu.registBackClick(onCloseClick);
            menu.registMergeClick(onMergeClick);
            menu.registUseClick(onUseClick);
            menu.registConfirmUseClick(onConfirmUseClick);
            
            
            initData();
            MenuLoaded              = true;
            needRefresh             = true;

            // equipList comes from the panel's icon holder and must be set before onOpenCompleted
            // calls initIcon.
            equipList = menu.getEquipItem().GetComponent<EquipItemPrefab>();
            ItemLoaded = true;

            // Only one action button setup is chosen: merge for fragments, use for Reagent (passed
            // true) or Token (passed false), detail hidden for Scroll, and detail shown for
            // everything else.
            if (isChips)
            {
                menu.showMergeBtn();
                

            }
            else  if (isUseItem)
            {
                if (equipItem.Data.Type == ItemType.Reagent)
                {
                    menu.showUseBtn(true);
                }
                else
                {
                    menu.showUseBtn(false);
                }
                
            }
            else  if (equipItem.Data.Type == ItemType.Scroll)
            {
                menu.showDetailBtn(false);
            }
            else
            {
                menu.showDetailBtn(true);    
            }

            utils.NGUItools.ShowGameObject(this.window, true, -3000.0f);
        }
    }                                                                             

    /// <summary>
    /// Keeps the hero list component and hooks transToGameobject into its recycle list, so the
    /// heroes set in onSellMoveOver are drawn as hero heads.
    /// </summary>
    protected void onHeroItemInstantiated(GameObject heroItem)            
                                                                                  
    {                                                                             
        if (heroItem != null)                                                 
                                                                                  
        {
            heroMenu = heroItem.GetComponent<HeroList>(); 
            RecycleList list             = heroItem.GetComponentInChildren<RecycleList>();
            list.setTransformFunction(transToGameobject);
            heroList                     = list;                    
            HeadLoaded                   = true;                                  
        }                                                                     
    }

    /// <summary>
    /// Maps list data to a pooled view. Only a HeroContainer is handled, always from pool 0, and
    /// null is returned for any other object or when that pool is empty. Each head is reset to not
    /// grey with no click listener, so the list only displays heroes.
    /// </summary>
    protected virtual GameObject transToGameobject(object obj, Queue<GameObject>[] caches, out int cacheIdx)
                                                                                  
    {
        cacheIdx = 0;
        if (obj is model.hero.HeroContainer)
        {
            cacheIdx              = 0;
            Queue<GameObject> queue = caches[0];
            if (queue.Count > 0)
            {
                GameObject item = queue.Dequeue();
                model.hero.HeroContainer hero     = (model.hero.HeroContainer) obj;
                item.GetComponent<HeroHeadComponent>().setGrey(false);
                item.GetComponent<HeroHeadComponent>().setHero(hero);
                item.GetComponent<HeroHeadComponent>().setClickListener(null);
                return item;
            }
        }                                                                         
        return null;                                                              
    }

    private void onHeroClick(System.Object arg)
    {
 
        close(null);
        if (buttonHeroCheckClick != null)
        {
            buttonHeroCheckClick(arg);
        }
    }

    /// <summary>
    /// Shows the sub menu for the mode last chosen by onSellClick, onDetailClick or onUseClick.
    /// </summary>
    private void onSellMoveOver(System.Object arg)
    {
        if (menu != null)
        {
            switch (openType)
            {
                    //使用
                case OPENTYPE_USE:
                    menu.showUseMenu();
                    break;
                //卖出
                case OPENTYPE_SELL:
                    menu.showSellMenu();
                    break;
                
                
                //查看装备持有人
                case OPENTYPE_DETAIL:
                    menu.showHeroList();
                    // The detail mode fills the hero list with every one of the player's heroes
                    // that carries this item.
                    List<model.hero.HeroContainer> ran = HeroHelper.GetHerosByItem(LocalCache.Gamer, equipItem);
                    heroList.setContent(ran);
                    break;
            }


        }
    }

    private void onConfirmSellClick(System.Object arg)                       
                                                                                  
    {        
        // The popup closes before the callback runs, whatever the count.
        close(null);
        if (buttonConfirmSellClick != null)                                        
                                                                                  
        {                                                                         
            // A count of 0 is not forwarded; the player gets a notice instead. The callback
            // receives a list of the item followed by the count.
            if (itemSellNum > 0)                                                  
            {                                                                     
                List<System.Object>                 args = new List<System.Object>();
                args.Add(equipItem);                                              
                args.Add(itemSellNum);                                            
                buttonConfirmSellClick(args);                                        
            }
            else
            {
                MessageBoxManager.getInstance().Choose(model.TxtConstants.TXT_ATTENTION, model.TxtConstants.TXT_ITEMSELL_NONUM,
                                                       model.TxtConstants.TXT_YES, model.TxtConstants.TXT_NO, 
                                                       null,null,null, 1,null,null);
            }                                                     
        }                                                                         
                                                                                  
    }                                                                             

    private void onSellClick(System.Object arg)                               
                                                                                  
    {
        // Only records the mode; the sell menu appears when onSellMoveOver runs.
        openType = OPENTYPE_SELL;
    }                                                                             

    private void onDetailClick(System.Object arg) 
    {
        openType = OPENTYPE_DETAIL;
    }

    private void onMinusClick(System.Object arg)
    {
        // Keeps the count between 0 and equipItem.Number; minus stops at 0.
        if (menu != null && itemSellNum > 0)                                      
                                                                                  
        {                                                                         
            itemSellNum--;                                                        
                                                                                  
            menu.setSellNum(itemSellNum + "/" + equipItem.Number);                
                                                                                  
            menu.setNowSellCost((itemSellNum * equipItem.Data.Price) + string.Empty);         
            
            menu.setUseNum(itemSellNum + "/" + equipItem.Number);
        }                                                                         
    }                                                                             

    private void onPlusClick(System.Object arg)                               
                                                                                  
    {                                                                             
                                                                                  
        // Plus stops at the held number; with 3 held, a fourth press changes nothing.
        if (menu != null && itemSellNum < equipItem.Number)                       
                                                                                  
        {                                                                         
            itemSellNum++;                                                        
                                                                                  
            menu.setSellNum(itemSellNum + "/" + equipItem.Number);                
                                                                                  
            menu.setNowSellCost((itemSellNum * equipItem.Data.Price) + string.Empty);
            
            menu.setUseNum(itemSellNum + "/" + equipItem.Number);
        }                                                                         
    }                                                                             

    private void onMaxClick(System.Object arg)                                
                                                                                  
    {                                                                             
        if (menu != null)                                                         
                                                                                  
        {                                                                         
            // Max jumps straight to the held number; with 5 items priced 20, the labels read 5/5
            // and 100.
            itemSellNum = equipItem.Number;                                       
                                                                                  
            menu.setSellNum(itemSellNum + "/" + equipItem.Number);                
                                                                                  
            menu.setNowSellCost((itemSellNum * equipItem.Data.Price) + string.Empty);
            
            menu.setUseNum(itemSellNum + "/" + equipItem.Number);
        }                                                                         
    }                                                                             

    private void onBackClick(System.Object arg)                               
                                                                                  
    {                                                                             
        close(null);
    }                                                                             

    private void onCloseClick(System.Object arg)
    {
        close(null);
    }

    private void onMergeClick(System.Object arg)
    {
        
        // Closes first, then looks for the first source whose forge reagent list includes this
        // item's ID. One of that source's item is what the merge popup opens with.
        close(null);
        List<ItemSource> sourceList = SourceCache<ItemSource>.GetSourceList().ToList();
        ItemSource item = sourceList.Find(it => it.ForgeReagentList.Find(re=>re.ItemID == equipItem.ItemID)!=null);
        // If no source uses this item as a reagent, the popup is only closed.
        if (item != null)
        {
            Item forgeItem = ItemHelper.createItem(item.ItemID, 1);
            // The merge popup receives, in this order: the forged item, two empty slots, 5, the
            // caller's equip get callback and true.
            List<System.Object> args = new List<System.Object>();
            args.Add(forgeItem);
            args.Add(null);
            args.Add(null);
            args.Add(5);
            args.Add(buttonEquipGetClick);
            args.Add(true);
            MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/equipMergeMenuControl", args, false, false);
        }
    }

    private void onUseClick(object arg)
    {
        openType = OPENTYPE_USE;
    }

    /// <summary>
    /// Mirrors onConfirmSellClick. It closes, then forwards the item and the shared count to the
    /// use callback, or shows the same zero count notice.
    /// </summary>
    private void onConfirmUseClick(object arg)
    {
        close(null);
        if (buttonConfirmUseClick != null)
        {
            if (itemSellNum > 0)
            {
                List<System.Object> args = new List<System.Object>();
                args.Add(equipItem);
                args.Add(itemSellNum);
                buttonConfirmUseClick(args);
            }
            else
            {
                MessageBoxManager.getInstance().Choose(model.TxtConstants.TXT_ATTENTION, model.TxtConstants.TXT_ITEMSELL_NONUM,
                                                       model.TxtConstants.TXT_YES, model.TxtConstants.TXT_NO,
                                                       null, null, null, 1, null, null);
            }
        }
        
    }
}                                               
