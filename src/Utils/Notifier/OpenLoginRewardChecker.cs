/*
 * Counts today's claimable open-login activity rewards for a badge. The constructor binds this
 * instance to the ClientNotifier singleton and UnBind undoes that. Each Observer handler ignores
 * its event and only calls UpdateNotifier, while CheckNeedNotify gets the count from GamerHelper.
 */
using System;
using CYMEZO.Game;
using model;
using COTK;

namespace Utils.Notifier
{
	public class OpenLoginRewardChecker : INotifyChecker
	{
		public OpenLoginRewardChecker( Action notifier ) : base( notifier )
		{
			ClientNotifier.Instance().Bind<OpenLoginRewardChecker>( this );
		}
		
		public override void UnBind()
		{
			ClientNotifier.Instance().Unbind<OpenLoginRewardChecker>( this );
		}
		
		/// <summary>
		/// Despite its name, this handler reacts to experience gain, not to a gacha.
		/// </summary>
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
		public void gachaReward(GameEvent evt)
		{
			UpdateNotifier();
		}



		public override int CheckNeedNotify()
		{
			//今日开服奖励数量
			int result = GamerHelper.getOpenLoginSPActivityRewardNum();

			return result;
		}
	}
}
