/*
 * Counts limited-time gacha badges: the limit-gacha activity reward count, plus one when gacha 9
 * has a free draw available. Reward removal, activity updates and gacha purchases call
 * UpdateNotifier.
 */
using System;
using CYMEZO.Game;
using model;
using COTK;


namespace Utils.Notifier
{
	public class SpLimitGachaChecker : INotifyChecker
	{
		public SpLimitGachaChecker( Action notifier ) : base( notifier )
		{
			ClientNotifier.Instance().Bind<SpLimitGachaChecker>( this );
		}
		
		public override void UnBind()
		{
			ClientNotifier.Instance().Unbind<SpLimitGachaChecker>( this );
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

		[Observer(NotifyType.GachaBuy)]
		public void OnGachaBuy(GameEvent evt)
		{
			UpdateNotifier();
		}
		

		public override int CheckNeedNotify()
		{
			//限时招募免费数量
			int result = 0;

			//奖励数量
			int rewardNum = GamerHelper.getLimitGachaSPActivityRewardNum();
		
			Gacha gacha = LocalCache.Gamer.GachaList.Find(g=>{
				return g.GachaID == 9;
			});

			if(gacha == null)
			{
				result = 0;
			}
			else
			{
				DateTime time = gacha.NextFreeTime;

				// The comparison is strictly later than NextFreeTime, so at exactly the free time
				// nothing is added yet. A missing gacha adds nothing either.
				if(LocalCache.Server.ServerTime.CompareTo(time) > 0)
				{
					result ++;
				}
			}

			return result + rewardNum;
		}
	}
}
