/*
 * What the client knows about the game server: its version string and the offset of its clock
 * from the local one, which gives the server's current time.
 */
using System;

namespace CYMEZO.Game
{
	public class ServerInfo
	{
		public string Version = string.Empty;
		public TimeSpan ServerTimeDiff;

		public DateTime ServerTime
		{
			get { return DateTime.Now + ServerTimeDiff; }
		}
	}
}
