/*
 * Shows a challenge pop-up that checks the current formation against a list of campaign rules,
 * then displays the boss, name, description, cost and drops. Callers supply data through
 * SetLegendInfo, SetCondition and setDropList. open asks UIManager to build the prefab,
 * onInstantiated wires the buttons and sets needRefresh, and Update then fills the window once
 * through initData and InitFormation. A challenge click reruns the rule check and, if it passes,
 * binds to ClientNotifier and calls the registered callback; the BattleLoaded observer then
 * unbinds and loads the arena scene. Changing formation hides the pop-up, pushes the formation
 * menu, and refreshes through reopen on return.
 */
using UnityEngine;
using System.Collections.Generic;
using CYMEZO.Game;
using CYMEZO.UIData;
using ui;
using COTK;
using CYMEZO.Scene;
using model.hero;
using System.Linq;
using utils;

/// <summary>
/// 传奇闯关战斗条件
/// </summary>
public class PopBattleConditionManager : PopManager
{
    protected const string UI_PREFAB = "PopBattleConditionMenu";

    protected PopBattleConditionMenu menu;
    protected GameObject window;
    protected bool needRefresh = false;
    protected bool MenuLoaded = false;

    private OnEvent buttonChallengeClick = null;
    private OnEvent buttonChangeClick = null;

    private bool isChallenge = true;
    private string battleName = string.Empty;
    private string battleDesc = string.Empty;
    private List<CampaignRule> rules;
    private int battleID;
    private GameValue battleCost;
    private List<ItemDrop> heroDropList = new List<ItemDrop>();
    private List<ItemDrop> equipDropList = new List<ItemDrop>();
    private List<int> dropList = new List<int>();

    /// <summary>
    /// Clears the cached drop lists, closes the menu if it was built, then destroys this manager's
    /// own GameObject.
    /// </summary>
    public override void destory(object arg)
    {
        // 清理缓存
        heroDropList.Clear();
        equipDropList.Clear();
        dropList.Clear();

        // 清理UI
        if (menu != null)
        {
            menu.close();
        }
        Destroy(gameObject);
    }

    public override void open(object arg)
    {
        string[] uiNames = new string[] { UI_PREFAB };
        ui.OnInstantiateOver[] ops = new ui.OnInstantiateOver[] { onInstantiated };
        // onInstantiated receives the built prefab and does all the setup; onOpenCompleted does
        // nothing. anchor comes from PopManager.
        UIManager.getInstance().openUI(uiNames, onOpenCompleted, ops, anchor, true);
    }

    public override void reopen(object arg)
    {
        // Used after returning from the formation menu. It hides the main menu's bars, shows the
        // window again and rebuilds the whole display, because the formation may have changed
        // while the window was hidden.
        UIDataManager.getInstance().getMainMenu().setOtherBarVisiable(false);
        UIDataManager.getInstance().getMainMenu().setHeadBarVisiable(false);
        if (menu != null)
        {
            menu.gameObject.SetActive(true);
        }
        InitFormation();
    }

    public override void hide(object arg)
    {
        if (menu != null)
        {
            menu.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        // Runs only once, after onInstantiated has set both flags; clearing needRefresh stops it
        // from repeating every frame.
        if (needRefresh && MenuLoaded)
        {
            // 刷新界面
            initData();

            InitFormation();

            // 刷新成功
            needRefresh = false;

            // Turning the window off and back on makes Unity run its components' disable and
            // enable callbacks again after the new content is in place.
            window.SetActive(false);
            window.SetActive(true);
        }
    }

    void onOpenCompleted(GameObject go)
    {
    }

    void onInstantiated(GameObject window)
    {
        this.window = window;
        if (this.window != null)
        {
            // 获取控制器脚本
            menu = window.GetComponent<PopBattleConditionMenu>();
            menu.registerCloseClick(close);
            menu.registerChallengeClick(onChallengeClick);
            menu.registerChangeClick(onChangeClick);
            MenuLoaded = true;
            // Filling is deferred to the next Update. Until then the name, description and cost
            // labels are blanked so that the prefab's own text does not show.
            needRefresh = true;
            menu.setName(string.Empty);
            menu.setDescName(string.Empty);
            menu.setCostNum(string.Empty);
        }
    }

    void initData()
    {
        if (menu != null)
        {
        }
    }

    /// <summary>
    /// Set by registerChallengeClick and called from onChallengeClick only after the formation
    /// passes the rule check.
    /// </summary>
    private System.Action _onChallengeClick = null;
    private System.Action _onBattleLoaded = null;

    public void registerChallengeClick(System.Action onChallengeClick)
    {
        _onChallengeClick = onChallengeClick;
    }

    void onChallengeClick(object arg)
    {
        // If the main menu's hero room check fails, the click does nothing more.
        if (UIDataManager.getInstance().getMainMenu().checkHaveEnoughHeroRoom(0) == false)
        {
            return;
        }
        List<FormationHero> fmtHeroList = HeroHelper.GetFormationHeroList(LocalCache.Gamer, LocalCache.Gamer.CurrentFormationID);
        List<KeyValuePair<HeroContainer, bool>> dataList = new List<KeyValuePair<HeroContainer, bool>>();

        List<Hero> fhList = new List<Hero>();
        foreach (FormationHero fmtHero in fmtHeroList)
        {
            // Every formation hero must exist in HeroList; otherwise container is null and the
            // next line throws.
            HeroContainer container = LocalCache.Gamer.HeroList.Find(u => u.Hero.UniqueID == fmtHero.HeroUniqueID);
            fhList.Add(container.Hero);
        }

        List<Hero> heroList = null;
        List<CampaignRule> failRules = new List<CampaignRule>();
        // With no rules, failRules stays empty and the test below is false, so the click does
        // nothing.
        if (rules != null) heroList = CampaignHelper.Filter(rules, fhList, out failRules);
        // Proceeds only when Filter's out list has one entry per rule, for example 3 rules and 3
        // entries. This is the same test that enables the Go button in InitFormation.
        if (rules != null && failRules.Count == rules.Count)
        {
            // Binding lets LegendEnter receive the BattleLoaded event; LegendEnter unbinds this
            // instance again so it reacts once.
            COTK.ClientNotifier.Instance().Bind<PopBattleConditionManager>(this);
            if (_onChallengeClick != null)
            {
                _onChallengeClick();   
            }
        }
        else
        {

        }
    }
    [COTK.Observer(COTK.NotifyType.BattleLoaded)]
    public void LegendEnter(model.GameEvent evt) 
    {
        // Unbinding first keeps later BattleLoaded events from reaching this pop-up.
        COTK.ClientNotifier.Instance().Unbind<PopBattleConditionManager>(this);

        // 连接成功将连接动画关闭
        WaitingManager.getInstance().StopConnecting();

        SceneManager.getInstence().loadScene(SceneType.ARENA);
    }

    void onChangeClick(object arg)
    {
        Debug.Log("change formation");
        hide(null);
        // OnFormationSetted is the result callback and OnUIBack is the back callback, so both
        // exits from the formation menu end in reopen.
        MainUIManager.getInstence().pushWindows("prefabs/menuControl/formationMenuControl",
            new OnEvent(OnFormationSetted), null, false, 1, new OnEvent(OnUIBack));
    }

    void OnUIBack(System.Object arg)
    {
        reopen(null);
    }

    void OnFormationSetted(System.Object arg)
    {
        // The formation window is popped before reopen so that this pop-up is shown again on top.
        // Rebuilding the UIPanel's draw calls then makes NGUI redraw the refreshed widgets.
        MainUIManager.getInstence().popWindows("prefabs/menuControl/formationMenuControl", null, true);

        reopen(null);

        menu.GetComponent<UIPanel>().RebuildAllDrawCalls();
    }

    /// <summary>
    /// Only stores values; nothing is redrawn until InitFormation runs, through the first Update or
    /// a reopen.
    /// </summary>
    public void SetLegendInfo(List<CampaignRule> rules, int battleID, string battleName, string battleDescription, GameValue battleCost)
    {
        this.rules = rules;
        this.battleID = battleID;
        this.battleName = battleName;
        this.battleDesc = battleDescription;
        this.battleCost = battleCost;
    }

    public void SetCondition(List<CampaignRule> rules)
    {
        this.rules = rules;
    }

    public void setDropList(List<ItemDrop> heroDropList, List<ItemDrop> equipDropList, List<int> dropList)
    {
        // ToList copies each list, so later changes to the caller's lists do not affect this
        // pop-up. A null argument throws ArgumentNullException.
        this.heroDropList = heroDropList.ToList();
        this.equipDropList = equipDropList.ToList();
        this.dropList = dropList.ToList();
    }

    void InitFormation()
    {
        if (menu != null)
        {
            // Pairs each formation hero with a flag telling whether it is in the hero list that
            // Filter returned.
            List<FormationHero> fmtHeroList = HeroHelper.GetFormationHeroList(LocalCache.Gamer, LocalCache.Gamer.CurrentFormationID);
            List<KeyValuePair<HeroContainer, bool>> dataList = new List<KeyValuePair<HeroContainer, bool>>();

            List<Hero> fhList = new List<Hero>();
            foreach (FormationHero fmtHero in fmtHeroList)
            {
                HeroContainer container = LocalCache.Gamer.HeroList.Find(u => u.Hero.UniqueID == fmtHero.HeroUniqueID);
                fhList.Add(container.Hero);
            }

            List<CampaignRule> failRules = null;
            // Without rules, heroList stays a copy of the whole formation, so every hero is
            // flagged true.
            List<Hero> heroList = new List<Hero>(fhList);
            if (rules != null) heroList = CampaignHelper.Filter(rules, fhList, out failRules);

            foreach (FormationHero fmtHero in fmtHeroList)
            {
                HeroContainer container = LocalCache.Gamer.HeroList.Find(u => u.Hero.UniqueID == fmtHero.HeroUniqueID);
                dataList.Add(new KeyValuePair<HeroContainer, bool>(container, heroList.Contains(container.Hero)));
            }

            menu.SetFormation(dataList);
            menu.SetRules(rules, failRules);

            // The formation name comes from the FormationSource of the current formation group.
            // The label is left unchanged if the group or the source is missing.
            FormationGroup group = LocalCache.Gamer.FormationGroupList.Find(g => g.Group == LocalCache.Gamer.CurrentFormationID);
            if (group != null)
            {
                FormationSource source = DrasaNia.Framework.SourceCache<FormationSource>.GetSource(group.FormationID);
                if (source != null)
                {
                    menu.setFormationName(source.Name);
                }
            }

            // Enables Go only when the counts match. For example, 2 rules with 2 failRules enables
            // it; 2 rules with 1 disables it.
            if (rules != null && rules.Count == failRules.Count)
            {
                menu.SetGoButtonEnable(true);
            }
            else
            {
                menu.SetGoButtonEnable(false);
            }

            HeroContainer container1 = CampaignHelper.getBattleBoss(battleID);
            if (container1 != null)
            {
                menu.setIcon(container1);
            }

            menu.setName(battleName);
            menu.setDescName(battleDesc);

            // The cost type's enum value indexes MenuData.ResName to pick the resource sprite, so
            // battleCost must already be set.
            menu.ResIcon.GetComponent<UISprite>().spriteName = MenuData.ResName[(int)battleCost.Type];
            menu.setCostNum(battleCost.Value + string.Empty);

            // The middle grid is shown only when there are hero or equipment drops; entries in
            // dropList alone do not show it.
            if (heroDropList.Count > 0 || equipDropList.Count > 0)
            {
                menu.showMidGrid(true);
                menu.setDropList(heroDropList, equipDropList, dropList);
            }
            else
            {
                menu.showMidGrid(false);
            }
            // The coroutine is given the current frame count along with the menu object.
            StartCoroutine(ForcePanelUpdater.ForceUpdate(menu.gameObject, Time.frameCount));
        }
    }
}
