/*
 * Keeps two mail collections in step with the server. LocalCache.MailList is a store of every mail
 * seen and is only added to here; gamer.MailList is the player's mailbox, which reads, rewards and
 * deletions change. New mail goes into both, and duplicates by MailID are skipped in the cache
 * only. Listeners receive lists of MailID Guids for additions and deletions, and the mail object
 * itself for updates.
 */
namespace COTK
{

using System;
using System.Collections.Generic;
using System.Linq;
using CYMEZO.Game;
using DrasaNia.Framework;

public static class MailDispatcher
{

	public static void QueryMailList (Message msg)
	{
		// A query fills only the cache, not the gamer's mailbox, and sets mailInit once the first
		// reply arrives.
		var mailList = SerializationHelper.Deserialize<List<SystemMail>> (msg.Obj.Get<byte[]> (0));
		foreach (var mail in mailList)
		{
			if (! LocalCache.MailList.Has((SystemMail m) => m.MailID == mail.MailID) )
			{
				LocalCache.MailList.Add (mail);
			}
		}

		if ( ! LocalCache.Gamer.mailInit )
		{
			LocalCache.Gamer.mailInit = true;
		}

		ClientNotifier.Instance ().NotifyAll (NotifyType.MailListQuery, null);
	}

	public static void AddMailList (Message msg)
	{
		var mailList = SerializationHelper.Deserialize<List<SystemMail>> (msg.Obj.Get<byte[]> (0));
		var gamer = LocalCache.Gamer;
		if ( gamer != null )
		{
			foreach (var mail in mailList)
			{
				// AddMailRecord runs for every mail without the duplicate check applied to the
				// cache.
				gamer.MailList.AddMailRecord (mail);
				if (! LocalCache.MailList.Has((SystemMail m) => m.MailID == mail.MailID) )
				{
					LocalCache.MailList.Add (mail);
				}
			}
		}

		var ev = new model.GameEvent ();
		ev.addArgs (mailList.Select(m => m.MailID).ToList());
		ClientNotifier.Instance ().NotifyAll (NotifyType.MailListAdd, ev);
	}

	public static void AddMail (Message msg)
	{
		var mail = SerializationHelper.Deserialize<SystemMail> (msg.Obj.Get<byte[]> (0));
		var reward = SerializationHelper.Deserialize<Reward> (msg.Obj.Get<byte[]> (1));
		var gamer = LocalCache.Gamer;
		// The reward is attached only when it has at least one value or item, so an empty reward
		// leaves mail.Reward as it was deserialized.
		if ( reward.RewardValueList.Count > 0 || reward.RewardItemList.Count > 0 )
		{
			mail.Reward = reward;
		}

		gamer.MailList.AddMailRecord (mail);
		if (! LocalCache.MailList.Has((SystemMail m) => m.MailID == mail.MailID) )
		{
			LocalCache.MailList.Add (mail);
		}

		var ev = new model.GameEvent ();
		ev.addArgs(new List<Guid>(){ mail.MailID });
		ClientNotifier.Instance ().NotifyAll(NotifyType.MailListAdd, ev);
	}

	public static void ReadMail (Message msg)
	{
		var mailID = msg.Str.Get<string> (0);
		var gamer = LocalCache.Gamer;
		// The ID arrives as a string and is compared with each Guid's ToString form. An unknown ID
		// ends the handler with no notification.
		var mail = gamer.MailList.Find (m => m.MailID.ToString () == mailID);
		if ( mail == null )
		{
			return;
		}

		mail.HasRead = true;
		var ev = new model.GameEvent ();
		ev.addArgs (mail);
		ClientNotifier.Instance ().NotifyAll (NotifyType.MailUpdate, ev);

	}

	public static void GetMailReward (Message msg)
	{
		var mailID = msg.Str.Get<string> (0);
		var gamer = LocalCache.Gamer;
		var mail = gamer.MailList.Find (m => m.MailID.ToString () == mailID);
		if ( mail == null )
		{
			return;
		}

		mail.HasRead = true;
		mail.HasRewarded = true;
		// A rewarded mail leaves the gamer's mailbox and listeners get a delete event, but the
		// copy in LocalCache.MailList stays.
		gamer.MailList.Remove (mail);
		var ev = new model.GameEvent ();
		var mailIDList = new List<Guid>();
		mailIDList.Add(mail.MailID);
		ev.addArgs(mailIDList);
		ClientNotifier.Instance ().NotifyAll (NotifyType.MailListDelete, ev);

	}

	public static void DeleteMail (Message msg)
	{
		// The Guid constructor throws on a string that is not in a Guid format, so one bad ID
		// stops the whole deletion.
		var mailIDList = msg.Str.Select(mid => new Guid(mid)).ToList();
		var gamer = LocalCache.Gamer;
		foreach (var mailID in mailIDList)
		{
			gamer.MailList.RemoveAll(m => m.MailID == mailID);
		}

		var ev = new model.GameEvent ();
		ev.addArgs (mailIDList);
		ClientNotifier.Instance ().NotifyAll (NotifyType.MailListDelete, ev);
	}
}

}
