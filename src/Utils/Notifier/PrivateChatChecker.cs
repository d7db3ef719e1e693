/*
 * Counts the whisper messages that are newer than the last chat message the UI recorded, and
 * refreshes when the whisper list check finishes. The Bind in the constructor must be undone with
 * UnBind.
 */
using System;
using CYMEZO.Game;
using model;
using COTK;
using CYMEZO.UIData;

namespace Utils.Notifier
{
	public class PrivateChatChecker : INotifyChecker
	{
		public PrivateChatChecker( Action notifier ) : base( notifier )
		{
			ClientNotifier.Instance().Bind<PrivateChatChecker>( this );
		}
		
		public override void UnBind()
		{
			ClientNotifier.Instance().Unbind<PrivateChatChecker>( this );
		}
		
		[Observer(NotifyType.WhisperListCheckerUpdate)]
		public void WhisperListCheckDone( GameEvent evt )
		{
			UpdateNotifier();
		}

		
		public override int CheckNeedNotify()
		{
			int result = 0;
			
			if(UIDataManager.getInstance().getLastChatMessage() == null)
			{
				return 0;
			}
			
			if(LocalCache.WhisperMessageList.Count <= 0)
			{
				return 0;
			}
			
			ChatMessage chat = UIDataManager.getInstance().getLastChatMessage();
			// Matches on sender and creation time. E.g. 5 whispers with the match at index 1 give
			// 5 - 2 = 3 unread, and with no match all 5 count.
			int index = LocalCache.WhisperMessageList.FindIndex(c => {
				return c.GamerID == chat.GamerID && c.CreateTime == chat.CreateTime;
			});
			
			if(index > -1)
			{
				result = LocalCache.WhisperMessageList.Count - (index+1);
			}
			else
			{
				result = LocalCache.WhisperMessageList.Count;
			}
			
			return result;
		}
	}
}
