/*
 * An event passed to observers: an optional name from EventConstants and the arguments in the
 * order they were added.
 */
using System.Collections.Generic;

namespace model
{
	public class GameEvent
	{
		private readonly EventConstants name;
		private readonly List<object> args = new List<object>();

		public GameEvent()
		{
		}

		public GameEvent(EventConstants name)
		{
			this.name = name;
		}

		public EventConstants getName()
		{
			return name;
		}

		public void addArgs(object arg)
		{
			args.Add(arg);
		}

		public object[] getArgs()
		{
			return args.ToArray();
		}
	}
}
