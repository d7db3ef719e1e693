/*
 * Builds the end-of-battle dialogs: each one instantiates a prefab from the shared UIPrefabs,
 * parents it under the center anchor with zero position and unit scale, and then fills its labels
 * and callbacks. The lose flow can loop. OpenReviveDialog offers a coupon or paid revive while
 * either is still available. Giving up leads to OpenLoseConfirmDialog when loot would be lost; its
 * cancel returns to OpenReviveDialog and its OK goes to OpenFinalLoseDialog, which finally runs
 * giveUP. Only the legend-win, lose-confirm and final-lose dialogs are destroyed here, each before
 * its callback runs.
 */
using System;
using System.Collections.Generic;
using model;
using COTK.GM;
using COTK.Models;
using UnityEngine;
using CYMEZO.Game;

namespace COTK.Controllers.LineBattle
{
	public class BattleResultUIManager  
	{
		/// <summary>
		/// Prefab source and parent anchor, set once in the constructor and used by every dialog
		/// this class opens.
		/// </summary>
		UIPrefabs prefabs;
		UIAnchor center;

		public BattleResultUIManager(UIPrefabs prefabs, UIAnchor center)
		{
			this.prefabs = prefabs;
			this.center = center;
		}

		/// <summary>
		/// up and pvpToken default to 0 when the caller has no rank change or points to show.
		/// okCallback is passed straight through, so this method never destroys the panel.
		/// </summary>
		public void OpenJJCWinDialog(Action okCallback ,int rank, int up = 0, int pvpToken = 0)
		{
			UIJJCWin winPanel = UnityEngine.Object.Instantiate(prefabs.jjcWinDialog) as UIJJCWin;
			winPanel.transform.parent = center.transform;
			winPanel.transform.localPosition = Vector3.zero;
			winPanel.transform.localScale = Vector3.one;
			winPanel.SetRankLabel(rank);
			winPanel.SetUpRank (up);
			winPanel.SetJJCPointLabel (pvpToken);
			winPanel.SetOKCallBack (okCallback);
		}

		public void OpenLegendWinDialog(Action okCallback)
		{
			UILegendWin go = UnityEngine.Object.Instantiate(prefabs.legendWinDialog) as UILegendWin;
			go.transform.parent = center.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			// The dialog is destroyed before okCallback runs, so it is gone even if the callback
			// opens another dialog.
			go.SetOKCallBack (()=>{
				UnityEngine.Object.Destroy(go.gameObject);
				okCallback();
			});
		}

		public void OpenJJCLoseDialog(Action okCallback ,int rank,   int pvpToken = 0)
		{
			UIJJCLose winPanel = UnityEngine.Object.Instantiate(prefabs.jjcLoseDialog) as UIJJCLose;
			winPanel.transform.parent = center.transform;
			winPanel.transform.localPosition = Vector3.zero;
			winPanel.transform.localScale = Vector3.one;
			winPanel.SetRankLabel(rank);
			winPanel.SetJJCPointLabel (pvpToken);
			winPanel.SetOKCallBack (okCallback);
		}

		/// <summary>
		/// startNum is the star count; fightAgain is not passed to the panel here.
		/// </summary>
		public void OpenWinDialog(Action okCallback,Action fightAgain, List<Item> items,int money, int exp, int startNum)
		{
			UIBattleWin winPanel = UnityEngine.Object.Instantiate(prefabs.winDialog) as UIBattleWin;
			winPanel.SetStarNum(startNum);

			winPanel.SetMoneyLabel (money);
			winPanel.SetExpLabel (exp);
			winPanel.ShowRewards (items);

			winPanel.transform.parent = center.transform;
			winPanel.transform.localPosition = Vector3.zero;
			winPanel.transform.localScale = Vector3.one;
			winPanel.SetOKCallBack(okCallback);
		}
		/// <summary>
		/// hpBefore, hpAfter and totalhp drive the boss HP display, and point and totalPoint drive
		/// the score display.
		/// </summary>
		public void OpenBOSSDialog(Action okCallback, int hpBefore,int hpAfter,int totalhp,int point,int totalPoint)
		{
			UIBOSSEnd bp = UnityEngine.Object.Instantiate (prefabs.BOSSDialog) as UIBOSSEnd;
			bp.SetOKCallBack (okCallback);
			bp.SetBOSSHP (hpBefore,hpAfter,totalhp);
			bp.SetPoint (point,totalPoint);
			bp.transform.parent = center.transform;
			bp.transform.localPosition = Vector3.zero;
			bp.transform.localScale = Vector3.one;
		}

		public void OpenReviveDialog(Action couponRevive, Action rmbRevive,Action giveUP)
		{
			// Each revive action stays null unless its option is still available; if both stay
			// null, no revive dialog is shown.
			Action action1 = null;
			Action action2 = null;

			// A coupon revive is offered only while held coupons exceed couponReviveTimes: 3
			// coupons with 2 used leaves it open, but 2 with 2 used does not.
			if(ItemHelper.getRevivalCoupon(LocalCache.Gamer) != null && ItemHelper.getRevivalCoupon(LocalCache.Gamer).Number > LocalCache.battleData.couponReviveTimes)
			{
				action1 = couponRevive;
			}

			// A paid revive is offered while the VIP-level limit exceeds daily plus paid revives:
			// a limit of 5 against 3 daily and 1 paid gives 5 > 4.
			if(Calculation.Instance().GetBattleReviveTimes(LocalCache.Gamer.VIPLevel) > LocalCache.battleData.DailyReviveTimes + LocalCache.battleData.rmbReviveTimes)
				{
				action2 = rmbRevive;
			}

			// On give-up, collected loot must first be confirmed as lost, which can lead back to
			// the revive choice; with no loot the final lose dialog opens directly.
			Action action3 = () =>
			{
				if(GameManager.getInstance().battleManager.currentLoots.Count > 0)
				{
					OpenLoseConfirmDialog(couponRevive,rmbRevive,giveUP,GameManager.getInstance().battleManager.currentLoots);
				}
				else
				{
					OpenFinalLoseDialog(giveUP);
				}
			};

			if(action1 != null || action2 != null ) 
			{
				UIBattleLoseDialog go = UnityEngine.Object.Instantiate(prefabs.loseDialog) as UIBattleLoseDialog;
				go.transform.parent = center.transform;
				go.transform.localPosition = Vector3.zero;
				go.transform.localScale = Vector3.one;
				UIBattleLoseDialog dialog = go.GetComponent<UIBattleLoseDialog>();
				dialog.SetCallbacks(action1,action2,action3);
			}
			else
			{
				OpenFinalLoseDialog(giveUP);
			}
		}

		public void OpenLoseConfirmDialog(Action couponRevive,Action revive, Action giveUP,List<Item>items,String dialogContent =null, LoseDialogType type = LoseDialogType.CONFIRM_CANCEL)
		{
			UIBattleLoseConfirmDialog go = UnityEngine.Object.Instantiate (prefabs.loseConfirmDialog) as UIBattleLoseConfirmDialog;
			go.ShowRewards (items);
			go.transform.parent = center.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;

			// The default tips are replaced only when content is given.
			if(dialogContent != null){
				go.SetTips (dialogContent);
			}
			UIBattleLoseConfirmDialog dialog = go.GetComponent<UIBattleLoseConfirmDialog> ();
			// OK accepts losing the items; cancel reopens the revive choice with the same
			// callbacks, so coupon and revive counts are checked again.
			dialog.SetOKCallBack (()=>{
				UnityEngine.Object.Destroy(go.gameObject);
				OpenFinalLoseDialog(giveUP);
			});
			dialog.SetCancelCallBack (()=>{
				UnityEngine.Object.Destroy(go.gameObject);
				OpenReviveDialog(couponRevive,revive,giveUP);
			});
		}
		
		public void OpenFinalLoseDialog(Action giveUP)
		{
			UIBattleFinalLose go = UnityEngine.Object.Instantiate(prefabs.finalLoseDialog) as UIBattleFinalLose;
			go.transform.parent = center.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;

			// giveUP runs only after the player presses OK and the dialog has been destroyed.
			go.SetOKCallBack (()=>{
				UnityEngine.Object.Destroy (go.gameObject);
				giveUP();
			});
		}
	}
}
