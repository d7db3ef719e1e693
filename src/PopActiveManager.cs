/*
 * Shows the player's activity quests as a clickable list with a detail panel, and completes the
 * selected quest through a server request whose reply opens a reward popup. Three prefabs load in
 * parallel, and each callback sets a flag. Update builds the list only once all three have loaded
 * and needRefresh is set. Quest accept and completion notifications arrive through the
 * ClientNotifier binding and set needRefresh, so the list is rebuilt on the next Update. listBtn
 * and currentQuestIndex tie the Forward and Finish buttons to the quest shown in the detail panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using COTK;
using CYMEZO.Game;
using model;
using COTK.Controllers;
using DrasaNia.Framework;
using System.Linq;
using ui;

/// <summary>
/// 活动任务活动管理器
/// </summary>
public class PopActiveManager : NUIManager
{
	
	protected const String PANEL_PREFAB = "PopActiveMenu";
	protected const String HEROITEM_PREFAB = "heroSmallHeadPrefab";
	protected const String EQUIPITEM_PREFAB = "equipItemMergePrefab";
	protected GameObject[] heroItems;
	protected GameObject[] equipItems;
	protected HeroHeadPrefab heroList;
	protected EquipItemPrefab equipMergeList;
	protected GameObject windowPanel;
	protected GameObject windowBG;
	protected List<GameObject> listBtn = new List<GameObject>();
	protected PopActiveMenu panelmenu;
	private bool MenuLoaded = false;
	private bool HeadLoaded = false;
	private bool ItemLoaded = false;
	private bool needRefresh = false;
	/// <summary>
	/// Reward popup created in onQuestComplete; hidden, shown and closed along with the panel.
	/// </summary>
	private PopRewardPanel RewardPanel;
	/// <summary>
	/// Position in listBtn of the quest shown in the detail panel; -1 means none.
	/// </summary>
	private int currentQuestIndex = -1;
	/// <summary>
	/// Clone of panelmenu.listRoot holding the current grid; replaced on every rebuild.
	/// </summary>
	private GameObject rootView;

	public override void open(object arg)
	{
		COTK.ClientNotifier.Instance().Bind(this);
		
		UIManager.getInstance().openUI(new String[] { PANEL_PREFAB, HEROITEM_PREFAB, EQUIPITEM_PREFAB },
		                               new OnOpenComplete(onOpenCompleted),
		                               new OnInstantiateOver[] { onPanelInstantiated, onHeroItemInstantiated, onEquipItemInstantiated},
		                               anchor);
	}
	
	public override void destory(object arg)
	{
		// Ends the ClientNotifier binding made in open.
		COTK.ClientNotifier.Instance().Unbind(this);
		listBtn.Clear();
		if (heroList != null)
		{
			heroList.close();
		}
		if (equipMergeList != null)
		{
			equipMergeList.close();
		}
		if (RewardPanel != null) {
			RewardPanel.close();
		}
		if (panelmenu != null)
		{
			clearData();
			panelmenu.close();
		}
		GameObject.Destroy(gameObject);
	}
	
	public override void hide(object arg)
	{
		if (RewardPanel != null) {
			// Moves the popup and panel 3000 units up instead of deactivating them; reopen moves
			// them back to the origin.
			RewardPanel.transform.localPosition = new Vector3(0, 3000, 0);
		}
		if (panelmenu != null)
		{
			panelmenu.transform.localPosition = new Vector3(0, 3000, 0);
		}
	}
	
	public override void reopen(object arg)
	{
		if (RewardPanel != null) {
			RewardPanel.transform.localPosition = Vector3.zero;
		}
		if (panelmenu != null)
		{
			panelmenu.transform.localPosition = Vector3.zero;
		}
	}
	
	void Update()
	{
		// Builds only after all three prefab callbacks have run.
		if (needRefresh && MenuLoaded && ItemLoaded && HeadLoaded)
		{
			initData();
			needRefresh = false;
		}
	}
	
	
	private void initData()
	{
		if (panelmenu != null)
		{
			listBtn = new List<GameObject>();
			List<QuestProgress> arrList = new List<QuestProgress>();
			
			arrList = QuestHelper.GetQuestList(LocalCache.Gamer, QuestType.Activity);
			
			// Replaces the previous clone of listRoot with a new one in the same place; items
			// still parented under the old clone are destroyed with it.
			if (rootView != null) {
				GameObject.Destroy(rootView);
			}
			rootView = GameObject.Instantiate(panelmenu.listRoot) as GameObject;
			rootView.transform.parent = panelmenu.listRoot.transform.parent;
			rootView.transform.localPosition = panelmenu.listRoot.transform.localPosition;
			rootView.transform.localScale = new Vector3(1, 1, 1);
			
			UIGrid grid = rootView.GetComponentInChildren<UIGrid>();
			UIScrollView view = rootView.GetComponentInChildren<UIScrollView>();
			int num = 0;
			foreach (QuestProgress p in arrList)
			{
				Transform obj = null;
				
				// Takes a pooled item from cacheRoot when one exists; reparenting it to the grid
				// below removes it from the pool, so the next pass takes the next one.
				if (panelmenu.cacheRoot.transform.childCount > 0) {
					obj = panelmenu.cacheRoot.transform.GetChild(0);
				}
				else {
					obj = (GameObject.Instantiate(panelmenu.listItem) as GameObject).transform;
				}
				obj.gameObject.SetActive(true);

				UIDragScrollView dsv = obj.GetComponent<UIDragScrollView>();
				dsv.scrollView = view;

				
				UIButtonMessageWithArg uibmwa = obj.GetComponent<UIButtonMessageWithArg>();
				// The list position, as a string, is what onQuestClick receives and parses.
				uibmwa.args = num + "";
				UIRefrence item = obj.GetComponent<UIRefrence>();
				item.data = p;
				item.objs[0].GetComponent<UILabel>().text = p.Data.Name;
				
				listBtn.Add(obj.gameObject);
				obj.parent = grid.transform;
				obj.localPosition = Vector3.zero;
				obj.localScale = new Vector3(1, 1, 1);
				
				num++;
			}
			grid.repositionNow = true;
			// An empty list hides the detail panel; otherwise currentQuestIndex is reset so
			// showQuest does not skip index 0 as already shown.
			if (num <= 0) {
				panelmenu.showQuestDetail(false);
			}
			else {
				panelmenu.showQuestDetail(true);
				currentQuestIndex = -1;
				showQuest(0);
			}
		}
	}
	
	private void clearData()
	{
		// Moves every grid item back into the cacheRoot pool, inactive; the loop ends because each
		// reparenting lowers the grid's child count.
		if (rootView == null) {
			return;
		}
		UIGrid grid = rootView.GetComponentInChildren<UIGrid>();
		if (grid.transform.childCount > 0) {
			while (grid.transform.childCount > 0) {
				Transform item = grid.transform.GetChild(0);
				item.parent = panelmenu.cacheRoot.transform;
				item.gameObject.SetActive(false);
			}
		}
	}
	
	private void onOpenCompleted(GameObject go)
	{
		
	}
	
	private void onHeroItemInstantiated(GameObject heroItem)
	{
		if (heroItem != null)
		{
			heroList = heroItem.GetComponent<HeroHeadPrefab>();
			heroItems = heroList.atlasPrefab;
			HeadLoaded = true;
		}
	}
	
	private void onEquipItemInstantiated(GameObject equipItem)
	{
		if (equipItem != null)
		{
			equipMergeList = equipItem.GetComponent<EquipItemPrefab>();
			equipItems = equipMergeList.atlasPrefab;
			ItemLoaded = true;
		}
	}
	
	private void onPanelInstantiated(GameObject window)
	{
		windowPanel = window;
		if (windowPanel != null)
		{
			panelmenu = windowPanel.GetComponent<PopActiveMenu>();
			panelmenu.registForwardClick(new OnEvent(onForwardClick));
			panelmenu.registFinishClick(new OnEvent(onFinishClick));
			panelmenu.registQuestClick(new OnEvent(onQuestClick));
			panelmenu.registCloseClick(new OnEvent(close));
			panelmenu.showQuestDetail(false);
			MenuLoaded = true;
			needRefresh = true;
		}
	}
	
	/// <summary>
	/// Fills the detail panel's QuestComponent with the quest, using the second entry of the hero
	/// and equipment atlas prefabs.
	/// </summary>
	protected void transToGameobject(System.Object obj, Transform cacheObj, UIGrid grid)
	{
		if (obj is QuestProgress)
		{
			Transform item = cacheObj;
			QuestProgress quest = (QuestProgress)obj;
			panelmenu.detailRoot.GetComponent<QuestComponent>().setQuest(quest, heroItems[1], equipItems[1], 0);
		}
	}
	
	private void onQuestClick(object arg)
	{
		if (arg != null)
		{
			// arg is the index string set on each item in initData.
			String args = (String)arg;
			int index = int.Parse(args);
			showQuest(index);
		}
	}
	
	private void onForwardClick(object arg)
	{
		// Expects a quest to be selected; with currentQuestIndex at -1 this lookup throws.
		GameObject item = listBtn[currentQuestIndex];
		UIRefrence refs = item.GetComponent<UIRefrence>();
		QuestProgress quest = (QuestProgress)refs.data;
		Redirection redirect = quest.Data.Redirection;
		RedirectionManager.UIRedirection(redirect, windowBG);
	}
	
	private void onFinishClick(object arg)
	{
		GameObject item = listBtn[currentQuestIndex];
		UIRefrence refs = item.GetComponent<UIRefrence>();
		QuestProgress quest = (QuestProgress)refs.data;
		if (quest != null)
		{
			// Shows the waiting indicator and sends the request; the reply comes back as the
			// QuestComplete notification handled below.
			WaitingManager.getInstance().StartConnecting();
			DataSender.CompleteQuest(quest);
		}
	}
	
	[Observer(NotifyType.QuestComplete)]
	public void onQuestComplete(GameEvent evt)
	{
		WaitingManager.getInstance().StopConnecting();
		
		// The first event argument is the completed quest's ID.
		int questID = (int)evt.getArgs()[0];
		QuestSource source = SourceCache<QuestSource>.GetSource(questID);
		
		// 任务完成发放奖励
		List<System.Object> args = new List<System.Object>();
		// The reward popup receives rewards, reward items, the close callback and experience, in
		// this order.
		args.Add(source.RewardList);
		args.Add(source.RewardItemList);
		args.Add((OnEvent)onFinishOver);
		args.Add(source.RewardExp);
		RewardPanel = (PopRewardPanel)MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/" + "rewardBoxControl",
										                               args, false, false);

		// Rebuilds the list on the next Update.
		needRefresh = true;
	}
	
	[Observer(NotifyType.QuestAccept)]
	public void onQuestAdd(GameEvent evt)
	{
		needRefresh = true;
	}
	
	/// <summary>
	/// Close callback handed to the reward popup.
	/// </summary>
	private void onFinishOver(object arg)
	{
		if (RewardPanel != null) {
			RewardPanel.close();
		}
	}
	
	/// <summary>
	/// 显示任务内容
	/// </summary>
	/// <param name="index">Index.</param>
	protected void showQuest(int index)
	{
		// Does nothing when the index is already shown or past the end of listBtn; otherwise
		// records it and fills the detail panel.
		if (panelmenu != null)
		{
			if (currentQuestIndex == index || index >= listBtn.Count) {
				return;
			}
			currentQuestIndex = index;
			GameObject item = listBtn[currentQuestIndex];
			UIRefrence refs = item.GetComponent<UIRefrence>();
			QuestProgress data = (QuestProgress)refs.data;
			UIGrid grid = rootView.GetComponentInChildren<UIGrid>();
			transToGameobject(data, item.transform, grid);
		}
	}
}
