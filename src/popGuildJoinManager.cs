/*
 * Runs the join-guild popup. After the PopGuildJoinMenu prefab opens, it asks the server for
 * guilds and shows them in a RecycleList. The player can also search by text or send a join
 * request. Each server call binds this object to ClientNotifier and starts the waiting indicator,
 * and the matching [Observer] method unbinds and stops it when the reply arrives. QueryGuildList
 * replaces the shown list with the reply, while GuildJoinRequest only shows a tip.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using view.ui;
using model;
using CYMEZO.Game;

using COTK;
using COTK.Controllers;
using ui;
using utils;

public class GuidJoinInfo
{
    public int id = 0;
    public string name = "";
    public int member = 0;
    public string icon = "";
}

public class PopGuildJoinManager : PopManager {

    protected const string PANEL_PREFAB = "PopGuildJoinMenu";

    protected GameObject windowPanel;

    protected PopGuildJoinMenu panelmenu;

    private bool MenuLoaded = false;

    private bool needRefresh = false;

    private bool isLoaded = false;

    private int frameCount = 0;

    private string IconName = "";
    private OnEvent onJoinDone;

    protected RecycleList itemList;

    List<Guild> infoList=new List<Guild>();

    /// <summary>
    /// These are indexes into a row's UIRefrence.objs. The name label is slot 0 and the id label is
    /// slot 1, so the order matters when editing the row prefab.
    /// </summary>
    private static readonly int ITEM_ID = 1;
    private static readonly int ITEM_NAME = 0;
    private static readonly int ITEM_MEMBER = 2;
    private static readonly int ITEM_ICON = 3;
    private static readonly int ITEM_BTNJOIN = 4;

    public override void open(object arg)
    {       
        if (arg!=null)
        {
            List<object> param=(List<object>)arg;
            // A non-null arg must be a non-empty List<object>. Index 0, if set, is kept as
            // onJoinDone.
            if(param[0]!=null)
            {
                onJoinDone = (OnEvent)param[0];
            }
        }
        openPanel();
    }

    private void openPanel()
    {    
        string[] prefab ={ PANEL_PREFAB };
        OnInstantiateOver[] func ={ onPanelInstantiated };
        UIManager.getInstance().openUI(prefab, onOpenCompleted, func, anchor, true);       
     }

    public override void destory(object arg)
    {
        ClientNotifier.Instance().Unbind<PopGuildJoinManager>(this);
        if (panelmenu != null)
        {
            panelmenu.close();
        }
        UnityEngine.Object.Destroy(this.gameObject);
    }

    public override void hide(object arg)
    {
    }

    public override void reopen(object arg)
    {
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
            // Binds before sending so that the QueryGuildList observer receives the reply. The
            // first query passes an empty filter string.
            ClientNotifier.Instance().Bind<PopGuildJoinManager>(this);
            WaitingManager.getInstance().StartConnecting();
            DataSender.QueryGuildList("");
        }
    }

    [Observer(NotifyType.QueryGuildList)]
    public void QueryGuildList(GameEvent evt)
    {
        ClientNotifier.Instance().Unbind<PopGuildJoinManager>(this);
        WaitingManager.getInstance().StopConnecting();

        // The reply's first argument is a List<Guild>, which replaces the earlier results
        // entirely.
        infoList= (List<Guild>)evt.getArgs()[0];
        initList();            
    }

    private void onOpenCompleted(GameObject go)
    {
        // initData is called by name after a 0.01 s delay, and it does nothing if panelmenu is
        // still null.
        Invoke("initData", 0.01f);
    }

    private void onPanelInstantiated(GameObject window)
    {
        this.windowPanel = window;
        if (this.windowPanel != null)
        {
            panelmenu = windowPanel.GetComponent<PopGuildJoinMenu>();           
            panelmenu.registJoinClick(this.onJoinClick);
            panelmenu.registSearchClick(this.onSearchClick);
            panelmenu.registCloseClick(this.close);

            // The list is taken from the window's children and is filled only when a query reply
            // arrives.
            itemList = windowPanel.GetComponentInChildren<RecycleList>();

            MenuLoaded = true;
            needRefresh = true;
        }
    }

    private void initList()
    {
        if(panelmenu!=null)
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
        if (obj is Guild)
        {
            cacheIdx = 0;
            Queue<GameObject> cache = caches[cacheIdx];
            if (cache.Count > 0)
            {
                GameObject go = cache.Dequeue();
                Guild data = (Guild)obj;
                UIRefrence r = go.GetComponent<UIRefrence>();
                // For example, with a limit of 30, a guild of 30 members hides its join button and
                // shows "30/30".
                if (data.GamerList.Count >= GlobalVar.ToplimitInitialValue)
                {
                    r.objs[ITEM_BTNJOIN].SetActive(false);
                }
                else
                {
                    r.objs[ITEM_BTNJOIN].SetActive(true);
                }
                // The button carries GuildID as a string, which onJoinClick parses back into a
                // Guid.
                r.objs[ITEM_BTNJOIN].GetComponent<UIButtonMessageWithArg>().args = data.GuildID + "";
                r.objs[ITEM_BTNJOIN].GetComponent<UIButtonMessageWithArg>().enabled = true;
                r.objs[ITEM_ICON].GetComponent<UISprite>().spriteName = data.Icon;
                r.objs[ITEM_NAME].GetComponent<UILabel>().text = data.Name;
                // The ID label shows UniqueCode, not GuildID.
                r.objs[ITEM_ID].GetComponent<UILabel>().text = data.UniqueCode + "";
                r.objs[ITEM_MEMBER].GetComponent<UILabel>().text = data.GamerList.Count+"/"+GlobalVar.ToplimitInitialValue;
                return go;
            }
        }
        return null;
    }



    private void onSearchClick(object arg)
    {
        if (panelmenu != null)
        {
            string name = panelmenu.InputName.value;
            int length = TextUtil.getStringLength(name);
            // Search text is rejected only for line breaks and backslashes. There is no length
            // check, so an empty search sends the same empty filter as the first load.
            if (name.Contains("\n")||name.Contains("\r")||name.Contains("\\"))
            {
                MessageBoxManager.getInstance().Choose(TxtConstants.TXT_ATTENTION, LanguageCache.Get("TXT_ERROR_GUILDNAMEINVALID"), TxtConstants.TXT_YES, TxtConstants.TXT_NO, null, null, null, 1);
                return;
            }
            checkGuildName(name);            
        }
    }

    private void checkGuildName(object arg)
    {
        OnGuildSearch(arg);      
    }

    private void OnGuildSearch(object arg)
    {
        string name = (string)arg;
        ClientNotifier.Instance().Bind<PopGuildJoinManager>(this);
        WaitingManager.getInstance().StartConnecting();
        // The reply arrives in QueryGuildList, which rebuilds the list with the results.
        DataSender.QueryGuildList(name);
    }

    private void onJoinClick(object arg)
    {
        string g = (string)arg;
        // arg is the GuildID string set on the row's join button in transToGameobject.
        Guid gid = new Guid(g);
        ClientNotifier.Instance().Bind<PopGuildJoinManager>(this);
        WaitingManager.getInstance().StartConnecting();
        DataSender.JoinGuildRequest(gid); 
    }

    [Observer(NotifyType.GuildJoinRequest)]
    public void GuildJoinRequest(GameEvent evt)
    {
        ClientNotifier.Instance().Unbind<PopGuildJoinManager>(this);
        WaitingManager.getInstance().StopConnecting();
        // Only shows a success tip. The window stays open and the guild list is not queried again.
        TipsManager.GetInstance().ShowTips(LanguageCache.Get("TXT_GUILD_REQUEST_SUCCESS"));
    }

}
