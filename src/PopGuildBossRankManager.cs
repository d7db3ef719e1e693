/*
 * Shows a pop-up that lists the challengers of one guild boss, with the boss health left after
 * each challenger's damage. open unpacks a three-entry argument list and asks the UI manager to
 * build the prefab. onPanelInstantiated then caches the menu component and its RecycleList. Once
 * opening completes, initData runs a moment later and hands the challenger list to the
 * RecycleList. The RecycleList calls transToGameobject for each entry and gets back a pooled row
 * filled with name, level, health and start or end markers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CYMEZO.Game;

public class PopGuildBossRankManager : PopManager {
	protected const string PANEL_PREFAB = "PopGuildBossRankMenu"; 
    protected GameObject windowPanel;
	protected PopGuildJoinMenu panelmenu;

    private bool MenuLoaded = false;
    private bool needRefresh = false; 
	private bool isLoaded = false;
	private int frameCount = 0;
    

    private OnEvent onJoinDone;
    private CYMEZO.Game.GuildBossDisplay bossDisplay;
    private String IconName = string.Empty;
    protected RecycleList itemList;
    private static readonly int ITEM_NAME = 0;
    private static readonly int ITEM_LEVEL = 1;
    private static readonly int ITEM_ICON = 2;
    private static readonly int ITEM_SLIDERBAR = 3;
    private static readonly int ITEM_HP = 4;
    private static readonly int ITEM_ICONEND = 5;
    private static readonly int ITEM_ICONSTART = 6;          
    private List<CYMEZO.Game.GuildBossChallengerDisplay> infoList = new List<CYMEZO.Game.GuildBossChallengerDisplay>();

    public override void open (object arg)
	{
        if (arg != null)
        {
            // arg must be a List<object> with at least three entries (callback, challenger list,
            // boss), or the indexing throws; a null entry leaves that field at its current value,
            // so the challenger list stays empty.
            List<object> objs = (List<object>)arg;
            if (objs[0] != null) { this.onJoinDone = (OnEvent)objs[0]; }
            if (objs[1] != null) { this.infoList = (List<CYMEZO.Game.GuildBossChallengerDisplay>)objs[1]; }
            if (objs[2] != null) { this.bossDisplay = (CYMEZO.Game.GuildBossDisplay)objs[2]; }
        }
        openPanel();
	}

    private void openPanel()
    {
        String[] uiNames = {PANEL_PREFAB };
        ui.OnInstantiateOver[] overs = { onPanelInstantiated };
        ui.UIManager.getInstance().openUI(uiNames, this.onOpenCompleted, overs, anchor, true);
    }

    public override void destory(object arg) {        
        COTK.ClientNotifier.Instance().Unbind<PopGuildBossRankManager>(this);
        if (this.panelmenu != null)
        {
            this.panelmenu.close();
        }
		GameObject.Destroy(gameObject);
	}

    public override void hide(object arg)
    {
        if (windowPanel != null)
        {
            // Hiding only moves the panel 3000 units sideways and keeps its z of -3000; reopen
            // moves x back to 0, so the panel and its rows survive hide and reopen.
            windowPanel.transform.localPosition = new Vector3(3000, 0, -3000);
        }
    }

    public override void reopen(object arg)
    {
        if (windowPanel != null)
        {
            windowPanel.transform.localPosition = new Vector3(0, 0, -3000);
        }
    }

    void Update()
    {
		// Once the menu has loaded and a later frame arrives, frameCount is set to -1 so this
		// branch never runs again.
		if (MenuLoaded && frameCount != -1 && frameCount < Time.frameCount) 
		{
			frameCount = -1; 
		}
    }

    private void initData()
    { 
        if (panelmenu != null)
        {
            initList();
        }
    }

    private void onOpenCompleted(GameObject go)
    {
        // initData is scheduled by its name string, so renaming that method stops the list from
        // filling without any compile error.
        this.Invoke("initData", 0.01f);
    }

    private void onPanelInstantiated(GameObject window) 
    {
        windowPanel = window;
		
		if (windowPanel != null) 
        {
			// The prefab must carry PopGuildJoinMenu; without it the next line throws on a null
			// reference.
			panelmenu = windowPanel.GetComponent<PopGuildJoinMenu>();
            panelmenu.registCloseClick(close);
			itemList = windowPanel.GetComponentInChildren<RecycleList>();
            MenuLoaded = true;
			needRefresh = true;
        }
    }

    private void initList()
    {
        if (panelmenu != null)
        {
			// Turning the list object off and on makes Unity run its OnDisable and OnEnable before
			// the new content is set.
			itemList.gameObject.SetActive(false);
			itemList.gameObject.SetActive(true);
			itemList.setTransformFunction(transToGameobject);
			itemList.setContent(infoList);
        }
    }

    protected GameObject transToGameobject(object obj, Queue<GameObject>[] caches, out int cacheIdx)
    {
        // There is one row pool, so cacheIdx is always 0; the method returns null when the entry
        // is not a challenger or the pool is empty.
        cacheIdx = 0;
        if (obj is CYMEZO.Game.GuildBossChallengerDisplay)
        {
            cacheIdx = 0;
            Queue<GameObject> cache = caches[0];
            if (cache.Count > 0)
            {
                GameObject item = cache.Dequeue();
                CYMEZO.Game.GuildBossChallengerDisplay info = (CYMEZO.Game.GuildBossChallengerDisplay)obj;
                UIRefrence refrence = item.GetComponent<UIRefrence>();
                refrence.objs[ITEM_NAME].GetComponent<UILabel>().text = info.GamerName;
                float hpPer = GuildBossHelper.GetGuildBossHp(GuildBossHelper.GetData(bossDisplay), info.TotalDamage, info.Level);
                // hpPer is shown as a percentage and fed unscaled to the slider, e.g. 0.25 becomes
                // "25%" and a bar at one quarter.
                refrence.objs[ITEM_HP].GetComponent<UILabel>().text = (hpPer * 100) + "%";
                refrence.objs[ITEM_LEVEL].GetComponent<UILabel>().text = "LV." + info.Level;
                refrence.objs[ITEM_SLIDERBAR].GetComponent<UISlider>().value = hpPer;
                // Markers appear only on the local player's own row: the end icon if they were the
                // last challenger, otherwise the start icon if they started the boss. When they
                // did both, only the end icon shows, and every other row hides both icons.
                if (bossDisplay.LastChallengerID == LocalCache.Gamer.GamerID && LocalCache.Gamer.GamerID == info.GamerID)
                {
                    refrence.objs[ITEM_ICONEND].SetActive(true);
                    refrence.objs[ITEM_ICONSTART].SetActive(false);
                }
                else
                {
                    if (bossDisplay.StartGamerID == LocalCache.Gamer.GamerID && LocalCache.Gamer.GamerID == info.GamerID)
                    {
                        refrence.objs[ITEM_ICONSTART].SetActive(true);
                    }
                    else 
                    {
                        refrence.objs[ITEM_ICONSTART].SetActive(false);
                    }
                    refrence.objs[ITEM_ICONEND].SetActive(false);
                }
                return item;
            }
        }
        return null;
    }
}
