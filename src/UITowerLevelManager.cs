/*
 * Drives the tower floor screen. Opening first loads a full-screen background, or reuses one
 * passed in, and only after that background exists is the panel requested, a moment later. The
 * panel's callback wires the button handlers, fills the header, and arms Update so the floor rows
 * are built on a later frame. Chest, reset and battle requests bind this object to the client
 * notifier and start a waiting indicator. The matching observer methods unbind, stop the
 * indicator, and then rebuild the rows, switch to the difficulty screen, or load the battle scene.
 * destory and hide share the same teardown of effects, pooled hero heads and popups.
 */
using System;
using System.Collections.Generic;
using COTK;
using COTK.Controllers;
using UnityEngine;
using model;
using ui;
using utils;
using CYMEZO.Game;
using CYMEZO.UIData;
using DrasaNia.Framework;
using System.Linq;

public class UITowerLevelManager : NUIManager
{
	protected const string PANEL_PREFAB = "UITowerLevelMenu";
    protected const string BG_PREFAB = "UIFullBG";
	
	protected GameObject windowPanel = null;
    protected GameObject windowBG = null;

    protected List<GameObject> listBtn = new List<GameObject>();
    protected UITowerLevelMenu panelmenu = null;
	
	/// <summary>
	/// These flags are set by the background and panel instantiation callbacks, and Update builds
	/// the rows only when both are true.
	/// </summary>
	private bool BGLoaded = false;  
    private bool MenuLoaded = false;
	
	private bool needRefresh = false;
	private bool isLoaded = false;
    /// <summary>
    /// Holds the frame number at which the panel arrived, or -1 when no rebuild is pending. Update
    /// resets it to -1, so the rows are built once per panel load.
    /// </summary>
    private int frameCount = -1;
    /// <summary>
    /// Holds the hero heads taken from the component pool by initData. freeData returns them, so
    /// every rebuild and teardown goes through freeData first.
    /// </summary>
    private List<GameObject> gamers = new List<GameObject>();
    private PopTowerBriefManager towerBriefMenu;
    private PopSubInfoManager subManager;
    /// <summary>
    /// Each effect is a single instance created on first use and then moved between rows rather
    /// than created again. Both are destroyed on hide and destory.
    /// </summary>
    private GameObject battleEfx;
    private GameObject HintEfx;

    UIFullBGMenu bgmenu = null;

	/// <summary>
	/// A non-null argument is a background that is already shown. isHasBG records that it was
	/// borrowed, so destory leaves it open.
	/// </summary>
	public override void open(System.Object arg)
    {
		//打开封神台界面的背景大图和界面
        if (arg != null)
        {
            windowBG = (GameObject)arg;
        }
        if (windowBG == null)
        {
            // With no background, the panel is opened only from onBgInstantiated, so the
            // background always comes before the panel.
            UIManager.getInstance().openUI(new string[1] { BG_PREFAB }, null, new OnInstantiateOver[1] { onBgInstantiated }, anchor, true);
        }
        else
        {
            isHasBG = true;
            onBgInstantiated(windowBG);
        }
	}
	
	private void openPanel()
    {
		UIManager.getInstance().openUI(new string[1] { PANEL_PREFAB }, onOpenCompleted, new OnInstantiateOver[1] { onPanelInstantiated }, anchor, true);
	}

    public override void destory(System.Object arg)
    {
        // Unbinding first keeps server replies from reaching a screen that is being torn down.
        COTK.ClientNotifier.Instance().Unbind<UITowerLevelManager>(this);
		//释放背景icon
		if(bgmenu != null)
		{
			bgmenu.setBGAtlas(0);
		}
		if (subManager != null)
		{
			subManager.close(null);
		}
		if(battleEfx != null)
		{
			GameObject.Destroy(battleEfx);
		}
		if(HintEfx != null)
		{
			GameObject.Destroy(HintEfx);
		}

        // Returns the pooled hero heads before the panel that holds them is closed.
        freeData();
		if(panelmenu !=null)
            panelmenu.close();
		if (towerBriefMenu != null)
			towerBriefMenu.close(null);
		// A borrowed background is left open for the screen that passed it in.
		if(windowBG != null && !isHasBG)
		{
			UIFullBGMenu windowBGUI = windowBG.GetComponent<UIFullBGMenu>();
			windowBGUI.close();
		}
		
        // Undoes what onBgInstantiated did: the main camera resumes and the main menu bars come
        // back.
        model.GameManager.getInstance().restoreMainCamera();
		UIDataManager.getInstance().getMainMenu().setOtherBarVisiable(true);
		UIDataManager.getInstance().getMainMenu().setHeadBarVisiable(true); 
        GameObject.Destroy(this.gameObject);
    }

	/// <summary>
	/// Does the same teardown as destory, except that the background is closed even when borrowed
	/// and the reference is cleared, so reopen loads a new one. The brief popup is hidden rather
	/// than closed so that reopen can restore it.
	/// </summary>
	public override void hide(System.Object arg)
    {
		COTK.ClientNotifier.Instance().Unbind<UITowerLevelManager>(this);
		//释放背景icon
		if(bgmenu != null)
		{
			bgmenu.setBGAtlas(0);
		}
		if (subManager != null)
		{
			subManager.close(null);
		}
		if(battleEfx != null)
		{
			GameObject.Destroy(battleEfx);
		}
		if(HintEfx != null)
		{
			GameObject.Destroy(HintEfx);
		}

        freeData();
		if(panelmenu !=null)
            panelmenu.close();
		if(windowBG != null)
		{
			UIFullBGMenu windowBGUI = windowBG.GetComponent<UIFullBGMenu>();
			windowBGUI.close();
			windowBG = null;
			isHasBG = false;
		}
		if (towerBriefMenu != null)
			towerBriefMenu.hide(null);

    }
	public override void reopen(object arg)
    {
        // If a background is still held, the panel opens directly. Otherwise the background loads
        // first and its callback opens the panel.
        if (windowBG != null)
        {
            UIManager.getInstance().openUI(new string[1] { PANEL_PREFAB }, onOpenCompleted, new OnInstantiateOver[1] { onPanelInstantiated }, anchor, true);
        }
        else
        {
            UIManager.getInstance().openUI(new string[1] { BG_PREFAB }, null, new OnInstantiateOver[1] { onBgInstantiated }, anchor, true);
        }
		if(towerBriefMenu!=null)
			towerBriefMenu.reopen(null);
	}
	
	void Update()
    {
		if(MenuLoaded&&BGLoaded)
		{
			// The check is strictly greater than, so the build waits until a frame after the one
			// in which the panel arrived.
			if (frameCount != -1 && frameCount < Time.frameCount)
			{
				frameCount = -1;
				initData();
			}
		}
	}

    void freeData()
    {
        foreach (GameObject go in this.gamers)
        {
            // Grey is cleared before pooling so that a reused head does not start greyed out.
            go.GetComponent<HeroHeadComponent>().setGrey(false);
            ComponentCache.GetInstance().Pool<HeroHeadComponent>(go);
        }
        this.gamers.Clear();
    }
	
	/// <summary>
	/// Fills the theme header and the buff hint from the configuration row whose TowerID matches,
	/// then fills the reset count and the difficulty text.
	/// </summary>
	void initInfo()
	{
		if(panelmenu != null)
		{
			TowerDifficulty diff = LocalCache.Gamer.TowerData.Difficulty;
			
			int towerID = LocalCache.Gamer.TowerData.TowerID;
			// Searches the whole configuration list. When no row matches, the header and hint are
			// left as they were.
			TowerSource tsource = SourceCache<TowerSource>.GetSourceList().ToList().Find(t => t.TowerID == towerID);
			if (tsource != null)
			{
				UIRefrence refer = panelmenu.ThemeItem.GetComponent<UIRefrence>();
                (refer.objs[1]).GetComponent<UILabel>().text = tsource.Name;
                (refer.objs[0]).GetComponent<UISprite>().spriteName = "t" + tsource.TowerID;
				
				List<int> BuffList = tsource.BuffList;
				if(BuffList.Count>0)
				{
					int skillID = BuffList[0];
                    SkillSource sksource = SourceCache<SkillSource>.GetSourceList().ToList().Find(t => t.SkillID == skillID);
					if (sksource != null)
					{
                        panelmenu.setHint(sksource.Name);
						// The hint collider is on only while a skill name is shown, so press and
						// release reach onHintPress and onHintRelease only then.
						panelmenu.HintLabel.collider.enabled = true;
					}
					else
					{
						panelmenu.setHint(string.Empty);
						panelmenu.HintLabel.collider.enabled = false;
					}
				}
				else
				{
					panelmenu.setHint(string.Empty);
					panelmenu.HintLabel.collider.enabled = false;
				}
			}
			int maxTimes = Calculation.Instance().GetMaxTowerResetTimes(LocalCache.Gamer.VIPLevel);
			// For example, 3 resets allowed with 1 used today shows 2.
			int remainTime = maxTimes - LocalCache.Gamer.TowerData.DailyResetTimes;
			panelmenu.setRemainTimes(remainTime + string.Empty);
			// The difficulty enum's integer value picks the localized text key.
			panelmenu.setDifficulty(LanguageCache.Get("TXT_TOWER_difficulty_"+(int)diff+"_name"));
		}
	}
	
	/// <summary>
	/// Builds one row per opponent in the battle list. CurrentFloor, the next fight, and
	/// CurrentRewardFloor, the next chest to open, decide each row's state.
	/// </summary>
	void initData()
	{
		if(panelmenu != null)
		{
            freeData();
			int total = LocalCache.Gamer.TowerData.BattleGamerList.Count;
			int slot = panelmenu.gridRoot.transform.childCount;
			// Rows are only added here, never removed. Rows past total are not touched by the loop
			// below.
			if(total>slot)
			{
				int left = total-slot;
				for(int i=0; i<left; i++)
				{
					NGUITools.AddChild(panelmenu.gridRoot.gameObject , panelmenu.listItem);
				}
			}
			
			// Hides the chest ring first. It is shown again only if a cleared floor still holds
			// the chest due next.
			showTowerBoxHint(null, false);
			
			for(int i=0; i<total; i++)
			{
				Transform item = panelmenu.gridRoot.transform.GetChild(i);
				UIRefrence refencer = item.GetComponent<UIRefrence>();
				BattleGamer gamer = LocalCache.Gamer.TowerData.BattleGamerList[i];
				// The leader's portrait is used, falling back to the first hero. A gamer with no
				// heroes gets no head, and its row keeps its previous state.
				BattleHeroInfo heroInfo = gamer.HeroInfoList.Find( h=> h.IsLeader);
				if(heroInfo==null && gamer.HeroInfoList.Count>0)
					heroInfo = gamer.HeroInfoList[0];
				if(heroInfo!=null)
				{
					model.hero.HeroContainer heroCtn = utils.HeroUtils.convertToHeroContainer(HeroHelper.GetHeroByMobID(heroInfo.MobID).HeroID, 0, 0);
                    heroCtn.mobID = heroInfo.MobID;
                    HeroHeadComponent head = ComponentCache.GetInstance().Take<HeroHeadComponent>(refencer.objs[1]);
                    head.transform.localPosition = Vector3.zero;
                    head.transform.localScale = Vector3.one;
                    head.collider.enabled = false;
					head.setHeadWithArgs(heroCtn, null);
					
					string boxName = "0";
					// Floors past the end of the chest sprite table reuse its last entry. With 5
					// entries, for example, floor index 7 uses entry 4.
					if(i<MenuData.towerBoxName.Length)
					{
						boxName = MenuData.towerBoxName[i];
					}
					else
					{
						boxName = MenuData.towerBoxName[MenuData.towerBoxName.Length-1];
					}
					
					// A cleared floor shows a grey head that cannot be clicked. Its chest bounces
					// and can be clicked only on the reward floor; otherwise it is shown opened
					// and grey.
					if(LocalCache.Gamer.TowerData.CurrentFloor>i)
					{
						refencer.objs[1].collider.enabled = false;
						item.gameObject.SetActive(true);
						head.setGrey(true);
						if(i == LocalCache.Gamer.TowerData.CurrentRewardFloor)
						{
							(refencer.objs[0]).GetComponent<UISprite>().spriteName = boxName;
							(refencer.objs[0]).GetComponent<TweenScale>().enabled = true;
							NGUItools.SpriteChangeToColor(refencer.objs[0], Color.white);
							
							refencer.objs[0].collider.enabled = true;
							
							showTowerBoxHint(refencer.objs[0],true);
						}
						else
						{
							(refencer.objs[0]).GetComponent<UISprite>().spriteName = boxName+"open";
							(refencer.objs[0]).GetComponent<TweenScale>().enabled = false;
							NGUItools.SpriteChangeToGrey(refencer.objs[0]);
							
							refencer.objs[0].collider.enabled = false;
						}
					}
					else if(LocalCache.Gamer.TowerData.CurrentFloor==i)
					{
						(refencer.objs[0]).GetComponent<UISprite>().spriteName = boxName;
						(refencer.objs[0]).GetComponent<TweenScale>().enabled = false;
						NGUItools.SpriteChangeToColor(refencer.objs[0], Color.white);
						
						// On the current floor, the chest is shown closed and cannot be clicked.
						refencer.objs[0].collider.enabled = false;
						item.gameObject.SetActive(true);
						// The fight is offered only once the reward floor has caught up to the
						// current floor. For example, with CurrentFloor 4 and CurrentRewardFloor
						// 3, floor 3's chest glows and floor 4's head stays grey until that chest
						// is opened.
						if(LocalCache.Gamer.TowerData.CurrentFloor == LocalCache.Gamer.TowerData.CurrentRewardFloor)
						{
							refencer.objs[1].collider.enabled = true;
							head.setGrey(false);
							showTowerProgressHint(refencer.objs[1],true);
						}
						else
						{
							refencer.objs[1].collider.enabled = false;
							head.setGrey(true);
							NGUItools.SpriteChangeToColor(head.gameObject, Color.gray,true);
						}
					}
					else if(i>LocalCache.Gamer.TowerData.CurrentFloor && i<=LocalCache.Gamer.TowerData.CurrentFloor+2)
					{
						(refencer.objs[0]).GetComponent<UISprite>().spriteName = boxName;
						(refencer.objs[0]).GetComponent<TweenScale>().enabled = false;
						NGUItools.SpriteChangeToColor(refencer.objs[0], Color.white);
						
						// Only the two floors above the current one are previewed, locked and
						// grey. Higher rows are hidden.
						refencer.objs[0].collider.enabled = false;
						refencer.objs[1].collider.enabled = false;
						head.setGrey(true);
						NGUItools.SpriteChangeToColor(head.gameObject, Color.gray, true);
						item.gameObject.SetActive(true);
					}
					else
					{
						item.gameObject.SetActive(false);
					}
					// The label shows the 1-based floor number.
					refencer.objs[2].GetComponent<UILabel>().text = (i+1)+string.Empty;
					
					// Every head is recorded here so that freeData can return it to the pool.
					gamers.Add(head.gameObject);
				}
			}
			// Repositions the grid so that rows just added are laid out before centering.
			panelmenu.gridRoot.Reposition();
			//默认滚动到的位置
			int position = LocalCache.Gamer.TowerData.CurrentRewardFloor/3*3;
			// Integer division rounds the reward floor down to a multiple of three, so 7 gives 6.
			// If the result reaches total, it steps back one page: with total 9 and reward floor
			// 9, the value goes from 9 to 6.
			if(position>=total)
				position-=3;
			panelmenu.centerRoot.CenterObjectByIndex(position);
			// Every finished centering runs refreshData, which may center again.
			panelmenu.centerRoot.onFinished = refreshData; 
		}
	}
	
	/// <summary>
	/// For example, with 10 rows and current floor 9, centering on 8 moves to 7. That centering
	/// then finishes and calls this method again, which leaves 7 in place.
	/// </summary>
	void refreshData()
	{
		if(panelmenu != null)
		{
			int center = panelmenu.centerRoot.getCenterIndex();
			int total = LocalCache.Gamer.TowerData.BattleGamerList.Count;
			if(center>LocalCache.Gamer.TowerData.CurrentFloor)
			{
				//如果居中显示的不是可挑战的，则自动居中先前可挑战的
				panelmenu.centerRoot.CenterObjectByIndex(LocalCache.Gamer.TowerData.CurrentFloor);
			}
			else if(center > total-3)
			{
				//恒显示3格
				panelmenu.centerRoot.CenterObjectByIndex(total-3);
			}
		}
	}
	
	/// <summary>
	/// Moves the single battle effect under the given head. parent must not be null when showing.
	/// </summary>
	void showTowerProgressHint(GameObject parent, bool isShow)
	{
		if(isShow)
		{
			if(battleEfx == null)
			{
                battleEfx = Instantiate(Resources.Load("FX/ui-TowerDao")) as GameObject;
			}
			battleEfx.SetActive(true);
			battleEfx.transform.parent = parent.transform;
			battleEfx.transform.localPosition = Vector3.zero;
			battleEfx.transform.localScale =Vector3.one;
		}
		else
		{
			if(battleEfx != null)
			{
				battleEfx.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Follows the same single-instance pattern for the ring around the claimable chest.
	/// </summary>
	void showTowerBoxHint(GameObject parent, bool isShow)
	{
		if(isShow)
		{
			if(HintEfx == null)
			{
                HintEfx = Instantiate(Resources.Load("prefabs/TowerHintRing")) as GameObject;
			}
			HintEfx.SetActive(true);
			HintEfx.transform.parent = parent.transform;
			HintEfx.transform.localPosition = Vector3.zero;
			HintEfx.transform.localScale =Vector3.one;
		}
		else
		{
			if(HintEfx != null)
			{
				HintEfx.SetActive(false);
			}
		}
	}

	void clearData()
	{}

    void onOpenCompleted(GameObject go)
    {
      
    }

    /// <summary>
    /// Registers every panel callback, then sets the flags and frame that Update waits on. The
    /// header is filled right away, while the rows wait for Update.
    /// </summary>
    void onPanelInstantiated(GameObject window)
    {
        windowPanel = window;
        if (windowPanel != null)
        {
            panelmenu = windowPanel.GetComponent<UITowerLevelMenu>();
			panelmenu.registBoxClick(onBoxClick);
			panelmenu.registResetClick(onResetClick);
			panelmenu.registShopClick(onShopClick);
			panelmenu.registCloseClick(close);
			panelmenu.registLevelClick(onLevelClick);
			panelmenu.registRuleClick(onRuleClick);
			panelmenu.registHintPressClick(onHintPress);   
			panelmenu.registHintReleaseClick(onHintRelease);

			MenuLoaded = true;
			
			needRefresh = true;

			frameCount = Time.frameCount;
			
			initInfo();
        }
    }
	
	/// <summary>
	/// Serves both fresh opens and borrowed backgrounds. The panel is opened through Invoke after a
	/// short delay rather than directly, and the main camera is paused while this screen covers it.
	/// </summary>
	void onBgInstantiated(GameObject windowBG)
	{
		this.windowBG = windowBG;
		if(this.windowBG != null)
		{
			UIRefrence refencer = (this.windowBG.GetComponent<UIRefrence>());
			BGLoaded = true;
			bgmenu = this.windowBG.GetComponent<UIFullBGMenu>();
			Invoke ("openPanel",0.01f);
			
			model.GameManager.getInstance().pauseMainCamera();
			UIDataManager.getInstance().getMainMenu().setOtherBarVisiable(false);
			UIDataManager.getInstance().getMainMenu().setHeadBarVisiable(false); 
		}
	}

    void onShopClick(System.Object arg)
	{
		UIDataManager.getInstance().getMainMenu().onEnterTowerShop(null);
	}

	void onEnterClick(System.Object arg)
	{
        // Used as the confirm callback that onLevelClick hands to the brief popup. The reply
        // arrives in enterTowerNattle only while this object is bound.
        COTK.ClientNotifier.Instance().Bind<UITowerLevelManager>(this);
		WaitingManager.getInstance().StartConnecting();
		DataSender.EnterTowerBattle(LocalCache.Gamer.CurrentFormationID);
	} 

    /// <summary>
    /// The reply arrives in openTowerChest, which receives it only while this object is bound.
    /// </summary>
    void onBoxClick(System.Object arg)
    {
		WaitingManager.getInstance().StartConnecting();
        COTK.ClientNotifier.Instance().Bind<UITowerLevelManager>(this);
		DataSender.OpenTowerChest();
    }

    [Observer(NotifyType.TowerOpenChest)]
    public void openTowerChest(GameEvent evt)
    {
        COTK.ClientNotifier.Instance().Unbind<UITowerLevelManager>(this);
		WaitingManager.getInstance().StopConnecting();
        // The event arguments are the reward items, then the game values. The items are copied
        // into ItemReward entries for the reward popup.
        List<Item> rewardItems = (List<Item>)evt.getArgs()[0];
        List<GameValue> gvs = (List<GameValue>)evt.getArgs()[1];
        List<ItemReward> itemReward = new List<ItemReward>();
        foreach (Item item in rewardItems)
        {
            ItemReward ir = new ItemReward();
            ir.ItemID = item.ItemID;
            ir.Number = item.Number;
            itemReward.Add(ir);
        }
        //开启宝箱界面在这里
        System.Collections.Generic.List<System.Object> _listargs = new System.Collections.Generic.List<System.Object>();
        _listargs.Add(gvs);
        _listargs.Add(itemReward);
        _listargs.Add(null);
        _listargs.Add(0);
        MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/rewardBoxControl", _listargs, true, false);


		// Rebuilds the rows from LocalCache tower data now that the chest reply has arrived.
		initData();
    }
	
	void onResetClick(System.Object arg)
    {
		// Asks for confirmation while the reward floor is below the last index. With 10 floors,
		// for example, reward floor 8 asks and 9 resets directly.
		if(LocalCache.Gamer.TowerData.CurrentRewardFloor < LocalCache.Gamer.TowerData.BattleGamerList.Count-1)
		{
            MessageBoxManager.getInstance().Choose(model.TxtConstants.TXT_ATTENTION, model.TxtConstants.TXT_TOWERNOTFINISH, model.TxtConstants.TXT_YES, model.TxtConstants.TXT_NO, backToTitle, null, null, 0, null, null);
        }
        else
        {
            backToTitle(null);
        }
    }

    void backToTitle(System.Object[] args)
    {
        int maxTimes = Calculation.Instance().GetMaxTowerResetTimes(LocalCache.Gamer.VIPLevel);
        int remainTime = maxTimes - LocalCache.Gamer.TowerData.DailyResetTimes;
        // A reset is requested only while resets remain, and the reply arrives in backToTitleDone.
        if(remainTime>0)
        {
            COTK.ClientNotifier.Instance().Bind<UITowerLevelManager>(this);
            WaitingManager.getInstance().StartConnecting();
            DataSender.ResetTower();
        }
        else
        {
		    TipsManager.GetInstance().ShowTips(model.TxtConstants.TXT_NOTENOUGHTOWERTIMES);
        }
    }

    [Observer(NotifyType.TowerReset)]
    public void backToTitleDone(GameEvent evt)
    {
        COTK.ClientNotifier.Instance().Unbind<UITowerLevelManager>(this);
        WaitingManager.getInstance().StopConnecting();//加载中标记

        // After closing, the difficulty screen receives the borrowed background if there was one;
        // otherwise it opens without one.
        closeOnly(null);
		
		if(isHasBG)
		{
			MainUIManager.getInstence().pushWindows("prefabs/menuControl/UITowerDifficultControl", windowBG);
		}
		else
		{
          MainUIManager.getInstence().pushWindows("prefabs/menuControl/UITowerDifficultControl", null);
		}
    }
	
	void onLevelClick(System.Object arg)
	{
		int floor = LocalCache.Gamer.TowerData.CurrentFloor;
		List<System.Object> listargs = new List<System.Object>();
		listargs.Add(floor);
		listargs.Add(new OnEvent(onEnterClick));
		// The popup is kept so that hide and reopen can hide and restore it.
		towerBriefMenu = MainUIManager.getInstence().createPopWindows("prefabs/menuControl/PopTowerBriefControl", listargs, false, false) as PopTowerBriefManager;
	}
	
	void onRuleClick(System.Object arg)
	{}
	
	void onHintPress(System.Object arg)
	{
		// Opens the buff detail only when no detail is held. The skill description is split on
		// '|', and only its first part is shown.
		if(subManager == null)
		{
			int towerID = LocalCache.Gamer.TowerData.TowerID;
			TowerSource tsource = SourceCache<TowerSource>.GetSourceList().ToList().Find(t=>t.TowerID==towerID);
			if(tsource!=null)
			{
				UIRefrence refer = panelmenu.ThemeItem.GetComponent<UIRefrence>();
                (refer.objs[1]).GetComponent<UILabel>().text = tsource.Name;
				List<int> BuffList = tsource.BuffList;
				if(BuffList.Count>0)
				{
					int skillID = BuffList[0];
					SkillSource sksource = SourceCache<SkillSource>.GetSourceList().ToList().Find(t=>t.SkillID==skillID);
					if(sksource!=null)
					{
						string[] text = sksource.Description.Split(new char[]{'|'});
						subManager = UIDataManager.getInstance().getMainMenu().openSubInfo(sksource.Name, text[0], panelmenu.HintLabel);
					}
				}
			}
		}
	}
	
	void onHintRelease(System.Object arg)
	{
		if(subManager != null)
		{
			subManager.close(null);
		}
	}
	
	[Observer(NotifyType.TowerBattleEnter)]
	public void enterTowerNattle(GameEvent evt)
	{
        // Stores a tower redirection as the last position, then loads the arena scene.
        COTK.ClientNotifier.Instance().Unbind<UITowerLevelManager>(this);
		WaitingManager.getInstance().StopConnecting();
		Redirection redirect = new Redirection();
		redirect.Type = RedirectionType.Tower;
		UIDataManager.getInstance().setLastPos(redirect);
		CYMEZO.Scene.SceneManager.getInstence().loadScene(CYMEZO.Scene.SceneType.ARENA);
	}
}
