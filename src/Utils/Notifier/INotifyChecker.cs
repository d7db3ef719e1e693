/*
 * Base of the badge checkers: each counts what its feature has waiting (CheckNeedNotify) and, when
 * the events it observes arrive, calls UpdateNotifier, which runs the callback given at
 * construction so the owner re-reads the count. UnBind releases the checker's observers.
 */
using System;

namespace Utils.Notifier
{
	public abstract class INotifyChecker
	{
		private Action notifier;

		protected INotifyChecker( Action notifier )
		{
			this.notifier = notifier;
		}

		public abstract void UnBind();

		public abstract int CheckNeedNotify();

		protected void UpdateNotifier()
		{
			if( notifier != null )
			{
				notifier();
			}
		}
	}
}
