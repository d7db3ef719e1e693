/*
 * Sums the open-login and daily-charge activity reward counts from GamerHelper into one badge.
 * Experience, game value, payment, reward and special-activity events, including the daily-gacha
 * query and draw, all call UpdateNotifier without reading the event. The constructor binds this
 * instance to the ClientNotifier singleton, and UnBind detaches it.
 */
using System;
using CYMEZO.Game;
using model;
using COTK;

namespace Utils.Notifier
{
	public class SpOpenRewardChecker : INotifyChecker
	{
		public SpOpenRewardChecker( Action notifier ) : base( notifier )
		{
			ClientNotifier.Instance().Bind<SpOpenRewardChecker>( this );
		}
		
		public override void UnBind()
		{
			ClientNotifier.Instance().Unbind<SpOpenRewardChecker>( this );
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

		/// <summary>
		/// Handler names do not follow their events; only the attribute decides which event each
		/// one handles.
		/// </summary>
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
			//开服奖励数量
			int openNum = GamerHelper.getOpenLoginSPActivityRewardNum();
			//每日充值数量
			int chargeNum = GamerHelper.getDailyChargeSPActivityRewardNum();


			// E.g. 2 open-login rewards and 1 daily-charge reward give a badge of 3.
			return openNum + chargeNum;
		}
	}
}
