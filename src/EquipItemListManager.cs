/*
 * Runs the inventory screen. The full-screen background opens first, then on the next frame the
 * list and tab-panel prefabs open, and the list prefab's instantiation triggers the first refresh.
 * Every rebuild goes through refresh, onMenuClick, a tab handler, onItemClick and finally
 * refreshList. refreshList picks a row transform function and an item list for the current tab and
 * hands both to the RecycleList. The tab handlers share currentMenu, classIndex, needRefresh and
 * listEquipBtn. open must run first, because it binds to ClientNotifier so that item-list updates
 * rebuild the current tab, and destory unbinds it.
 */
using System;
using UnityEngine;
using COTK.Controllers;
using System.Collections;
using System.Collections.Generic;
using COTK;
using model;
using model.hero;
using CYMEZO.Game;
using CYMEZO.UIData;
using DrasaNia.Framework;
using utils;
using ui;
using COTK.Utils;
using System.Linq;

//整个装备列表的代码管理
public class EquipItemListManager :NUIManager {
	/// <summary>
	/// Prefab names passed to ui.UIManager: the background opens alone in openList, and the other
	/// two open together in openMain.
	/// </summary>
	protected const string PANEL_PREFAB = "UIEquipListPanel";
	protected const string UI_PREFAB 	= "equipList";
	protected const string BG_PREFAB 	= "UIFullBG";


	/// <summary>
	/// Component of the list prefab, closed in closeMenu.
	/// </summary>
	protected EquipItemList menu;
	/// <summary>
	/// Tab panel whose button callbacks are registered in onPanelInstantiated.
	/// </summary>
	protected UIEquipListPanel panelMenu;

	/// <summary>
	/// Pooled list view that takes a content list and a transform function that turns each entry
	/// into a row GameObject.
	/// </summary>
	protected RecycleList equipList;
	protected GameObject window;
	protected GameObject windowPanel;
	protected GameObject windowBG;

	/// <summary>
	/// Every row GameObject handed out by a transform function, without duplicates; it is detached
	/// and emptied before a class change and on close.
	/// </summary>
	protected List<GameObject> listEquipBtn;

	/// <summary>
	/// The last popup instance of each kind, kept so reopenList can reopen it and closeMenu can
	/// close it.
	/// </summary>
	protected PopEquipSellManager 		EquipSellMgr;
	protected PopEquipMergeManager 		popEquipMergeMgr;
	protected PopEquipClassManager		EquipClassMgr;
	/// <summary>
	/// Slot filter for the gallery: 0 or a value above 6 shows every slot, 1 to 6 matches SlotType.
	/// </summary>
	private int classIndex;

	/// <summary>
	/// True only while refresh runs, so the tab handlers rebuild the tab that is already showing
	/// instead of returning early.
	/// </summary>
	private bool needRefresh;
	/// <summary>
	/// One of the MENU_ ids and the value refreshList branches on; it starts at 0, which is
	/// MENU_ALL.
	/// </summary>
	private int  currentMenu;

	/// <summary>
	/// Tab ids, which arrive from the panel as strings and are parsed in onMenuClick.
	/// </summary>
	private const int MENU_ALL 		  = 0;
	private const int MENU_EQUIP 	  = 1;
	private const int MENU_SCROLL 	  = 2;
	private const int MENU_ITEMCHIPS  = 3;
	private const int MENU_ITEMCONSUMER  = 4;
	private const int MENU_GALLERY 	  = 5;

	private int currentIndex = -1;

	/// <summary>
	/// Open-complete hook for every openUI call made here; it is empty in this class.
	/// </summary>
	protected virtual void onOpenCompleted(GameObject go)
	{
	}
	

	/// <summary>
	/// Instantiation callback for UI_PREFAB. listEquipBtn must be created before refresh, because
	/// every transform function adds rows to it.
	/// </summary>
	protected virtual void onInstantiated(GameObject window)
	{
		//关闭时删除
		this.window = window;
		if(this.window != null)
		{
			//位子调整
			this.window.transform.localPosition = new Vector3(-25,-55,0);
			menu = this.window.GetComponent<EquipItemList>();

			RecycleList tmp = window.GetComponentInChildren<RecycleList>();
			
			listEquipBtn = new List<GameObject>();
			equipList = tmp;

			//加载装备列表
			refresh( );
		}
	}

	/// <summary>
	/// Instantiation callback for PANEL_PREFAB; openMain pairs it by position with the second
	/// prefab name.
	/// </summary>
	protected virtual void onPanelInstantiated(GameObject window)
	{
		//关闭时不删除
		windowPanel = window;
		if(windowPanel != null)
		{
			panelMenu = windowPanel.GetComponent<UIEquipListPanel>();
			panelMenu.registerClassClick(equipClassClick);
			panelMenu.registerCloseClick(close);
			panelMenu.registerItemClick(onItemClick);
			panelMenu.registerGalleryClick (onGalleryClick);
			panelMenu.registerBackClick(onBackClick);
			panelMenu.registerItemChipsClick(onItemChipsClick);
			panelMenu.registerItemConsumerClick(onItemConsumerClick);
			panelMenu.registerMenuClick(onMenuClick);
		}
	}

	/// <summary>
	/// Runs both when the background is first created and again from reopenList; each run pauses
	/// the main camera, hides the main-menu bars and schedules openMain again.
	/// </summary>
	protected void onBgInstantiated(GameObject windowBG)
	{
		//关闭时不删除
		this.windowBG = windowBG;
		if(this.windowBG != null)
		{
			UIFullBGMenu menu = this.windowBG.GetComponent<UIFullBGMenu>();

			//创建资源栏
			UIRefrence TmpRefComponent = this.windowBG.GetComponent<UIRefrence>();
			
			//大厅的滑动暂停
			model.GameManager.getInstance().pauseMainCamera();
			
			//加载数据
			UIDataManager.getInstance().getMainMenu().setOtherBarVisiable(false);
			UIDataManager.getInstance().getMainMenu().setHeadBarVisiable(false);


			//因为防止有3个请求0.2可能不够 改为0秒 下一帧请求
			Invoke("openMain",0.0f);
		}
	}
	
	/// <summary>
	/// arg, when not null, must be an existing background GameObject or the cast throws. With no
	/// background one is opened and control continues in onBgInstantiated; otherwise the borrowed
	/// background goes through reopenList.
	/// </summary>
	protected virtual void openList( object arg )
	{
		GameObject preWindowBG = null;
		if(arg != null)
		{
			preWindowBG = (GameObject)arg;
		}

		windowBG = preWindowBG;

		if(windowBG == null)
		{
			//打开全屏背景
			ui.UIManager.getInstance().openUI(new string[]{BG_PREFAB},
			                                  new ui.OnOpenComplete(onOpenCompleted),
			                                  new ui.OnInstantiateOver[]{new ui.OnInstantiateOver(onBgInstantiated)},
			                                  anchor,
			                                  true);
		}
		else
		{
			// Marks the background as borrowed, so destoryList leaves it open.
			isHasBG = true;
			reopenList(windowBG);
		}
	}
		
	
	/// <summary>
	/// The callbacks are matched to the prefab names by index: onPanelInstantiated to PANEL_PREFAB and
	/// onInstantiated to UI_PREFAB; the panel comes first, as the list's first refresh uses it.
	/// </summary>
	private void openMain()
	{
		ui.UIManager.getInstance().openUI(new string[]{PANEL_PREFAB ,UI_PREFAB},
		                                  new ui.OnOpenComplete(onOpenCompleted),
		                                  new ui.OnInstantiateOver[]{new ui.OnInstantiateOver(onPanelInstantiated), new ui.OnInstantiateOver(onInstantiated)},
		                                  anchor,
		                                  true);
	}
	

	public override void open( object arg )
	{
		// Binding is what routes ItemListUpdate notifications to ItemSellFinish.
		ClientNotifier.Instance().Bind(this);
		openList(arg);
	}

	
	/// <summary>
	/// Reruns the background setup, rebuilds the list and reopens any popup created earlier.
	/// Without a background it falls back to a full open, which binds to the notifier again.
	/// </summary>
	protected virtual void reopenList( object arg )
	{
		if(windowBG != null)
		{
			onBgInstantiated(windowBG);
			
			refresh( );
			
			if(popEquipMergeMgr != null)
			{
				popEquipMergeMgr.reopen (null);
			}
			if(EquipSellMgr != null)
			{
				EquipSellMgr.reopen (null);
			}
			if(EquipClassMgr != null)
			{
				EquipClassMgr.reopen (null);
			}
		}
		else
		{
			open(null);
		}
	}

	public override void reopen( object arg )
	{
		reopenList(arg);
	}


	/// <summary>
	/// Teardown order: rows and popups first, then the background only if this manager opened it,
	/// then the camera and bars are restored, then this GameObject is destroyed.
	/// </summary>
	protected virtual void destoryList( object arg )
	{
		closeMenu();
		//为了防止打开英雄装备列表后,直接选择换英雄
		if(popEquipMergeMgr != null)
		{
			popEquipMergeMgr.close (null);
		}
		
		if(!isHasBG && windowBG != null)
		{
			UIFullBGMenu menu = windowBG.GetComponent<UIFullBGMenu>();
			menu.close();
		}
		
		//大厅的滑动恢复
		model.GameManager.getInstance().restoreMainCamera();
		
		//加载数据
		UIDataManager.getInstance().getMainMenu().setOtherBarVisiable(true);
		UIDataManager.getInstance().getMainMenu().setHeadBarVisiable(true);
		
		if (gameObject != null)
		{
			Destroy(gameObject);
		}
	}

	public override void destory(object arg)
	{
		ClientNotifier.Instance().Unbind(this);
		destoryList(arg);
	}

	public override void hide(object arg)
	{
		closeMenu();
		if(popEquipMergeMgr != null)
		{
			popEquipMergeMgr.hide (null);
		}
	}

	/// <summary>
	/// RecycleList callback for the all, equipment and scroll tabs. It returns null when obj is not
	/// an Item or the single pool queue caches[0] is empty, and cacheIdx is always 0. The click
	/// target depends on the item: fragments go to the chips handler, Reagent and Token to the
	/// consumer handler, and everything else to the plain handler, although all three open the same
	/// sell popup.
	/// </summary>
	protected virtual GameObject transToGameobject( object obj , Queue<GameObject>[] caches, out int cacheIdx )
	{
		cacheIdx = 0;
		if(obj is Item)
		{
			cacheIdx = 0;
			Queue<GameObject> cache = caches[0];
			
			if(cache.Count > 0)
			{
				GameObject go = cache.Dequeue();

				Item equipItem = (Item)obj;
				
				if(ItemHelper.IsEquipFragment(equipItem.Data))
				{
					go.GetComponent<EquipItemComponent>().setClickListener(equipButtonChipsClick);
				}
				else if(equipItem.Data.Type == ItemType.Reagent || equipItem.Data.Type == ItemType.Token)
				{
					//为了1.4.1的要去 用于消耗品点击后的弹出框
					go.GetComponent<EquipItemComponent>().setClickListener(equipButtonConsumerClick);
				}
				else
				{
					go.GetComponent<EquipItemComponent>().setClickListener(equipButtonClick);
				}
				
				go.GetComponent<EquipItemComponent>().setEquipItem(equipItem, 0);
				// Default "xN" label; for fragments it is replaced just below by "owned/needed".
				go.GetComponent<EquipItemComponent>().setLabel("x" + equipItem.Number, Color.white);
				
				if(ItemHelper.IsEquipFragment(equipItem.Data))
				{
					// Linear scan over all item sources for the first forge recipe that lists this
					// item ID, repeated for every row. Example: owning 7 of a recipe's 10 gives
					// "7/10" with no hint, and owning 12 gives "12/10" plus the green merge hint.
					// With no recipe found the label reads "N/0" and the hint never shows, because
					// reagentNum must be above 0.
					ItemSource itemSource = SourceCache<ItemSource>.GetSourceList().ToList().Find(it => (it.ForgeReagentList.Find(re => re.ItemID == equipItem.ItemID)) != null);
					int reagentNum = 0;
					if(itemSource != null)
					{
						Reagent re = itemSource.ForgeReagentList.Find(r => r.ItemID == equipItem.ItemID);
						if(re !=  null)
						{
							reagentNum = re.Number;
						}
					}

					go.GetComponent<EquipItemComponent>().setLabel(equipItem.Number + "/" + reagentNum, Color.white);

					if(reagentNum > 0 && equipItem.Number >= reagentNum)
					{
						go.GetComponent<EquipItemComponent>().setDescLabel(TxtConstants.TXT_CHIPSCANMERGE, Color.green);
					}
				}
				
				// Pooled rows come back through this method again, so the Contains check keeps
				// listEquipBtn free of duplicates.
				if(!listEquipBtn.Contains(go))
				{
					listEquipBtn.Add(go);
				}
				
				return go;
			}
		}
		
		return null;
	}
	/// <summary>
	/// Gallery rows show catalogue items with an empty label, and clicking one opens the merge
	/// popup.
	/// </summary>
	protected virtual GameObject transToGameobjectGallery( object obj , Queue<GameObject>[] caches, out int cacheIdx )
	{
		cacheIdx = 0;
		if(obj is Item)
		{
			cacheIdx = 0;
			Queue<GameObject> cache = caches[0];
			
			if(cache.Count > 0)
			{
				GameObject go = cache.Dequeue();
				Item equipItem = (Item)obj;
				
				go.GetComponent<EquipItemComponent>().setClickListener(equipButtonGalleryClick);

				go.GetComponent<EquipItemComponent>().setEquipItem(equipItem, 0);
				
				go.GetComponent<EquipItemComponent>().setLabel(string.Empty, Color.white);
				
				if(!listEquipBtn.Contains(go))
				{
					listEquipBtn.Add(go);
				}
				
				return go;
			}
		}
		
		return null;
	}

	//装备碎片
	protected virtual GameObject transToGameobjectItemChips( object obj , Queue<GameObject>[] caches, out int cacheIdx )
	{
		cacheIdx = 0;
		if(obj is Item)
		{
			cacheIdx = 0;
			Queue<GameObject> cache = caches[0];
			
			if(cache.Count > 0)
			{
				GameObject go = cache.Dequeue();
				
				Item equipItem = (Item)obj;
				
				go.GetComponent<EquipItemComponent>().setClickListener(equipButtonChipsClick);
				go.GetComponent<EquipItemComponent>().setEquipItem(equipItem, 0);
				
				//count/count
				ItemSource itemSource = SourceCache<ItemSource>.GetSourceList().ToList().Find(it => (it.ForgeReagentList.Find(re => re.ItemID == equipItem.ItemID)) != null);
				int reagentNum = 0;
				if(itemSource != null)
				{
					Reagent re = itemSource.ForgeReagentList.Find(r => r.ItemID == equipItem.ItemID);
					if(re !=  null)
					{
						reagentNum = re.Number;
					}
				}
				go.GetComponent<EquipItemComponent>().setLabel(equipItem.Number + "/" + reagentNum, Color.white);

				if(reagentNum > 0 && equipItem.Number >= reagentNum)
				{
					go.GetComponent<EquipItemComponent>().setDescLabel(TxtConstants.TXT_CHIPSCANMERGE, Color.green);
				}
				
				if(!listEquipBtn.Contains(go))
				{
					listEquipBtn.Add(go);
				}
				
				return go;
			}
		}
		
		return null;
	}


	//消耗品
	protected virtual GameObject transToGameobjectItemConsumer( object obj , Queue<GameObject>[] caches, out int cacheIdx )
	{
		cacheIdx = 0;
		if(obj is Item)
		{
			cacheIdx = 0;
			Queue<GameObject> cache = caches[0];
			
			if(cache.Count > 0)
			{
				GameObject go = cache.Dequeue();
				
				Item equipItem = (Item)obj;
				
				go.GetComponent<EquipItemComponent>().setEquipItem(equipItem, 0);

				go.GetComponent<EquipItemComponent>().setClickListener(equipButtonConsumerClick);
				
				// Grey is switched off on every reuse of a pooled row in this tab.
				go.GetComponent<EquipItemComponent>().setGrey(false);

				go.GetComponent<EquipItemComponent>().setLabel("x" + equipItem.Number, Color.white);
				
				if(!listEquipBtn.Contains(go))
				{
					listEquipBtn.Add(go);
				}
				
				return go;
			}
		}
		
		return null;
	}

	/// <summary>
	/// Sends the current tab id back through onMenuClick with the guard lifted. Example: with
	/// currentMenu 3, "3" reaches onItemChipsClick, which rebuilds the list even though chips is
	/// already showing.
	/// </summary>
	protected void refresh()
	{
		needRefresh = true;
		onMenuClick(currentMenu + string.Empty);
		needRefresh = false;
	}

	//普通装备
	protected virtual void equipButtonClick(object arg)
	{
		if(arg == null) return;
		
		Item item = (Item)arg;
		if(0 >= item.ItemID) return;
		List<object> testList = new List<object>();
		testList.Add(item);
		testList.Add(new OnEvent(onEquipSellConfirm));
		testList.Add(new OnEvent(onHeroCheckClick));
		testList.Add(new OnEvent(onGetItemClick));
		testList.Add(new OnEvent(onUseItemConfirm));
		EquipSellMgr = (PopEquipSellManager)MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/equipSellMenuControl", testList, false, false);
	}

	/// <summary>
	/// Builds a five-entry positional list for the merge popup, with nulls and the number in fixed
	/// slots, and keeps the instance in popEquipMergeMgr.
	/// </summary>
	protected virtual void equipButtonGalleryClick(object arg)
	{
				if(arg == null) return;
				
				Item item = (Item)arg;
				if(0 >= item.ItemID) return;
				List<object> testList = new List<object>();
				testList.Add(item);
				testList.Add(null);
				testList.Add(null);
				testList.Add(4);//图鉴
				testList.Add(new OnEvent(onGetItemClick));
				popEquipMergeMgr = (PopEquipMergeManager)MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/equipMergeMenuControl", testList, false, false);
	}

	protected virtual void equipButtonChipsClick(object arg)
	{
		if(arg == null) return;
		
		Item item = (Item)arg;
		if(0 >= item.ItemID) return;
		List<object> testList = new List<object>();
		testList.Add(item);
		testList.Add(new OnEvent(onEquipSellConfirm));
		testList.Add(new OnEvent(onHeroCheckClick));
		testList.Add(new OnEvent(onGetItemClick));
		testList.Add(new OnEvent(onUseItemConfirm));
		EquipSellMgr = (PopEquipSellManager)MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/equipSellMenuControl", testList, false, false);
	}

	protected virtual void equipButtonConsumerClick(object arg)
	{
		if(arg == null) return;
		
		Item item = (Item)arg;
		if(0 >= item.ItemID) return;
		List<object> testList = new List<object>();
		testList.Add(item);
		testList.Add(new OnEvent(onEquipSellConfirm));
		testList.Add(new OnEvent(onHeroCheckClick));
		testList.Add(new OnEvent(onGetItemClick));
		testList.Add(new OnEvent(onUseItemConfirm));
		EquipSellMgr = (PopEquipSellManager)MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/equipSellMenuControl", testList, false, false);
	}
	
	/// <summary>
	/// arg is [item, count]. If the item matches ItemHelper.getCapacityCoupon,
	/// checkCanBuyHeroRoom(count * 5) must pass first, so 3 coupons are checked as 15. The waiting
	/// indicator started here is stopped in ItemSellFinish.
	/// </summary>
	private void onUseItemConfirm(object arg)
	{
		if(arg != null)
		{
			List<object> pass = (List<object>)arg;
			
			Item sellItem = (Item)pass[0];
			int sellCount = (int)pass[1];

			Item item = ItemHelper.getCapacityCoupon(LocalCache.Gamer);
			if (item != null && sellItem.ItemID == item.ItemID && !UIDataManager.getInstance().getMainMenu().checkCanBuyHeroRoom(sellCount * 5))
			{
				return;
			}
			
			WaitingManager.getInstance().StartConnecting();
			DataSender.UseItem(sellItem, sellCount,string.Empty);
		}
	}

	private void onGetItemClick(object arg)
	{
		// Passes the click argument together with the shared background to HeroHelper.
		HeroHelper.GotoCampaignFromEquipFromList(arg, windowBG);
	}

	protected void equipClassClick(object arg)
	{
		// The class popup reports the chosen slot back through onEquipClassSelected.
		EquipClassMgr = (PopEquipClassManager)MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/equipClassMenuControl", new OnEvent(onEquipClassSelected ), false, false );

	}
	/// <summary>
	/// Expects a HeroContainer and ignores HeroIDs of 0 or less. The hero window receives
	/// [container, background, null, false] by position.
	/// </summary>
	private void onHeroCheckClick(object arg)
	{
		if(arg == null) return;
		
		HeroContainer hc = (HeroContainer)arg;
		
		if(0 >= hc.Hero.Data.HeroID) return;
		
		List<object> heroInfo = new List<object>();
		heroInfo.Add(hc);
		heroInfo.Add(windowBG);
		heroInfo.Add(null);
		heroInfo.Add(false);
		
		MainUIManager.getInstence().pushWindows("prefabs/menuControl/heroInfoControl", heroInfo);
	}
	
	/// <summary>
	/// arg must be a numeric string or int.Parse throws. Every row is detached before the list is
	/// rebuilt with the chosen class, so that none keeps a stale item or listener.
	/// </summary>
	private void onEquipClassSelected( object arg )
	{
		if(arg != null)
		{
			string index = (string)arg;
			
			classIndex = int.Parse(index);
			
			foreach(GameObject go in listEquipBtn)
			{
				go.GetComponent<EquipItemComponent>().setClickListener(null);
				go.GetComponent<EquipItemComponent>().setEquipItem(null, 0);
			}
			listEquipBtn.Clear();
			
			onItemClick(index);
		}
	}
	
	/// <summary>
	/// arg is [item, count]; the list is rebuilt when the server's ItemListUpdate reaches
	/// ItemSellFinish.
	/// </summary>
	private void onEquipSellConfirm(object arg)
	{
		if(arg != null)
		{
			List<object> pass = (List<object>)arg;
			
			Item sellItem = (Item)pass[0];
			int sellCount = (int)pass[1];
			
			WaitingManager.getInstance().StartConnecting();
			DataSender.SellItem(sellItem, sellCount);
		}
	}
	
	/// <summary>
	/// Every tab handler passes "0", so switching tabs also resets classIndex to the all-slots
	/// filter; a refresh keeps the current filter and its tab.
	/// </summary>
	private void onItemClick( object arg )
	{
		if(arg == null) return;

		int sel = int.Parse((string)arg);

		if(needRefresh)
		{
			sel = classIndex;
		}

		panelMenu.switchTab(sel);

		classIndex = sel;
		currentIndex = sel;

		refreshList();
	}

	/// <summary>
	/// Each branch sets the transform function before the content, then turns the list GameObject
	/// off and on, which runs its components' OnDisable and OnEnable before setContent.
	/// </summary>
	private void refreshList()
	{

		if (currentMenu == MENU_GALLERY)
		{
			equipList.setTransformFunction(transToGameobjectGallery );
			
			List<CYMEZO.Game.Item> itemList = new List<CYMEZO.Game.Item>();
			List<ItemSource> sourceList;
			if (classIndex == 0 || classIndex > 6)
			{
				// Keeps equipment that is not a fragment and has RequireLevel below the player
				// level plus 10. A level-30 player sees required levels up to 39.
				sourceList = ((List<ItemSource>)SourceCache<ItemSource>.GetSourceList()).FindAll(it => it.IsEquip && it.RequireLevel < LocalCache.Gamer.Level + 10 && !ItemHelper.IsEquipFragment(it));

			}
			else
			{
				sourceList = ((List<ItemSource>)SourceCache<ItemSource>.GetSourceList()).FindAll(it => it.IsEquip && it.RequireLevel < LocalCache.Gamer.Level + 10 && (int)it.SlotType == classIndex && !ItemHelper.IsEquipFragment(it));
			}
			
			foreach (ItemSource source in sourceList)
			{
				// Each catalogue entry becomes an item with count 1, and the list is then ordered
				// by ItemID.
				CYMEZO.Game.Item seeableItem = ItemHelper.createItem(source.ItemID, 1);
				
				itemList.Add(seeableItem);
			}
			
			itemList.Sort(new SortComparator<CYMEZO.Game.Item, int>(i => i.ItemID, false));

			equipList.gameObject.SetActive(false);
			equipList.gameObject.SetActive(true);
			equipList.setContent(itemList);
		}
		else if (currentMenu == MENU_ITEMCHIPS)
		{
			equipList.setTransformFunction(transToGameobjectItemChips );

			List<Item> itemList = null;

			itemList = LocalCache.Gamer.ItemList.FindAll(h => ItemHelper.IsEquipFragment(h.Data));
			

			// The fragments are ordered by owned count and then split, putting getCanMergeChips ==
			// 1 ahead of == 0. FindAll keeps the order inside each group, and only items returning
			// 1 or 0 remain.
			itemList.Sort(new SortComparator<CYMEZO.Game.Item, int>(q => q.Number, true));

			//优先显示可合成的碎片
			List<Item> canMergeChips = itemList.FindAll(h => ItemHelper.getCanMergeChips(h) == 1).ToList();
			List<Item> canNotMergeChips = itemList.FindAll(h => ItemHelper.getCanMergeChips(h) == 0).ToList();;
			itemList.Clear();
			itemList.AddRange(canMergeChips);
			itemList.AddRange(canNotMergeChips);;

			equipList.gameObject.SetActive(false);
			equipList.gameObject.SetActive(true);
			equipList.setContent(itemList);
		}
		else if (currentMenu == MENU_ITEMCONSUMER)
		{
			//消耗品
			equipList.setTransformFunction(transToGameobjectItemConsumer );

			List<Item> itemList = null;

			// Reagent and Token items, kept in cache order.
			itemList = LocalCache.Gamer.ItemList.FindAll(h => h.Data.Type == ItemType.Reagent || h.Data.Type == ItemType.Token);


			equipList.gameObject.SetActive(false);
			equipList.gameObject.SetActive(true);
			equipList.setContent(itemList);
		}
		else if (currentMenu == MENU_EQUIP)
		{				
			equipList.setTransformFunction(transToGameobject );

			List<Item> itemList = null;

			// Equipment other than fragments, shown in reverse cache order.
			itemList = LocalCache.Gamer.ItemList.FindAll(h => h.Data.IsEquip && !ItemHelper.IsEquipFragment(h.Data));
			
			itemList.Reverse();
			
			equipList.gameObject.SetActive(false);
			equipList.gameObject.SetActive(true);
			equipList.setContent(itemList);
		}
		else if (currentMenu == MENU_SCROLL)
		{
			equipList.setTransformFunction(transToGameobject );

			List<Item> itemList = null;
			itemList = LocalCache.Gamer.ItemList.FindAll(h => h.Data.Type == ItemType.Scroll);
			itemList.Reverse();
			
			equipList.gameObject.SetActive(false);
			equipList.gameObject.SetActive(true);
			equipList.setContent(itemList);
		}
		else
		{
			equipList.setTransformFunction(transToGameobject );

			List<Item> itemList = null;

			// The union of every inventory category, reversed and then split into mergeable and
			// non-mergeable fragments the same way as the chips tab.
			itemList = LocalCache.Gamer.ItemList.FindAll(h => h.Data.IsEquip || h.Data.Type == ItemType.Scroll || ItemHelper.IsEquipFragment(h.Data) || h.Data.Type == ItemType.Reagent || h.Data.Type == ItemType.Token);

			itemList.Reverse();
			
			//优先显示可合成的碎片
			List<Item> canMergeChips = itemList.FindAll(h => ItemHelper.getCanMergeChips(h) == 1).ToList();
			List<Item> canNotMergeChips = itemList.FindAll(h => ItemHelper.getCanMergeChips(h) == 0).ToList();;
			itemList.Clear();
			itemList.AddRange(canMergeChips);
			itemList.AddRange(canNotMergeChips);;

			equipList.gameObject.SetActive(false);
			equipList.gameObject.SetActive(true);
			equipList.setContent(itemList);
		}
	}

	
	/// <summary>
	/// Goes through onMenuClick so the panel's tab menu is switched as well.
	/// </summary>
	private void onBackClick( object arg )
	{
		//返回到第一个界面
		onMenuClick(MENU_ALL + string.Empty);
	}

	/// <summary>
	/// Shows the tab-menu root and the gallery button and hides the item button and the tab-button
	/// root. currentMenu is set before onItemClick because refreshList reads it.
	/// </summary>
	private void onBackToAll(object arg)
	{
		if(currentMenu == MENU_ALL && !needRefresh) return;

		NGUItools.ShowGameObject(panelMenu.buttonItem, false, 0);
		//正对图鉴显示
		NGUItools.ShowGameObject(panelMenu.buttonGallery, true, 0);
		NGUItools.ShowGameObject (panelMenu.rootTabMenu, true, 0);
		NGUItools.ShowGameObject (panelMenu.rootTabButton, false, 0);

		currentMenu = MENU_ALL;
		onItemClick (0 + string.Empty);
	}

	/// <summary>
	/// Shows and hides the same four panel objects the opposite way from onBackToAll.
	/// </summary>
	private void onGalleryClick(object arg)
	{
		if(currentMenu == MENU_GALLERY && !needRefresh) return;

		//背包相关功能对图鉴不要显示
		NGUItools.ShowGameObject(panelMenu.buttonItem, true, 0);

		//正对图鉴显示
		NGUItools.ShowGameObject(panelMenu.buttonGallery, false, 0);
		NGUItools.ShowGameObject (panelMenu.rootTabMenu, false, 0);
		NGUItools.ShowGameObject (panelMenu.rootTabButton, true, 0);

		currentMenu = MENU_GALLERY;

		onItemClick (0 + string.Empty);
	}

	/// <summary>
	/// Only changes currentMenu, so button visibility stays as the all or gallery handler last left
	/// it.
	/// </summary>
	private void onItemChipsClick(object arg)
	{
		if(currentMenu == MENU_ITEMCHIPS && !needRefresh) return;
		
		currentMenu = MENU_ITEMCHIPS;
		onItemClick (0 + string.Empty);
	}

	private void onItemConsumerClick(object arg)
	{
		if(currentMenu == MENU_ITEMCONSUMER && !needRefresh) return;
		
		currentMenu = MENU_ITEMCONSUMER;
		onItemClick (0 + string.Empty);
	}

	private void onItemEquipClick(object arg)
	{
		if(currentMenu == MENU_EQUIP && !needRefresh) return;
		
		currentMenu = MENU_EQUIP;
		onItemClick (0 + string.Empty);
	}

	private void onItemScrollClick(object arg)
	{
		if(currentMenu == MENU_SCROLL && !needRefresh) return;
		
		currentMenu = MENU_SCROLL;
		onItemClick (0 + string.Empty);
	}

	/// <summary>
	/// arg must be a numeric string. An unknown id falls to onBackClick, which comes back here once
	/// with "0". Example: "9" runs switchTabMenu(0) inside that call and then switchTabMenu(9)
	/// here.
	/// </summary>
	private void onMenuClick( object arg )
	{
		int sel = int.Parse((string)arg);
		switch(sel)
		{
		case MENU_ALL:
			onBackToAll(null);
			break;
		case MENU_EQUIP:
			onItemEquipClick(null);
			break;
		case MENU_SCROLL:
			onItemScrollClick(null);
			break;
		case MENU_ITEMCHIPS:
			onItemChipsClick(null);
			break;
		case MENU_ITEMCONSUMER:
			onItemConsumerClick(null);
			break;
		case MENU_GALLERY:
			onGalleryClick(null);
			break;
		default:
			onBackClick(null);
			break;
		}

		panelMenu.switchTabMenu(sel);
	}

	/// <summary>
	/// Runs for every ItemListUpdate while bound, stopping the indicator started by a sell or use
	/// and rebuilding the current tab.
	/// </summary>
	[Observer(NotifyType.ItemListUpdate)]
	public void ItemSellFinish(GameEvent evt)
	{
		WaitingManager.getInstance().StopConnecting();
		
		refresh();
	}

	/// <summary>
	/// Detaches the rows and closes the sell and class popups, the list and the panel. The merge
	/// popup is left to the callers: destoryList closes it and hide hides it.
	/// </summary>
	protected virtual void closeMenu()
	{
		for(int i = 0; i < listEquipBtn.Count; i++)
		{
			listEquipBtn[i].GetComponent<EquipItemComponent>().setClickListener(null);
			listEquipBtn[i].GetComponent<EquipItemComponent>().setEquipItem(null, 0);
		}		
		listEquipBtn.Clear();

		if(EquipSellMgr != null)
		{
			EquipSellMgr.close(null);
		}
		
		if(EquipClassMgr != null)
		{
			EquipClassMgr.close(null);
		}

		if(menu != null)
		{
			menu.close();
		}

		if(panelMenu != null)
		{
			panelMenu.close();
		}
	}
}
