/*
 * Drives the quest screen through a staged load. open reads an optional tab index and opens the
 * background, and the background callback schedules openPanel to open the menu, hero-head and
 * equipment prefabs. Each instantiation callback sets one loaded flag. The list is built only when
 * all four flags and needRefresh are set, which Update re-checks every frame after onOpenCompleted
 * sets isLoaded. Tab clicks and quest or money notifications only set needRefresh, so rebuilds
 * happen on a later Update. Rows are recycled through the menu's cacheRoot rather than destroyed.
 */
using UnityEngine;
using System.Collections.Generic;
using CYMEZO;
using COTK;
using COTK.Controllers;
using CYMEZO.Game;
using CYMEZO.UIData;
using DrasaNia.Framework;
using utils;
using model;
using ui;

public class UIQuestManager : NUIManager
{
	/// <summary>
	/// Tab indices, which onTabClick parses from the tab button's string argument; initData lists
	/// daily quests for any index other than TABLIST_QUEST.
	/// </summary>
	public const int TABLIST_QUEST = 0;
	public const int TABLIST_DAILY = 1;
	
	private const int RESOURCE_TOTAL = 4;
	protected const string PANEL_PREFAB = "UIQuestMenu";
	protected const string HEROITEM_PREFAB = "heroSmallHeadPrefab";
	protected const string EQUIPITEM_PREFAB = "equipItemMergePrefab";
	protected const string BG_PREFAB = "UIFullBG";
	
	/// <summary>
	/// Selected tab; stays 0 (main quests) unless open receives another value.
	/// </summary>
	protected int currentTabIndex;

	protected RecycleList questList;
	protected List<GameObject> listBtn = new List<GameObject>();
	protected GameObject[] heroItems;
	protected GameObject[] equipItems;

	protected HeroHeadPrefab heroList;
	protected EquipItemPrefab equipMergeList;
	protected GameObject windowPanel;
	protected GameObject windowBG;
	protected UIQuestMenu panelmenu;

	/// <summary>
	/// The four loaded flags are set by the instantiation callbacks; needRefresh asks refreshData
	/// for a rebuild, and isLoaded lets Update start polling.
	/// </summary>
	private bool BGLoaded = false;
	private bool MenuLoaded = false;
	private bool HeadLoaded = false;
	private bool ItemLoaded = false;
	private bool needRefresh = false;
	private bool isLoaded = false;

	private PopRewardPanel RewardPanel;
	private GameObject rootView;
	/// <summary>
	/// Frame on which initData last filled the grid, or -1 after Update has repositioned it; Update
	/// acts only on a later frame than this.
	/// </summary>
	private int frameCount;
	private UIGrid grid;
	private UIScrollView scrollPanel;
	
	#region implemented abstract members of NUIManager
	/// <summary>
	/// arg, if given, must be a List&lt;object&gt; whose first element is a boxed int tab index; a
	/// null first element keeps the current tab. Only the background opens here, and the panel
	/// follows from onBgInstantiated.
	/// </summary>
	public override void open (object arg)
	{
		if (arg != null) {
			List<object> param = (List<object>)arg;
			if (param [0] != null) {
				currentTabIndex = (int)param [0];
			}
		}
		
		UIManager.getInstance().openUI(new string[] {BG_PREFAB},
			onOpenCompleted, new OnInstantiateOver[] { onBgInstantiated }, anchor, true); 
    }
	
	/// <summary>
	/// Invoked by name from onBgInstantiated. Binds this instance to ClientNotifier, which destory
	/// unbinds, then opens three prefabs with one callback each, in matching order.
	/// </summary>
	private void openPanel()
	{
		ClientNotifier.Instance().Bind(this);
		UIManager.getInstance().openUI(new string[] { PANEL_PREFAB, HEROITEM_PREFAB, EQUIPITEM_PREFAB },
			onOpenCompleted, new OnInstantiateOver[] { onPanelInstantiated, onHeroItemInstantiated, onEquipItemInstantiated }, anchor, true);
	}

	/// <summary>
	/// Unbinds notifications, closes the helper prefabs and reward panel, returns rows to the cache
	/// before destroying the list root, and closes menu and background. It then restores the main
	/// camera and main-menu bars that onBgInstantiated changed.
	/// </summary>
	public override void destory (object arg)
	{
		ClientNotifier.Instance().Unbind(this);
		listBtn.Clear();
		if(heroList != null) {
			heroList.close();
		}
		if(equipMergeList != null) {
			equipMergeList.close();
		}
		if(RewardPanel != null) {
			RewardPanel.close (null);
		}
		if(panelmenu != null) {
			clearData();
			if(rootView != null) {
				GameObject.Destroy(rootView);
			}
			panelmenu.close();
		}
		if(windowBG != null) {
			UIFullBGMenu bgMenu = windowBG.GetComponent<UIFullBGMenu>();
			bgMenu.close();
		}
		model.GameManager.getInstance().restoreMainCamera();
		UIDataManager.getInstance().getMainMenu().setOtherBarVisiable(true);
		UIDataManager.getInstance().getMainMenu().setHeadBarVisiable(true);
		GameObject.Destroy(gameObject);
	}

	/// <summary>
	/// Moves the reward panel off-screen to y 3000 instead of deactivating it, and deactivates the
	/// menu; reopen undoes both.
	/// </summary>
	public override void hide (object arg)
	{
		if(RewardPanel != null) {
			RewardPanel.transform.localPosition = new Vector3(0, 3000, 0);
		}
		if(panelmenu != null) {
			panelmenu.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Hides the main-menu bars again and requests a rebuild of the current tab through
	/// updateTablist.
	/// </summary>
	public override void reopen (object arg)
	{
		UIDataManager.getInstance().getMainMenu().setOtherBarVisiable(false);
		UIDataManager.getInstance().getMainMenu().setHeadBarVisiable(false);
		if(RewardPanel != null) {
			RewardPanel.transform.localPosition = new Vector3(0, 0, 0);
		}
		if(panelmenu != null) {
			panelmenu.gameObject.SetActive(true);
		}
		updateTablist(currentTabIndex);
	}
	
	#endregion

	/// <summary>
	/// Retries refreshData every frame once loading is done. On the first frame after initData
	/// recorded frameCount, it repositions the grid, resets the scroll view and shifts it 5 units
	/// on x. It then sets frameCount to -1 so this runs once per rebuild.
	/// </summary>
	void Update()
	{
		if (isLoaded) {
			refreshData();
			if(MenuLoaded && BGLoaded && ItemLoaded && HeadLoaded && frameCount != -1 && frameCount < Time.frameCount && isLoaded)
			{
				frameCount = -1;
				if(grid == null){
					grid = rootView.GetComponentInChildren<UIGrid>();
				}
				grid.Reposition();
				if(scrollPanel == null) {
					scrollPanel = rootView.GetComponentInChildren<UIScrollView>();
				}
				scrollPanel.ResetPosition();
				scrollPanel.MoveRelative(new Vector3(5, 0, 0));
			}
		}
	}

	/// <summary>
	/// Rebuilds the list for currentTabIndex. The hint label shows only when the quest list is
	/// empty. rootView is replaced with a fresh copy of the list template under the first tab root,
	/// and its grid is filled with cached rows or new copies of the row template.
	/// </summary>
	private void initData() 
	{
		if (panelmenu != null) {
			NGUItools.ShowGameObject(windowPanel, true, 0f);
			listBtn = new List<GameObject>();
			List<QuestProgress> tempList = new List<QuestProgress>();
			if(currentTabIndex == TABLIST_QUEST)
			{
				tempList = QuestHelper.GetQuestList(LocalCache.Gamer, QuestType.Main);
			}
			else
			{
				tempList = QuestHelper.GetQuestList(LocalCache.Gamer, QuestType.Daily);
			}
			if(tempList.Count > 0)
			{
				NGUItools.ShowGameObject(panelmenu.HintLabel, false, 0f);
			}
			else
			{
				NGUItools.ShowGameObject(panelmenu.HintLabel, true, 0f);
			}
			if(rootView != null)
			{
				GameObject.Destroy(rootView);
			}
			rootView = GameObject.Instantiate(panelmenu.listRoot[0]) as GameObject;
			rootView.transform.parent = panelmenu.rootTab[0].transform;
			rootView.transform.localPosition = Vector3.zero;
			rootView.transform.localScale = new Vector3(1, 1, 1);
			rootView.SetActive(true);
			if(tempList.Count > 0)
			{
				grid = rootView.GetComponentInChildren<UIGrid>();
				UIScrollView panelView = rootView.GetComponentInChildren<UIScrollView>();
				scrollPanel = panelView;
				int index = 0;
				foreach (QuestProgress item in tempList) {
					Transform itemTransform = null;
					// Cached rows are used first; clearData parks rows there when the list is
					// cleared.
					if(panelmenu.cacheRoot.transform.childCount > 0)
					{
						itemTransform = panelmenu.cacheRoot.transform.GetChild(0);
					}
					else
					{
						itemTransform = (GameObject.Instantiate(panelmenu.listItem[0]) as GameObject).transform;
					}
					itemTransform.gameObject.SetActive(true);
					UIDragScrollView questPanelDragScrollView = itemTransform.GetComponent<UIDragScrollView>();
					// The row may come from a list root destroyed earlier, so its drag handler is
					// pointed at the new scroll view.
					questPanelDragScrollView.scrollView = panelView;
					transToGameobject(item, itemTransform, grid);
					// Rows are named 1-0, 1-1 and onward in list order.
					itemTransform.name = "1-" + index;
					index++;
				}
				frameCount = Time.frameCount;
			}
		}
	}
	
	/// <summary>
	/// Moves every grid row under cacheRoot and deactivates it. It always takes child 0, because
	/// reparenting removes that row from the grid. initData reuses these rows.
	/// </summary>
	private void clearData()
	{
		if(rootView == null)
		{
			return;
		}
		UIGrid grid = rootView.GetComponentInChildren<UIGrid>();
		if(grid != null && grid.transform.childCount > 0)
		{
			while(grid.transform.childCount > 0)
			{
				Transform cell = grid.transform.GetChild(0);
				cell.parent = panelmenu.cacheRoot.transform;
				cell.gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Shared completion callback for both openUI calls; it tries a rebuild at once, and Update
	/// keeps retrying until all prefabs are loaded.
	/// </summary>
	private void onOpenCompleted(GameObject go)
	{
		refreshData();
		isLoaded = true;
	}
	
	/// <summary>
	/// Rebuilds only when a refresh is pending and all four prefabs are loaded, then highlights the
	/// current tab button and clears the request.
	/// </summary>
	private void refreshData()
	{
		if(needRefresh && MenuLoaded && BGLoaded && ItemLoaded && HeadLoaded)
		{
			initData();
			panelmenu.showTabButton(currentTabIndex);
			needRefresh = false;
		}
	}

	/// <summary>
	/// Keeps the hero prefab's atlasPrefab array, whose first entry transToGameobject passes to
	/// every row; a null object leaves HeadLoaded false, so the list is never built.
	/// </summary>
	private void onHeroItemInstantiated (GameObject heroItem)
	{
		if(heroItem != null)
		{
			heroList = heroItem.GetComponent<HeroHeadPrefab>();
			heroItems = heroList.atlasPrefab;
			HeadLoaded = true;
		}
	}
	
	/// <summary>
	/// Same as the hero callback, for the equipment templates and ItemLoaded.
	/// </summary>
	private void onEquipItemInstantiated (GameObject equipItem)
	{
		if(equipItem != null)
		{
			equipMergeList = equipItem.GetComponent<EquipItemPrefab>();
			equipItems = equipMergeList.atlasPrefab;
			ItemLoaded = true;
		}
	}

	/// <summary>
	/// Connects the menu's tab, forward, finish and close buttons to this manager. It then marks
	/// the menu loaded with a pending refresh and keeps it hidden until initData shows it.
	/// </summary>
	private void onPanelInstantiated (GameObject window)
	{
		this.windowPanel = window;
		
		if(windowPanel != null)
		{
			panelmenu = windowPanel.GetComponent<UIQuestMenu>();
			panelmenu.registTabClick(onTabClick);
			panelmenu.registForwardClick(onForwardClick);
			panelmenu.registFinishClick(onFinishClick);
			panelmenu.registCloseClick(close);
			MenuLoaded = true;
			needRefresh = true;
			NGUItools.ShowGameObject(windowPanel, false, 0f);
		}
	}
	
	/// <summary>
	/// Schedules openPanel 0.01 seconds later, then pauses the main camera and hides the main-menu
	/// bars; destory restores both.
	/// </summary>
	private void onBgInstantiated(GameObject windowBG)
	{
		this.windowBG = windowBG;
		
		if(this.windowBG != null)
		{
			UIRefrence uiRefrence = this.windowBG.GetComponent<UIRefrence>();
			BGLoaded = true;
			Invoke("openPanel", 0.01f);
			model.GameManager.getInstance().pauseMainCamera();
			UIDataManager.getInstance().getMainMenu().setOtherBarVisiable(false);
			UIDataManager.getInstance().getMainMenu().setHeadBarVisiable(false);
		}
	}
	
	/// <summary>
	/// Ignores anything but QuestProgress. A quest row has its buttons routed here and is filled
	/// with the quest and the first hero and equipment templates. It is then parented to the grid
	/// at unit scale.
	/// </summary>
	protected void transToGameobject(object obj, Transform cacheObj, UIGrid grid)
	{
		if(obj is QuestProgress) 
		{
			Transform questPanel = cacheObj;
			QuestProgress questProgress = (QuestProgress)obj;
			questPanel.GetComponent<QuestComponent>().setForwardClickListener(onForwardClick);
			questPanel.GetComponent<QuestComponent>().setFinishClickListener(onFinishClick);
			questPanel.GetComponent<QuestComponent>().setQuest(questProgress, heroItems[0], equipItems[0], 0);
			questPanel.parent = grid.transform;
			questPanel.localScale = new Vector3 (1, 1, 1);
			// Lets NGUI widgets on the row pick up their new parent panel.
			NGUITools.MarkParentAsChanged(questPanel.gameObject);
		}
	}
	
	/// <summary>
	/// The tab argument is a numeric string, for example "1" selects TABLIST_DAILY; int.Parse
	/// throws on anything else.
	/// </summary>
	private void onTabClick(object arg)
	{
		if(arg != null)
		{
			string taskType = (string)arg;
			int typeInt = int.Parse(taskType);
			showTablist(typeInt);
		}
	}
	
	/// <summary>
	/// Sends the player to the quest's redirection target, passing the background window.
	/// </summary>
	private void onForwardClick(object arg)
	{
		if(arg != null)
		{
			QuestProgress questProgress = (QuestProgress)arg;
			Redirection redirection = questProgress.Data.Redirection;
			RedirectionManager.UIRedirection(redirection, windowBG);
		}
	}
	
	/// <summary>
	/// Shows the waiting indicator and sends the completion request; onQuestComplete stops the
	/// indicator when the QuestComplete notification arrives.
	/// </summary>
	private void onFinishClick(object arg)
	{
		if(arg != null)
		{
			QuestProgress questProgress = (QuestProgress)arg;
			WaitingManager.getInstance().StartConnecting();
			DataSender.CompleteQuest(questProgress);
		}
	}
	
	/// <summary>
	/// The event's first argument is the quest ID used to look up rewards. The pop-up gets currency
	/// rewards, item rewards, a callback and experience in that order. The list rebuilds on a later
	/// Update.
	/// </summary>
	[Observer(NotifyType.QuestComplete)]
	public void onQuestComplete(GameEvent evt)
	{
		AudioManager.getInstance().PlaySound(AudioConstants.SOUND_FINISHIQUEST, false);
		WaitingManager.getInstance().StopConnecting();
		
		int questID = (int)evt.getArgs()[0];
		QuestSource source = SourceCache<QuestSource>.GetSource(questID);
		
		List<object> showlist = new List<object>();
		showlist.Add(source.RewardList);
		showlist.Add(source.RewardItemList);
		showlist.Add(new OnEvent(onFinishOver));
		showlist.Add(source.RewardExp);
		MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/rewardBoxControl", showlist, true, false);
		
		needRefresh = true;
	}
	
	/// <summary>
	/// Accepting a quest or buying money only requests a rebuild.
	/// </summary>
	[Observer(NotifyType.QuestAccept)]
	public void onQuestAdd(GameEvent evt)
	{
		needRefresh = true;
	}
	
	[Observer(NotifyType.GamerBuyMoney)]
	public void onGamerBuyMoney(GameEvent evt)
	{
		needRefresh = true;
	}
	
	private void onFinishOver(object arg)
	{
		
	}

	/// <summary>
	/// Clicking the already-selected tab does nothing; otherwise the tab switches and a rebuild is
	/// requested.
	/// </summary>
	protected void showTablist(int index)
	{
		if (panelmenu != null) {
			if(currentTabIndex == index)
			{
				return;
			}
			currentTabIndex = index;
			updateTablist(index);
		}
	}
	
	/// <summary>
	/// Returns the current rows to the cache and leaves the rebuild to Update; the tab shown comes
	/// from currentTabIndex, not index.
	/// </summary>
	protected void updateTablist(int index)
	{
		if (panelmenu != null) {
			clearData();
			needRefresh = true;
		}
	}
}
