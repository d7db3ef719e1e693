/*
 * Shows one legend's campaign map as a stacked menu and claims one finished campaign chest from
 * the server. open reads the legend ID and an optional background window from its argument list,
 * then loads the "legendMap" asset bundle. When the bundle arrives, it instantiates that legend's
 * map under the anchor, gives the map holder its callbacks and sets the number of challenges left.
 * CheckClaimReward then plays the chest animation of the first unrewarded campaign and sends the
 * open request. The reply comes back through the LegendOpenCampaignChest notification to
 * OnChestOpen, which shows the reward pop-up and rebuilds the map.
 */
using UnityEngine;
using CYMEZO;
using System.Collections.Generic;
using CYMEZO.Game;
using OBRONEX.BundleManager;
using DrasaNia.Framework;
using CYMEZO.UIData;
using System.Linq;

namespace view.ui{
	public class LegendMapManager:NUIManager{

		/// <summary>
		/// Map instance created from the bundle in open. It is destroyed immediately in destory and
		/// rebuilt through its LegendMapHolder after a chest is claimed.
		/// </summary>
		private GameObject map;
		/// <summary>
		/// Pop-up window handed back by the map holder through SetPopWindow. Its
		/// PopBattleConditionManager is hidden and reopened together with this menu.
		/// </summary>
		private GameObject popWindow;
		/// <summary>
		/// Optional second open argument. It is hidden while the map is shown, once the map
		/// background finishes loading and again on reopen, and it is shown again in close.
		/// </summary>
		private GameObject windowBG;

		private int legendID;
		/// <summary>
		/// Campaign whose chest request is waiting for a reply. OnChestOpen reads it to look up
		/// that campaign's reward list.
		/// </summary>
		private int legendCampaignIDToClaim;
		private bool chestClaimPending;
		private BackgroudMapping background;

		public LegendMapManager ()
		{
		}

		/// <summary>
		/// Given to the map holder as its pop-up callback. A null window only clears the field.
		/// </summary>
		public void SetPopWindow(GameObject window){
			this.popWindow = window;

			if(popWindow != null){
				popWindow.SetActive(true);
			}
		}

		/// <summary>
		/// MainUIManager calls this when the window stacked above this one is popped with isReopen.
		/// The map comes back with the main menu bars still hidden.
		/// </summary>
		public override void reopen (object arg)
		{
			base.reopen (arg);
			UIDataManager.getInstance ().getMainMenu ().setOtherBarVisiable(false);
			UIDataManager.getInstance ().getMainMenu().setHeadBarVisiable(false);
			if (background != null) {
				background.Show();
			}
			if(windowBG != null){
				windowBG.SetActive(false);
			}

			if(popWindow != null){
				popWindow.GetComponent<PopBattleConditionManager> ().reopen (null);
			}
		}

		/// <summary>
		/// Builds the four-element argument the reward box expects: the game values, the items
		/// wrapped as ItemReward, then two nulls. The pop-up is created unqueued and with
		/// ignoreSame false, so an open reward box that is last in the pop-up list is reused.
		/// </summary>
		private void ShowReward(List<GameValue> gameValues, List<Item> rewardItems){
			List<object> lstObject = new List<object>();
			
			List<GameValue> gameValueList = gameValues;
			List<ItemReward> rewardLst = new List<ItemReward>();
			lstObject.Add(gameValueList);
			lstObject.Add(rewardLst);
			rewardItems.ForEach(u =>{
				rewardLst.Add(new ItemReward(u));
			});
			lstObject.Add(null);
			lstObject.Add(null);
			MainUIManager.getInstence().createPopWindows(MenuConstants.POP_REWARDBOX, lstObject, false, false);
		}

		/// <summary>
		/// This only fires while the manager is bound, which happens in CheckClaimReward. With an
		/// empty argument array nothing happens and the binding stays in place.
		/// </summary>
		[COTK.Observer(COTK.NotifyType.LegendOpenCampaignChest)]
		public void OnChestOpen(model.GameEvent evt){
			WaitingManager.getInstance().StopConnecting();
			if(evt.getArgs().Length > 0){
				// If no source exists for the campaign, the reward box shows an empty game-value
				// list next to the items.
				LegendCampaignSource campaignSource = SourceCache<LegendCampaignSource>.GetSource(legendCampaignIDToClaim);
				List<GameValue> gameValues = new List<GameValue>();
				if(campaignSource != null){
					gameValues = campaignSource.RewardList;
				}

				List<Item> rewardItems = (List<Item>)evt.getArgs()[0];
				ShowReward(gameValues, rewardItems);

				// Unbinds after one reply. CheckClaimReward is not called again, so any further
				// unrewarded chests wait for the next open.
				COTK.ClientNotifier.Instance().Unbind<LegendMapManager>(this);
				chestClaimPending = false;
				if(map != null){
					var holder = map.GetComponent<LegendMapHolder>();
					if(holder != null){
						holder.InitMap();
					}
				}
			}
		}

        public override void open (object arg)
		{
			// arg must be a List<object>. Index 0 is the int legend ID and index 1 is the
			// background GameObject, and each is read only if present.
			List<object> argsList = (List<object>)arg;
			if(argsList.Count >= 1){
				legendID = (int)argsList[0];
			}
			if(argsList.Count >= 2){
				windowBG = (GameObject)argsList[1];
			}

			UIDataManager.getInstance().getMainMenu().setOtherBarVisiable(false);
			UIDataManager.getInstance().getMainMenu().setHeadBarVisiable(false);

			WaitingManager.getInstance ().UIWaiting (false);
			AssetBundleLoader.getInstance ().loadAssetBundle ("legendMap", (bundle)=>{
				WaitingManager.getInstance().StopUIWaiting();
				// The prefab name joins "legend" with the ID, so legend 3 loads "legend3".
				map = Instantiate(bundle.Load("legend" + legendID)) as GameObject;
				var tempbg = map.GetComponent<BackgroudMapping>();
				background = tempbg;
				if(tempbg != null){
					tempbg.onBgLoaded = () =>{
						if(windowBG != null){
							windowBG.SetActive(false);
						}
					};
				}
				var holder = map.GetComponent<LegendMapHolder>();
				holder.LegendID = legendID;
				holder.registBack(Back);
				holder.SetOnPopWindow(SetPopWindow);

				// Challenges left are the VIP-based maximum minus today's resets. For example, a
				// maximum of 5 with DailyResetTimes 2 gives 3, and a legend with no history gets
				// the full 5.
				int MaxChallengeTime = Calculation.Instance().GetLegendResetTime(LocalCache.Gamer.VIPLevel);
				LegendHistory legendHistory = LocalCache.Gamer.LegendHistoryList.Find(u=>u.LegendID == legendID);
				int restChallengeTime = MaxChallengeTime;
				if(legendHistory != null){
					restChallengeTime = MaxChallengeTime - legendHistory.DailyResetTimes;
				}
				
				// MainUIManager.pushWindows sets anchor before it calls open, so the map is
				// parented under "Anchor center".
				if(anchor != null){
					map.transform.parent = anchor;
					map.transform.localScale = Vector3.one;
					map.transform.localPosition = Vector3.zero;
				}
				holder.InitMap();
				holder.SetRestChallengeTime(restChallengeTime);
				// Runs after InitMap so that holder.GetEntrance can find the campaign's entrance.
				CheckClaimReward();
			}, false);
		}

		private void CheckClaimReward(){
			if(LocalCache.Gamer.LegendHistoryList != null && LocalCache.Gamer.LegendHistoryList.Count > 0){
				LegendHistory legendHistory = LocalCache.Gamer.LegendHistoryList.Find(u=>u.LegendID == legendID);
				if(legendHistory != null){
					// Only the first campaign not yet rewarded is claimed on each open.
					var campaignHistory = legendHistory.CampaignHistoryList.FirstOrDefault(u=>!u.HasRewarded);
					if(campaignHistory != null){
						legendCampaignIDToClaim = campaignHistory.LegendCampaignID;
						if(map != null){
							LegendMapHolder holder = map.GetComponent<LegendMapHolder>();
							if(holder != null){
								var entrance = holder.GetEntrance(campaignHistory.LegendCampaignID);
								if(entrance != null){
									// The connecting indicator is stopped in OnChestOpen. Binding happens
									// before the request goes out so the reply reaches this manager.
									WaitingManager.getInstance().StartConnecting();
									COTK.ClientNotifier.Instance().Bind<LegendMapManager>(this);
									chestClaimPending = true;
									// The open request is sent only after the chest animation
									// finishes.
									entrance.PlayBoxOpenAnime(()=>{
										COTK.Controllers.DataSender.OpenLegendCampaignChest(campaignHistory.LegendCampaignID);
									});
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Called by MainUIManager when another menu is pushed over this one. It restores the main
		/// menu bars that open and reopen hid.
		/// </summary>
		public override void hide (object arg)
		{
			UIDataManager.getInstance().getMainMenu().setOtherBarVisiable(true);
			UIDataManager.getInstance().getMainMenu().setHeadBarVisiable(true);
			if (background != null) {
				background.Hide();
			}
			if(popWindow != null){
				popWindow.GetComponent<PopBattleConditionManager> ().hide (null);
			}
		}

		/// <summary>
		/// Registered with the map holder as its back action.
		/// </summary>
		public void Back(){
			close(null);
		}

		public override void close (object arg)
		{
			base.close (arg);

			if(windowBG != null){
				windowBG.SetActive(true);
			}
		}

		/// <summary>
		/// Called when this menu is popped from the stack. Only the map instance is destroyed here.
		/// </summary>
		public override void destory (object arg)
		{
			if(chestClaimPending){
				chestClaimPending = false;
				WaitingManager.getInstance().StopConnecting();
				COTK.ClientNotifier.Instance().Unbind<LegendMapManager>(this);
			}
			DestroyImmediate(map);
		}
	}
}
