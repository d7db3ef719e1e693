/*
 * Runs the guild settings screen. open loads or reuses a full-screen background, onBgInstantiated
 * schedules openPanel, and onPanelInstantiated wires the menu callbacks, fills the header through
 * initData and binds to ClientNotifier so the Observer methods receive server replies. Each user
 * action starts the waiting indicator and sends a DataSender request; the matching Observer stops
 * the indicator and redraws. currentListIndex picks which list is shown (join requests, members or
 * leadership transfer) and whether a reply redraws it. activeGamer carries the chosen member from
 * a click to the later confirm callbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ui;
using model;
using view.ui;
using model.hero;
using COTK;
using utils;
using CYMEZO.Game;
using COTK.Controllers;
using CYMEZO.UIData;

/// <summary>
/// UIGuildSetting 公会设置
/// </summary>
public class UIGuildSettingManager : NUIManager
{
	protected const string PANEL_PREFAB = "UIGuildSettingMenu";
	protected const string BG_PREFAB = "UIFullBG";
	
	/// <summary>
	/// Either handed in through open or instantiated here; isHasBG tells which, so destory closes
	/// only a background this screen created.
	/// </summary>
	protected GameObject windowPanel = null;
	protected GameObject windowBG = null;
	protected UIGuildSettingMenu panelmenu;
	protected List<GameObject> listBtn = new List<GameObject>();

	bool BGLoaded = false;
	bool MenuLoaded = false;
	bool needRefresh = false;
	bool isLoaded = false;
	
	int frameCount = 0;

	UIFullBGMenu bgmenu;

	/// <summary>
	/// Tab indexes: they match the number parsed from a tab button's argument and index
	/// panelmenu.tabButton.
	/// </summary>
	static readonly int TAB_POWER = 1;
	static readonly int TAB_JOIN = 2;
	static readonly int TAB_DISMISS = 3;
	static readonly int TAB_PASS = 4;
	static readonly int TAB_DESC = 0;
	/// <summary>
	/// Slot indexes into a row's UIRefrence.objs; member rows use ITEM_NAME, ITEM_LV, ITEM_ROLE,
	/// ITEM_ICON and ITEM_ROOTROLE, join rows use the ITEM_JOIN names plus ITEM_ICON and
	/// ITEM_REFUSEBTN.
	/// </summary>
	static readonly int ITEM_LV = 1;
	static readonly int ITEM_ROLE = 2;
	static readonly int ITEM_ICON = 3;
	static readonly int ITEM_ROOTROLE = 4;
	static readonly int ITEM_NAME = 0;
	static readonly int ITEM_JOINLV = 1;
	static readonly int ITEM_JOINBTN = 2;
	static readonly int ITEM_JOINNAME = 0;
	static readonly int ITEM_JOINICON = 3;
	static readonly int ITEM_REFUSEBTN = 4;

	/// <summary>
	/// Assigned the cached guild's GamerList reference itself, so it is the same list object, not a
	/// copy.
	/// </summary>
	List<GuildGamer> infoList = new List<GuildGamer>();

	/// <summary>
	/// Icon picked in the icon popup, shown before the server confirms it.
	/// </summary>
	string IconName = string.Empty;
	
	/// <summary>
	/// A non-null arg must be a List&lt;object&gt; whose first element is an existing background
	/// GameObject; otherwise a new background prefab is opened and onBgInstantiated runs once it
	/// exists.
	/// </summary>
	public override void open(object arg)
	{
		if (arg != null)
		{
			List<object> paramsList = (List<object>)arg;
			if (paramsList[0] != null)
			{
				windowBG = (GameObject)paramsList[0];
			}
		}
		
		if (windowBG == null)
		{
			UIManager.getInstance().openUI(new string[] { BG_PREFAB }, null, new ui.OnInstantiateOver[] { this.onBgInstantiated }, this.anchor);
		}
		else
		{
			isHasBG = true;
			onBgInstantiated(windowBG);
		}
	}

	/// <summary>
	/// Called by name through Invoke from onBgInstantiated, so renaming it breaks the screen
	/// opening.
	/// </summary>
	void openPanel()
	{
		UIManager.getInstance().openUI(new string[] { PANEL_PREFAB }, new ui.OnOpenComplete(this.onOpenCompleted), new ui.OnInstantiateOver[] { this.onPanelInstantiated }, this.anchor);
	}

	/// <summary>
	/// Unbinds from ClientNotifier before closing so late server replies no longer reach this
	/// object, then undoes the camera pause and hidden main-menu bars set up in onBgInstantiated.
	/// </summary>
	public override void destory(object arg)
	{
		if (bgmenu != null)
		{
			bgmenu.setBGAtlas(0);
		}
		
		ClientNotifier.Instance().Unbind<UIGuildSettingManager>(this);
		if (panelmenu != null)
		{
			panelmenu.close();
		}
		
		if (windowBG != null && isHasBG == false)
		{
			UIFullBGMenu bg = windowBG.GetComponent<UIFullBGMenu>();
			bg.close();
		}
		
		GameManager.getInstance().restoreMainCamera();
		UIDataManager.getInstance().getMainMenu().setOtherBarVisiable(true);
		UIDataManager.getInstance().getMainMenu().setHeadBarVisiable(true);
		UnityEngine.Object.Destroy(gameObject);
	}
	
	/// <summary>
	/// Closes only the panel and resets the background atlas; the background window and notifier
	/// binding stay, so reopen can rebuild the panel into the same background.
	/// </summary>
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
	/// The panel is reopened only when a background exists, but the main-menu bars are hidden
	/// either way.
	/// </summary>
	public override void reopen(object arg)
	{
		if (windowBG != null)
		{
			if (bgmenu != null)
			{
				bgmenu.setBGAtlas(1);
			}
	
			UIManager.getInstance().openUI(new string[] { PANEL_PREFAB }, new ui.OnOpenComplete(this.onOpenCompleted), new ui.OnInstantiateOver[] { this.onPanelInstantiated }, this.anchor);
		}
		
		UIDataManager.getInstance().getMainMenu().setOtherBarVisiable(false);
		UIDataManager.getInstance().getMainMenu().setHeadBarVisiable(false);
	}

	void Update()
	{
		if(MenuLoaded == true && BGLoaded == true && frameCount != -1 && frameCount < Time.frameCount)
		{
			frameCount = -1;
		}
	}

	/// <summary>
	/// Redraws the header from LocalCache. The dismiss, power and pass tabs are shown only when the
	/// local gamer is Leader, and repositionNow makes the grid lay out again after tabs are hidden.
	/// A guild with 12 members shows "12/" followed by GlobalVar.ToplimitInitialValue.
	/// </summary>
	void initData()
	{
		if (panelmenu != null)
		{
			panelmenu.imgIcon.GetComponent<UISprite>().spriteName = LocalCache.Gamer.Guild.Icon;
			panelmenu.setDesc(LanguageCache.Get("TXT_GUILD_TITLE_REPORT") + LocalCache.Gamer.Guild.Announcement);
			panelmenu.setName(LocalCache.Gamer.Guild.Name);
			panelmenu.setID(LocalCache.Gamer.Guild.UniqueCode + string.Empty);
			panelmenu.setMember(LocalCache.Gamer.Guild.GamerList.Count + "/" + GlobalVar.ToplimitInitialValue);
			
			if (LocalCache.Gamer.GuildData.GuildTitle == Title.Leader)
			{
				panelmenu.tabButton[TAB_DISMISS].SetActive(true);
				panelmenu.tabButton[TAB_POWER].SetActive(true);
				panelmenu.tabButton[TAB_PASS].SetActive(true);
			}
			else
			{
				panelmenu.tabButton[TAB_DISMISS].SetActive(false);
				panelmenu.tabButton[TAB_POWER].SetActive(false);
				panelmenu.tabButton[TAB_PASS].SetActive(false);
			}
			
			panelmenu.tabGrid.repositionNow = true;
		}
	}

	RecycleList itemList;
	/// <summary>
	/// Builds the first list a short moment after the panel finishes opening; Invoke finds initList
	/// by name.
	/// </summary>
	void onOpenCompleted(GameObject go)
	{
		Invoke("initList", 0.01f);
	}

	/// <summary>
	/// The panel prefab must carry UIGuildSettingMenu. Binding comes last so replies only arrive
	/// once panelmenu and the callbacks are set.
	/// </summary>
	void onPanelInstantiated(GameObject window)
	{
		windowPanel = window;
		if (windowPanel != null)
		{
			panelmenu = windowPanel.GetComponent<UIGuildSettingMenu>();
			panelmenu.registItemClick(this.onItemClick);
			panelmenu.registTablick(this.onTabClick);
			panelmenu.registCloseClick(this.close);
			panelmenu.registIconClick(this.onIconSelectClick);
			panelmenu.registJoinClick(this.onJoinClick);
			panelmenu.registPassClick(this.onPassClick);
			panelmenu.registRefuseClick(this.onRefuseClick);
			MenuLoaded = true;
			needRefresh = true;
			initData();
			ClientNotifier.Instance().Bind<UIGuildSettingManager>(this);
		}
	}

	void onBgInstantiated(GameObject windowBG)
	{
		this.windowBG = windowBG;
		if (this.windowBG != null)
		{
			this.windowBG.GetComponent<UIRefrence>();
			BGLoaded = true;
			bgmenu = this.windowBG.GetComponent<UIFullBGMenu>();
			if (bgmenu != null)
			{
				bgmenu.setBGAtlas(1);
			}
			
			// The panel is opened by name through Invoke a moment later rather than directly.
			Invoke("openPanel", 0.01f);
			GameManager.getInstance().pauseMainCamera();
			UIDataManager.getInstance().getMainMenu().setOtherBarVisiable(false);
			UIDataManager.getInstance().getMainMenu().setHeadBarVisiable(false);
		}
	}
	
	/// <summary>
	/// Starts on the join tab, so the first list shown is the join requests, which need a server
	/// query.
	/// </summary>
	int currentListIndex = TAB_JOIN;
	/// <summary>
	/// The join tab is drawn only when the server's applicant list arrives in QueryApplyList; the
	/// other tabs draw at once from the cached members, the pass tab through passList and
	/// transToPassGameobject, the power tab through itemList and transToGameobject. Only one of
	/// rootJoin, rootMember and rootPass is left active.
	/// </summary>
	void initList()
	{
		if (panelmenu != null)
		{
			if (currentListIndex == TAB_JOIN)
			{
				WaitingManager.getInstance().StartConnecting();
				DataSender.QueryApplyList();
			}
			else
			{
				infoList = LocalCache.Gamer.Guild.GamerList;
				panelmenu.rootJoin.SetActive(false);
				if (currentListIndex == TAB_PASS)
				{
					panelmenu.rootMember.SetActive(false);
					panelmenu.rootPass.SetActive(true);
					panelmenu.passList.setTransformFunction(this.transToPassGameobject);
					panelmenu.passList.setContent(infoList);
				}
				else
				{
					panelmenu.rootMember.SetActive(true);
					panelmenu.rootPass.SetActive(false);
					panelmenu.itemList.setTransformFunction(this.transToGameobject);
					panelmenu.itemList.setContent(infoList);
				}
			}
		}
	}

	/// <summary>
	/// Redraws only while the power tab is shown; on other tabs it just clears the waiting
	/// indicator.
	/// </summary>
	[Observer(NotifyType.QueryGuild)]
	public void QueryGuild(GameEvent evt)
	{
		WaitingManager.getInstance().StopConnecting();
		if (currentListIndex == TAB_POWER)
		{
			initData();
			initList();
		}
	}

	/// <summary>
	/// The event's first argument must be a List&lt;ApplyGamer&gt;; it is dropped if the user has
	/// left the join tab before the reply arrives.
	/// </summary>
	[Observer(NotifyType.QueryApply)]
	public void QueryApplyList(GameEvent evt)
	{
		WaitingManager.getInstance().StopConnecting();
		initData();
		if (currentListIndex == TAB_JOIN)
		{
			List<ApplyGamer> lst = (List<ApplyGamer>)evt.getArgs()[0];
			initJoinList(lst);
		}
	}

	/// <summary>
	/// Head objects attached to rows; the Contains check keeps a head from being added twice when
	/// its row is reused.
	/// </summary>
	protected List<GameObject> cachedHead = new List<GameObject>();
	/// <summary>
	/// Row factory for the join list: takes a pooled row from caches[0] and rebinds it to the
	/// applicant. It returns null for any other object or when the pool is empty. Both buttons
	/// carry the GamerID as text, which onJoinClick and onRefuseClick turn back into a Guid.
	/// </summary>
	protected GameObject transToJoinGameobject(object obj, Queue<GameObject>[] caches, out int cacheIdx)
	{
		cacheIdx = 0;
		
		if (obj is ApplyGamer)
		{
			cacheIdx = 0;
			Queue<GameObject> queue = caches[0];
			if (queue.Count > 0)
			{
				GameObject result = queue.Dequeue();
				
				//更新对应属性值
				ApplyGamer Gamer = (ApplyGamer)obj;
				UIRefrence reference = result.GetComponent<UIRefrence>();
				reference.objs[ITEM_JOINNAME].GetComponent<UILabel>().text = Gamer.Name;
				reference.objs[ITEM_JOINLV].GetComponent<UILabel>().text = Gamer.Level + string.Empty;
				reference.objs[ITEM_JOINBTN].GetComponent<UIButtonMessageWithArg>().args = Gamer.GamerID + string.Empty;
				reference.objs[ITEM_JOINBTN].GetComponent<UIButtonMessageWithArg>().enabled = true;
				reference.objs[ITEM_REFUSEBTN].GetComponent<UIButtonMessageWithArg>().args = Gamer.GamerID + string.Empty;
				reference.objs[ITEM_REFUSEBTN].GetComponent<UIButtonMessageWithArg>().enabled = true;

				// The icon text is parsed as a hero id and must be numeric, since int.Parse throws
				// otherwise; null or empty falls back to id 1.
				int headid = 1;
				if(Gamer.Icon != null && Gamer.Icon.Equals(string.Empty) == false)
				{
					headid = int.Parse(Gamer.Icon);
				}

				HeroHeadComponent head = null;
				HeroContainer HeroCont = HeroUtils.convertToHeroContainer(headid, 0, 0, null, 0);
				// Reuses the head already parented under the icon slot by an earlier binding;
				// otherwise takes one from ComponentCache and centres it with zero local position
				// and unit scale.
				if (reference.objs[ITEM_ICON].transform.childCount > 0)
				{
					Transform Tran = reference.objs[ITEM_ICON].transform.GetChild(0);
					head = Tran.GetComponent<HeroHeadComponent>();
					head.setHeadWithArgs(HeroCont);
				}
				else
				{
					head = ui.ComponentCache.GetInstance().Take<HeroHeadComponent>(reference.objs[ITEM_ICON], string.Empty);
					head.transform.localPosition = Vector3.zero;
					head.transform.localScale = Vector3.one;
					head.setHeadWithArgs(HeroCont);
				}
				if (cachedHead.Contains(head.gameObject) == false)
				{
					cachedHead.Add(head.gameObject);
				}

				return result;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Row factory for the transfer list, pooled like the join rows. Slot 5 is the transfer button,
	/// hidden on the leader's row, and its argument is the GamerID that onPassClick reads.
	/// </summary>
	protected GameObject transToPassGameobject(object obj, Queue<GameObject>[] caches, out int cacheIdx)
	{
		cacheIdx = 0;
		
		if (obj is GuildGamer)
		{
			cacheIdx = 0;
			Queue<GameObject> queue = caches[0];
			if (queue.Count > 0)
			{
				GameObject result = queue.Dequeue();
				
				//更新对应属性值
				GuildGamer Gamer = (GuildGamer)obj;
				UIRefrence reference = result.GetComponent<UIRefrence>();
				
				if (Gamer.Title == Title.Leader)
				{
					reference.objs[5].SetActive(false);
				}
				else
				{
					reference.objs[5].SetActive(true);
				}

				reference.objs[5].GetComponent<UIButtonMessageWithArg>().args = Gamer.GamerID + string.Empty;
				reference.objs[5].GetComponent<UIButtonMessageWithArg>().enabled = true;
				reference.objs[ITEM_NAME].GetComponent<UILabel>().text = Gamer.Name;
				reference.objs[ITEM_LV].GetComponent<UILabel>().text = Gamer.Level + string.Empty;
				// Normal members get no title badge; others get text keyed by "TXT_GUILD_TITLE"
				// plus the title's integer, so a title worth 2 reads key "TXT_GUILD_TITLE2".
				if (Gamer.Title == Title.Normal)
				{
					reference.objs[ITEM_ROOTROLE].SetActive(false);
				}
				else
				{
					reference.objs[ITEM_ROOTROLE].SetActive(true);
					reference.objs[ITEM_ROLE].GetComponent<UILabel>().text = LanguageCache.Get("TXT_GUILD_TITLE" + (int)Gamer.Title);
				}

				int headid = 1;
				if(Gamer.Icon != null && Gamer.Icon.Equals(string.Empty) == false)
				{
					headid = int.Parse(Gamer.Icon);
				}
				
				HeroHeadComponent head = null;
				HeroContainer HeroCont = HeroUtils.convertToHeroContainer(headid, 0, 0, null, 0);
				if (reference.objs[ITEM_ICON].transform.childCount > 0)
				{
					Transform Tran = reference.objs[ITEM_ICON].transform.GetChild(0);
					head = Tran.GetComponent<HeroHeadComponent>();
					head.setHeadWithArgs(HeroCont);
				}
				else
				{
					head = ui.ComponentCache.GetInstance().Take<HeroHeadComponent>(reference.objs[ITEM_ICON], string.Empty);
					head.transform.localPosition = Vector3.zero;
					head.transform.localScale = Vector3.one;
					head.setHeadWithArgs(HeroCont);
				}
				if (cachedHead.Contains(head.gameObject) == false)
				{
					cachedHead.Add(head.gameObject);
				}

				return result;
			}
		}
		
		return null;
	}

	/// <summary>
	/// Row factory for the power tab; here the whole row carries the button whose GamerID argument
	/// onItemClick reads.
	/// </summary>
	protected GameObject transToGameobject(object obj, Queue<GameObject>[] caches, out int cacheIdx)
	{
		cacheIdx = 0;

		if (obj is GuildGamer)
		{
			cacheIdx = 0;
			Queue<GameObject> queue = caches[0];
			if (queue.Count > 0)
			{
				GameObject result = queue.Dequeue();

				//更新对应属性值
				GuildGamer Gamer = (GuildGamer)obj;
				UIRefrence reference = result.GetComponent<UIRefrence>();
				result.GetComponent<UIButtonMessageWithArg>().args = Gamer.GamerID + string.Empty;
				result.GetComponent<UIButtonMessageWithArg>().enabled = true;
				reference.objs[ITEM_NAME].GetComponent<UILabel>().text = Gamer.Name;
				reference.objs[ITEM_LV].GetComponent<UILabel>().text = Gamer.Level + string.Empty;
				if (Gamer.Title == Title.Normal)
				{
					reference.objs[ITEM_ROOTROLE].SetActive(false);
				}
				else
				{
					reference.objs[ITEM_ROOTROLE].SetActive(true);
					reference.objs[ITEM_ROLE].GetComponent<UILabel>().text = LanguageCache.Get("TXT_GUILD_TITLE" + (int)Gamer.Title);
				}

				int headid = 1;
				if(Gamer.Icon != null && Gamer.Icon.Equals(string.Empty) == false)
				{
					headid = int.Parse(Gamer.Icon);
				}
				
				HeroHeadComponent head = null;
				HeroContainer HeroCont = HeroUtils.convertToHeroContainer(headid, 0, 0, null, 0);
				if (reference.objs[ITEM_ICON].transform.childCount > 0)
				{
					Transform Tran = reference.objs[ITEM_ICON].transform.GetChild(0);
					head = Tran.GetComponent<HeroHeadComponent>();
					head.setHeadWithArgs(HeroCont);
				}
				else
				{
					head = ui.ComponentCache.GetInstance().Take<HeroHeadComponent>(reference.objs[ITEM_ICON], string.Empty);
					head.transform.localPosition = Vector3.zero;
					head.transform.localScale = Vector3.one;
					head.setHeadWithArgs(HeroCont);
				}
				if (cachedHead.Contains(head.gameObject) == false)
				{
					cachedHead.Add(head.gameObject);
				}

				return result;
			}
		}
		
		return null;
	}

	/// <summary>
	/// arg is the tab index as text, so "3" selects TAB_DISMISS. The description and dismiss tabs
	/// open popups without changing currentListIndex, so the list on screen stays.
	/// </summary>
	void onTabClick(object arg)
	{
		if (arg == null)
		{
			return;
		}

		int tag = int.Parse((string)arg);
		initData();
		if (tag == TAB_DESC)
		{
			List<object> paramArgl = new List<object>();
			paramArgl.Add(new OnEvent(onReportDone));
			MainUIManager.getInstence().createPopWindows("prefabs/menuControl/PopGuildCreateReportControl", paramArgl,false,false);
		}
		else if (tag == TAB_POWER)
		{
			currentListIndex = TAB_POWER;
			initList();
		}
		else if (tag == TAB_PASS)
		{
			currentListIndex = TAB_PASS;
			initList();
		}
		else if (tag == TAB_JOIN)
		{
			currentListIndex = TAB_JOIN;
			initList();
		}
		else if (tag == TAB_DISMISS)
		{
			MessageBoxManager.getInstance().Choose(TxtConstants.TXT_ATTENTION, LanguageCache.Get("TXT_GUILD_WARNING_DISMISS"),
			                                       TxtConstants.TXT_YES, TxtConstants.TXT_NO, onDismissDone, null, null);
		}
	}

	/// <summary>
	/// Callback from the announcement popup; arg is the new text.
	/// </summary>
	void onReportDone(object arg)
	{
		string str = (string)arg;
		WaitingManager.getInstance().StartConnecting();
		DataSender.ChangeAnnouncement(str);
	}

	/// <summary>
	/// The shown text is read back from LocalCache, not taken from the event.
	/// </summary>
	[Observer(NotifyType.ChangeAnnouncement)]
	public void ChangeAnnouncement(GameEvent evt)
	{
		WaitingManager.getInstance().StopConnecting();
		panelmenu.setDesc(LanguageCache.Get("TXT_GUILD_TITLE_REPORT") + LocalCache.Gamer.Guild.Announcement);
	}

	/// <summary>
	/// Reached only when the player answers yes in the dismiss dialog.
	/// </summary>
	void onDismissDone(object[] args)
	{
		WaitingManager.getInstance().StartConnecting();
		DataSender.Dissolve();
	}
	
	[Observer(NotifyType.Dissolve)]
	public void Dissolve(GameEvent evt)
	{
		WaitingManager.getInstance().StopConnecting();
		MainUIManager.getInstence().popWindowsAny(null, false);
		MainUIManager.getInstence().popWindowsAny(null, true);
	}

	/// <summary>
	/// Shared by the apply-list, refuse and approval replies, each of which carries the current
	/// applicant list as its first argument.
	/// </summary>
	void initJoinList(List<ApplyGamer> lst)
	{
		List<ApplyGamer> list = lst;
		panelmenu.rootMember.SetActive(false);
		panelmenu.rootPass.SetActive(false);
		panelmenu.rootJoin.SetActive(true);
		panelmenu.joinList.setTransformFunction(this.transToJoinGameobject);
		panelmenu.joinList.setContent(list);
	}

	/// <summary>
	/// arg is the GamerID text set on the row; a string that is not a Guid makes the Guid
	/// constructor throw.
	/// </summary>
	void onRefuseClick(object arg)
	{
		if (arg != null)
		{
			string str = (string)arg;
			Guid ID = new Guid(str);
			WaitingManager.getInstance().StartConnecting();
			DataSender.RefuseApply(ID);
		}
	}

	[Observer(NotifyType.RefuseApply)]
	public void RefuseApply(GameEvent evt)
	{
		WaitingManager.getInstance().StopConnecting();
		initData();
		if (currentListIndex == TAB_JOIN)
		{
			List<ApplyGamer> lst = (List<ApplyGamer>)evt.getArgs()[0];
			initJoinList(lst);
		}
	}

	void onJoinClick(object arg)
	{
		if (arg != null)
		{
			string str = (string)arg;
			Guid ID = new Guid(str);
			WaitingManager.getInstance().StartConnecting();
			DataSender.Approval(ID);
		}
	}

	[Observer(NotifyType.ApprovalJoinGuild)]
	public void ApprovalJoinGuild(GameEvent evt)
	{
		WaitingManager.getInstance().StopConnecting();
		initData();
		if (currentListIndex == TAB_JOIN)
		{
			List<ApplyGamer> lst = (List<ApplyGamer>)evt.getArgs()[0];
			initJoinList(lst);
		}
	}

	/// <summary>
	/// Stores the member in activeGamer so onPassConfirm can read it after the dialog; an id not in
	/// the cached member list ends the click silently.
	/// </summary>
	void onPassClick(object arg)
	{
		if (arg != null)
		{
			string str = (string)arg;
			Guid ID = new Guid(str);
			activeGamer = LocalCache.Gamer.Guild.GamerList.Find(g => g.GamerID == ID);
			if (activeGamer == null)
			{
				return;
			}
			MessageBoxManager.getInstance().Choose(TxtConstants.TXT_ATTENTION, LanguageCache.Get("TXT_GUILD_WARNING_PASS"),
			                                       TxtConstants.TXT_YES, TxtConstants.TXT_NO, onPassConfirm, null, null);
		}
	}
	
	void onPassConfirm(object[] args)
	{
		WaitingManager.getInstance().StartConnecting();
		DataSender.TransferLeader(activeGamer.GamerID);
	}

	/// <summary>
	/// When the reply arrives while the pass tab is shown, the whole screen closes.
	/// </summary>
	[Observer(NotifyType.TransferLeader)]
	public void TransferLeader(GameEvent evt)
	{
		WaitingManager.getInstance().StopConnecting();
		if (currentListIndex == TAB_PASS)
		{
			close(null);
		}
	}
	
	/// <summary>
	/// Set by onItemClick or onPassClick and read later by onChangePower, onKickDone and
	/// onPassConfirm; each new click overwrites it.
	/// </summary>
	GuildGamer activeGamer;
	/// <summary>
	/// Clicking one's own row does nothing. Otherwise a single-chat popup opens with the member's
	/// details and change-power and kick buttons, whose callbacks act on activeGamer.
	/// </summary>
	void onItemClick(object arg)
	{
		if (arg != null)	//选择了列表
		{
			string str = (string)arg;
			Guid ID = new Guid(str);
			if (ID == LocalCache.Gamer.GamerID)
			{
				return;
			}

			activeGamer = LocalCache.Gamer.Guild.GamerList.Find(g => g.GamerID == ID);
			if (activeGamer == null)
			{
				return;
			}

			ChatMessage message = new ChatMessage();
			message.GamerID = activeGamer.GamerID;
			message.Avatar = activeGamer.Icon;
			message.GamerName = activeGamer.Name;
			message.Level = activeGamer.Level;
			if (message == null)
			{
				return;
			}
			
			List<object> paramArgl = new List<object>();
			paramArgl.Add(message);
			paramArgl.Add(new OnEvent(onChangePower));
			paramArgl.Add(new OnEvent(onKickOut));
			paramArgl.Add(TxtConstants.TXT_CHAT_CHANGEPOWER);
			paramArgl.Add(TxtConstants.TXT_CHAT_KICKOUT);
			MainUIManager.getInstence().createPopWindows("prefabs/menuControl/PopMainChatSingleControl", paramArgl,false,false);
		}
	}

	/// <summary>
	/// Moves a Governor one enum step up and any other title one step down; a title worth n is sent
	/// as n+1 or n-1.
	/// </summary>
	void onChangePower(object arg)
	{
		if (arg != null)
		{
			Title title = Title.Normal;;
			if (activeGamer.Title == Title.Governor)
			{
				title = activeGamer.Title + 1;
			}
			else
			{
				title = activeGamer.Title - 1;
			}

			WaitingManager.getInstance().StartConnecting();
			DataSender.ChangeTitle(activeGamer.GamerID, (int)title);
		}
	}

	[Observer(NotifyType.ChangeTitle)]
	public void ChangeTitle(GameEvent evt)
	{
		WaitingManager.getInstance().StopConnecting();
		if (currentListIndex == TAB_POWER)
		{
			initData();
			initList();
		}
	}

	/// <summary>
	/// Only asks for confirmation; onKickDone then sends the kick for activeGamer.
	/// </summary>
	void onKickOut(object arg)
	{
		if (arg != null)
		{
			MessageBoxManager.getInstance().Choose(TxtConstants.TXT_ATTENTION, LanguageCache.Get("TXT_GUILD_WARNING_KICK"),
			                                       TxtConstants.TXT_YES, TxtConstants.TXT_NO, onKickDone, null, null);
		}
	}

	void onKickDone(object[] args)
	{
		WaitingManager.getInstance().StartConnecting();
		DataSender.Kick(activeGamer.GamerID);
	}

	[Observer(NotifyType.Kick)]
	public void Kick(GameEvent evt)
	{
		WaitingManager.getInstance().StopConnecting();
		if (currentListIndex == TAB_POWER)
		{
			initData();
			initList();
		}
	}

	/// <summary>
	/// Offers the names "1" to "20"; the name picked is used directly as the guild icon's sprite
	/// name.
	/// </summary>
	void onIconSelectClick(object arg)
	{
		List<PopIconName> lst = new List<PopIconName>();
		for (int i = 1; i <= 20; i ++)
		{
			PopIconName pin = new PopIconName();
			pin.name = i + string.Empty;
			lst.Add(pin);
		}

		List<object> paramArgl = new List<object>();
		paramArgl.Add(new OnEvent(onIconSelectDoneClick));
		paramArgl.Add(lst);
		MainUIManager.getInstence().createPopWindows("prefabs/menuControl/PopGuildIconControl", paramArgl,false,false);
	}
	
	/// <summary>
	/// Shows the chosen sprite at once; the ChangeGuildIcon reply then sets the icon from
	/// LocalCache, so the server's value is what stays.
	/// </summary>
	void onIconSelectDoneClick(object arg)
	{
		if (arg == null)
		{
			return;
		}

		IconName = (string)arg;
		if (panelmenu != null)
		{
			panelmenu.imgIcon.GetComponent<UISprite>().spriteName = IconName;
		}
		WaitingManager.getInstance().StartConnecting();
		DataSender.ChangeGuildIcon(IconName);
	}

	[Observer(NotifyType.ChangeGuildIcon)]
	public void ChangeGuildIcon(GameEvent evt)
	{
		WaitingManager.getInstance().StopConnecting();
		panelmenu.imgIcon.GetComponent<UISprite>().spriteName = LocalCache.Gamer.Guild.Icon;
	}
}
