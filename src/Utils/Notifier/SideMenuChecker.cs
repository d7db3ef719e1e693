/*
 * Counts finished main quests for the side-menu badge, plus finished daily quests once the daily
 * button is unlocked. Quest, VIP, experience, game-value and reward events all call UpdateNotifier
 * without reading the event. The Bind in the constructor pairs with UnBind.
 */
using System;
using CYMEZO.Game;
using model;
using COTK;


namespace Utils.Notifier
{
	public class SideMenuChecker : INotifyChecker
	{
		public SideMenuChecker( Action notifier ) : base( notifier )
		{
			ClientNotifier.Instance().Bind<SideMenuChecker>( this );
		}
		
		
		public override void UnBind()
		{
			ClientNotifier.Instance().Unbind<SideMenuChecker>( this );
		}
		
		[Observer(NotifyType.QuestAccept)]
		public void OnQuestAccept( GameEvent evt )
		{
			UpdateNotifier();
		}
		
		[Observer(NotifyType.QuestComplete)]
		public void OnQuestComplete( GameEvent evt )
		{
			UpdateNotifier();
		}
		
		[Observer(NotifyType.QuestObjectiveRenew)]
		public void OnQuestRenew( GameEvent evt )
		{
			UpdateNotifier();
		}
		
		[Observer(NotifyType.GamerBuyMonthVIP)]
		public void OnBuyMonthVIP( GameEvent evt )
		{
			UpdateNotifier();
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
		



		
		public override int CheckNeedNotify()
		{
			
			// This changes the shared quest list in LocalCache: entries whose Data is null are
			// removed from the list itself, not just skipped here, so every other reader of the
			// list sees them gone.
			LocalCache.Gamer.QuestList.RemoveAll(q => q.Data == null);
			var finishedMainQuest = QuestHelper.GetFinishedQuestList(LocalCache.Gamer, QuestType.Main);
			// Starts empty, so the daily part adds 0 while the "btn4Daily" button is still locked
			// in the button unlock config.
			var finishedDailyQuest = new System.Collections.Generic.List<QuestProgress>();
			if (model.GameManager.getInstance ().getConfig ().GetButtonUnlockConfig ().IsUnlocked ("btn4Daily")) {
				finishedDailyQuest = QuestHelper.GetFinishedQuestList(LocalCache.Gamer, QuestType.Daily);
			}
			
			var vipOrder = 0;
			
			var vipBossChallenge = 0;
			
			// E.g. 2 finished main quests and 3 finished daily quests give a badge of 5.
			return finishedMainQuest.Count + finishedDailyQuest.Count + vipOrder + vipBossChallenge;
		}
	}
}
