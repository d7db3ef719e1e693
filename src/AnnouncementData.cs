/*
 * An announcement waiting in the scrolling banner and the server time before which it is not
 * shown again.
 */
using System;
using CYMEZO.Game;

public class AnnouncementData
{
	public Announcement announcement;
	public DateTime later;

	public AnnouncementData(Announcement announcement, DateTime later)
	{
		this.announcement = announcement;
		this.later = later;
	}
}
