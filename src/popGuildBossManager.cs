/*
 * Shows one guild boss's detail panel and drives fighting it or cheering it. The caller supplies
 * the boss, cost, texts and drop lists through setInfo and setDropList. open loads the prefab, and
 * the first Update after instantiation fills everything through InitFormation, which reopen also
 * reruns. Challenging and cheering each bind this instance for a server reply, and the matching
 * Observer method unbinds it; the battle reply loads the arena scene. Changing the team hides this
 * panel, pushes the formation window and reopens when it returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using COTK;
using COTK.Controllers;
using model;
using UnityEngine;
using CYMEZO.Game;
using CYMEZO.Scene;
using CYMEZO.UIData;
using DrasaNia.Framework;
using utils;
using ui;

public class PopGuildBossManager : PopManager
{
  protected const string UI_PREFAB = "PopGuildBossMenu";
  protected PopGuildBossMenu menu;
  protected GameObject window;
  protected bool needRefresh = false;
  protected bool MenuLoaded = false;

  //冒泡面板属性
  private OnEvent buttonChallengeClick = null;
  private OnEvent buttonChangeClick = null;
  private System.Action _onChallengeClick = null;
  private System.Action _onBattleLoaded = null;
  private bool isChallenge = true;
  /// <summary>
  /// These defaults stand until setInfo replaces them; heroID is used as the boss's mob ID for the
  /// icon.
  /// </summary>
  private int heroID = 1;
  private int level = 1;
  private int rewardLV = 1;
  private string battleName = string.Empty;
  private string battleDesc = string.Empty;
  /// <summary>
  /// battleCost and guildBoss are dereferenced without null checks in InitFormation, checkTime and
  /// the click handlers, so setInfo must run before the menu finishes loading.
  /// </summary>
  private GameValue battleCost = null;
  private GameObject windowsBG = null;
  private GuildBossDisplay guildBoss = null;

  //掉落列表
  private List<ItemDrop> heroDropList = new List<ItemDrop>();
  private List<ItemDrop> equipDropList = new List<ItemDrop>();

  public PopGuildBossManager()
  {
  }

  public override void destory(object arg)
  {
    // Only this instance's copies are cleared, because setDropList copied the caller's lists.
    heroDropList.Clear();
    equipDropList.Clear();
    if (menu != null)
      menu.close();
    Destroy(gameObject);
  }

  public override void open(object arg)
  {
    ui.UIManager.getInstance().openUI(new string[] { UI_PREFAB }, onOpenCompleted, new ui.OnInstantiateOver[] { onInstantiated }, anchor, true);
  }

  public override void reopen(object arg)
  {
    // Coming back to this panel hides the main menu's other and head bars, then rebuilds the team
    // display so a changed formation shows.
    CYMEZO.UIData.UIDataManager.getInstance().getMainMenu().setOtherBarVisiable(false);
    CYMEZO.UIData.UIDataManager.getInstance().getMainMenu().setHeadBarVisiable(false);
    if (menu != null)
      menu.gameObject.SetActive(true);

    InitFormation();
  }

  public override void hide(object arg)
  {
    if (menu != null)
      menu.gameObject.SetActive(false);
  }

  float lastTime;
  void Update()
  {
    if (needRefresh && MenuLoaded)//MenuLoaded是用来模拟栈的，就是判断窗口是否可见
    {
      initData();
      InitFormation();
      needRefresh = false;
      // Toggling the window off and on after filling it gives its components an OnDisable/OnEnable
      // pass over the new content.
      window.SetActive(false);
      window.SetActive(true);
    }
    // The quick-kill countdown is refreshed about once a second while the menu is loaded.
    if (MenuLoaded && Time.time - lastTime > 1.0f)
    {
      lastTime = Time.time;
      //需要刷新时间的逻辑
      checkTime();
   }
 }


    #region 界面回调
    private void onOpenCompleted( GameObject go)
    {
    }

    private void onInstantiated( GameObject window)
    {
      this.window = window;
      if (this.window != null)
      {
        menu = this.window.GetComponent<PopGuildBossMenu>();
        menu.registerCloseClick(close);
        menu.registerChallengeClick(onChallengeClick);
        menu.registerChangeClick(onChangeClick);
        menu.registerHintPressClick(onHintPress);
        menu.registerHintReleaseClick(onHintRelease);
        menu.registerBuyClick(onBuyClick);
        // Setting both flags lets the next Update do the first full fill; the labels stay blank
        // until then.
        MenuLoaded = true;
        needRefresh = true;

        menu.setName(string.Empty);
        menu.setDescName(string.Empty);
        menu.setCostNum(string.Empty);
      }
    }
    #endregion 
		
	#region 其他回调
	private void initData()
	{
		if (menu != null)
		{
		}

	}
							
	/// <summary>
	/// 注册挑战回调
	/// </summary>
	/// <param name="onChallengeClick">挑战回调</param>
	public void registerChallengeClick(System.Action onChallengeClick)
	{
		this._onChallengeClick = onChallengeClick;
	}
							
	#endregion
							
	#region 响应函数
	private void onChallengeClick(object arg)
	{
        ClientNotifier.Instance().Bind<PopGuildBossManager>(this);
        WaitingManager.getInstance().StartConnecting();
        // The fight uses the player's current formation, and the reply arrives at
        // EnterGuildBossBattle.
        DataSender.GuildBossEnterBattle(guildBoss.UniqueID, LocalCache.Gamer.CurrentFormationID);
    }
		
	[Observer(NotifyType.EnterGuildBossBattle)]
	public void EnterGuildBossBattle(GameEvent evt)
	{
        ClientNotifier.Instance().Unbind<PopGuildBossManager>(this);
        WaitingManager.getInstance().StopConnecting();
        LocalCache.battleData.bossTotalHP = GuildBossHelper.GetData(guildBoss).HPCurve.GetCurveValue(guildBoss.Level, GuildBossHelper.GetData(guildBoss).MaxLevel);
        // After the arena scene load starts, a GuildBoss redirection is recorded as the last
        // position.
        SceneManager.getInstence().loadScene(SceneType.ARENA);
        Redirection redictMsg = new Redirection();
        redictMsg.Type = RedirectionType.GuildBoss;
        UIDataManager.getInstance().setLastPos(redictMsg);

	}
					
	private void onChangeClick(object arg)
	{
		Debug.Log("change formation");
      hide(null);
		// The formation window gets OnFormationSetted for a confirmed change, this panel's
		// background object, and OnUIBack for backing out; both paths end in reopen.
		MainUIManager.getInstence().pushWindows( "prefabs/menuControl/formationMenuControl",
			        new object[]{ new OnEvent(OnFormationSetted), windowsBG, false, 1, new OnEvent(OnUIBack) });
	}

	private void OnUIBack(object arg)
	{
		reopen(null);
	}
				
	private void OnFormationSetted(object arg)
	{
        MainUIManager.getInstence().popWindows("prefabs/menuControl/formationMenuControl", null, true);
        reopen(null);
        // Draw calls are rebuilt after reopen so the panel redraws with the new team.
        menu.gameObject.GetComponent<UIPanel>().RebuildAllDrawCalls();
	}
				
	#endregion

  #region 私有方法
  public void setInfo(int heroID, string battleName, string battleDescription, int level, GameValue battleCost, int rewardLV, GameObject windowsBG, GuildBossDisplay guildBoss)
	{
		this.heroID = heroID;
		this.level = level;
		this.battleName = battleName;
		this.battleDesc = battleDescription;
		this.battleCost = battleCost;
		this.rewardLV = rewardLV;
		this.windowsBG = windowsBG;
		this.guildBoss = guildBoss;
	}

  public void setDropList(List<ItemDrop> heroDropList, List<ItemDrop> equipDropList)
  {
    // ToList copies, so destory's Clear never empties the caller's lists and later edits by the
    // caller do not show here.
    this.heroDropList = heroDropList.ToList();
    this.equipDropList = equipDropList.ToList();
  }
								
  private void InitFormation()
  {
    if (menu != null)
    {
      List<FormationHero> list = HeroHelper.GetFormationHeroList(LocalCache.Gamer, LocalCache.Gamer.CurrentFormationID);

      List<KeyValuePair<model.hero.HeroContainer, Boolean>> formation = new List<KeyValuePair<model.hero.HeroContainer, Boolean>>();
      //为了方便比较，先将活着的英雄列表分离出来
      List<Hero> aliveHeroList = new List<Hero>();
      foreach (FormationHero fmtHero in list)
      {
        model.hero.HeroContainer holder = LocalCache.Gamer.HeroList.Find(u => u.Hero.UniqueID == fmtHero.HeroUniqueID);
        aliveHeroList.Add(holder.Hero);
      }
      // deathHeroList starts as a copy of aliveHeroList, so every flag paired with a hero below is
      // true. A formation hero missing from HeroList makes holder null, and the .Hero access
      // throws.
      List<Hero> deathHeroList = new List<Hero>(aliveHeroList);
      foreach (FormationHero fmtHero in list)
      {
        model.hero.HeroContainer holder = LocalCache.Gamer.HeroList.Find(u => u.Hero.UniqueID == fmtHero.HeroUniqueID);
        formation.Add(new KeyValuePair<model.hero.HeroContainer, Boolean>(holder, deathHeroList.Contains(holder.Hero)));//get the holders
      }

      menu.SetFormation(formation);

      menu.setDropList(heroDropList, equipDropList);

      // The formation name is set only when the current group and its FormationSource both exist;
      // otherwise the previous name stays.
      FormationGroup group = LocalCache.Gamer.FormationGroupList.Find(g => g.Group == LocalCache.Gamer.CurrentFormationID);
      if (group != null)
      {
        FormationSource formationSource = SourceCache<FormationSource>.GetSource(group.FormationID);
        if (formationSource != null)
        {
          menu.setFormationName(formationSource.Name);
        }
      }
      model.hero.HeroContainer containner = HeroUtils.convertToHeroContainer(heroID, 0);

      if (containner != null)
      {
        containner.mobID = heroID;
        menu.setIcon(containner);
      }

      menu.setName(battleName);
      menu.setDescName(battleDesc);
      // The cost icon is chosen by indexing MenuData.ResName with the numeric cost type.
      menu.ImgCost.GetComponent<UISprite>().spriteName = MenuData.ResName[(int)battleCost.Type];
      menu.setCostNum(battleCost.Value + string.Empty);
			
      menu.setLevel("LV."+level);
      showEffect();
      checkTime();
      float surplusHP = GuildBossHelper.GetGuildBossHp(GuildBossHelper.GetData(guildBoss), guildBoss.CurrentHP, guildBoss.Level);
      menu.setSliderHP(surplusHP);
			// Integer division picks the sprite by ten-level band: levels 1–10 give "0", 11–20
			// give "1", and level 25 gives "2".
			menu.ResIcon.GetComponent<UISprite>().spriteName = ((guildBoss.Level-1) / 10) + string.Empty;
      StartCoroutine(ForcePanelUpdater.ForceUpdate(menu.gameObject,Time.frameCount));
    }
  }

		
  private void checkTime()
  {
		// Uses the same quick-kill deadline as the list rows: CreateTime plus
		// GuildBossQuicklyKillTime hours, hidden once reached.
		DateTime quickTime = guildBoss.CreateTime.AddHours(GlobalVar.GuildBossQuicklyKillTime);
		if (LocalCache.Server.ServerTime.CompareTo(quickTime) >= 0)
		{
			if (menu.FastTime.active)
			{
				menu.FastTime.SetActive(false);
			}
		}
		else
		{
			if (!menu.FastTime.active)
			{
				menu.FastTime.SetActive(true);
			}
			TimeSpan subTime = quickTime - LocalCache.Server.ServerTime;
			menu.setFastTime(TimeSpanHelpers.FormatHHDDSS(subTime));
		}
		
  }

  private void showEffect()
  {
		// While cheering is allowed, the buy button shows with no effect text. Once it is disabled
		// the hint shows instead, with the second '|'-separated part of the first cheer buff's
		// skill description, so "A|B" shows "B".
		if (!LocalCache.Gamer.GuildData.DisableCheer)
    {
			menu.btnBuy.SetActive(true);
			menu.btnHint.SetActive(false);
      menu.setEffect(string.Empty);
    }
    else
    {
			menu.btnBuy.SetActive(false);
			menu.btnHint.SetActive(true);
      if (GuildBossHelper.GetData(guildBoss).CheerBuffList.Count > 0)
      {
        SkillSource skillSource = SourceCache<SkillSource>.GetSource(GuildBossHelper.GetData(guildBoss).CheerBuffList[0]);
        string[] description = skillSource.Description.Split('|');
        menu.setEffect(description[1]);
      }
      else
        menu.setEffect(string.Empty);
    }
  }

  private void onHintPress(object obj)
  {
  }

  private void onHintRelease(object obj)
  {
  }

  private void onBuyClick(object obj)
  {
    // Cheering is checked against battleCost, the same cost shown for the fight; when the check
    // fails no request is sent.
    if (!UIDataManager.getInstance().getMainMenu().checkHaveEnoughResource(battleCost.Value, battleCost.Type, true))
    {
      return;
    }
    ClientNotifier.Instance().Bind<PopGuildBossManager>(this);
    WaitingManager.getInstance().StartConnecting();
    DataSender.GuildBossCheer(guildBoss.UniqueID);
  }

  [Observer(NotifyType.GuildBossCheer)]
  public void GuildBossCheer(GameEvent evt)
  {
    ClientNotifier.Instance().Unbind<PopGuildBossManager>(this);
    WaitingManager.getInstance().StopConnecting();
    // Re-reads DisableCheer from LocalCache, so the buy and hint buttons follow the cheer state as
    // it now stands.
    showEffect();
  }
  #endregion

}
