/*
 * Runs the special-events window. Once the prefab exists, every button is wired to a handler and
 * the activity list is requested from the server. From then on, each server reply reaches an
 * Observer method that mostly just sets needRefresh, and Update rebuilds the current tab on the
 * next frame. Each rebuild first returns pooled reward slots and icons, then shows only the open
 * activity tabs, falls back to the first open one, and fills the chosen tab from local caches and
 * config sources. Claim and draw clicks start the waiting indicator and send a request; the
 * matching observer stops it, shows a reward pop-up and flags a refresh.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using ui;
using utils;
using model;
using DrasaNia.Framework;
using COTK;
using CYMEZO.Game;
using COTK.Controllers;
using CYMEZO.UIData;
using COTK.Utils;

/// <summary>
/// Bound to ClientNotifier while open so its Observer methods receive server events, and unbound
/// again in destory.
/// </summary>
public class UIActiveSPMenuManager : NUIManager
{
	protected const string UI_PREFAB = "UIActiveSPMenu";
	/// <summary>
	/// Tab indexes 0 to 3 map onto the activity IDs from GamerHelper.getSPActivityIDGroup.
	/// TAB_REWARD (4) lists all other activities and is what getFirstActivityOpen returns when none
	/// of the four is open.
	/// </summary>
	protected const int TAB_LOGIN = 0;
	protected const int TAB_GACHA = 1;
	protected const int TAB_CHARGE = 2;
	protected const int TAB_RANK = 3;
	protected const int TAB_REWARD = 4;
	protected const int REWARDITEM_BUTTONGET = 0;
	protected const int REWARDITEM_IMGBG = 1;
	
	protected GameObject window;
	protected UIActiveSPMenu menu;
	protected PopIconMessagePanel iconBox;
	protected RewardBagIconPrefab bagIcon;
	/// <summary>
	/// Set by tab clicks and server replies. Update consumes it by calling initTabView once and
	/// clearing it, so several replies in one frame cause a single rebuild.
	/// </summary>
	protected bool needRefresh = false;
	/// <summary>
	/// Becomes true only in onInstantiated, after menu is assigned; Update does nothing before
	/// that.
	/// </summary>
	protected bool MenuLoaded = false;
	/// <summary>
	/// May be preset from the open argument, and is replaced by the first open tab when the chosen
	/// activity is closed.
	/// </summary>
	private int currentTabIndex = 0;
	private bool isLoginInited = false;
	private bool isGachaInited = false;
	private bool isChargeInited = false;
	private bool isRewardInited = false;
	/// <summary>
	/// Time.time of the last countdown tick; Update acts only when more than one second has passed
	/// since it.
	/// </summary>
	private float lastTime = 0;
	private int frameCount = -1;
	private GameObject activeOnlineReward;
	/// <summary>
	/// Hero and equipment icon objects handed out by HeroHelper while filling rewards; freeAll
	/// returns each to ComponentCache.
	/// </summary>
	private List<GameObject> equipmentCache = new List<GameObject>();
	private List<GameObject> heroCache = new List<GameObject>();
	private Reward rewardCurrent;
	private bool isSignin = false;
	private int rewardCurrentID = -1;
	
	private GameObject efx;
	/// <summary>
	/// Optional callback taken from the second element of the open argument and invoked with null
	/// in destory.
	/// </summary>
	private OnEvent closeCallBack;
	/// <summary>
	/// Highlight effect created on the first rebuild and reparented under the current tab button on
	/// every rebuild after that.
	/// </summary>
	private GameObject selectEfx;
	/// <summary>
	/// Holds the unclaimed draw shown in the claim view, so getGachaRewardDone can list its items
	/// in the pop-up; cleared after that pop-up.
	/// </summary>
	private DailyGachaData currentGachaData;
	/// <summary>
	/// Set when the player draws. The next query reply with an unclaimed result shows the
	/// single-item draw pop-up once and clears it.
	/// </summary>
	private bool isShowEfx;
	
	/// <summary>
	/// Returns everything the reward fillers took from pools: hero and equipment icons go back to
	/// ComponentCache, and the slots under each top-up row, the draw grid and the claim grid go
	/// back under menu.cacheRoot.
	/// </summary>
	private void freeAll()
	{
	
		foreach(GameObject obj in equipmentCache)
		{
			// Scale is reset so a pooled object comes back at unit scale wherever it is reused
			// next.
			obj.transform.localScale = Vector3.one;
			ui.ComponentCache.GetInstance().Pool<EquipItemComponent>(obj);
			
		}
		
		foreach(GameObject obj in heroCache)
		{
			obj.transform.localScale = Vector3.one;
			ui.ComponentCache.GetInstance().Pool<HeroHeadComponent>(obj);
			
		}
		equipmentCache.Clear();
		heroCache.Clear();
		
		// Only the reward slots inside each top-up row are freed; the rows themselves stay under
		// chargeGrid.
		for(int index=0;index<menu.chargeGrid.transform.childCount;index++)
		{
			Transform child=menu.chargeGrid.transform.GetChild(index);
			UIRefrence refrence=child.GetComponent<UIRefrence>();
			
			NGUItools.freeCacheChildern(refrence.objs[0],menu.cacheRoot);
		}
		
		
		//clear rewards
		NGUItools.freeCacheChildern(menu.LuckyGrid.gameObject,menu.cacheRoot);
		NGUItools.freeCacheChildern(menu.LuckyGetGrid.gameObject,menu.cacheRoot);
	}
	
	// Update is called once per frame
	void Update () {
		if(MenuLoaded)
		{
			// Rebuild at most once per frame, and only after the prefab is wired, however many
			// events asked for it.
			if(needRefresh)
			{
				initTabView();
				needRefresh=false;
			}
			
			// Countdown work is throttled to about once per second of game time.
			if(Time.time-lastTime>1)
			{
				lastTime=Time.time;
				
				// Runs only on the draw tab and only while a claim time is set; DateTime.MaxValue
				// means no unclaimed draw is pending.
				if(currentTabIndex==1&&UIDataManager.getInstance().getDaliyGachaTime()!=DateTime.MaxValue)
				{
					// Example: a claim time of 12:00:30 against a server time of 12:00:00 gives
					// 00:00:30, which is shown formatted with the hint visible. Once the span
					// drops below zero, the text is cleared, the hint hidden and
					// the claim button enabled.
					var leftTime=UIDataManager.getInstance().getDaliyGachaTime()-LocalCache.Server.ServerTime;
					if(leftTime<TimeSpan.Zero)
					{
						menu.setGachaGetTimeTxt(string.Empty);
						NGUItools.ShowGameObject(menu.labelGachaNextHint,false);
						
						gachaActiveGet();
					}
					else
					{
						menu.setGachaGetTimeTxt(TimeSpanHelpers.FormatHHDDSS(leftTime));
						NGUItools.ShowGameObject(menu.labelGachaNextHint,true);
					}
				}
			}
		}
	}
	
	//open menu list from event
	public override void open(object arg){
		// Binding first lets the Observer methods receive replies to the requests sent after the
		// window opens.
		ClientNotifier.Instance().Bind<UIActiveSPMenuManager>(this);
		// The optional argument is a List<object>. Element 0 is the starting tab index as a boxed
		// int and element 1 an OnEvent for destory; null elements leave the current values.
		if(arg!=null)
		{
			List<object> objs=(List<object>)arg;
			if(objs[0]!=null)
			{
				currentTabIndex=(int)objs[0];
			}
			if(objs.Count>1&&objs[1]!=null)
				closeCallBack=(OnEvent)objs[1];
		}
		// onInstantiated assigns menu and the button handlers that every later step reads;
		// onOpenCompleted issues the activity query.
		UIManager.getInstance().openUI(new string[] { UI_PREFAB }, 
		                               (go) => onOpenCompleted(go), 
		                               new OnInstantiateOver[]{ onInstantiated}, anchor, true);
	}
	
	//close current window
	public override void destory (object arg = null)
	{
		// Unbinding first keeps server replies from reaching a window that is being torn down.
		ClientNotifier.Instance().Unbind<UIActiveSPMenuManager>(this);
		//close tween
		menu.rewardList.GetComponent<UIScrollView>().ResetPosition();
		if(this.efx != null)
		{
			Destroy(this.efx);
		}
			
		if(selectEfx!=null)
		{
			Destroy(selectEfx);
		}	
			
		// Pooled icons and slots, and then the reward-bag rows, are returned before the menu
		// closes and this object is destroyed.
		freeAll();
		
		NGUItools.freeCacheChildern(menu.rewardGrid.gameObject,menu.cacheRewardRoot);
		
		
		if(iconBox!=null)
			iconBox.close(null);
		if(menu != null)
			menu.close();
		if(closeCallBack != null)
		{
			// The caller's callback from open runs before this component's object is destroyed.
			closeCallBack(null);
		}
		Destroy(gameObject);
	}
	
	//hide current window
	public override void hide (object arg = null)
	{
		// Only closes the menu: the bindings, pooled objects and tab state stay as they are.
		if(menu != null)
			menu.close();
	}

	public override void reopen (object arg = null)
	{
		// A null argument keeps the current tab and the close callback.
		open(null);
	}
	
	private void freeRewardCache()
	{
		if(menu!=null)
		{
		}
	}
	
	
	//show active which is open only
	private void updateActivityOpen()
	{
		// Walks the four tab slots in order. A slot's button is shown, with its configured name,
		// only when its activity ID has a config entry and GamerHelper reports it open. The tab
		// grid then lays out the visible buttons again. Assumes the ID group has at least four
		// entries.
		var aList=GamerHelper.getSPActivityIDGroup();
		for(int i=0;i<4;i++)
		{
			
			
			var src=SourceCache<SpecialActivitySource>.GetSourceList().ToList().Find(a=>a.SpecialActivityID==aList[i]);
			if(src==null)
			{
				menu.openMenu(i,false,string.Empty);
				continue;
			}
			if(!GamerHelper.checkSpecialActivityisOpen(src.SpecialActivityID))
			{
				menu.openMenu(i,false,string.Empty);
			}
			else
			{
				menu.openMenu(i,true,src.Name);
			}  
		}
		menu.btnTab.GetComponent<UIGrid>().repositionNow=true;
	}
	
	//check if activity is open
	private bool checkActivityIsOpen(int index)
	{
		var aID=GamerHelper.getSPActivityID(index);
		if(GamerHelper.checkSpecialActivityisOpen(aID)){
			return true;
		}
		return false;
	}
	
	//get the first activity is open
	private int getFirstActivityOpen()
	{
		// Returns the first of tabs 0 to 3 whose activity is open, or 4 when none is. For example,
		// if only tab 2 is open the result is 2.
		var aList=GamerHelper.getSPActivityIDGroup();
		
		for(int i=0;i<4;i++)
		{
			if(GamerHelper.checkSpecialActivityisOpen(aList[i]))
			{
				return i;
			}
			
		}
		return 4;
	}
	
	//set up rank info
	private void initRank()
	{
		// Sets the title from config when present and fills the rule title and body labels from
		// the language cache; the ranking itself opens through onRankClick.
		if(menu!=null)
		{
			var aID=GamerHelper.getSPActivityID(currentTabIndex);
			var src=SourceCache<SpecialActivitySource>.GetSource(aID);
			if(src!=null)
				menu.setTitle(src.Name);
			else
				menu.setTitle(string.Empty);
			
			
			var menuObj=menu.getMenuRoot(currentTabIndex);
			var refrence=menuObj.GetComponent<UIRefrence>();
			refrence.objs[0].GetComponent<UILabel>().text=LanguageCache.Get("rules-activity17-title");
			refrence.objs[1].GetComponent<UILabel>().text=LanguageCache.Get("rules-activity17-content");
		}
	}
	
	//set up login information
	private void initLogin()
	{
		if(menu!=null)
		{
			// ContinuousLoginDay is used as a zero-based row index: the label shows it plus one,
			// and the row at that index is the claimable day.
			int loginDay=LocalCache.Gamer.ContinuousLoginDay;
			var aID=GamerHelper.getSPActivityID(currentTabIndex);
			var src=SourceCache<SpecialActivitySource>.GetSource(aID);
			
			menu.setTitle(src.Name);
			var sp=LocalCache.SpecialActivityList.Find(a=>a.SpecialActivityID==aID);
			menu.setLoginContinuetTxt((loginDay+1)+string.Empty);
			if(sp!=null)
			{
				// The list is filled only while server time lies between the start and end times
				// inclusive; otherwise control falls through to the closed hint.
				if(LocalCache.Server.ServerTime.CompareTo(GamerHelper.getEndTime(sp))<=0)
				{
					if(LocalCache.Server.ServerTime.CompareTo(GamerHelper.getStartTime(sp))>=0)
					{
						var sgList=sp.Data.GroupList;
						int length=sgList.Count;
						// Makes sure loginGrid has one row per group before rows are read by child
						// index.
						menu.updateLoginList(length);
						
						
						// Past the last day the final row stays current; for example, day 9 with 7
						// groups becomes index 6.
						if(loginDay>=length)
						{
							loginDay=(length-1);
						}
						
						int heightAdd=0;
						for(int i=0;i<length;i++)
						{
							var t=menu.loginGrid.transform.GetChild(i);
							// Rows are matched to groups by the 1-based Group number, so row i
							// shows group i+1 whatever the list order.
							var sg=sgList.Find(ac=>
										ac.Group==(i+1));
							var reward=SourceCache<RewardSource>.GetSource(sg.RewardID);
							transToLoginItem(i,t,reward,loginDay);
						    var rewardNum=reward.RewardValueList.Count+reward.RewardItemRewardList.Count;
							// Sums the heights of the rows before the current day so the list can
							// scroll to it. Each such row adds 150, plus 110 per full extra line
							// of five rewards (as transToLoginItem grows the row); for example, 7
							// rewards give 110*((7-1)/5)+150 = 260.
							if(rewardNum>0&&i<loginDay)
							{
								heightAdd+=110*((rewardNum-1)/5)+150;
							}
						}
						// The table is repositioned first, then the scroll view is reset and moved
						// by the summed height so the current day comes into view.
						menu.loginGrid.GetComponent<UITable>().Reposition();
						menu.loginList.GetComponent<UIScrollView>().ResetPosition();
						menu.loginList.GetComponent<UIScrollView>().MoveRelative(new Vector3(0,heightAdd,0));
						
						
						var strSt=TimeUtil.DateToMonthDay(GamerHelper.getStartTime(sp));
						var strEd=TimeUtil.DateToMonthDay(GamerHelper.getEndTime(sp));
						menu.setActiveTime(strSt+"-"+strEd);
						return;
					}
				}
				
				
			}
			//if sp is null or time is over
			menu.showMenu(-1);//show hint
			NGUItools.ShowGameObject(menu.labelCloseActivityHint,true);
			menu.setActiveTime(string.Empty);
			
		}
	}
	
	//do when you get the login reward
	private void OnGetLoginReward(object arg)
	{
		// Claims the reward for the stored login day of the current tab's activity; the RewardGet
		// observer stops the waiting indicator.
		int aID=GamerHelper.getSPActivityID(currentTabIndex);
		WaitingManager.getInstance().StartConnecting();
		DataSender.GetContinuousLoginReward(aID,LocalCache.Gamer.ContinuousLoginDay);
	}
	
	[Observer(NotifyType.ItemListUpdate)]
	public void getGachaRewardDone(GameEvent evt){
		// Acts only on the draw tab. If a claim view was shown, its items are wrapped as
		// ItemReward and listed in the standard reward pop-up.
		if(currentTabIndex!=TAB_GACHA)
			return;
		
		WaitingManager.getInstance().StopConnecting();
		needRefresh=true;
		if(currentGachaData!=null)
		{	
			var items=currentGachaData.RewardList;
			var rList=new List<ItemReward>();
			foreach(var i in items)
			{
				rList.Add(new ItemReward(i));
			}
			
			
			// The pop-up arguments are positional: value rewards, item rewards, a null third slot,
			// and a mark of 0.
			var obs=new List<object>();
			obs.Add(null);
			obs.Add(rList);
			obs.Add(null);
			obs.Add(0);//mark
			MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/rewardBoxControl",obs,true,false);
			// Cleared so that a later item update on this tab does not show the same rewards
			// again.
			currentGachaData=null;
		}
	}
	
	[Observer(NotifyType.RewardGet)]
	public void getRewardDone(GameEvent evt)
	{
		WaitingManager.getInstance().StopConnecting();
		// Argument 0 is a RewardSource ID, whose value and item lists feed the same pop-up layout.
		int id=(int)evt.getArgs()[0];
		var value=SourceCache<RewardSource>.GetSource(id);
		var obs=new List<object>();
		obs.Add(value.RewardValueList);
		obs.Add(value.RewardItemRewardList);
		obs.Add(null);
		obs.Add(0);
		MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/rewardBoxControl",obs,true,false);
		
		// A claim on the draw tab ends the pending draw, which stops the countdown in Update.
		if(currentTabIndex==TAB_GACHA)
			UIDataManager.getInstance().setDaliyGachaTime(DateTime.MaxValue);
		
		if(currentTabIndex==TAB_GACHA||currentTabIndex==TAB_CHARGE||currentTabIndex==TAB_LOGIN)
		{
			needRefresh=true;
		}
		rewardCurrentID=-1;
	}
	
	/// <summary>
	/// Fills one login-day row: the name label, the claim button state relative to the current day,
	/// one slot per reward, and finally a taller background for extra reward lines.
	/// </summary>
	private void transToLoginItem(int index,Transform root, RewardSource src,int nowDay)
	{
		var refrence=root.GetComponent<UIRefrence>();
		var splist=src.Name.Split('·');
		refrence.objs[1].GetComponent<UILabel>().text=src.Name;
		
		var btn=refrence.objs[2];
		var btnRefrence=btn.GetComponent<UIRefrence>();
		// Current day already claimed: greyed, claimed text, no collider. Current day unclaimed:
		// active and clickable. Earlier days: greyed as claimed. Later days: the button is hidden.
		if(index==nowDay&&GamerHelper.checkRewardAlreadyGet(src.RewardID))
		{
			NGUItools.SpriteChangeToGrey(btn);
			btnRefrence.objs[0].GetComponent<UILabel>().text=TxtConstants.TXT_REWARDALREADYGET;
			btn.collider.enabled=false;
		}
		else if(index==nowDay)
		{	
			btn.SetActive(true);
			NGUItools.SpriteChangeToColor(btn,Color.white);
			btn.collider.enabled=true;
			btnRefrence.objs[0].GetComponent<UILabel>().text=TxtConstants.TXT_REWARDGET;
		}
		else if(index<nowDay)
		{
			btn.SetActive(true);
			NGUItools.SpriteChangeToGrey(btn);
			btnRefrence.objs[0].GetComponent<UILabel>().text=TxtConstants.TXT_REWARDALREADYGET;
			btn.collider.enabled=false;
		}
		else
		{
			btn.SetActive(false);
		}
		
		var items=src.RewardItemRewardList;
		var vals=src.RewardValueList;
		if(vals.Count>0)
		{
			
			foreach(var rv in vals)
			{
				// Value rewards use a pooled resItem slot whose sprite is picked by the reward
				// type. Heroes and items below use the same slot with an empty sprite and a pooled
				// icon placed inside objs[1].
				var i=NGUItools.getCacheChild(menu.cacheRoot,menu.resItem);

				var itemRefrence=i.GetComponent<UIRefrence>();
				itemRefrence.objs[0].GetComponent<UILabel>().text="x"+rv.Value;
				i.GetComponent<UISprite>().spriteName=MenuData.ResName[(int)rv.Type];
				i.transform.parent = refrence.objs[0].transform;
				i.transform.localScale = Vector3.one;
				i.transform.localPosition = Vector3.zero;
				
				NGUITools.MarkParentAsChanged(i);
			}
		}
		
		if(items.Count>0)
		{
			
			
			
			// Heroes are laid out before other items, and their icons are tracked in heroCache and
			// equipmentCache so that freeAll can pool them.
			var heroList=ItemHelper.getHeroRewards(items);
			foreach(var item in heroList)
			{
				var i=NGUItools.getCacheChild(menu.cacheRoot,menu.resItem);

				i.transform.localScale = Vector3.one;
				i.transform.localPosition = Vector3.zero;
				var itemRefrence=i.GetComponent<UIRefrence>();
				i.GetComponent<UISprite>().spriteName=string.Empty;
				i.transform.parent = refrence.objs[0].transform;
				i.transform.localScale = Vector3.one;
				i.transform.localPosition = Vector3.zero;

				if(item.Number>1)
				{
					itemRefrence.objs[0].GetComponent<UILabel>().text="x"+item.Number;
				}
				else
				{
					itemRefrence.objs[0].GetComponent<UILabel>().text=string.Empty;
				}
				var hero=HeroHelper.getHeroObjectByReward(item,itemRefrence.objs[1]);
				hero.transform.localScale = Vector3.one;
				hero.transform.localPosition = Vector3.zero;
				heroCache.Add(hero);
				
				NGUITools.MarkParentAsChanged(i);
				
			}
			
			
			var itemList=ItemHelper.getItemRewards(items);
			foreach(var item in itemList)
			{
				var i=NGUItools.getCacheChild(menu.cacheRoot,menu.resItem);

				i.transform.localScale = Vector3.one;
				i.transform.localPosition = Vector3.zero;
				var itemRefrence=i.GetComponent<UIRefrence>();
				i.GetComponent<UISprite>().spriteName=string.Empty;
				i.transform.parent = refrence.objs[0].transform;
				i.transform.localScale = Vector3.one;
				i.transform.localPosition = Vector3.zero;

				if(item.Number>1)
				{
					itemRefrence.objs[0].GetComponent<UILabel>().text="x"+item.Number;
				}
				else
				{
					itemRefrence.objs[0].GetComponent<UILabel>().text=string.Empty;
				}
				var equipment=HeroHelper.getItemObjectByReward(item,itemRefrence.objs[1]);
				equipment.transform.localScale = Vector3.one;
				equipment.transform.localPosition = Vector3.zero;
				equipmentCache.Add(equipment);
				
				NGUITools.MarkParentAsChanged(i);
				
			}
		}
		
		refrence.objs[0].GetComponent<UIGrid>().repositionNow=true;
		
		// Each line holds five rewards, and every line after the first adds 110 to the row sprite
		// height. For example, 11 rewards give (11-1)/5 = 2 extra lines, so the height grows by
		// 220; with no rewards the result is 0.
		int nowHeight=Mathf.Max(((vals.Count+items.Count)-1)/5,0);
		
		root.GetComponent<UISprite>().height+=nowHeight*110;
	}
	
	//get gacha infomation
	private void initGacha(DailyGachaData gachaData)
	{
		if(menu!=null)
		{
			var aID=GamerHelper.getSPActivityID(currentTabIndex);
			var src=SourceCache<SpecialActivitySource>.GetSource(aID);
			
			menu.setTitle(src.Name);
			
			// An unclaimed draw result shows the claim view with its items. A null or already
			// claimed result shows the draw view.
			if(gachaData!=null&&!gachaData.HasRewarded)
			{
				
				menu.LuckyRootGacha.transform.localPosition=new Vector3(0,3000,0);
				menu.LuckyRootGet.transform.localPosition=Vector3.zero;
				
				transToGetGacha(gachaData);
				
				var sp=LocalCache.SpecialActivityList.Find(a=>a.SpecialActivityID==aID);
				if(sp!=null)
				{
					var strSt=TimeUtil.DateToMonthDay(GamerHelper.getStartTime(sp));
					var strEd=TimeUtil.DateToMonthDay(GamerHelper.getEndTime(sp));
					menu.setActiveTime(strSt+"-"+strEd);
				}
				else
				{
					menu.setActiveTime(string.Empty);
				}
				// The claim button argument is the activity ID as a string, parsed back in
				// onGachaGetClick.
				menu.btnGachaGet.GetComponent<UIButtonMessageWithArg>().args=aID+string.Empty;
				currentGachaData=gachaData;
			}
			else
			{
				menu.LuckyRootGacha.transform.localPosition=Vector3.zero;
				menu.LuckyRootGet.transform.localPosition=new Vector3(0,3000,0);
				//normal gacha
				var sp=LocalCache.SpecialActivityList.Find(a=>a.SpecialActivityID==aID);
				if(sp!=null)
				{
					if(LocalCache.Server.ServerTime.CompareTo(GamerHelper.getEndTime(sp))<=0)
					{
						if(LocalCache.Server.ServerTime.CompareTo(GamerHelper.getStartTime(sp))>=0)
						{
							
							// The draw view previews the rewards of the first group's reward
							// source only.
							var sg=sp.Data.GroupList[0];
							var src2=SourceCache<RewardSource>.GetSource(sg.RewardID);
							transToGacha(src2);
							
							var strSt=TimeUtil.DateToMonthDay(GamerHelper.getStartTime(sp));
							var strEd=TimeUtil.DateToMonthDay(GamerHelper.getEndTime(sp));
							menu.setActiveTime(strSt+"-"+strEd);
							menu.btnGacha.GetComponent<UIButtonMessageWithArg>().args=sp.SpecialActivityID+string.Empty;
							
							// A claimed result leaves the draw button greyed and unclickable.
							if(gachaData!=null&&gachaData.HasRewarded)
							{
								NGUItools.SpriteChangeToGrey(menu.btnGacha);
								menu.btnGacha.collider.enabled=false;
							}
							else
							{
								NGUItools.SpriteChangeToColor(menu.btnGacha,Color.white);
								menu.btnGacha.collider.enabled=true;
							}
							return;
						}
					}
					
				}
				//if sp is null or time is over
				menu.showMenu(-1);//show hint
				NGUItools.ShowGameObject(menu.labelCloseActivityHint,true);
				menu.setActiveTime(string.Empty);
			}
			
		}
	}
	
	//translate reward information
	private void transToGacha(RewardSource src)
	{
		// Same slot filling as transToLoginItem, but parented to LuckyGrid, which freeAll empties
		// on every rebuild.
		var items=src.RewardItemRewardList;
		var vals=src.RewardValueList;
		if(vals.Count>0)
		{
			
			foreach(var rv in vals)
			{
				var i=NGUItools.getCacheChild(menu.cacheRoot,menu.resItem);
				
				var itemRefrence=i.GetComponent<UIRefrence>();
				itemRefrence.objs[0].GetComponent<UILabel>().text="x"+rv.Value;
				i.GetComponent<UISprite>().spriteName=MenuData.ResName[(int)rv.Type];
				i.transform.parent = menu.LuckyGrid.transform;
				i.transform.localScale = Vector3.one;
				i.transform.localPosition = Vector3.zero;
				
				NGUITools.MarkParentAsChanged(i);
			}
		}
		
		if(items.Count>0)
		{
			
			
			
			var heroList=ItemHelper.getHeroRewards(items);
			foreach(var item in heroList)
			{
				var i=NGUItools.getCacheChild(menu.cacheRoot,menu.resItem);
				
				i.transform.localScale = Vector3.one;
				i.transform.localPosition = Vector3.zero;
				var itemRefrence=i.GetComponent<UIRefrence>();
				i.GetComponent<UISprite>().spriteName=string.Empty;
				i.transform.parent = menu.LuckyGrid.transform;
				i.transform.localScale = Vector3.one;
				i.transform.localPosition = Vector3.zero;
				
				if(item.Number>1)
				{
					itemRefrence.objs[0].GetComponent<UILabel>().text="x"+item.Number;
				}
				else
				{
					itemRefrence.objs[0].GetComponent<UILabel>().text=string.Empty;
				}
				var hero=HeroHelper.getHeroObjectByReward(item,itemRefrence.objs[1]);
				hero.transform.localScale = Vector3.one;
				hero.transform.localPosition = Vector3.zero;
				heroCache.Add(hero);
				
				NGUITools.MarkParentAsChanged(i);
				
			}
			
			
			var itemList=ItemHelper.getItemRewards(items);
			foreach(var item in itemList)
			{
				var i=NGUItools.getCacheChild(menu.cacheRoot,menu.resItem);
				
				i.transform.localScale = Vector3.one;
				i.transform.localPosition = Vector3.zero;
				var itemRefrence=i.GetComponent<UIRefrence>();
				i.GetComponent<UISprite>().spriteName=string.Empty;
				i.transform.parent = menu.LuckyGrid.transform;
				i.transform.localScale = Vector3.one;
				i.transform.localPosition = Vector3.zero;
				
				if(item.Number>1)
				{
					itemRefrence.objs[0].GetComponent<UILabel>().text="x"+item.Number;
				}
				else
				{
					itemRefrence.objs[0].GetComponent<UILabel>().text=string.Empty;
				}
				var equipment=HeroHelper.getItemObjectByReward(item,itemRefrence.objs[1]);
				equipment.transform.localScale = Vector3.one;
				equipment.transform.localPosition = Vector3.zero;
				equipmentCache.Add(equipment);
				
				NGUITools.MarkParentAsChanged(i);
				
			}
		}
		
		menu.LuckyGrid.GetComponent<UIGrid>().repositionNow=true;
	}
	
	//got reward which is gacha
	private void onGachaClick(object arg){
		// Requests a draw and marks that the result pop-up should appear when the following query
		// reply arrives.
		int aID=int.Parse((string)arg);
		WaitingManager.getInstance().StartConnecting();
		DataSender.DailyGacha(aID);
		isShowEfx=true;
	}
	
	//get pop win of daily gacha
	private void onGachaGetClick(object arg){
		// Claims the pending draw. The reply reaches getRewardDone and getGachaRewardDone, which
		// show the pop-ups and clear the countdown.
		int aID=int.Parse((string)arg);
		WaitingManager.getInstance().StartConnecting();
		DataSender.GetDailyGachaReward(aID);
	}
	
	//translate the daily gacha to UI items
	private void transToGetGacha(DailyGachaData src)
	{
		
		// Converts the draw's reward entries to ItemReward, splits them into heroes and items, and
		// places them in LuckyGetGrid. An empty list leaves the grid and the claim button
		// untouched.
		if(src.RewardList.Count>0)
		{
			
			
			var cItems=src.RewardList;
			var items=new List<ItemReward>();
			
			foreach(var i in cItems)
			{
				items.Add(new ItemReward(i));
			}
			
			
			var heroList=ItemHelper.getHeroRewards(items);
			foreach(var item in heroList)
			{
				var i=NGUItools.getCacheChild(menu.cacheRoot,menu.resItem);
				
				i.transform.localScale = Vector3.one;
				i.transform.localPosition = Vector3.zero;
				var itemRefrence=i.GetComponent<UIRefrence>();
				i.GetComponent<UISprite>().spriteName=string.Empty;
				i.transform.parent = menu.LuckyGetGrid.transform;
				i.transform.localScale = Vector3.one;
				i.transform.localPosition = Vector3.zero;
				
				if(item.Number>1)
				{
					itemRefrence.objs[0].GetComponent<UILabel>().text="x"+item.Number;
				}
				else
				{
					itemRefrence.objs[0].GetComponent<UILabel>().text=string.Empty;
				}
				var hero=HeroHelper.getHeroObjectByReward(item,itemRefrence.objs[1]);
				hero.transform.localScale = Vector3.one;
				hero.transform.localPosition = Vector3.zero;
				heroCache.Add(hero);
				
				NGUITools.MarkParentAsChanged(i);

			}
			
			
			var itemList=ItemHelper.getItemRewards(items);
			foreach(var item in itemList)
			{
				var i=NGUItools.getCacheChild(menu.cacheRoot,menu.resItem);
				
				i.transform.localScale = Vector3.one;
				i.transform.localPosition = Vector3.zero;
				var itemRefrence=i.GetComponent<UIRefrence>();
				i.GetComponent<UISprite>().spriteName=string.Empty;
				i.transform.parent = menu.LuckyGetGrid.transform;
				i.transform.localScale = Vector3.one;
				i.transform.localPosition = Vector3.zero;
				
				if(item.Number>1)
				{
					itemRefrence.objs[0].GetComponent<UILabel>().text="x"+item.Number;
				}
				else
				{
					itemRefrence.objs[0].GetComponent<UILabel>().text=string.Empty;
				}
				var equipment=HeroHelper.getItemObjectByReward(item,itemRefrence.objs[1]);
				equipment.transform.localScale = Vector3.one;
				equipment.transform.localPosition = Vector3.zero;
				equipmentCache.Add(equipment);
				
				NGUITools.MarkParentAsChanged(i);
				
			}
			
			menu.LuckyGetGrid.GetComponent<UIGrid>().repositionNow=true;
			
			// Claiming is possible only once GetTime is earlier than server time. Until then the
			// button is grey and the next-claim hint is shown, and Update enables the button when
			// the countdown runs out.
			if(src.GetTime.CompareTo(LocalCache.Server.ServerTime)<0)
			{
				NGUItools.SpriteChangeToColor(menu.btnGachaGet,Color.white);
				NGUItools.ShowGameObject(menu.labelGachaNextHint,false);
				menu.btnGachaGet.collider.enabled=true;
			}
			else
			{
				NGUItools.SpriteChangeToGrey(menu.btnGachaGet);
				NGUItools.ShowGameObject(menu.labelGachaNextHint,true);
				menu.btnGachaGet.collider.enabled=false;
			}
		}
	}
	
	//when the gacha is active to get item 
	private void gachaActiveGet()
	{
		
		// The collider doubles as the state flag, so repeated per-second calls do not recolour a
		// button that is already enabled.
		if(!menu.btnGachaGet.collider.enabled)
		{
			//reinit gacha and change btn 
			NGUItools.SpriteChangeToColor(menu.btnGachaGet,Color.white);
			NGUItools.ShowGameObject(menu.labelGachaNextHint,false);
			menu.btnGachaGet.collider.enabled=true;
		}
	}
	
	//init charge data
	private void initCharge()
	{
		if(menu!=null)
		{
			// The scroll resets first so the rows rebuilt below are shown from the top.
			menu.chargeList.GetComponent<UIScrollView>().ResetPosition();

			var aID=GamerHelper.getSPActivityID(currentTabIndex);
			var src=SourceCache<SpecialActivitySource>.GetSource(aID);
			
			menu.setTitle(src.Name);
			
			var sp=LocalCache.SpecialActivityList.Find(a=>a.SpecialActivityID==aID);
			if(sp!=null)
			{
				if(LocalCache.Server.ServerTime.CompareTo(GamerHelper.getEndTime(sp))<=0)
				{
					if(LocalCache.Server.ServerTime.CompareTo(GamerHelper.getStartTime(sp))>=0)
					{
						// One row per group, read back by child index in the loop.
						menu.updateChargeList(sp.Data.GroupList.Count);
						
						var gList=sp.Data.GroupList;
						int length=gList.Count;
						
						// maxNum keeps the highest progress any group reports and is shown as the
						// top-up total. reallyCharge counts rows that transToCharge hid because
						// their reward was claimed.
						int maxNum=0;
						int reallyCharge=0;
						for(int i=0;i<length;i++)
						{
							var child=menu.chargeGrid.transform.GetChild(i);
							var src2=SourceCache<RewardSource>.GetSource(gList[i].RewardID);
							int num=transToCharge(i,child,gList[i],sp);
							if(num>maxNum)
								maxNum=num;
							if(!child.gameObject.active)
							{
								reallyCharge++;
							}
						}
						
						// When every row is hidden, for example 3 of 3 claimed, the all-done hint
						// replaces the progress label.
						if(reallyCharge>=length)
						{
							NGUItools.ShowGameObject(menu.ChargeHintLabel,true);
							NGUItools.ShowGameObject(menu.ChargeResLabel,false);
						}
						else
						{
							NGUItools.ShowGameObject(menu.ChargeHintLabel,false);
							NGUItools.ShowGameObject(menu.ChargeResLabel,true);
						}
						
						menu.chargeGrid.GetComponent<UITable>().repositionNow=true;
						var strSt=TimeUtil.DateToMonthDay(GamerHelper.getStartTime(sp));
						var strEd=TimeUtil.DateToMonthDay(GamerHelper.getEndTime(sp));
						menu.setActiveTime(strSt+"-"+strEd);
						menu.setChargeNum(maxNum+string.Empty);
						return;
					}
				}
				
				
			}
			//if sp is null or time is over
			menu.showMenu(-1);//show hint
			NGUItools.ShowGameObject(menu.labelCloseActivityHint,true);
			menu.setActiveTime(string.Empty);
		}
	}
	
	//got reward which is charge
	private void onChargeGetClick(object arg)
	{
		// The button argument is the group number set in transToCharge; the request is sent for
		// the current tab's activity.
		int aID=GamerHelper.getSPActivityID(currentTabIndex);
		var src=SourceCache<SpecialActivitySource>.GetSource(aID);
		int groupNum=int.Parse((string)arg);
		WaitingManager.getInstance().StartConnecting();
		DataSender.GetSpecialActivityReward(src.SpecialActivityID,groupNum);
	}
	
	//deal charge UI
	private int transToCharge(int index,Transform root,SpecialActivityGroup group,SpecialActivity sp)
	{
		// Fills one top-up milestone row and returns the player's progress for it. Progress is the
		// first objective status in the player's record for this activity and group.
		int maxNum=0;
		
		Debug.Log("SpecialActivityGroup:"+group.Group);
		var src=SourceCache<RewardSource>.GetSource(group.RewardID);
		
		var objective=sp.Data.ObjectiveList.Find(o=>o.Group==group.Group);
		
		var refrence=root.GetComponent<UIRefrence>();
		
		var gasAct=LocalCache.Gamer.SpecialActivityData;
		var spPro=gasAct.ProgressList.Find(s=>s.SourceID==sp.SpecialActivityID&&s.Group==group.Group);
		var maxStatus=objective.MaxStatus;
		// With no record, the full target remains and progress is 0. A non-negative status gives
		// remaining = target minus status, floored at 0; for example, target 600 and status 250
		// leave 350. Otherwise the milestone counts as complete, with progress equal to the
		// target.
		if(spPro==null)
		{
			maxStatus=objective.MaxStatus;
		}
		else if(spPro!=null&&spPro.ObjectiveList.Count>0&&spPro.ObjectiveList[0].Status>=0)
		{
			
			maxNum=spPro.ObjectiveList[0].Status;
			maxStatus=Mathf.Max(0,objective.MaxStatus-spPro.ObjectiveList[0].Status);
		}
		else
		{
			maxNum=objective.MaxStatus;
			maxStatus=0;//order complete
		}
		
		//reinit ui
		if(maxStatus>0)
		{
			refrence.objs[1].GetComponent<UILabel>().text=""+maxStatus;
			NGUItools.ShowGameObject(refrence.objs[3],false);
			NGUItools.ShowGameObject(refrence.objs[4],true);
		}
		else
		{
			refrence.objs[1].GetComponent<UILabel>().text=""+objective.MaxStatus;
			NGUItools.ShowGameObject(refrence.objs[4],false);
			NGUItools.ShowGameObject(refrence.objs[3],true);
		}
		
		refrence.objs[2].GetComponent<UIButtonMessageWithArg>().args=""+group.Group;
		
		
		var rHistory=LocalCache.Gamer.RewardHistoryList.Find(r=>r.RewardID==src.RewardID);
		var reward=SourceCache<RewardSource>.GetSource(src.RewardID);
		var btn=refrence.objs[2];
		var btnRefrence=btn.GetComponent<UIRefrence>();
		// Target reached and claimable: clickable button. Target reached but not claimable: the
		// row is hidden and returned early without reward slots, and initCharge counts it as
		// claimed. Target not reached: greyed button that still shows the claim text.
		if(maxStatus<=0&&GamerHelper.checkRewardCanGet(src.RewardID))
		{
			NGUItools.SpriteChangeToColor(btn,Color.white);
			btn.collider.enabled=true;
			btnRefrence.objs[0].GetComponent<UILabel>().text=TxtConstants.TXT_REWARDGET;
		}
		else
		{
			if(maxStatus<=0)
			{
				NGUItools.SpriteChangeToGrey(btn);
				btnRefrence.objs[0].GetComponent<UILabel>().text=TxtConstants.TXT_REWARDALREADYGET;
				btn.collider.enabled=false;
				root.gameObject.SetActive(false);
				return maxNum;
			}
			else
			{
				btnRefrence.objs[0].GetComponent<UILabel>().text=TxtConstants.TXT_REWARDGET;
				NGUItools.SpriteChangeToGrey(btn);
				btn.collider.enabled=false;
			}
		}
		
		var items=src.RewardItemRewardList;
		var vals=src.RewardValueList;
		if(vals.Count>0)
		{
			
			foreach(var rv in vals)
			{
				var i=NGUItools.getCacheChild(menu.cacheRoot,menu.resItem);

				var itemRefrence=i.GetComponent<UIRefrence>();
				itemRefrence.objs[0].GetComponent<UILabel>().text="x"+rv.Value;
				i.GetComponent<UISprite>().spriteName=MenuData.ResName[(int)rv.Type];
				i.transform.parent = refrence.objs[0].transform;
				i.transform.localScale = Vector3.one;
				i.transform.localPosition = Vector3.zero;
				
				NGUITools.MarkParentAsChanged(i);
			}
		}
		
		if(items.Count>0)
		{
			
			
			
			var heroList=ItemHelper.getHeroRewards(items);
			foreach(var item in heroList)
			{
				var i=NGUItools.getCacheChild(menu.cacheRoot,menu.resItem);

				i.transform.localScale = Vector3.one;
				i.transform.localPosition = Vector3.zero;
				var itemRefrence=i.GetComponent<UIRefrence>();
				i.GetComponent<UISprite>().spriteName=string.Empty;
				i.transform.parent = refrence.objs[0].transform;
				i.transform.localScale = Vector3.one;
				i.transform.localPosition = Vector3.zero;

				if(item.Number>1)
				{
					itemRefrence.objs[0].GetComponent<UILabel>().text="x"+item.Number;
				}
				else
				{
					itemRefrence.objs[0].GetComponent<UILabel>().text=string.Empty;
				}
				var hero=HeroHelper.getHeroObjectByReward(item,itemRefrence.objs[1]);
				hero.transform.localScale = Vector3.one;
				hero.transform.localPosition = Vector3.zero;
				heroCache.Add(hero);
				
				NGUITools.MarkParentAsChanged(i);
				
			}
			
			
			var itemList=ItemHelper.getItemRewards(items);
			foreach(var item in itemList)
			{
				var i=NGUItools.getCacheChild(menu.cacheRoot,menu.resItem);

				i.transform.localScale = Vector3.one;
				i.transform.localPosition = Vector3.zero;
				var itemRefrence=i.GetComponent<UIRefrence>();
				i.GetComponent<UISprite>().spriteName=string.Empty;
				i.transform.parent = refrence.objs[0].transform;
				i.transform.localScale = Vector3.one;
				i.transform.localPosition = Vector3.zero;

				if(item.Number>1)
				{
					itemRefrence.objs[0].GetComponent<UILabel>().text="x"+item.Number;
				}
				else
				{
					itemRefrence.objs[0].GetComponent<UILabel>().text=string.Empty;
				}
				var equipment=HeroHelper.getItemObjectByReward(item,itemRefrence.objs[1]);
				equipment.transform.localScale = Vector3.one;
				equipment.transform.localPosition = Vector3.zero;
				equipmentCache.Add(equipment);
				
				NGUITools.MarkParentAsChanged(i);
				
			}
		}
		refrence.objs[0].GetComponent<UIGrid>().repositionNow=true;
		
		// Same five-per-line height growth as the login rows.
		int nowHeight=Mathf.Max(((vals.Count+items.Count)-1)/5,0);
		root.GetComponent<UISprite>().height+=nowHeight*110;

		return maxNum;
	}
	
	//tge reward for first buy 
	private void initReward()
	{
		if(menu!=null)
		{
			// bagIcon supplies the atlases that transToReward picks from, so it is read before any
			// row is filled.
			if(menu.getBagIcon() != null){
				this.bagIcon = menu.getBagIcon().GetComponent<RewardBagIconPrefab>();
			}
			// The title follows the tab, as initRank's does: the tab's own activity (9 in the ID group).
			var tabSrc=SourceCache<SpecialActivitySource>.GetSource(GamerHelper.getSPActivityID(currentTabIndex));
			menu.setTitle(tabSrc!=null?tabSrc.Name:string.Empty);
			
			// Lists every special activity not assigned to a tab, ordered by Priority through
			// SortComparator, and skips those whose config has IsDisplay false. Each one gets a
			// pooled row under rewardGrid, named by its list index.
			var spList=GamerHelper.getAllSPActivityIDGroup();
			var actList=LocalCache.SpecialActivityList.ToList().FindAll(a=>!spList.Contains(a.SpecialActivityID));
			actList.Sort(new SortComparator<SpecialActivity,int>
			             (ac=>ac.Priority,true));
			
			int length=actList.Count;
			int timeRewardNum=0;
			for(int i=0;i<length;i++)
			{
				var src=actList[i];
				var srcConfig=SourceCache<SpecialActivitySource>.GetSourceList().ToList().Find(a=>a.SpecialActivityID==src.SpecialActivityID);
				if(!srcConfig.IsDisplay)
				{
					continue;
				}
				
				timeRewardNum++;
				var item=NGUItools.getCacheChild(menu.cacheRewardRoot,menu.rewardItem);
				item.transform.name=i+string.Empty;
				item.transform.parent=menu.rewardGrid.transform;
				item.transform.localScale=new Vector3(1f,1f,1f);
				transToReward(item.transform,src);
				NGUITools.MarkParentAsChanged(item);
			}
			
			
			menu.rewardGrid.repositionNow=true;
			
			
			
			isRewardInited=true;
			
			// The empty hint shows only when no activity passed the display filter.
			if(timeRewardNum>0)
				NGUItools.ShowGameObject(menu.hintReward,false);
			else
			{
				NGUItools.ShowGameObject(menu.hintReward,true);
			}
		}
	}
	
	//init reward ui
	private void transToReward(Transform obj,SpecialActivity src)
	{
		
		// Picks the atlas named rewardBag plus the activity's source ID, falling back to the first
		// atlas, and shows its bag sprite.
		var refrence=obj.GetComponent<UIRefrence>();
		int sourceID=src.Data.SourceID;
		
		UIAtlas useAtals=bagIcon.atlasPrefab[0];
		foreach(var atlas in bagIcon.atlasPrefab)
		{
			if(atlas.name.Equals("rewardBag" + sourceID))
			{
				useAtals=atlas;
				break;
			}
		}
		refrence.objs[1].GetComponent<UISprite>().atlas=useAtals;
		refrence.objs[1].GetComponent<UISprite>().spriteName="bag";
		
		// The claim argument has the form activityID-group, for example 1203-2, which
		// onRewardClick splits on the hyphen.
		string preVal=src.Data.SpecialActivityID+string.Empty;
		var spList=src.Data.GroupList.ToList();
		// A group whose reward is in the player's pending reward list and claimable makes the
		// button active. Otherwise a group found in the reward history shows a greyed claimed
		// button, and with neither the button is hidden.
		var sgp=spList.Find(a=>LocalCache.Gamer.RewardList.Has(r=>r.RewardID==a.RewardID));
		
		var txt=refrence.objs[0].GetComponentInChildren<UILabel>();
		txt.text=TxtConstants.TXT_REWARDGET;
		if(sgp!=null&&GamerHelper.checkRewardCanGet(sgp.RewardID))
		{
			NGUItools.ShowGameObject(refrence.objs[0],true);
			NGUItools.SpriteChangeToColor(refrence.objs[0],Color.white);
			refrence.objs[0].collider.enabled=true;
			refrence.objs[0].GetComponent<UIButtonMessageWithArg>().args=preVal+"-"+sgp.Group;
		}
		else
		{
			sgp=spList.Find(a=>LocalCache.Gamer.RewardHistoryList.Has(r=>r.RewardID==a.RewardID));
			if(sgp!=null&&GamerHelper.checkRewardAlreadyGet(sgp.RewardID,true))
			{
				NGUItools.ShowGameObject(refrence.objs[0],true);
				NGUItools.SpriteChangeToGrey(refrence.objs[0]);
				txt.text=TxtConstants.TXT_REWARDALREADYGET;
			
				refrence.objs[0].collider.enabled=false;
			}
			else
			{
				NGUItools.ShowGameObject(refrence.objs[0],false);
				refrence.objs[0].collider.enabled=false;
			}
		}
		
	}
	
	//get rule pop
	private void onRuleClick(object arg)
	{
		// Defaults to the login rule text; the top-up and draw tabs swap in their own keys.
		var txt = new RuleTxt(LanguageCache.Get("rules-activity7-title"), LanguageCache.Get("rules-activity7-content"));
		if(currentTabIndex==TAB_CHARGE)
		{
			txt = new RuleTxt(LanguageCache.Get("rules-activity10-title"), LanguageCache.Get("rules-activity10-content"));
		}
		else if(currentTabIndex==TAB_GACHA)
		{
			txt = new RuleTxt(LanguageCache.Get("rules-activity8-title"), LanguageCache.Get("rules-activity8-content"));
		}
		
		MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/arenaRuleControl",txt,false,false);
	}
	
	//get rank pop
	private void onRankClick(object arg)
	{
		UIDataManager.getInstance().getMainMenu().OnChargeRankClick(null);
	}	
	
	//init ui tab
	private void initTabView()
	{
		// Full rebuild of the current tab: return pooled objects and reward rows, refresh which
		// tabs are visible, fall back to the first open tab if needed, show that tab's body and
		// move the highlight under its button.
		if(menu!=null)
		{
			freeAll();
			//clean rewards
			NGUItools.freeCacheChildern(menu.rewardGrid.gameObject,menu.cacheRewardRoot);
			
			updateActivityOpen();
			
			// Index 4 is never checked here, so the reward-bag tab is kept even when no activity
			// check passes.
			if(currentTabIndex<4&&!checkActivityIsOpen(currentTabIndex))
			{
				currentTabIndex=getFirstActivityOpen();
			}
			menu.showMenu(currentTabIndex);
			
			if(selectEfx==null)
				selectEfx=UnityEngine.Object.Instantiate(Resources.Load("FX/iconActiveSPSelect")) as GameObject;	
			// Reparenting instead of recreating keeps a single highlight instance.
			selectEfx.transform.parent=menu.tabButton[currentTabIndex].transform;
			selectEfx.transform.localPosition=new Vector3(0,0,0);
			selectEfx.transform.localScale=Vector3.one;
			
				
			// The closed hint is hidden up front; the init methods show it again only for a
			// missing or out-of-date activity.
			NGUItools.ShowGameObject(menu.labelCloseActivityHint,false);
			if(currentTabIndex==TAB_REWARD)
			{
				initReward();
				
				NGUItools.ShowGameObject(menu.rootRule,false);
			}
			else if(currentTabIndex==TAB_RANK)
			{
				initRank();
				
				NGUItools.ShowGameObject(menu.rootRule,false);
			}
			else
			{
				NGUItools.ShowGameObject(menu.rootRule,true);
				if(currentTabIndex==TAB_LOGIN)
				{
					initLogin();
					
					
				}
				else if(currentTabIndex==TAB_CHARGE)
				{
					initCharge();
					
				}
				else if(currentTabIndex==TAB_GACHA)
				{
					// The draw tab is filled asynchronously: the reply arrives in QueryGachaDone,
					// which calls initGacha.
					int aID=GamerHelper.getSPActivityID(currentTabIndex);
					WaitingManager.getInstance().StartConnecting();
					DataSender.QueryGacha(aID);
				}
			}
			
		}
	}
	
	//Good gacha init
	[Observer(NotifyType.SpecialActivityQueryDailyGacha)]
	public void QueryGachaDone(GameEvent evt)
	{
		// Resets the pending claim time, then uses the first draw not yet claimed: its GetTime
		// drives the countdown in Update, and initGacha shows the claim view.
		WaitingManager.getInstance().StopConnecting();
		
		var list=(List<DailyGachaData>)evt.getArgs()[0];
		if(list.Count>0)
		{
			UIDataManager.getInstance().setDaliyGachaTime(DateTime.MaxValue);
			DailyGachaData dg=null;
			foreach(var gacha in list)
			{
				dg=gacha;
				if(gacha.HasRewarded==false)
				{
					UIDataManager.getInstance().setDaliyGachaTime(gacha.GetTime);
					initGacha(gacha);
					// After a fresh draw, the first reward entry is shown in the draw pop-up, and
					// LuckyGetGrid stays hidden until onRewardBack runs when that pop-up calls
					// back.
					if(isShowEfx)
					{
						isShowEfx = false;
						if(gacha.RewardList.Count>0)
						{
							var itemInfo = gacha.RewardList[0];
							List<object> arg2 = new List<object>();
							arg2.Add(itemInfo);
							arg2.Add(new OnEvent(onRewardBack));
							MainUIManager.getInstence().createPopWindows("prefabs/menuControl/PopDailyGachaRewardcControl",arg2,true,false);
							menu.LuckyGetGrid.gameObject.SetActive(false);
						}
					}
					return;
				}
			}
			
			//出现时间在今天
			if(dg!=null &&  TimeUtil.IsToday(dg.CreateTime))
			{
				initGacha(dg);
			}
			else
			{
				initGacha(null);//have reward but not today
			}
			
			
		}
		else
		{
			// An empty list also shows the clickable draw view, provided the activity is within
			// its dates.
			initGacha(null);
		}
			
	}
	
	private void onRewardBack(object arg)
	{
		menu.LuckyGetGrid.gameObject.SetActive(true);
	}
	
	//do when you get good gacha reward
	[Observer(NotifyType.SpecialActivityDailyGacha)]
	public void GachaDone(GameEvent evt){
		// A draw reply only flags a rebuild; the query sent by that rebuild supplies the result
		// that QueryGachaDone shows while isShowEfx is set.
		WaitingManager.getInstance().StopConnecting();
		needRefresh=true;
	}
	
	//do when you get other reward
	[Observer(NotifyType.SpecialActivityUpdate)]
	public void QueryRewardDone(GameEvent evt){
	
		WaitingManager.getInstance().StopConnecting();
		
		needRefresh=true;
		
	}
	
	//init ui data
	private void initData()
	{
		// First pass before server data arrives: clears pooled objects and sets the tab buttons
		// from what is already cached.
		if(menu!=null)
		{
			freeAll();
			updateActivityOpen();
		}
	}
	
	//after open ui
	private void onOpenCompleted(GameObject go)
	{
		initData();
		WaitingManager.getInstance().StartConnecting();
		// Shows the waiting indicator while the activity query is out; the observer that handles
		// the reply stops it and flags the first full rebuild.
		DataSender.QuerySpecialActivity(-1);
	}

	//init ui and bind event
	private void onInstantiated(GameObject window){
		// Every menu callback routes back to this class as an OnEvent handler. MenuLoaded is set
		// after menu is assigned, so Update only ever works on a wired menu.
		this.window = window;

		if(this.window != null){
			menu = this.window.GetComponent<UIActiveSPMenu>();
			
			
			//set close button
			menu.registerCloseButton(new OnEvent(close));
			
			//set tab button
			menu.registerTabButton(new OnEvent(onTabClick));
			
			menu.registerRewardButton(new OnEvent(onRewardClick));
			
			menu.registerShowRewardClick(new OnEvent(onShowRewardClick));
			
			menu.registerLoginGetButton(new OnEvent(OnGetLoginReward));
			
			menu.registerGachaClick(new OnEvent(onGachaClick));
			
			menu.registerGachaGetClick(new OnEvent(onGachaGetClick));
			
			menu.registerChargeClick(new OnEvent(onChargeGetClick));
			
			menu.registerRuleClick(new OnEvent(onRuleClick));
			
			menu.registerRankClick(new OnEvent(onRankClick));

			MenuLoaded=true;
			
			menu.setGachaGetTimeTxt(string.Empty);
		}
	}
	
	private void onShowRewardClick(object arg)
	{
		// Previews a reward source by ID in the reward pop-up, with a fifth argument supplying the
		// hint text.
		int aID=int.Parse((string)arg);
		var value=SourceCache<RewardSource>.GetSource(aID);
		var obs=new List<object>();
		obs.Add(value.RewardValueList);
		obs.Add(value.RewardItemRewardList);
		obs.Add(null);
		obs.Add(0);
		obs.Add(TxtConstants.TXT_HINTREWARD);
		MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/rewardBoxControl",obs,true,false);
	}
	
	//reward button event
	private void onRewardClick(object arg){
	
		// Parses activityID-group and finds that group's reward in the player's pending reward
		// list. The claim request is sent only when that reward is found, and rewardCurrent keeps
		// a deep copy of it.
		string preData=(string)arg;
		
		Debug.Log("onRewardClick:"+preData);
		
		var aID=preData.Split('-');
		int activeID=int.Parse(aID[0]);
		int groupNum=int.Parse(aID[1]);
		rewardCurrent=null;
		var sp=LocalCache.SpecialActivityList.Find(s=>s.SpecialActivityID==activeID);
		if(sp!=null)
		{
			var group=sp.Data.GroupList.Find(g=>g.Group==groupNum);
			if(group!=null)
			{
				var r=LocalCache.Gamer.RewardList.Find(r1=>r1.RewardID==group.RewardID);
				if(r!=null)
				{
					rewardCurrent=r.DeepClone<Reward>();
				}
				
			}
		}
		
		//init reward
		if(rewardCurrent!=null)
		{
			WaitingManager.getInstance().StartConnecting();
			DataSender.GetSpecialActivityReward(activeID,groupNum);
		}
	}
	
	//init show tabs
	private void onTabClick(object arg)
	{
	
		// The argument is the tab index as a string.
		if(arg!=null){
			string preData=(string)arg;
			int tabIndex = int.Parse(preData);
			showTablist(tabIndex);
		}
	}
	
	//open tab
	protected void showTablist(int index)
	{
		if(menu != null){
			// Clicking the tab already shown does nothing; any other tab only sets the refresh
			// flag, so the switch happens on the next Update.
			if(currentTabIndex == index){
				return;
			}
			this.currentTabIndex = index;
			updateTablist(index);
		}
	}
	
	//refresh tab
	protected void updateTablist(int index)
	{
		if(menu != null){
			this.needRefresh=true;
		}
	}
	
	//refresh reward
	[Observer(NotifyType.RewardRemoveDone)]
	public void refreshReward(GameEvent evt)
	{
		// Runs after a reward is removed from the pending list: it shows a pop-up for the reward
		// whose source ID is argument 0, flags a rebuild and broadcasts CheckOnlineReward to other
		// listeners.
		WaitingManager.getInstance().StopConnecting();
		
		int id=(int)evt.getArgs()[0];
		
		var value=SourceCache<RewardSource>.GetSource(id);
		var obs=new List<object>();
		obs.Add(value.RewardValueList);
		obs.Add(value.RewardItemRewardList);
		obs.Add(null);
		obs.Add(0);
		MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/rewardBoxControl",obs,true,false);
		needRefresh=true;
		
		ClientNotifier.Instance().NotifyAll(NotifyType.CheckOnlineReward,null);
	}
}
