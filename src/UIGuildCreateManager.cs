/*
 * Decides which guild screen to show. It borrows a full-screen background passed in by the caller,
 * or creates one. It then pauses the main camera, hides the main menu bars and asks the server
 * whether the player is in a guild. The QueryGuild reply sends a player who has a guild on to the
 * guild main screen, and opens the create/join panel for anyone else. Creating a guild sends the
 * name and icon chosen in a popup, and the GuildCreate reply also moves on to the main screen. The
 * notifier is bound just before each request and unbound in each reply handler.
 */
using System.Collections.Generic;
using COTK;
using COTK.Controllers;
using UnityEngine;

public class UIGuildCreateManager : NUIManager
{
    protected const string PANEL_PREFAB = "UIGuildCreateMenu";
    protected const string BG_PREFAB = "UIFullBG";
    protected GameObject windowPanel;
    protected GameObject windowBG;
    protected UIGuildCreateMenu panelmenu;

    bool BGLoaded = false;
    bool MenuLoaded = false;

    protected List<GameObject> listBtn = new List<GameObject>();

    bool needRefresh = false;
    bool isLoaded = false;
    int frameCount = 0;
    private UIFullBGMenu bgmenu;

    /// <summary>
    /// arg, when given, is a background GameObject owned by the caller; isHasBG records that it is
    /// borrowed, so destory leaves it open.
    /// </summary>
    public override void open(object arg)
    {
        if (arg != null)
        {
            windowBG = (GameObject)arg;

        }
        // With no background yet, one is instantiated asynchronously and onBgInstantiated runs
        // once it exists; a borrowed one goes through the same callback directly.
        if (windowBG == null)
        {
            ui.UIManager.getInstance().openUI(new string[] { BG_PREFAB }, null, new ui.OnInstantiateOver[] { this.onBgInstantiated }, anchor,true);
        }else{
            isHasBG = true;
            onBgInstantiated(windowBG);
        }
    }

    void openPanel()
    {
        ui.UIManager.getInstance().openUI(new string[] { PANEL_PREFAB }, this.onOpenCompleted, new ui.OnInstantiateOver[] { this.onPanelInstantiated }, anchor,true);
    }

    /// <summary>
    /// Tears down in order: reset the background atlas, unbind notifications, close the panel,
    /// close the background only if this screen created it, then restore the camera and the bars
    /// hidden on open.
    /// </summary>
    public override void destory(object arg)
    {
        if (bgmenu != null)
        {
            bgmenu.setBGAtlas(0);
        }
        COTK.ClientNotifier.Instance().Unbind<UIGuildCreateManager>(this);
        if (panelmenu != null)
        {
            panelmenu.close();
        }
        if (windowBG != null && !isHasBG)
        {
            UIFullBGMenu bg = windowBG.GetComponent<UIFullBGMenu>();
            bg.close();
        }
        model.GameManager.getInstance().restoreMainCamera();

        CYMEZO.UIData.UIDataManager.getInstance().getMainMenu().setOtherBarVisiable(true);
        CYMEZO.UIData.UIDataManager.getInstance().getMainMenu().setHeadBarVisiable(true);

        GameObject.Destroy(gameObject);
    }

    public override void hide(object arg)
    {
        if (bgmenu != null)
        {
            bgmenu.setBGAtlas(0);
        }
        if (panelmenu != null)
        {
            panelmenu.close();
        }
    }

    /// <summary>
    /// Rebuilds the panel through openUI only while a background still exists, and hides the main
    /// menu bars again because destory and the next screen may have shown them.
    /// </summary>
    public override void reopen(object arg)
    {
        if (windowBG != null)
        {
            if (bgmenu != null)
            {
				bgmenu.setBGAtlas(1);
			}
            ui.UIManager.getInstance().openUI(new string[] { PANEL_PREFAB }, this.onOpenCompleted, new ui.OnInstantiateOver[] { this.onPanelInstantiated }, anchor,true);
        }

        CYMEZO.UIData.UIDataManager.getInstance().getMainMenu().setOtherBarVisiable(false);
        CYMEZO.UIData.UIDataManager.getInstance().getMainMenu().setHeadBarVisiable(false);
    }

    private void Update()
    {
        if (MenuLoaded && BGLoaded && frameCount != -1 && frameCount < Time.frameCount)
        {
            frameCount = -1;
        }
    }


    private void initData()
    {
        if (panelmenu != null)
        {
        }
    }
    #region UI Create
    private void onOpenCompleted(GameObject go)
    {
    }

    /// <summary>
    /// Wires the panel's create, join and close buttons to this manager; MenuLoaded and needRefresh
    /// mark the panel as ready.
    /// </summary>
    private void onPanelInstantiated(GameObject window)
    {
        this.windowPanel = window;
        if (this.windowPanel != null)
        {
            this.panelmenu = this.windowPanel.GetComponent<UIGuildCreateMenu>();
            this.panelmenu.registCreateClick(this.onCreateClick);
            this.panelmenu.registJoinClick(this.onJoinClick);
            this.panelmenu.registCloseClick(this.close);

            MenuLoaded = true;
            needRefresh = true;
            initData();
        }

    }

    /// <summary>
    /// The guild query is not sent from inside this callback; Invoke runs QueryGuildSend after a
    /// 0.01 s delay, once the background is set up.
    /// </summary>
    private void onBgInstantiated(GameObject windowBG)
    {
        this.windowBG = windowBG;
        if (this.windowBG != null)
        {
            UIRefrence reference = this.windowBG.GetComponent<UIRefrence>();
            BGLoaded = true;
            bgmenu = this.windowBG.GetComponent<UIFullBGMenu>();
            if (bgmenu != null)
            {
                bgmenu.setBGAtlas(1);
            }
            model.GameManager.getInstance().pauseMainCamera();
            CYMEZO.UIData.UIDataManager.getInstance().getMainMenu().setOtherBarVisiable(false);
            CYMEZO.UIData.UIDataManager.getInstance().getMainMenu().setHeadBarVisiable(false);

            Invoke("QueryGuildSend", 0.01f);
        }
    }
    #endregion

    /// <summary>
    /// Binding must come before the send so that the QueryGuild reply is delivered to this
    /// instance; the connecting indicator stays up until a reply handler stops it.
    /// </summary>
    private void QueryGuildSend()
    {
        COTK.ClientNotifier.Instance().Bind<UIGuildCreateManager>(this);
        WaitingManager.getInstance().StartConnecting();
        DataSender.QueryGuild();
    }
    [Observer(NotifyType.GuildCreate)]
    public void GuildCreate(model.GameEvent evt)
    {
        COTK.ClientNotifier.Instance().Unbind<UIGuildCreateManager>(this);
        WaitingManager.getInstance().StopConnecting();
        Invoke("changeToMainMenu", 0.01f);
    }

    /// <summary>
    /// The background is handed on as args[0]. It is null when this screen created the background
    /// itself, which makes UIGuildMainManager.open create its own; a borrowed background is passed
    /// along unchanged.
    /// </summary>
    private void changeToMainMenu()
    {
        closeOnly();
        List<object> args = new List<object>();

        if (!isHasBG)
        {
            args.Add(null);
        }
        else
        {
            args.Add(windowBG);
        }
        
         CYMEZO.UIData.UIDataManager.getInstance().getMainMenu().menuCreateGuildMain(args);
    }

    /// <summary>
    /// The choice between the main screen and the create/join panel rests solely on the cached
    /// HasGuild flag read when the reply arrives.
    /// </summary>
    [Observer(NotifyType.QueryGuild)]
    public void QueryGuild(model.GameEvent evt)
    {
        COTK.ClientNotifier.Instance().Unbind<UIGuildCreateManager>(this);
        WaitingManager.getInstance().StopConnecting();
        if (LocalCache.Gamer.GuildData.HasGuild)
        {
            Invoke("changeToMainMenu", 0.01f);
        }
        else
        {
            Invoke("openPanel", 0.01f);
        }
    }

    /// <summary>
    /// The popup receives onCreateDoneClick as its first argument and calls it with the player's
    /// choices.
    /// </summary>
    private void onCreateClick(object arg)
    {
        List<object> args = new List<object>();
        args.Add(new OnEvent(onCreateDoneClick));
        MainUIManager.getInstence().createPopWindows("prefabs/menuControl/PopGuildCreateGuidControl", args, false, false);
    }
    /// <summary>
    /// The callback arg must be a list holding the name at [0] and the icon at [1]; any other shape
    /// fails at the cast. The GuildCreate handler ends the connecting state.
    /// </summary>
    void onCreateDoneClick(object arg)
    {
        List<object> args=arg as List<object>;
        string name = (string)args[0];
        string icon = (string)args[1];

        COTK.ClientNotifier.Instance().Bind<UIGuildCreateManager>(this);
        WaitingManager.getInstance().StartConnecting();
        DataSender.CreateGuild(name, icon);
    }

    private void onJoinClick(object arg)
    {
        List<object> args = new List<object>();
        args.Add(new OnEvent(onJoinDoneClick));
        MainUIManager.getInstence().createPopWindows("prefabs/menuControl/PopGuildJoinControl", args, false, false);
    }
    void onJoinDoneClick(object arg)
    {
    }
}
