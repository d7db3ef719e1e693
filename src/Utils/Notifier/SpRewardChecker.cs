/*
 * Sums four activity reward counts into one badge: login, gacha and charge rewards from
 * GamerHelper, plus the number of entries getActivityReward returns for the current gamer. It
 * listens to the same eight events as SpOpenRewardChecker, and each handler only calls
 * UpdateNotifier. The Bind in the constructor pairs with UnBind.
 */
using System;
using CYMEZO.Game;
using model;
using COTK;

namespace Utils.Notifier
{
	public class SpRewardChecker : INotifyChecker
	{
		public SpRewardChecker( Action notifier ) : base( notifier )
		{
			ClientNotifier.Instance().Bind<SpRewardChecker>( this );
		}
		
		public override void UnBind()
		{
			ClientNotifier.Instance().Unbind<SpRewardChecker>( this );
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

		[Observer(NotifyType.RewardRemoveDone)]
		public void refreshReward(GameEvent evt)
		{
			UpdateNotifier();
		}
		
		
		[Observer(NotifyType.SpecialActivityUpdate)]
		public void updateReward(GameEvent evt)
		{
			UpdateNotifier();
		}

		[Observer(NotifyType.GamerChangeRMB)]
		public void changeaReward(GameEvent evt)
		{
			UpdateNotifier();
		}
		
		[Observer(NotifyType.SpecialActivityQueryDailyGacha)]
		public void queryReward(GameEvent evt)
		{
			UpdateNotifier();
		}
		
		[Observer(NotifyType.SpecialActivityDailyGacha)]
		public void gachaReward(GameEvent evt)
		{
			UpdateNotifier();
		}
		
		[Observer(NotifyType.RewardGet)]
		public void getReward(GameEvent evt)
		{
			UpdateNotifier();
		}


		
		public override int CheckNeedNotify()
		{
			//登陆奖励数量
			int loginNum = GamerHelper.getLoginSPActivityRewardNum();
			
			//打造奖励数量
			int gachaNum = GamerHelper.getGachaSPActivityRewardNum();

			//充值奖励数量
			int chargeNum = GamerHelper.getChargeSPActivityRewardNum();

			//ui节目大奖数量
			int countList = GamerHelper.getActivityReward(LocalCache.Gamer).Count;
	
			// E.g. 1 login, 0 gacha and 2 charge rewards plus 1 list entry give 4.
			return loginNum + gachaNum + chargeNum + countList;
		}
	}
}
