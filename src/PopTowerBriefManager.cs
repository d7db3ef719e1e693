/*
 * Shows the briefing for one tower floor: the player's current formation marked by which heroes
 * pass the floor's rules, the rival lineup with levels adjusted against the player's strongest
 * heroes, the boss icon and the energy value. open stores the floor index and challenge callback,
 * the prefab callback sets needRefresh, and Update builds the view once the menu exists.
 * InitFormation also fills rules, which onChallengeClick relies on. reopen reruns it so that
 * changes made in the formation menu opened by onChangeClick show up. The challenge callback gets
 * the floor index only when every rule check passes and all formation heroes are alive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using model.hero;
using ui;
using CYMEZO.Game;
using COTK;
using DrasaNia.Framework;

public class PopTowerBriefManager : PopManager
{
    // 弹出框
    protected const string UI_PREFAB = "PopTowerBriefMenu";

    // 显示的菜单
    protected PopTowerBriefMenu menu;
    protected GameObject window;
    // 是否需要刷新菜单
    protected bool needRefresh = false;
    protected bool MenuLoaded = false; //预设体是否加载完成

    #region 构造和析构函数

    public PopTowerBriefManager()
        : base()
    {

    }

    #endregion 构造和析构函数

    private String battleName = string.Empty;
    private String battleDesc = string.Empty;
    private bool isChallenge = true;
    private OnEvent buttonChallengeClick = null;
    private OnEvent buttonChangeClick = null;
    private OnEvent _onChallengeClick = null;
    private Action _onBattleLoaded;
    /// <summary>
    /// Floor rules from the tower source, set by InitFormation; null until it has run.
    /// </summary>
    List<CampaignRule> rules;
    int battleID;
    GameValue battleCost;

    /// <summary>
    /// Index into LocalCache.Gamer.TowerData.BattleGamerList for the briefed floor; it is also
    /// passed to _onChallengeClick.
    /// </summary>
    int index;
    public override void destory(object arg)
    {
        if (menu != null)
        {
            menu.close();
        }
        GameObject.Destroy(gameObject);
    }

    /// <summary>
    /// Expects a list of at least two entries: the floor index and the challenge callback.
    /// </summary>
    public override void open(object arg)
    {
        if (arg != null)
        {
            List<object> paramList = (List<object>)arg;
            if (paramList[0] != null)
            {
                index = (int)paramList[0];
            }
            if (paramList[1] != null)
            {
                _onChallengeClick = (OnEvent)paramList[1];
            }
        }

        string[] prefabList = new string[] { UI_PREFAB };
        OnInstantiateOver[] instantiateList = new OnInstantiateOver[] { onInstantiated };

        UIManager.getInstance().openUI(prefabList, onOpenCompleted, instantiateList, anchor, true);
    }

    /// <summary>
    /// Rebuilds the formation, since the player may have changed it while this pop-up was hidden.
    /// </summary>
    public override void reopen(object arg)
    {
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
            // Hero views are recycled on hide; reopen rebuilds them through InitFormation.
            menu.RecycleHeroes();
        }
    }

    void Update()
    {
        // Both flags are set together in onInstantiated, so the view is built on the first frame
        // after the prefab loads. Clearing needRefresh makes this happen once.
        if (needRefresh && MenuLoaded)
        {
            initData();
            InitFormation();
            needRefresh = false;
        }
    }

    void onOpenCompleted(GameObject go)
    {
    }
    /// <summary>
    /// 预设体加载回调
    /// </summary>
    /// <param name="window"></param>
    void onInstantiated(GameObject window)
    {
        this.window = window;

        if (this.window != null)
        {
            menu = this.window.GetComponent<PopTowerBriefMenu>();

            menu.registerCloseClick(close);
            menu.registerChallengeClick(onChallengeClick);
            menu.registerChangeClick(onChangeClick);

            MenuLoaded = true;
            needRefresh = true;

            menu.setName(string.Empty);
            menu.setLevel(string.Empty);
        }
    }

    private void initData()
    {
        if (menu != null)
        {

        }
    }

    void onChallengeClick(object arg)
    {

        // Stops early when the main menu's hero room check fails.
        if (!CYMEZO.UIData.UIDataManager.getInstance().getMainMenu().checkHaveEnoughHeroRoom(0))
        {
            return;
        }

        List<FormationHero> fmtHeroList = HeroHelper.GetFormationHeroList(LocalCache.Gamer, LocalCache.Gamer.CurrentFormationID);
        List<KeyValuePair<model.hero.HeroContainer, bool>> fmtHeroConstraint = new List<KeyValuePair<model.hero.HeroContainer, bool>>();
        List<Hero> heroList = new List<Hero>();
        List<model.hero.HeroContainer> heroContainerList = new List<model.hero.HeroContainer>();


        foreach (FormationHero fmtHero in fmtHeroList)
        {

            // Each formation slot is matched to the owned hero with the same unique ID.
            model.hero.HeroContainer heroCont = LocalCache.Gamer.HeroList.Find(u => u.Hero.UniqueID == fmtHero.HeroUniqueID);

            heroList.Add(heroCont.Hero);
            heroContainerList.Add(heroCont);
        }

        List<Hero> leaders = null;
        List<CampaignRule> reason = new List<CampaignRule>();
        int towerID = LocalCache.Gamer.TowerData.TowerID;

        if (rules != null)
        {
            // reason is replaced by the filter's output list.
            leaders = CampaignHelper.Filter(rules, heroList, out reason);

        }

        // The challenge goes ahead only when rules are loaded and the filter's reason list has one
        // entry per rule. This is the same test that enables the go button in InitFormation. While
        // rules is still null, the click does nothing.
        if (rules != null && reason.Count == rules.Count)
        {
            // All formation heroes must be alive; otherwise a tip about dead tower heroes is
            // shown.
            if (utils.HeroUtils.checkAllHeroAlive(heroContainerList))
            {
                if (_onChallengeClick != null)
                {
                    _onChallengeClick(index);
                }
            }
            else
            {
                TipsManager.GetInstance().ShowTips(model.TxtConstants.TXT_TOWERHERODEAD);
            }
        }
    }

    void onChangeClick(object arg)
    {
        Debug.Log("change formation");
        // Opens the tower formation menu; OnFormationSetted pops it again when that menu reports
        // back.
        MainUIManager.getInstence().pushWindows("prefabs/menuControl/formationTowerMenuControl", new OnEvent(OnFormationSetted), null, false, 1, new OnEvent(OnUIBack));
    }
    void OnUIBack(object arg)
    {

    }

    void OnFormationSetted(object arg)
    {
        MainUIManager.getInstence().popWindows("prefabs/menuControl/formationTowerMenuControl", null, true);
    }
    /// <summary>
    /// 初始化阵容
    /// </summary>
    void InitFormation()
    {
        if (menu != null)
        {
            int towerID = LocalCache.Gamer.TowerData.TowerID;
            // If no tower source matches, rules keeps whatever value it already had.
            TowerSource source = SourceCache<TowerSource>.GetSourceList().ToList().Find(t => t.TowerID == towerID);

            if (source != null)
            {
                //锁定英雄列表
                rules = source.RuleList;
            }

            //试炼层信息
            BattleGamer bg = LocalCache.Gamer.TowerData.BattleGamerList[index];
            //我方阵容信息
            List<FormationHero> fmtHeroList = HeroHelper.GetFormationHeroList(LocalCache.Gamer, LocalCache.Gamer.CurrentFormationID);
            //我方阵容列表
            List<KeyValuePair<model.hero.HeroContainer, bool>> fmtHeroConstraint = new List<KeyValuePair<model.hero.HeroContainer, bool>>();
            //我方英雄列表
            List<Hero> heroList = new List<Hero>();
            foreach (FormationHero fmtHero in fmtHeroList)
            {

                model.hero.HeroContainer heroCont = LocalCache.Gamer.HeroList.Find(u => u.Hero.UniqueID == fmtHero.HeroUniqueID);

                heroList.Add(heroCont.Hero);
            }

            // Without rules every formation hero counts as allowed; with rules, only the heroes
            // the filter returns do.
            List<Hero> leaders = new List<Hero>(heroList);
            List<CampaignRule> reason = null;
            if (rules != null)
            {
                leaders = CampaignHelper.Filter(rules, heroList, out reason);
            }

            if (leaders != null)
            {
                foreach (FormationHero fmtHero in fmtHeroList)
                {
                    model.hero.HeroContainer heroCont = LocalCache.Gamer.HeroList.Find(u => u.Hero.UniqueID == fmtHero.HeroUniqueID);
                    // Pairs each formation hero with whether it passed the rules, which
                    // SetFormation uses to mark the lineup.
                    fmtHeroConstraint.Add(new KeyValuePair<model.hero.HeroContainer, bool>(heroCont, leaders.Contains(heroCont.Hero)));
                }
            }

            menu.SetFormation(fmtHeroConstraint, menu.FormationGrid);

            //显示阵容名称
            FormationGroup fg = LocalCache.Gamer.FormationGroupList.Find(g => g.Group == LocalCache.Gamer.CurrentFormationID);
            if (fg != null)
            {
                FormationSource fmtSource = SourceCache<FormationSource>.GetSource(fg.FormationID);
                if (fmtSource != null)
                {
                    menu.setFormationName(fmtSource.Name);
                }
            }

            // The five highest-power heroes stand for the player's strength. Their levels and the
            // rivals' levels go to AdjustLevel along with the next floor number, CurrentFloor + 1.
            List<model.hero.HeroContainer> heroConts = HeroHelper.GetHerosByPower(LocalCache.Gamer).Take(5).ToList();
            List<CYMEZO.Game.BattleHeroInfo> miscBhis = new List<BattleHeroInfo>();

            List<int> lvs1 = new List<int>();
            foreach (HeroContainer hc in heroConts)
            {
                lvs1.Add(hc.Hero.Level);
            }

            List<int> lvs2 = new List<int>();
            foreach (CYMEZO.Game.BattleHeroInfo hero in bg.HeroInfoList)
            {
                lvs2.Add(hero.Level);
            }

            int levelAdjust = COTK.Helpers.LevelAdjustHelper.AdjustLevel(lvs1.ToArray(), lvs2.ToArray(), LocalCache.Gamer.TowerData.CurrentFloor + 1);
            foreach (CYMEZO.Game.BattleHeroInfo hero in bg.HeroInfoList)
            {
                MobSource ms = SourceCache<MobSource>.GetSource(hero.MobID);
                BattleHeroInfo bhi = SerializationHelper.DeepClone<BattleHeroInfo>(hero);
                // Applies the shift and clamps the result to between 1 and the mob's MaxLevel.
                // Level 40 with an adjust of +5 and MaxLevel 42 gives 42, and level 3 with -5
                // gives 1. Only the DeepClone result is changed, not the entry in bg.HeroInfoList.
                bhi.Level = Mathf.Min(ms.MaxLevel, Mathf.Max(1, bhi.Level + levelAdjust));
                miscBhis.Add(bhi);
            }


            menu.SetRivalFormation(miscBhis, menu.RivalFormationGrid, bg);

            //锁定英雄列表
            menu.SetRules(rules, reason);

            // The boss is the rival flagged as leader, or the first rival when none is flagged.
            BattleHeroInfo bossHero = bg.HeroInfoList.Find(h => h.IsLeader);
            if (bossHero == null && bg.HeroInfoList.Count > 0)
            {
                bossHero = bg.HeroInfoList[0];
            }


            //获取BOSS头像
            HeroSource source2 = HeroHelper.GetHeroByMobID(bossHero.MobID);
            if (source2 != null)
            {
                HeroContainer hero2 = utils.HeroUtils.convertToHeroContainer(source2.HeroID, 0, 0, null, 0);
                // The icon uses the boss's unadjusted level and its rank from the floor data.
                hero2.Hero.Rank = bossHero.Rank;
                hero2.Hero.Level = bossHero.Level;
                if (hero2 != null)
                {
                    menu.setIcon(hero2);
                }
            }

            menu.setName(bg.Name);
            menu.setLevel(bg.Level + string.Empty);

            menu.setRage(LocalCache.Gamer.TowerData.Energy + string.Empty);

            // The go button is enabled under the same rule test that onChallengeClick checks.
            if (rules != null && rules.Count == reason.Count)
            {
                menu.SetGoButtonEnable(true);
            }
            else
            {
                menu.SetGoButtonEnable(false);
            }

			//确保阵容中的位置正确
			StartCoroutine(utils.ForcePanelUpdater.ForceUpdate(menu.gameObject, Time.frameCount));
        }
    }
}
