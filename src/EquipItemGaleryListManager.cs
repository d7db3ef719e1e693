/*
 * Shows a gallery of every equipment item whose required level is below the player's level plus
 * ten. The items sit in a recycled list with a class filter and a merge popup. open either builds
 * a full-screen background or reuses one that is passed in. Once the background exists, the main
 * camera is paused, the other bars are hidden, and the list and panel prefabs are opened. Clicking
 * an item opens the merge popup, the class popup's choice rebuilds the list, and destory undoes
 * the camera and bar changes.
 */
using System.Collections;
using System.Collections.Generic;
using DrasaNia.Framework;
using CYMEZO.UIData;
using ui;
using model;
using DrasaNia;
using UnityEngine;
using CYMEZO.Game;

public class EquipItemGaleryListManager : NUIManager
{
    
    protected const string PANEL_PREFAB = "UIEquipGalleryListPanel";
    protected const string UI_PREFAB = "equipList";
    protected const string BG_PREFAB = "UIFullBG";
    
    protected EquipItemList menu;

    protected UIEquipGalleryListPanel panelMenu;
    
    protected RecycleList equipList;

    protected GameObject window;

    protected GameObject windowPanel;

    protected GameObject windowBG;

    protected List<GameObject> listEquipBtn;

    protected PopEquipMergeManager popEquipMergeMgr;

    protected PopEquipClassManager EquipClassMgr;

    /// <summary>
    /// Set from the class popup's choice, parsed from a string.
    /// </summary>
    private int classIndex;

    protected virtual void onOpenCompleted (GameObject go)
    {
    }

    protected virtual void onInstantiated (GameObject window)
    {
        this.window = window;
        if (this.window != null) {
            // Places the list window at a fixed offset inside the anchor.
            window.transform.localPosition = new Vector3 (80.0f, -100.0f, 0f);

            this.menu = this.window.GetComponent<EquipItemList> ();
            RecycleList equipRecycleList = window.GetComponentInChildren<RecycleList> ();
            equipRecycleList.setTransformFunction (transToGameobject);
            equipList = equipRecycleList;

            this.listEquipBtn = new List<GameObject> ();
            List<Item> eqlist = new List<Item> ();
            // Keeps equipment whose required level is under the player's level plus ten (at level
            // 20, items requiring up to level 29 are shown) of the chosen class (0 or above 6: all).
            List<ItemSource> itemSources = SourceCache<ItemSource>.GetSourceList ().FindAll (it => it.IsEquip == true && it.RequireLevel < LocalCache.Gamer.Level + 10
                && (classIndex == 0 || classIndex > 6 || (int)it.SlotType == classIndex));
            foreach (var source in itemSources) {
                // Each source becomes a one-count item, so every slot shows a single piece.
                Item item = ItemHelper.createItem (source.ItemID, 1);
                eqlist.Add (item);
            }
            eqlist.Sort (new COTK.Utils.SortComparator<Item, int> (delegate (Item i) {
                return i.ItemID;
            }, false));

            // Hands the sorted items to the recycled list, which builds each visible slot through
            // transToGameobject.
            equipList.setContent<Item> (eqlist);
        }
    }

    protected virtual void onPanelInstantiated(GameObject window)
    {
        this.windowPanel = window;
        if (windowPanel != null) {
            panelMenu = windowPanel.GetComponent<UIEquipGalleryListPanel>();
            // Wires the panel's class, item and close buttons to this manager.
            panelMenu.registerClassClick(equipClassClick);
            panelMenu.registerItemClick(onItemClick);
            panelMenu.registerCloseClick(close);
        }
    }
    
    protected void onBgInstantiated (GameObject windowBG)
    {
        this.windowBG = windowBG;
        if (this.windowBG != null) {
            UIFullBGMenu fullBGMenu = this.windowBG.GetComponent<UIFullBGMenu> ();
            UIRefrence refrence = this.windowBG.GetComponent<UIRefrence> ();
            
            // Pauses the main camera and hides the other bars; destoryList restores both.
            GameManager.getInstance ().pauseMainCamera ();
            UIDataManager.getInstance().getMainMenu().setOtherBarVisiable(false);
            
            // Runs openMain through Invoke with zero delay instead of calling it directly.
            this.Invoke ("openMain", 0f);
        }
    }

    /// <summary>
    /// A null argument opens a new background; a background object passed in is reused, and isHasBG
    /// marks it as not ours to close.
    /// </summary>
    protected virtual void openList (object arg)
    {
        GameObject newWindow = null;
        if (arg != null) {
            newWindow = (GameObject)arg;
        }
        this.windowBG = newWindow;
        if (windowBG == null) {

            UIManager.getInstance ().openUI (new string[]{BG_PREFAB}, new OnOpenComplete (onOpenCompleted), new OnInstantiateOver[]{
                        onBgInstantiated
            }, anchor, true);
        } else {
            // Records that the background came from outside, so destoryList leaves it open.
            this.isHasBG = true;
            reopenList (windowBG);
        }
    }

    public override void open (object arg)
    {
        this.openList (arg);
    }
    
    private void openMain ()
    {
        // Opens the list prefab and then the panel prefab; the callbacks are paired with them in
        // the same order.
        UIManager.getInstance ().openUI (new string[]{
            UI_PREFAB, 
            PANEL_PREFAB}, new OnOpenComplete (onOpenCompleted), new OnInstantiateOver[]{
                        onInstantiated, onPanelInstantiated
        }, this.anchor, true);
    }

    protected virtual void reopenList (object arg)
    {
        // With a background already present, only the setup done after it was created is rerun.
        if (windowBG != null) {
            onBgInstantiated (windowBG);
        } else {
            open (null);
        }
    }

    public override void reopen (object arg)
    {
        this.reopenList (arg);
    }

    /// <summary>
    /// Order matters: the menus and popups close first, the background closes only if this manager
    /// created it, then the camera and bars come back and this object is destroyed.
    /// </summary>
    protected virtual void destoryList (object arg)
    {
        this.closeMenu ();
        if (!isHasBG && windowBG != null) {
            UIFullBGMenu menu = windowBG.GetComponent<UIFullBGMenu> ();
            menu.close ();
        }
        GameManager.getInstance ().restoreMainCamera ();

        UIDataManager.getInstance().getMainMenu().setOtherBarVisiable(true);
        if (base.gameObject != null) {
            MonoBehaviour.Destroy (base.gameObject);
        }
    }

    public override void destory (object arg)
    {
        destoryList (arg);
    }

    public override void hide (object arg)
    {
        this.closeMenu ();
    }

    /// <summary>
    /// Only items are handled, always in cache 0; null comes back when the object is not an item or
    /// that cache is empty.
    /// </summary>
    protected virtual GameObject transToGameobject(System.Object obj, Queue<GameObject>[] caches, out int cacheIdx)
    {
        cacheIdx = 0;
        if (obj is Item) {
            cacheIdx = 0;
            Queue<GameObject> queue = caches [cacheIdx];
            if (queue.Count > 0) {
                GameObject go = queue.Dequeue ();
                Item item = (Item)obj;
                go.GetComponent<EquipItemComponent> ().setClickListener (equipButtonClick);
                go.GetComponent<EquipItemComponent> ().setEquipItem (item, 0);
                go.GetComponent<EquipItemComponent> ().setLabel (string.Empty, Color.white);

                // Recycled objects come back through here, so each button is recorded once for
                // closeMenu to reset.
                if (!listEquipBtn.Contains (go)) {
                    listEquipBtn.Add (go);
                }
                
                return go;
            }
        }
        return null;
    }

    protected virtual void equipButtonClick (object arg)
    {
        if (arg == null) {
            return;
        }
        Item item = (Item)arg;
        // Ignores items with no valid ID.
        if (item.ItemID <= 0) {
            return;
        }

        // The merge popup takes five arguments: the item first, 1 in fourth place, and null
        // elsewhere.
        var args = new List<object> ();
        args.Add (item);
        args.Add (null);
        args.Add (null);
        args.Add (1);
        args.Add (null);
        popEquipMergeMgr = (PopEquipMergeManager)MainUIManager.getInstence ().createPopWindows ("prefabs/menucontrol/equipMergeMenuControl", args, false, false);

    }

    protected void equipClassClick (object arg)
    {
        // The class popup reports its choice to onEquipClassSelected.
        EquipClassMgr = (PopEquipClassManager)MainUIManager.getInstence ().createPopWindows ("prefabs/menucontrol/equipClassMenuControl", new OnEvent(onEquipClassSelected), false, false);
    }
    
    private void onItemClick(object arg) {
        // Closes this gallery, then pushes the equipment list window; a background received from
        // outside is passed on so the next window reuses it.
        this.close(null);
        if(!isHasBG) {
            MainUIManager.getInstence().pushWindows("prefabs/menuControl/equipListMenuControl", null);
        } else {
            MainUIManager.getInstence().pushWindows("prefabs/menuControl/equipListMenuControl", windowBG);
        }
    }
    
    private void onEquipClassSelected(object arg) {
        if(arg != null) {
            string s = (string)arg;
            // int.Parse throws if the popup passes a string that is not a whole number.
            classIndex = int.Parse(s);
            // Resets and forgets the current buttons before the list is reopened, which runs
            // onInstantiated again and rebuilds the items.
            foreach(GameObject go in this.listEquipBtn) {
                go.GetComponent<EquipItemComponent>().setClickListener(null);
                go.GetComponent<EquipItemComponent>().setEquipItem(null, 0);
            }
            this.listEquipBtn.Clear();
            if (menu != null) {
                menu.close();
            }
            UIManager.getInstance().openUI(UI_PREFAB, new OnOpenComplete(onOpenCompleted), new OnInstantiateOver(onInstantiated), anchor);
        }
    }

    /// <summary>
    /// Each popup and window is closed only if it was created; the buttons are reset first so none
    /// keeps a click listener.
    /// </summary>
    protected virtual void closeMenu ()
    {
        if (this.listEquipBtn != null) {
            foreach (GameObject go in this.listEquipBtn) {
                go.GetComponent<EquipItemComponent> ().setClickListener (null);
                go.GetComponent<EquipItemComponent> ().setEquipItem (null, 0);
            }
            this.listEquipBtn.Clear ();
        }
        if (popEquipMergeMgr != null) {
            popEquipMergeMgr.close (null);
        }
        if (EquipClassMgr != null) {
            EquipClassMgr.close(null);
        }
        if (menu != null) {
            menu.close ();
        }

        if (panelMenu != null)
        {
            panelMenu.close();
        }
    }

}
