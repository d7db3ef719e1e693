/*
 * Shows a badge of 1 while TimeUtil.checkNeedSign reports that signing in is still needed, else 0.
 * It refreshes on the GamerSign event through a handler named OnQuestRenew, and the Bind in the
 * constructor pairs with UnBind.
 */
using System;
using CYMEZO.Game;
using model;
using COTK;

namespace Utils.Notifier
{
	public class SignChecker : INotifyChecker
	{
		public SignChecker( Action notifier ) : base( notifier )
		{
			ClientNotifier.Instance().Bind<SignChecker>( this );
		}
		
		
		public override void UnBind()
		{
			ClientNotifier.Instance().Unbind<SignChecker>( this );
		}
		
		[Observer(NotifyType.GamerSign)]
		public void OnQuestRenew( GameEvent evt )
		{
			UpdateNotifier();
		}


		
		public override int CheckNeedNotify()
		{
			if(utils.TimeUtil.checkNeedSign())
			{
				return 1;
			}

			return 0;
		}
	}
}
