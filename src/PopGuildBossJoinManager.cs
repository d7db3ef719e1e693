/*
 * Lists the guild bosses the player can assist and keeps each row's timers live. Opening sends an
 * assist-list query. The reply either refills a panel that already exists or opens the prefab,
 * whose instantiation callback wires the buttons and finds the recycling list, after which
 * initData sorts and binds the bosses. Each row built by transToGameobject is recorded in
 * displayTime, and Update walks that map about once a second so initItemTime can switch each row
 * between counting down, in battle and joinable. Pressing join hands the chosen boss to the
 * callback passed into open; the refresh button repeats the query.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using CYMEZO.Game;
using utils;
using DrasaNia.Framework;
using model;
using COTK;
using COTK.Controllers;
public class PopGuildBossJoinManager : PopManager
{
	protected const string PANEL_PREFAB = "PopGuildBossJoinMenu";
	protected GameObject windowPanel;
	protected PopGuildJoinMenu panelmenu;
	/// <summary>
	/// Set once the panel prefab has been instantiated; Update does nothing before that.
	/// </summary>
	private bool  MenuLoaded = false;
	private bool needRefresh;
	private bool isLoaded = false;
	private int frameCount;
	//参与后回调
	private OnEvent onJoinDone = null;

	private string IconName = string.Empty;

	/// <summary>
	/// Latest assist list from the server, replaced wholesale on every query reply; onJoinClick
	/// looks bosses up here by UniqueID.
	/// </summary>
	private List<GuildBossDisplay> infoList = new List<GuildBossDisplay>();
	/// <summary>
	/// Maps each on-screen row to the boss it currently shows. Rows are recycled, so an existing
	/// key is re-pointed rather than added again; Update and destory walk this map.
	/// </summary>
	private Dictionary<GameObject,GuildBossDisplay> displayTime = new Dictionary<GameObject,GuildBossDisplay>();
	/// <summary>
	/// Found under the panel in onPanelInstantiated and null until then.
	/// </summary>
	protected RecycleList itemList;
	
	//UI控件名字与类型定义
	
	// ID
	private static readonly int ITEM_ID = 1;
	// “参与人”label
	private static readonly int ITEM_LABELJOIN = 2;
	// 头像
	private static readonly int ITEM_ICON = 3;
	// “参与”按钮
	private static readonly int ITEM_BTNJOIN = 4;
	// 进度条
	private static readonly int ITEM_SLIDERBAR = 5;
	// HP剩余百分比
	private static readonly int ITEM_HP = 6;
	// 剩余时间
	private static readonly int ITEM_TIME = 7;
	// 等级
	private static readonly int ITEM_LEVEL = 8;
	// “速杀时间”label
	private static readonly int ITEM_LABELFAST = 9;
	// 速杀时间
	private static readonly int ITEM_FAST = 10;
	// 战斗中提示label
	private static readonly int ITEM_LABELFIGHTING = 11;
	// 战斗中提示背景
	private static readonly int ITEM_IMGFIGHTING = 12;
	// “已过冷却时间”图标
	private static readonly int ITEM_IMGTIME = 13;
	// “new”图标
	private static readonly int ITEM_IMGNEW = 14;
	// boss名字
	private static readonly int ITEM_NAME = 0;
	
	#region 外部接口
	/// <summary>
	/// 打开窗口
	/// </summary>
		public override void open(object arg)
		{
		// 推窗口时传过来得参数,在这先保存下来
		if (arg != null)
		{
		// The argument must be a List<object> whose first element is the join callback; any other
		// type makes this cast throw.
		List<object> list = (List<object>)arg;
		if (list[0] != null)
		{
		onJoinDone = (OnEvent)list[0];
		}
		}
		// Open always queries the server first; the window is only created once the reply arrives.
		openPanel();
		}
	
		private void openPanel()
		{
        // Binds this instance so its Observer method can take the reply; the reply handler unbinds
        // it, so the listener stays registered only while a query is outstanding.
        ClientNotifier.Instance().Bind<PopGuildBossJoinManager>(this);
        WaitingManager.getInstance().StartConnecting();
        DataSender.GuildBossQueryAssistList();
		}
		[Observer(NotifyType.GuildBossQueryAssistList)]
		public void GuildBossQueryAssistList(GameEvent evt)
		{
        ClientNotifier.Instance().Unbind<PopGuildBossJoinManager>(this);
        WaitingManager.getInstance().StopConnecting();
        // The first event argument is taken to be the boss list.
        infoList = (List<GuildBossDisplay>)evt.getArgs()[0];
		// On a refresh the panel already exists and is just refilled; on first open the prefab is
		// loaded and filling waits for its callbacks.
		if (windowPanel != null)
		{
		initData();
		}
		else
		{
		ui.UIManager.getInstance().openUI(new string[] { PANEL_PREFAB }, onOpenCompleted, new ui.OnInstantiateOver[] { onPanelInstantiated }, anchor, true);
		}
		}
		
	
		/// <summary>
		/// 销毁窗口
		/// </summary>
		public override void destory(object arg)
		{
        ClientNotifier.Instance().Unbind<PopGuildBossJoinManager>(this);
		// Hides the timer, fighting and new markers on every tracked row before the panel is
		// closed.
		if (panelmenu != null)
		{
		foreach (GameObject temp in displayTime.Keys)
		{
		if (temp != null && displayTime[temp] != null)
		{
		resetItem(temp);
		}
		}
		panelmenu.close();
		}  
		
		UnityEngine.Object.Destroy(gameObject);
		}
		
		/// <summary>
		/// 隐藏窗口
		/// </summary>
		public override void hide(object arg)
		{
		if (windowPanel != null)
		{
		// Hiding parks the panel far off-screen instead of deactivating it, so Update keeps
		// refreshing the rows; reopen moves it back to x = 0.
		windowPanel.transform.localPosition = new Vector3(3000, 0, -3000);
		}      
		}
		
		/// <summary>
		/// 重新打开窗口
		/// </summary>
		public override void reopen(object arg)
		{
		if (windowPanel != null)
		{
		windowPanel.transform.localPosition = new Vector3(0, 0, -3000);
		} 
		
		}

    float lastTime;
    bool needOpen;
    void Update()
    {
      if (MenuLoaded)
      {
        if (frameCount != -1 && frameCount < Time.frameCount)
        {
          frameCount = -1;
        }
        // Timer widgets are refreshed at most about once a second rather than every frame, each
        // tracked row being recomputed against the server clock.
        if (Time.time - lastTime > 1.0f)
        {
          lastTime = Time.time;
          //需要刷新时间的逻辑
          if (displayTime.Count > 0)
          {
            foreach (GameObject temp in displayTime.Keys)
            {
              if (temp != null && displayTime[temp] != null)
              {
                initItemTime(displayTime[temp], temp);
              }
            }
          }
        }
      }
    }

		private void initData()
		{
		if (panelmenu != null)
		{
		panelmenu.setTimes("12");
		initList();
		}  
		}
		
	
		//窗口打开完成后调用的方法
		private void onOpenCompleted(GameObject go)
		{
		// initData runs slightly later through Invoke rather than immediately; it does nothing
		// while panelmenu is still null.
		Invoke("initData",0.01f);
		}
		
		//窗口实例化完成后调用的方法
		private void onPanelInstantiated(GameObject window)
		{
		windowPanel = window; 
		if (windowPanel != null)
		{
		panelmenu = windowPanel.GetComponent<PopGuildJoinMenu>();
		// The join handler receives the boss UniqueID string that transToGameobject stores on each
		// row's button.
		panelmenu.registJoinClick(onJoinClick);
		panelmenu.registCloseClick(close);
		panelmenu.registGetClick(onRefreshClick);
		itemList = windowPanel.GetComponentInChildren<RecycleList>();
		MenuLoaded = true;
		needRefresh = true;
		}
		}
		
		private void initList()
		{
        if (panelmenu != null)
        {
          //排序
          List<GuildBossDisplay> clist = infoList.FindAll(b => LocalCache.Server.ServerTime.CompareTo(b.NextChallengerTime) >= 0 && LocalCache.Server.ServerTime.CompareTo(b.UnlockTime) >= 0);
          // Bosses joinable now (server time past both NextChallengerTime and UnlockTime) go
          // first, the rest follow in their original order. For example, with A locked and B, C
          // joinable the rows read B, C, A.
          List<GuildBossDisplay> olist = infoList.FindAll(b => !CollectionHelper.Has<GuildBossDisplay>(clist, c => c.UniqueID == b.UniqueID));
          List<GuildBossDisplay> addlist = new List<GuildBossDisplay>();
          addlist.AddRange(clist);
          addlist.AddRange(olist);
          // Toggling the list off and on before binding gives its components an OnDisable/OnEnable
          // pass.
          itemList.gameObject.SetActive(false);
          itemList.gameObject.SetActive(true);
          itemList.setTransformFunction(transToGameobject);
          itemList.setContent(addlist);
        }
		}
		
		private void updateRemainTime()
		{
		
		}

    /// <summary>
    /// Row factory for RecycleList: only GuildBossDisplay items and cache slot 0 are used. A row is
    /// dequeued and filled; if the queue is empty or the item has another type, null is returned
    /// and nothing is built.
    /// </summary>
    protected GameObject transToGameobject(object obj, Queue<GameObject>[] caches, out int cacheIdx)
    {
      cacheIdx = 0;
      if (obj is GuildBossDisplay)
      {
        cacheIdx = 0;
        Queue<GameObject> queue = caches[0];
        if (queue.Count > 0)
        {
          GameObject go = queue.Dequeue();
          GuildBossDisplay guilBossDisplay = (GuildBossDisplay)obj;
          UIRefrence refrence = go.GetComponent<UIRefrence>();
					// The UniqueID is stored as a string on the join button so onJoinClick can
					// parse it back into a Guid.
					refrence.objs[ITEM_BTNJOIN].GetComponent<UIButtonMessageWithArg>().args = guilBossDisplay.UniqueID + string.Empty;

					int mobID = GuildBossHelper.GetGuildBossMobID(GuildBossHelper.GetData(guilBossDisplay));
          HeroHeadComponent hhc = null;
          model.hero.HeroContainer containner = HeroUtils.convertToHeroContainer(mobID, 0);
					initItemData(guilBossDisplay, go);
					
					// A recycled row keeps its head widget as the icon's first child and reuses
					// it; a fresh row takes one from ComponentCache, centred at unit scale.
					if (refrence.objs[ITEM_ICON].transform.childCount > 0)
					{
						Transform head = refrence.objs[ITEM_ICON].transform.GetChild(0);
						hhc = head.GetComponent<HeroHeadComponent>();
						hhc.setHeadWithArgs(containner, null);
					}
					else
					{
						hhc = ui.ComponentCache.GetInstance().Take<HeroHeadComponent>(refrence.objs[ITEM_ICON], "");
						hhc.transform.localPosition = Vector3.zero;
						hhc.transform.localScale = Vector3.one;
						
						hhc.setHeadWithArgs(containner, null);
					}

          if (guilBossDisplay.IsNew)
          {
            refrence.objs[ITEM_IMGNEW].SetActive(true);
          }
          else
            refrence.objs[ITEM_IMGNEW].SetActive(false);
          
          // Re-pointing an existing key keeps one entry per row, so the per-second pass updates
          // the boss now shown rather than the previous one.
          if (displayTime.ContainsKey(go))
          {
            displayTime[go] = guilBossDisplay;
          }
          else
            displayTime.Add(go, guilBossDisplay);
          // Timer widgets are not set here; the next one-second pass in Update fills them first.
          return go;
        }
      }
      return null;
    }


    /// <summary>
    /// Hides the quick-kill, countdown, fighting, cooled-down and new widgets; the join button and
    /// labels are left as they are.
    /// </summary>
    private void resetItem(GameObject go)
    {
      UIRefrence refrence = go.GetComponent<UIRefrence>();
			refrence.objs[ITEM_FAST].SetActive(false);
      refrence.objs[ITEM_TIME].SetActive(false);
      refrence.objs[ITEM_IMGFIGHTING].SetActive(false);
      refrence.objs[ITEM_IMGTIME].SetActive(false);
      refrence.objs[ITEM_IMGNEW].SetActive(false);
    }

    /// <summary>
    /// Recomputes a row's time-dependent widgets against the server clock. The quick-kill countdown
    /// is handled on its own; then the row is either joinable and returns early, or greyed out with
    /// a countdown whose target depends on which of NextChallengerTime and UnlockTime is later.
    /// </summary>
    private void initItemTime(GuildBossDisplay hc, GameObject go)
    {
      UIRefrence refrence = go.GetComponent<UIRefrence>();
			// The quick-kill deadline is CreateTime plus GuildBossQuicklyKillTime hours. With a
			// value of 2, a boss created at 10:00 shows 1:30 left at 10:30, and the widget hides
			// from 12:00 on.
			DateTime quickTime = hc.CreateTime.AddHours(GlobalVar.GuildBossQuicklyKillTime);

      if (LocalCache.Server.ServerTime.CompareTo(quickTime) >= 0)
      {
        if (refrence.objs[ITEM_FAST].active)
        {
          refrence.objs[ITEM_FAST].SetActive(false);
        }
      }
      else
      {
        if (!refrence.objs[ITEM_FAST].active)
        {
          refrence.objs[ITEM_FAST].SetActive(true);
        }
        TimeSpan subTime = quickTime - LocalCache.Server.ServerTime;
				refrence.objs[ITEM_LABELFAST].GetComponent<UILabel>().text = TimeSpanHelpers.FormatHHDDSS(subTime);
      }

      // Joinable only when the server time has reached both timestamps; equality counts as
      // reached.
      if (LocalCache.Server.ServerTime.CompareTo(hc.NextChallengerTime) >= 0)
      {
        //如果时间已过 并且 是开始时间前发起的挑战，则显示可以挑战
        if (LocalCache.Server.ServerTime.CompareTo(hc.UnlockTime) >= 0)
        {
          if (refrence.objs[ITEM_TIME].active)
          {
            refrence.objs[ITEM_TIME].SetActive(false);
          }
          if (!refrence.objs[ITEM_BTNJOIN].active)
          {
            refrence.objs[ITEM_BTNJOIN].SetActive(true);
          }
          if (refrence.objs[ITEM_IMGTIME].active)
          {
            refrence.objs[ITEM_IMGTIME].SetActive(false);
          }
          if (refrence.objs[ITEM_IMGFIGHTING].active)
          {
            refrence.objs[ITEM_IMGFIGHTING].SetActive(false);
          }
          refrence.objs[ITEM_LABELFIGHTING].GetComponent<UILabel>().text = string.Empty;

          // Re-enables the click message and restores the white tint that the greyed-out path
          // below removes.
          refrence.objs[ITEM_BTNJOIN].GetComponent<UIButtonMessageWithArg>().enabled = true;
          NGUItools.SpriteChangeToColor(refrence.objs[ITEM_BTNJOIN], Color.white, false);
          return;
        }
      }

      //非挑战时间，屏蔽挑战按钮
      if (!refrence.objs[ITEM_TIME].active)
      {
        refrence.objs[ITEM_TIME].SetActive(true);
      }

      // From here the row is not joinable: clicks are disabled and the button greyed, whether or
      // not it stays visible.
      refrence.objs[ITEM_BTNJOIN].GetComponent<UIButtonMessageWithArg>().enabled = false;
      NGUItools.SpriteChangeToGrey(refrence.objs[ITEM_BTNJOIN], false);
      
      TimeSpan time = TimeSpan.MinValue;
      // When NextChallengerTime is the later time the countdown targets it and the button stays
      // visible but inert. For example, with unlock at 12:00, next challenge at 12:30 and now
      // 12:10, the label counts 20 minutes to 12:30.
      if (hc.NextChallengerTime.CompareTo(hc.UnlockTime) > 0)
      {
#region 开始时间到解锁时间之前发起挑战
        if (!refrence.objs[ITEM_BTNJOIN].active)
        {
          refrence.objs[ITEM_BTNJOIN].SetActive(true);
        }
        if (refrence.objs[ITEM_IMGFIGHTING].active)
        {
          refrence.objs[ITEM_IMGFIGHTING].SetActive(false);
        }
        if (LocalCache.Server.ServerTime.CompareTo(hc.NextChallengerTime) >= 0)
        {
          if (refrence.objs[ITEM_IMGTIME].active)
          {
            refrence.objs[ITEM_IMGTIME].SetActive(false);
          }
        }
        else
        {
          // The cooled-down icon is shown while the server time is still before
          // NextChallengerTime.
          if (!refrence.objs[ITEM_IMGTIME].active)
          {
            refrence.objs[ITEM_IMGTIME].SetActive(true);
          }
        }
        refrence.objs[ITEM_LABELFIGHTING].GetComponent<UILabel>().text = string.Empty;
        time = hc.NextChallengerTime - LocalCache.Server.ServerTime;
#endregion
      }
      else
      {
        if (refrence.objs[ITEM_IMGTIME].active)
        {
          refrence.objs[ITEM_IMGTIME].SetActive(false);
        }
        // Otherwise the countdown targets UnlockTime. Before unlock, the row shows the fighting
        // banner with LastChallengerName and hides the join button.
        if (LocalCache.Server.ServerTime.CompareTo(hc.UnlockTime) >= 0)
        {
#region 解冷却时间到解锁时间之后发起挑战
          if (!refrence.objs[ITEM_BTNJOIN].active)
          {
            refrence.objs[ITEM_BTNJOIN].SetActive(true);
          }
          if (refrence.objs[ITEM_IMGFIGHTING].active)
          {
            refrence.objs[ITEM_IMGFIGHTING].SetActive(false);
          }
          refrence.objs[ITEM_LABELFIGHTING].GetComponent<UILabel>().text = string.Empty;
#endregion
        }
        else
        {
#region 解冷却时间到解锁时间之前发起挑战
          if (!refrence.objs[ITEM_IMGFIGHTING].active)
          {
            refrence.objs[ITEM_IMGFIGHTING].SetActive(true);
          }
          if (refrence.objs[ITEM_BTNJOIN].active)
          {
            refrence.objs[ITEM_BTNJOIN].SetActive(false);
          }
          // The TXT_GUILDBOSS_FIGHTING text is used as a format string whose {0} receives the last
          // challenger's name.
          string str = string.Format(LanguageCache.Get("TXT_GUILDBOSS_FIGHTING"), hc.LastChallengerName);
          refrence.objs[ITEM_LABELFIGHTING].GetComponent<UILabel>().text = str;

#endregion
        }
        time = hc.UnlockTime - LocalCache.Server.ServerTime;
      }
      refrence.objs[ITEM_TIME].GetComponent<UILabel>().text = TimeSpanHelpers.FormatHHDDSS(time);

    }


    /// <summary>
    /// Fills the row's static fields: boss name from the MobSource of the boss's mob ID, starter
    /// name, level and HP.
    /// </summary>
    private void initItemData(GuildBossDisplay hc, GameObject go)
    {     
      UIRefrence refrence = go.GetComponent<UIRefrence>();
      
      int mobID = GuildBossHelper.GetGuildBossMobID(GuildBossHelper.GetData(hc));
      HeroHeadComponent hhc = null;
      model.hero.HeroContainer containner = HeroUtils.convertToHeroContainer(mobID, 0);
      containner.mobID = GuildBossHelper.GetGuildBossMobID(GuildBossHelper.GetData(hc));
      MobSource mobsource = SourceCache<MobSource>.GetSource(containner.mobID);

			refrence.objs[ITEM_NAME].GetComponent<UILabel>().text = mobsource.Name;
      refrence.objs[ITEM_ID].GetComponent<UILabel>().text = hc.StartGamerName + string.Empty;
      // The helper's result is used as a fraction. The slider takes it directly and the label
      // multiplies by 100 without rounding, so 0.375 reads "37.5%".
      float surplusHP = GuildBossHelper.GetGuildBossHp(GuildBossHelper.GetData(hc), hc.CurrentHP, hc.Level);
      refrence.objs[ITEM_HP].GetComponent<UILabel>().text = (surplusHP * 100f) + "%";
      refrence.objs[ITEM_LEVEL].GetComponent<UILabel>().text = "LV." + hc.Level;
      refrence.objs[ITEM_SLIDERBAR].GetComponent<UISlider>().value = surplusHP;
      
    }
	#endregion


  #region 回调
  /// <summary>
  /// 参与的回调
  /// </summary>
  private void onJoinClick( object arg)
  {
    // arg is the UniqueID string stored on the button, and new Guid throws on a malformed string.
    // If the boss is no longer in infoList, the callback receives null.
    string strID = (string)arg;
    Guid gID = new Guid(strID);
    GuildBossDisplay gbd = infoList.Find(b => b.UniqueID == gID);
    if (onJoinDone != null)
      onJoinDone(gbd);
  }

  private void onRefreshClick(object arg)
  {
    // Refresh reuses the open-time query; because the panel already exists, the reply goes
    // straight to initData.
    ClientNotifier.Instance().Bind<PopGuildBossJoinManager>(this);
    WaitingManager.getInstance().StartConnecting();
    DataSender.GuildBossQueryAssistList();
  }
  #endregion
}
