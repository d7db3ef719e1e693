/*
 * Counts claimable rewards for a badge as the sum of three parts: one if the current online-reward
 * step is ready, the level-up reward count, and the stock left in the kick shop's first sale.
 * Eight game events, from experience gain to shop purchases, each call UpdateNotifier. The Bind in
 * the constructor pairs with UnBind.
 */
using System;
using CYMEZO.Game;
using model;
using COTK;


namespace Utils.Notifier
{
	public class RewardChecker : INotifyChecker
	{
		public RewardChecker( Action notifier ) : base( notifier )
		{
			ClientNotifier.Instance().Bind<RewardChecker>( this );
		}
		
		public override void UnBind()
		{
			ClientNotifier.Instance().Unbind<RewardChecker>( this );
		}

		
		[Observer(NotifyType.GamerGainExp)]
		public void newGacha(GameEvent evt)
		{
			UpdateNotifier();
		}
		
		[Observer(NotifyType.GamerChangeGameValue)]
		public void OnvalueChanged( GameEvent evt )
		{
			UpdateNotifier();
		}
		
		[Observer(NotifyType.RefreshOnlineRewardTime)]
		public void onRewardTimeChanged (GameEvent evt)
		{
			UpdateNotifier();
		}
		
		[Observer(NotifyType.CheckOnlineReward)]
		public void checkOnlineReward (GameEvent evt)
		{
			UpdateNotifier();
		}
		
		[Observer(NotifyType.RewardAdd)]
		public void OnRewardAdd (GameEvent evt)
		{
			UpdateNotifier();
		}
		
		[Observer(NotifyType.RewardGet)]
		public void OnRewardGet (GameEvent evt)
		{
			UpdateNotifier();
		}

		
		[Observer(NotifyType.ShopUpdate)]
		public void ShopUpdate (GameEvent evt)
		{
			UpdateNotifier ();
		}
		
		[Observer(NotifyType.ShopBuyItem)]
		public void ShopBuyItem (GameEvent evt)
		{
			UpdateNotifier ();
		}
		
		
		public override int CheckNeedNotify()
		{
			int result = 0;
			//在线奖励
			int OnlineRewardTime = LocalCache.Gamer.DailyOnlineRewardTimes;
			var list = DrasaNia.Framework.SourceCache<RewardSource>.GetSourceList()
				.FindAll(r => r.Type == RewardType.OnlineReward);
			int step_count = list.Count;
			// Only the step whose index equals DailyOnlineRewardTimes is checked, and it counts
			// once server time reaches getNextOnlineReward. E.g. with 3 steps and 1 claim, i=1 is
			// tested. With 3 claims no index matches, so this part stays 0.
			for(int i=0; i<step_count; ++i)
			{
				if(OnlineRewardTime < i) 
				{
					continue;
				}
				if(OnlineRewardTime == i)
				{
					if(LocalCache.Server.ServerTime.CompareTo(CYMEZO.UIData.UIDataManager.getInstance().getNextOnlineReward ()) >= 0)
					{
						result = 1;
					}
					break;
				}
			}
			
			//升级礼包
			int levelUpReward = 0;
			levelUpReward = GamerHelper.checkLevelUpRewardCanGet();
			
			//体力礼包
			int kicknum = 0;
			Shop s1 = LocalCache.Gamer.ShopList.Find(s=>{return s.ShopID == MenuData.KICK_SHOP;});
			if(s1 != null)
			{
				// If the kick shop exists, it must have at least one sale, because the first entry
				// is read without a check.
				ShopSale sale = s1.SaleList[0];
				kicknum = sale.Stack;
			}

			return result + levelUpReward + kicknum;
		}
	}
}
