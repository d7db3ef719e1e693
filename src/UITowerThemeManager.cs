/*
 * Runs the tower theme screen: it gets a full-screen background, either handed in by the caller or
 * opened here, and then opens the theme panel. It fills a looping scroll list with every tower
 * that has the player's difficulty, spins the list, and brakes until the player's current tower
 * sits in the center. The background and panel callbacks set BGLoaded and MenuLoaded, and Update
 * starts the spin on a frame after initData. The list spins at full speed for totalTime seconds or
 * until Stop is pressed, then slows down. Go works only once the spin has ended, and it opens the
 * tower level window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using COTK;
using CYMEZO.Game;
using DrasaNia.Framework;
using System.Linq;
using CYMEZO.UIData;
using ui;
using utils;
using model;

public class UITowerThemeManager : NUIManager
{
	
	protected const String PANEL_PREFAB = "UITowerThemeMenu";
	protected const String BG_PREFAB = "UIFullBG";
	protected GameObject windowPanel;
	protected GameObject windowBG;
	protected List<GameObject> listBtn = new List<GameObject>();
	protected UITowerThemeMenu panelmenu;
	private bool BGLoaded = false;
	private bool MenuLoaded = false;
	private bool needRefresh = false;
	
	/// <summary>
	/// Frame on which initData ran; -1 means no spin is pending, and Update starts the spin only on
	/// a later frame, after the grid has repositioned its children.
	/// </summary>
	private int frameCount = -1;
	private bool isLoaded = false;
	private float lastStartTime = 0.0f;
	private float lastTime = 0.0f;
	/// <summary>
	/// Pixels scrolled per roll tick; while braking it drops by moveLoseStep each tick down to
	/// moveMinStep, so with 30, 0.5 and 1 it hits the floor after 58 ticks.
	/// </summary>
	public float moveStep = 30.0f;
	/// <summary>
	/// Minimum seconds between roll ticks; 0 means a tick on every frame.
	/// </summary>
	public float timeStep = 0.0f;
	public float moveMinStep = 1.0f;
	public float moveLoseStep = 0.5f;
	/// <summary>
	/// Scroll distance added up since the spin started, seeded with one cell height.
	/// </summary>
	private float totalLength = 0.0f;
	private float startTime = 0.0f;
	private int gotoIndex = 1;
	private bool startRoll = false;
	private bool stopRoll = false;
	private int totalTower = 0;
	public int totalTime = 3;
	private bool forceStop = false;
	private float baseMoveStep = 0.0f;
	
	private UIFullBGMenu bgmenu;
	/// <summary>
	/// List item showing the player's current tower, set by initData; each stage of the stop waits
	/// for it to be the centered object.
	/// </summary>
	private GameObject centerChild;
	
	public override void open(object arg)
	{
		// A non-null arg is a background owned by the caller; isHasBG then keeps destory from
		// closing it and makes enterNext pass it on.
		baseMoveStep = moveStep;
		if (arg != null)
		{
			windowBG = (GameObject)arg;
		}
		if (windowBG == null)
		{
			UIManager.getInstance().openUI(new String[] { BG_PREFAB }, null, new OnInstantiateOver[] { onBgInstantiated }, anchor);
		}
		else
		{
			isHasBG = true;
			onBgInstantiated(windowBG);
		}
	}
	
	private void openPanel()
	{
		COTK.ClientNotifier.Instance().Bind(this);
		
		UIManager.getInstance().openUI(new String[] { PANEL_PREFAB },
		                               new OnOpenComplete(onOpenCompleted),
		                               new OnInstantiateOver[] { onPanelInstantiated},
		                               anchor);
	}

	public override void destory(object arg)
	{
		UILoopScrollView loop = panelmenu != null ? panelmenu.gridRoot.GetComponent<UILoopScrollView>() : null;
		if (loop != null) {
			loop.clearData();
		}
		if (panelmenu != null)
		{
			panelmenu.centerRoot.enabled = false;
			panelmenu.close();
		}
		
		// Closes the background only when this manager opened it, then restores the camera and
		// main menu bars changed in onBgInstantiated.
		if (windowBG != null && !isHasBG) {
			UIFullBGMenu bgmenu = windowBG.GetComponent<UIFullBGMenu>();
			bgmenu.close();
		}
		
		GameManager.getInstance().restoreMainCamera();
		UIDataManager.getInstance().getMainMenu().setOtherBarVisiable(true);
		UIDataManager.getInstance().getMainMenu().setHeadBarVisiable(true);
		GameObject.Destroy(gameObject);
	}

	/// <summary>
	/// Keeps the background but resets its atlas and closes the panel, so reopen can load the panel
	/// again over it.
	/// </summary>
	public override void hide(object arg)
	{
		if (bgmenu != null)
		{
			bgmenu.setBGAtlas(0);
		}
		// 清理界面
		if (panelmenu != null)
		{
			panelmenu.close();
		}
	}

	public override void reopen(object arg)
	{
		if (windowBG != null) {
			if (bgmenu != null) {
				bgmenu.setBGAtlas(4);
			}
			
			
			UIManager.getInstance().openUI(new String[] { PANEL_PREFAB },
			                               new OnOpenComplete(onOpenCompleted),
			                               new OnInstantiateOver[] { onPanelInstantiated},
			                               anchor);
		}
		
		UIDataManager.getInstance().getMainMenu().setOtherBarVisiable(false);
		UIDataManager.getInstance().getMainMenu().setHeadBarVisiable(false);
	}
	
	void Update() 
	{
		if (MenuLoaded && BGLoaded) {
			// Starts the spin once, on the first frame after the one initData recorded.
			if (frameCount != -1 
				&& frameCount < Time.frameCount && !isLoaded) {
				frameCount = -1;
				UILoopScrollView loop = panelmenu.gridRoot.GetComponent<UILoopScrollView>();
				if (loop != null) {
					loop.initData();
				}
				isLoaded = true;
				
				panelmenu.scrollView.ResetPosition();
				// Offsets the list by one cell before spinning, matching the cell height
				// totalLength starts from.
				panelmenu.scrollView.MoveRelative(new Vector3(0, panelmenu.gridRoot.cellHeight, 0));
				
				totalLength = panelmenu.gridRoot.cellHeight;
				startTime = Time.time;
				startRoll = true;
				
				panelmenu.btnStop.SetActive(true);
				NGUItools.SpriteChangeToColor(panelmenu.btnStop, Color.white, false);
				// Re-enables the collider that onStopClick disables.
				panelmenu.btnStop.collider.enabled = true;
				
				panelmenu.efx.SetActive(true);
			}
			
			if (panelmenu != null && isLoaded && startRoll) {
				// Throttles roll ticks to one per timeStep seconds.
				if (Time.time - lastTime < timeStep) {
					return;
				}
				lastTime = Time.time; 
				// Braking begins when totalTime seconds have passed or Stop was pressed.
				if (Time.time - startTime > totalTime || forceStop) {
					float temp = totalLength / panelmenu.gridRoot.cellHeight % totalTower;
					
					// Second stage: slow down every tick, and stop only once the speed is at its
					// floor and the player's tower is centered.
					if (stopRoll) {
						if (panelmenu.efx.active) {
							panelmenu.efx.SetActive(false);
						}
						moveStep -= moveLoseStep;
						moveStep = Mathf.Max(moveStep, moveMinStep);
						if (moveStep <= moveMinStep && 
							centerChild.transform == panelmenu.centerRoot.getCenterGameObject()) {
							startRoll = false;
							moveStep = 0.0f;
							
							// Snaps onto the nearest item and replays its scale tween as a
							// highlight.
							panelmenu.centerRoot.Recenter();
							GameObject centerObject = panelmenu.centerRoot.centeredObject;
							if (centerObject != null) {
								centerObject.GetComponent<TweenScale>().enabled = true;
								centerObject.GetComponent<TweenScale>().ResetToBeginning();
								centerObject.GetComponent<TweenScale>().Play();
							}
							
							stopRoll = false;
							
							// Swaps Stop for Go, which onGoClick accepts now that startRoll is
							// false.
							panelmenu.btnStop.SetActive(false);
							panelmenu.btnGo.SetActive(true);
						}
					}
					else {
						// First stage: keep full speed until the player's tower reaches the
						// center, then switch to braking; with 5 towers and 100-pixel cells, 400
						// is taken off totalLength.
						if (centerChild.transform == panelmenu.centerRoot.getCenterGameObject()) {
							totalLength -= panelmenu.gridRoot.cellHeight * (totalTower - 1);
							stopRoll = true;
						}
					}
				}
				
				if (panelmenu.scrollView != null) {
					// Every tick, braking ones included, scrolls by the current moveStep and adds
					// it to totalLength.
					panelmenu.scrollView.MoveRelative(new Vector3(0, moveStep, 0));
					totalLength += moveStep;
				}
			}
		}
	}
	
	private void clearData()
	{
	}
	
	private void onOpenCompleted(GameObject go)
	{
		
	}
	
	private void initData()
	{
		// Uses tower sources that have an entry for the player's current difficulty, sorted by
		// TowerID.
		if (panelmenu != null)
		{
			TowerDifficulty diff = LocalCache.Gamer.TowerData.Difficulty;
			List<TowerSource> arrList = SourceCache<TowerSource>.GetSourceList()
					.ToList().FindAll(t => t.TowerDataList.Has(d => d.Difficulty == diff));
				
			arrList.Sort(
			        new COTK.Utils.SortComparator<TowerSource, int>(q => q.TowerID, false)
			        );
			
			int count = arrList.Count;
			int childCount = panelmenu.gridRoot.transform.childCount;
			
			// Adds items until the grid has at least one per tower; children beyond count are not
			// touched by the loop below.
			if (count > childCount) {
				for (int i = 0; i < count - childCount; i++) {
					NGUITools.AddChild(panelmenu.gridRoot.gameObject, panelmenu.listItem);
				}
			}
			
			for (int i = 0; i < count; i++) {
				Transform obj = panelmenu.gridRoot.transform.GetChild(i);
				// Rewinds each item's scale tween so that only the item centered at the stop plays
				// it.
				obj.GetComponent<TweenScale>().enabled = false;
				obj.GetComponent<TweenScale>().ResetToBeginning();
				UIRefrence item = obj.GetComponent<UIRefrence>();
				int listIndex = i % arrList.Count;
				if (i < count) {
					// Sprite name is t followed by the tower ID, e.g. t12 for TowerID 12.
					item.objs[0].GetComponent<UISprite>().spriteName = "t" + arrList[listIndex].TowerID;
					if (LocalCache.Gamer.TowerData.TowerID == arrList[listIndex].TowerID) {
						gotoIndex = listIndex;
						centerChild = obj.gameObject;
					}
					item.objs[1].GetComponent<UILabel>().text = arrList[listIndex].Name;
					obj.gameObject.SetActive(true);
				}
				else {
					obj.gameObject.SetActive(false);
				}
			}
			totalTower = count;
			panelmenu.gridRoot.repositionNow = true;
			
			// Update starts the spin only on a frame after this one.
			isLoaded = false;
			forceStop = false;
			moveStep = baseMoveStep;
			frameCount = Time.frameCount;
			lastStartTime = Time.time;
			
			panelmenu.centerRoot.enabled = false;
			
			panelmenu.btnGo.SetActive(false);
			panelmenu.btnStop.SetActive(false);
		}
	}
	
	
	/// <summary>
	/// Wires the Stop, Go and Close buttons, fills the list and sets the flags Update waits for.
	/// </summary>
	private void onPanelInstantiated(GameObject window)
	{
		windowPanel = window;
		if (windowPanel != null)
		{
			panelmenu = windowPanel.GetComponent<UITowerThemeMenu>();
			panelmenu.registStopClick(new OnEvent(onStopClick));
			panelmenu.registGoClick(new OnEvent(onGoClick));
			panelmenu.registCloseClick(new OnEvent(close));
			
			initData();

			MenuLoaded = true;
			needRefresh = true;
		}
	}
	
	
	/// <summary>
	/// Selects atlas 4, schedules openPanel shortly afterwards, pauses the main camera and hides
	/// the main menu bars, which destory restores.
	/// </summary>
	private void onBgInstantiated(GameObject windowBG)
	{
		this.windowBG = windowBG;
		if (this.windowBG != null)
		{
			UIRefrence bg = this.windowBG.GetComponent<UIRefrence>();
			BGLoaded = true;
			bgmenu = this.windowBG.GetComponent<UIFullBGMenu>();
			if (bgmenu != null) {
				bgmenu.setBGAtlas(4);
			}
			
			// openPanel is looked up by name, so renaming the method breaks this call.
			Invoke("openPanel",0.01f);
			
			GameManager.getInstance().pauseMainCamera();
			
			UIDataManager.getInstance().getMainMenu().setOtherBarVisiable(false);
			UIDataManager.getInstance().getMainMenu().setHeadBarVisiable(false);
		}
	}

	/// <summary>
	/// Requests braking on the next roll tick, and greys out Stop with its collider disabled so it
	/// cannot be pressed again.
	/// </summary>
	private void onStopClick(object arg) {
		forceStop = true;
		NGUItools.SpriteChangeToGrey(panelmenu.btnStop, false);
		panelmenu.btnStop.collider.enabled = false;
	}
	
	/// <summary>
	/// Ignores clicks before the list has loaded and while it is still spinning.
	/// </summary>
	private void onGoClick(object arg) {
		if (isLoaded) {
			if (!startRoll) {
				enterNext();
			}
		}
	}
	
	/// <summary>
	/// Closes this screen and opens the tower level window, handing over the background only when
	/// the caller supplied it.
	/// </summary>
	private void enterNext()
	{
		closeOnly();
		if (isHasBG) {
			MainUIManager.getInstence().pushWindows("prefabs/menuControl/" + "UITowerLevelControl", windowBG);
		}
		else {
			MainUIManager.getInstence().pushWindows("prefabs/menuControl/" + "UITowerLevelControl");
		}
	}
}
