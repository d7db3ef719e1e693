/*
 * Shows the player's guild. Once a background is borrowed from the caller or created, it opens the
 * panel and fills the header from LocalCache.Gamer.Guild. It then fills a RecycleList with one row
 * per member, showing name, level, title and hero head. A worship button appears only on members
 * the player may still worship today. Clicking that button stores the member's id in activeGamer
 * and opens a popup offering normal or super worship. Each option checks money and the daily
 * limit, binds the notifier and sends LikeGamer, and the LikeGuildGamer reply rebuilds the list.
 * Tabs open the boss screen, the worship popup, or guild management for officers.
 */
using System;
using System.Collections.Generic;
using COTK;
using COTK.Controllers;
using CYMEZO.Game;
using UnityEngine;

public class UIGuildMainManager : NUIManager
{
    protected const string PANEL_PREFAB = "UIGuildMainMenu";
    protected const string BG_PREFAB = "UIFullBG";
    protected GameObject windowPanel;
    protected GameObject windowBG;
    protected UIGuildMainMenu panelmenu;

    bool BGLoaded = false;
    bool MenuLoaded = false;

    protected List<GameObject> listBtn = new List<GameObject>();

    bool needRefresh = false;
    bool isLoaded = false;
    int frameCount = 0;
    private UIFullBGMenu bgmenu;
    private List<GuildGamer> infoList = new List<GuildGamer>();

    /// <summary>
    /// Tab indices match the string arg sent by the panel's tab buttons, which onTabClick parses;
    /// TAB_MANAGER also indexes panelmenu.tabButton.
    /// </summary>
    static readonly int TAB_WORSHIP = 1;
    static readonly int TAB_BOSS = 0;
    static readonly int TAB_MANAGER = 2;

    /// <summary>
    /// Indices into a row prefab's UIRefrence.objs; they must follow the order of objects in that
    /// prefab.
    /// </summary>
    static readonly int ITEM_NAME = 0;
    static readonly int ITEM_LV = 1;
    static readonly int ITEM_ROLE = 2;
    static readonly int ITEM_ICON = 3;
    static readonly int ITEM_ROOTROLE = 4;
    static readonly int ITEM_BTNGET = 5;

    /// <summary>
    /// Collects every hero head object attached to a row, each added only once.
    /// </summary>
    private List<GameObject> cachedHead = new List<GameObject>();
    private RecycleList itemList;
    /// <summary>
    /// The member picked in onItemClick; both worship callbacks send LikeGamer for this id.
    /// </summary>
    private Guid activeGamer;

    /// <summary>
    /// arg is a List&lt;object&gt; whose element [0] is an optional background, as built by
    /// UIGuildCreateManager.changeToMainMenu; a non-null entry is borrowed, so destory will not
    /// close it.
    /// </summary>
    public override void open(object arg)
    {
        if (arg != null)
        {
            List<object> args = arg as List<object>;
            if (args[0] != null)
            {
                windowBG = (GameObject)args[0];
            }
        }
        if (windowBG == null)
        {
            ui.UIManager.getInstance().openUI(new string[] { BG_PREFAB }, null, new ui.OnInstantiateOver[] { this.onBgInstantiated }, anchor,true);
        }
        else
        {
            isHasBG = true;
            onBgInstantiated(windowBG);
        }
    }

    void openPanel()
    {
        ui.UIManager.getInstance().openUI(new string[] { PANEL_PREFAB }, this.onOpenCompleted, new ui.OnInstantiateOver[] { this.onPanelInstantiated }, anchor,true);
    }

    /// <summary>
    /// Same teardown order as on open in reverse: background atlas, notifier, panel, owned
    /// background only, camera, then the main menu bars.
    /// </summary>
    public override void destory(object arg)
    {
        if (bgmenu != null)
        {
            bgmenu.setBGAtlas(0);
        }
        COTK.ClientNotifier.Instance().Unbind<UIGuildMainManager>(this);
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


    /// <summary>
    /// Fills the header from the cached guild. Members show as count/limit, so 12 members with a
    /// ToplimitInitialValue of 30 displays "12/30".
    /// </summary>
    private void initData()
    {
        if (panelmenu != null)
        {
            panelmenu.imgIcon.GetComponent<UISprite>().spriteName = LocalCache.Gamer.Guild.Icon;
            panelmenu.setDesc(LanguageCache.Get("TXT_GUILD_TITLE_REPORT")+LocalCache.Gamer.Guild.Announcement);
            panelmenu.setName(LocalCache.Gamer.Guild.Name);
            panelmenu.setID(LocalCache.Gamer.Guild.UniqueCode + string.Empty);
            panelmenu.setMember(LocalCache.Gamer.Guild.GamerList.Count+"/"+GlobalVar.ToplimitInitialValue);
            // The management tab is shown only when the player is found in the member list with a
            // Title not greater than ViceChairman. A player missing from the list gets the tab
            // hidden.
            GuildGamer gamer = LocalCache.Gamer.Guild.GamerList.Find(g => g.GamerID == LocalCache.Gamer.GamerID);
            if (gamer != null && gamer.Title <= Title.Governor)
            {
                panelmenu.tabButton[TAB_MANAGER].SetActive(true);
            }
            else {
                panelmenu.tabButton[TAB_MANAGER].SetActive(false);
            }
        }
    }
    #region UI Create
    /// <summary>
    /// initList runs 0.01 s after the panel reports open, rather than inside this callback.
    /// </summary>
    private void onOpenCompleted(GameObject go)
    {
        Invoke("initList", 0.01f);
    }

    private void onPanelInstantiated(GameObject window)
    {
        this.windowPanel = window;
        if (this.windowPanel != null)
        {
            this.panelmenu = this.windowPanel.GetComponent<UIGuildMainMenu>();
            this.panelmenu.registItemClick(this.onItemClick);
            this.panelmenu.registTablick(this.onTabClick);
            this.panelmenu.registCloseClick(this.close);

            MenuLoaded = true;
            needRefresh = true;
            // initList and the reply handler both use this RecycleList found among the panel's
            // children.
            this.itemList = this.windowPanel.GetComponentInChildren<RecycleList>();
            initData();
        }

    }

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
            Invoke("openPanel", 0.01f);
            model.GameManager.getInstance().pauseMainCamera();
            CYMEZO.UIData.UIDataManager.getInstance().getMainMenu().setOtherBarVisiable(false);
            CYMEZO.UIData.UIDataManager.getInstance().getMainMenu().setHeadBarVisiable(false);
        }
    }
    #endregion
    /// <summary>
    /// The list object is toggled off and on before new content is set. infoList becomes the same
    /// list object as the cached GamerList, not a copy.
    /// </summary>
    private void initList()
    {
        if (panelmenu != null)
        {
            this.itemList.gameObject.SetActive(false);
                this.itemList.gameObject.SetActive(true);
            this.itemList.setTransformFunction(this.transToGameobject);

            infoList = LocalCache.Gamer.Guild.GamerList;
            itemList.setContent(infoList);
        }
    }

    /// <summary>
    /// RecycleList calls this for each item, passing pooled row queues. Only GuildGamer items are
    /// built, always from queue 0; when the item is of another type or the queue is empty, null is
    /// returned.
    /// </summary>
    protected GameObject transToGameobject(object obj, Queue<GameObject>[] caches, out int cacheIdx)
    {
        cacheIdx = 0;
        if (obj is GuildGamer)
        {
            cacheIdx = 0;
            Queue<GameObject> cache = caches[0];
            if (cache.Count > 0)
            {
                GameObject go = cache.Dequeue();

                GuildGamer info = (GuildGamer)obj;


                UIRefrence reference = go.GetComponent<UIRefrence>(); 

                // Normal members hide the title area. Other titles use the text key
                // "TXT_GUILD_TITLE" followed by the numeric title, so title value 2 reads
                // "TXT_GUILD_TITLE2".
                if (info.Title == Title.Normal)
                {
                    reference.objs[ITEM_ROOTROLE].SetActive(false);
                }
                else
                {
                    reference.objs[ITEM_ROOTROLE].SetActive(true);
                    reference.objs[ITEM_ROLE].GetComponent<UILabel>().text = LanguageCache.Get("TXT_GUILD_TITLE"+(int)info.Title);
                }


                // The button is hidden for the player's own row, for members already worshipped
                // today, and when the player's level exceeds the member's level minus
                // GuildLikeRequireLevelBase. With a base of 5 and a member at level 30, players at
                // level 26 or above see no button, and players at 25 or below do.
                if (LocalCache.Gamer.GamerID == info.GamerID || LocalCache.Gamer.GuildData.DailyLikeList.Contains(info.GamerID) || LocalCache.Gamer.Level > info.Level- GlobalVar.GuildLikeRequireLevelBase)
                {
                    reference.objs[ITEM_BTNGET].SetActive(false);
                }
                else
                {
                    reference.objs[ITEM_BTNGET].SetActive(true);
                }

                // The button carries the member's GamerID as a string, which onItemClick parses
                // back into a Guid.
                reference.objs[ITEM_BTNGET].GetComponent<UIButtonMessageWithArg>().args = info.GamerID+string.Empty;
                reference.objs[ITEM_BTNGET].GetComponent<UIButtonMessageWithArg>().enabled=true;

                reference.objs[ITEM_NAME].GetComponent<UILabel>().text = info.Name;

                reference.objs[ITEM_LV].GetComponent<UILabel>().text = info.Level + string.Empty;

                // A null or empty Icon falls back to hero id 1; any other value goes through
                // int.Parse and throws if it is not numeric.
                int iconid = 1;
                if (info.Icon != null && !info.Icon.Equals(string.Empty))
                    iconid = int.Parse(info.Icon);
                HeroHeadComponent iconComponent = null;
                model.hero.HeroContainer herocontainer = utils.HeroUtils.convertToHeroContainer(iconid);
                // A recycled row may already hold a head child, which is reused; otherwise a new
                // head is taken from ComponentCache and reset to the slot's origin and unit scale.
                if (reference.objs[ITEM_ICON].transform.childCount > 0)
                {
                    Transform trans = reference.objs[ITEM_ICON].transform.GetChild(0);
                    iconComponent = trans.GetComponent<HeroHeadComponent>();
                    iconComponent.setHeadWithArgs(herocontainer);
                }
                else
                {
                    iconComponent = ui.ComponentCache.GetInstance().Take<HeroHeadComponent>(reference.objs[ITEM_ICON]);

                    iconComponent.transform.localPosition = Vector3.zero;
                    iconComponent.transform.localScale = Vector3.one;
                    iconComponent.setHeadWithArgs(herocontainer);
                }
                if (!cachedHead.Contains(iconComponent.gameObject))
                {
                    cachedHead.Add(iconComponent.gameObject);
                }
                return go;
            }
        }
        return null;
    }

    /// <summary>
    /// arg is the tab index as a string, and null is ignored. Each index is checked on its own, so
    /// exactly one branch matches a valid index.
    /// </summary>
    private void onTabClick(object arg)
    {
        if (arg == null)
            return;
       int index = int.Parse((string)arg);
        // The boss and management screens receive windowBG so they can keep using the same
        // background.
        if (index == TAB_BOSS)
        {//boss
            List<object> targs = new List<object>();
            targs.Add(windowBG);
            MainUIManager.getInstence().pushWindows("prefabs/menuControl/UIGuildBossMainMenuControl", targs);
        }
        if (index == TAB_WORSHIP)
        {
            MainUIManager.getInstence().createPopWindows("prefabs/menuControl/PopGuildWorshipControl", null, false, false);
        }
        if (index == TAB_MANAGER) { 
            List<object> targs = new List<object>();
            targs.Add(windowBG);
            MainUIManager.getInstence().pushWindows("prefabs/menuControl/UIGuildSettingControl", targs);
        }
    }

    /// <summary>
    /// arg is the GamerID string set on the row button; new Guid throws if it is malformed. The
    /// popup gets two callbacks, with normal worship first and super worship second.
    /// </summary>
    private void onItemClick(object arg)
    {
        if (arg != null)
        {
            string gamer = (string)arg;
            Guid target = new Guid(gamer);
            activeGamer = target;
            List<object> targs = new List<object>();
            targs.Add(new OnEvent(onBuyWorship));
            targs.Add(new OnEvent(onSuperWorship));
            MainUIManager.getInstence().createPopWindows("prefabs/menuControl/PopGuildBuyWorshipControl", targs, false, false);
        }
    }

    /// <summary>
    /// The money check comes first and the daily limit second. Once DailyLikeList holds
    /// DailyMaxLikeTimes entries, a tip is shown and no request is sent.
    /// </summary>
    void onSuperWorship(object arg)
    {
        int cost = GuildHelper.GetLikeCost(LikeType.Supper);
        if (CYMEZO.UIData.UIDataManager.getInstance().getMainMenu().checkHaveEnoughResource(cost, GameValueType.Money,true))
        {
            if(LocalCache.Gamer.GuildData.DailyLikeList.Count >= GlobalVar.DailyMaxLikeTimes){
                TipsManager.GetInstance().ShowTips(LanguageCache.Get("TXT_GUILD_ERROR_WORSHIPTIMESMAX"));
                return;
            }

            COTK.ClientNotifier.Instance().Bind<UIGuildMainManager>(this);
            WaitingManager.getInstance().StartConnecting();
            DataSender.LikeGamer(activeGamer,(int)LikeType.Supper);
        }
    }

    /// <summary>
    /// Same flow as onSuperWorship, but prices and sends LikeType.Normal.
    /// </summary>
    void onBuyWorship(object arg)
    {
        int cost = GuildHelper.GetLikeCost(LikeType.Normal);
        if (CYMEZO.UIData.UIDataManager.getInstance().getMainMenu().checkHaveEnoughResource(cost, GameValueType.Money, true))
        {
            if (LocalCache.Gamer.GuildData.DailyLikeList.Count >= GlobalVar.DailyMaxLikeTimes)
            {
                TipsManager.GetInstance().ShowTips(LanguageCache.Get("TXT_GUILD_ERROR_WORSHIPTIMESMAX"));
                return;
            }
            COTK.ClientNotifier.Instance().Bind<UIGuildMainManager>(this);
            WaitingManager.getInstance().StartConnecting();
            DataSender.LikeGamer(activeGamer, (int)LikeType.Normal);
        }
    }

    /// <summary>
    /// Rebuilding the rows recomputes each worship button from the cache, so a member worshipped in
    /// this reply loses the button once DailyLikeList includes them.
    /// </summary>
    [Observer(NotifyType.LikeGuildGamer)]
    public void LikeGuildGamer(model.GameEvent evt)
    {
        WaitingManager.getInstance().StopConnecting();
        initList();
    }
}
