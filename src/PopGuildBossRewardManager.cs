/*
 * Lists guild bosses whose rewards can be claimed, and lets the player claim one, claim all, or
 * view one boss's damage ranking. Each row's buttons carry the boss UniqueID as a string. A click
 * parses it back to a Guid, remembers that boss as activeBoss, binds to the notifier, starts the
 * waiting indicator and sends the request. The matching observer method unbinds and stops waiting
 * first. It then either shows the rewards and removes the claimed bosses, or opens the rank pop-up
 * for activeBoss.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using COTK;
using CYMEZO.Game;
using DrasaNia.Framework;
using Controllers = COTK.Controllers;

public class PopGuildBossRewardManager : PopManager {
	protected const string PANEL_PREFAB = "PopGuildRewardMenu"; 
    protected GameObject windowPanel;
	protected PopGuildJoinMenu panelmenu;

    private bool MenuLoaded = false;
    private bool needRefresh = false; 
	private bool isLoaded = false;
	private int frameCount = 0;
    

    private OnEvent onJoinDone;
    private CYMEZO.Game.GuildBossDisplay activeBoss;    
    private String IconName = string.Empty;
    protected RecycleList itemList;
    private List<CYMEZO.Game.GuildBossDisplay> infoList = new List<CYMEZO.Game.GuildBossDisplay>();
    private static readonly int ITEM_NAME = 0;
    private static readonly int ITEM_ID = 1;
    private static readonly int ITEM_BTNGET = 2;
    private static readonly int ITEM_BTNRANK = 3;
    private static readonly int ITEM_SCORE = 4;
    private static readonly int ITEM_IMGICON = 5;
    private static readonly int ITEM_LEVEL = 6;
    private static readonly int ITEM_X2 = 7;

    public override void open(object arg)
    {
        if (arg != null)
        {
            List<object> objs = (List<object>)arg;
            // arg must hold at least two entries, the callback and the boss list; a null entry
            // keeps the empty default list.
            if (objs[0] != null) { this.onJoinDone = (OnEvent)objs[0]; }
            if (objs[1] != null) { this.infoList = (List<CYMEZO.Game.GuildBossDisplay>)objs[1]; }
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
        COTK.ClientNotifier.Instance().Unbind<PopGuildBossRewardManager>(this);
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
        this.Invoke("initData", 0.01f);
    }

    private void onPanelInstantiated(GameObject window) 
    {
        windowPanel = window;
		
		if (windowPanel != null) 
        {
			panelmenu = windowPanel.GetComponent<PopGuildJoinMenu>();
            panelmenu.registGetClick(onGetClick);
            panelmenu.registRankClick(onRankClick);
            panelmenu.registAllClick(onAllClick);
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
			itemList.gameObject.SetActive(false);
			itemList.gameObject.SetActive(true);
			itemList.setTransformFunction(transToGameobject);
			itemList.setContent(infoList);
        }
    }

    protected GameObject transToGameobject(object obj, Queue<GameObject>[] caches, out int cacheIdx)
    {
        cacheIdx = 0;
        if (obj is CYMEZO.Game.GuildBossDisplay)
        {
            cacheIdx = 0;
            Queue<GameObject> cache = caches[0];
            if (cache.Count > 0)
            {
                GameObject item = cache.Dequeue();
                CYMEZO.Game.GuildBossDisplay info = (CYMEZO.Game.GuildBossDisplay)obj;
                UIRefrence refrence = item.GetComponent<UIRefrence>();
                // The UniqueID is stored as its default string form, which new Guid in onGetClick
                // and onRankClick parses back, so both sides must keep the same format.
                refrence.objs[ITEM_BTNGET].GetComponent<UIButtonMessageWithArg>().args = info.UniqueID+String.Empty;
                refrence.objs[ITEM_BTNGET].GetComponent<UIButtonMessageWithArg>().enabled = true;
                refrence.objs[ITEM_BTNRANK].GetComponent<UIButtonMessageWithArg>().args = info.UniqueID + String.Empty;
                refrence.objs[ITEM_BTNRANK].GetComponent<UIButtonMessageWithArg>().enabled = true;
                // The row title is the monster name, looked up from the boss data's mob id in the
                // MobSource cache.
                MobSource monster = SourceCache<MobSource>.GetSource(GuildBossHelper.GetGuildBossMobID(GuildBossHelper.GetData(info)));
                refrence.objs[ITEM_NAME].GetComponent<UILabel>().text = monster.Name;
                refrence.objs[ITEM_ID].GetComponent<UILabel>().text = info.StartGamerName + String.Empty;
                refrence.objs[ITEM_LEVEL].GetComponent<UILabel>().text = "LV." + info.Level;
                // Integer division groups levels in tens for the icon sprite name, e.g. level 1 to
                // 10 gives "0", and level 25 gives (24 / 10) = "2".
                refrence.objs[ITEM_IMGICON].GetComponent<UISprite>().spriteName = ((info.Level - 1) / 10)+String.Empty;
                // The x2 marker shows when the local player either started this boss or made its
                // last challenge.
                if (info.StartGamerID == LocalCache.Gamer.GamerID || info.LastChallengerID == LocalCache.Gamer.GamerID)
                {
                    refrence.objs[ITEM_X2].SetActive(true);
                }
                else 
                {
                    refrence.objs[ITEM_X2].SetActive(false);
                }
                return item;
            }
        }
        return null;
    }

    private void onGetClick (object arg) 
    {
        if (panelmenu != null)
        {
            string uid = (string)arg;
            Guid gID = new Guid(uid);
            // Find returns null when no listed boss has this id, and activeBoss then stays null
            // for the rank pop-up.
            activeBoss = infoList.Find((b) => b.UniqueID == gID);
            // Binding before sending lets the observer methods below receive the reply; each of
            // them unbinds first, so every request holds one binding until its reply arrives.
            ClientNotifier.Instance().Bind<PopGuildBossRewardManager>(this);
            WaitingManager.getInstance().StartConnecting();
            Controllers.DataSender.GuildBossGetReward(gID);
        }
    }

    [Observer(NotifyType.GetBossReward)]
    public void GuildBossGetReward(model.GameEvent evt)
    {
        ClientNotifier.Instance().Unbind<PopGuildBossRewardManager>(this);
        WaitingManager.getInstance().StopConnecting();
        // The event carries the reward items at index 0 and the UniqueIDs of bosses to remove at
        // index 1; the items are copied into ItemReward entries for the reward pop-up.
        List<Item> ActiveItmeRewards = (List<Item>)evt.getArgs()[0];
        List<ItemReward> activeItemReards = new List<ItemReward>();
        foreach (Item item in ActiveItmeRewards)
        {
            ItemReward ir = new ItemReward();
            ir.ItemID = item.ItemID;
            ir.Number = item.Number;
            activeItemReards.Add(ir);
        }
        List<object> list = new List<object>();
        list.Add(activeItemReards);
        // The reward pop-up receives a two-entry list: the rewards and a null second entry.
        list.Add(null);
        MainUIManager.getInstence().createPopWindows("prefabs/menuControl/PopMainRewardShowControl", list, false, false);

        List<Guid> deleteList = (List<Guid>)evt.getArgs()[1];
        // Every boss whose UniqueID is in deleteList is dropped before the list is rebuilt, e.g. a
        // reply listing all ids leaves the list empty.
        infoList.RemoveAll((b) => CollectionHelper.Has<Guid>(deleteList, (d) => d == b.UniqueID));
        initList();
    }

    private void onRankClick (object arg) 
    {
        if (panelmenu != null)
        {
            string uid = (string)arg;
            Guid gID = new Guid(uid);
            activeBoss = infoList.Find((b) => b.UniqueID == gID);
            ClientNotifier.Instance().Bind<PopGuildBossRewardManager>(this);
            WaitingManager.getInstance().StartConnecting();
            Controllers.DataSender.GuildBossQueryDamageRankList(gID);
        }
    }

    [Observer(NotifyType.GuildBossQueryDamageList)]
    public void GuildBossQueryDamageList(model.GameEvent evt)
    {
        ClientNotifier.Instance().Unbind<PopGuildBossRewardManager>(this);
        WaitingManager.getInstance().StopConnecting();
        List<object> list = new List<object>();
        // This builds the same three-entry list that PopGuildBossRankManager.open reads: callback,
        // challenger list from the reply, and the boss.
        list.Add(new OnEvent(onRankDoneClick));
        list.Add(evt.getArgs()[0]);
        list.Add(activeBoss);
        MainUIManager.getInstence().createPopWindows("prefabs/menuControl/PopGuildBossRankControl", list, false, false);
    }

    /// <summary>
    /// Does nothing; it only fills the callback entry that the rank pop-up expects.
    /// </summary>
    private void onRankDoneClick(object arg) { }

    private void onAllClick (object obj)
    {
        // With no bosses listed, the click sends no request and creates no binding.
        if (infoList.Count <= 0) return;
        ClientNotifier.Instance().Bind<PopGuildBossRewardManager>(this);
        WaitingManager.getInstance().StartConnecting();
        Controllers.DataSender.GuildBossGetAllReward();
    }
}
