/*
 * Applies server replies about guilds to the locally cached player. Each static handler reads its
 * values from the message's typed slots: Obj holds serialized byte arrays, and Int, Str and Dat
 * hold plain values. It writes them into LocalCache.Gamer, then calls ClientNotifier.NotifyAll
 * with a matching NotifyType. Two pieces of state are kept side by side: GuildData is the player's
 * own membership summary (ID, name, title, exit time, likes, money), and Guild is the full guild
 * record with its member list. Lists that are only shown, such as the guild list or the apply
 * list, are not cached and travel as GameEvent arguments. Each handler updates the cache before
 * notifying, so listeners read the new values.
 */
using COTK;
using model;
using System;
using System.Collections.Generic;
using System.Linq;
using CYMEZO.Game;
using DrasaNia.Framework;

namespace COTK
{
    public static class GuildDispatcher
    {
        /// <summary>
        /// Replaces both the membership summary and the guild record, read from Obj slots 0 and 1,
        /// so the creator is treated as a member at once.
        /// </summary>
        public static void GuildCreate(Message msg)
        {
            GamerGuildData guildData = SerializationHelper.Deserialize<GamerGuildData>(msg.Obj.Get<byte[]>(0));
            Guild guild = SerializationHelper.Deserialize<Guild>(msg.Obj.Get<byte[]>(1));

            LocalGamer gamer = LocalCache.Gamer;
            gamer.GuildData = guildData;
            gamer.Guild = guild;

            ClientNotifier.Instance().NotifyAll(NotifyType.GuildCreate);
        }

        /// <summary>
        /// The server sends the updated application count, and it is stored as-is rather than
        /// incremented locally.
        /// </summary>
        public static void GuildJoinRequest(Message msg)
        {
            int totalApplyTimes = msg.Int.Get<int>(0);

            LocalGamer gamer = LocalCache.Gamer;
            gamer.TotalApplyTimes = totalApplyTimes;

            ClientNotifier.Instance().NotifyAll(NotifyType.GuildJoinRequest);
        }

        /// <summary>
        /// Clears membership by setting the summary to the same empty-guild values QueryGuild uses
        /// (Guid.Empty, empty name, Title.Unknown) and dropping the guild record; the exit time
        /// from Dat slot 0 is the only field given a real value.
        /// </summary>
        public static void QuitGuild(Message msg)
        {
            DateTime exitsTime = msg.Dat.Get<DateTime>(0);

            LocalGamer gamer = LocalCache.Gamer;
            gamer.GuildData.ExitsTime = exitsTime;
            gamer.GuildData.GuildID = Guid.Empty;
            gamer.GuildData.GuildName = String.Empty;
            gamer.GuildData.GuildTitle = Title.Unknown;
            gamer.Guild = null;

            ClientNotifier.Instance().NotifyAll(NotifyType.QuitGuild);
        }

        /// <summary>
        /// The guild list reaches listeners only as the first GameEvent argument.
        /// </summary>
        public static void QueryGuildList(Message msg)
        {
            List<Guild> guildList = SerializationHelper.Deserialize<List<Guild>>(msg.Obj.Get<byte[]>(0));

            LocalGamer gamer = LocalCache.Gamer;

            GameEvent ge = new GameEvent();
            ge.addArgs(guildList);

            ClientNotifier.Instance().NotifyAll(NotifyType.QueryGuildList, ge);
        }

        /// <summary>
        /// Appends the liked member's ID to DailyLikeList without a duplicate check, and forwards
        /// the server's integer result from Int slot 0 as the event argument.
        /// </summary>
        public static void LikeGuildGamer(Message msg)
        {
            Guid targetGamerID = SerializationHelper.Deserialize<Guid>(msg.Obj.Get<byte[]>(0));
            int targetresult = msg.Int.Get<int>(0);

            LocalGamer gamer = LocalCache.Gamer;
            gamer.GuildData.DailyLikeList.Add(targetGamerID);

            GameEvent ge = new GameEvent();
            ge.addArgs(targetresult);

            ClientNotifier.Instance().NotifyAll(NotifyType.LikeGuildGamer, ge);
        }

        /// <summary>
        /// Claiming the like reward resets the accumulated TotalMoney to zero; UpdateGuildGamer is
        /// where that total grows again.
        /// </summary>
        public static void GetLikeReward(Message msg)
        {
            int result = msg.Int.Get<int>(0);

            LocalGamer gamer = LocalCache.Gamer;
            gamer.GuildData.TotalMoney = 0;

            GameEvent ge = new GameEvent();
            ge.addArgs(result);

            ClientNotifier.Instance().NotifyAll(NotifyType.GetLikeReward, ge);
        }

        /// <summary>
        /// The approved member is appended only when a guild record is cached, but the remaining
        /// application list is forwarded to listeners either way.
        /// </summary>
        public static void ApprovalJoinGuild(Message msg)
        {
            GuildGamer guildGamer = SerializationHelper.Deserialize<GuildGamer>(msg.Obj.Get<byte[]>(0));
            List<ApplyGamer> applyList = SerializationHelper.Deserialize<List<ApplyGamer>>(msg.Obj.Get<byte[]>(1));

            LocalGamer gamer = LocalCache.Gamer;
            if (gamer.Guild != null) { gamer.Guild.GamerList.Add(guildGamer); }

            GameEvent e = new GameEvent();
            e.addArgs(applyList);

            ClientNotifier.Instance().NotifyAll(NotifyType.ApprovalJoinGuild, e);
        }

        public static void ChangeAnnouncement(Message msg)
        {
            string announcement = msg.Str.Get<string>(0);

            LocalGamer gamer = LocalCache.Gamer;
            gamer.Guild.Announcement = announcement;

            ClientNotifier.Instance().NotifyAll(NotifyType.ChangeAnnouncement);
        }

        /// <summary>
        /// A null byte array in Obj slot 0 means the player has no guild. In that case the record
        /// is cleared and the summary reset to the empty values; otherwise the summary's ID and
        /// name are copied from the fetched guild.
        /// </summary>
        public static void QueryGuild(Message msg)
        {
            byte[] data = msg.Obj.Get<byte[]>(0);

            Guild guild = (data == null) ? null : SerializationHelper.Deserialize<Guild>(data);

            LocalGamer gamer = LocalCache.Gamer;
            gamer.Guild = guild;

            if (guild != null)
            {
                gamer.GuildData.GuildID = guild.GuildID;
                gamer.GuildData.GuildName = guild.Name;

                // The player's own title comes from their entry in the member list; if they are
                // not listed, the stored title is left unchanged.
                GuildGamer guildGamer = guild.GamerList.Find(g => g.GamerID == LocalCache.Gamer.GamerID);
                if (guildGamer != null)
                {
                    gamer.GuildData.GuildTitle = guildGamer.Title;
                }
            }
            else
            {
                gamer.GuildData.GuildID = Guid.Empty;
                gamer.GuildData.GuildName = string.Empty;
                gamer.GuildData.GuildTitle = Title.Unknown;
            }

            ClientNotifier.Instance().NotifyAll(NotifyType.QueryGuild);
        }

        /// <summary>
        /// The server sends a complete replacement membership summary, and the guild record is
        /// dropped.
        /// </summary>
        public static void Dissolve(Message msg)
        {
            GamerGuildData data = SerializationHelper.Deserialize<GamerGuildData>(msg.Obj.Get<byte[]>(0));

            LocalGamer gamer = LocalCache.Gamer;
            gamer.GuildData = data;
            gamer.Guild = null;

            ClientNotifier.Instance().NotifyAll(NotifyType.Dissolve);
        }

        public static void QueryApplyList(Message msg)
        {
            List<ApplyGamer> data = SerializationHelper.Deserialize<List<ApplyGamer>>(msg.Obj.Get<byte[]>(0));

            LocalGamer gamer = LocalCache.Gamer;

            GameEvent ge = new GameEvent();
            ge.addArgs(data);

            ClientNotifier.Instance().NotifyAll(NotifyType.QueryApply, ge);
        }

        /// <summary>
        /// Removes every member entry with the kicked ID; with RemoveAll, an ID that is not in the
        /// list changes nothing.
        /// </summary>
        public static void Kick(Message msg)
        {
            Guid gamerID = SerializationHelper.Deserialize<Guid>(msg.Obj.Get<byte[]>(0));

            LocalGamer gamer = LocalCache.Gamer;
            gamer.Guild.GamerList.RemoveAll(g => g.GamerID == gamerID);

            ClientNotifier.Instance().NotifyAll(NotifyType.Kick);
        }

        /// <summary>
        /// The title arrives as an int and is cast to Title; an unknown member ID leaves the list
        /// unchanged while listeners are still notified.
        /// </summary>
        public static void ChangeTitle(Message msg)
        {
            Guid targetGamerID = SerializationHelper.Deserialize<Guid>(msg.Obj.Get<byte[]>(0));
            int title = msg.Int.Get<int>(0);

            LocalGamer gamer = LocalCache.Gamer;

            GuildGamer guildGamer = gamer.Guild.GamerList.FirstOrDefault(g => g.GamerID == targetGamerID);
            if (guildGamer != null)
            {
                guildGamer.Title = (Title)title;
            }

            ClientNotifier.Instance().NotifyAll(NotifyType.ChangeTitle);
        }

        public static void ChangeGuildIcon(Message msg)
        {
            string iconName = msg.Str.Get<string>(0);

            LocalGamer gamer = LocalCache.Gamer;
            gamer.Guild.Icon = iconName;

            ClientNotifier.Instance().NotifyAll(NotifyType.ChangeGuildIcon);
        }

        /// <summary>
        /// Treats the local player as the outgoing leader: it demotes them to Title.Normal in both
        /// the summary and their member entry, then sets LeaderID and promotes the target's entry
        /// to Title.Leader. Entries that are not found are skipped.
        /// </summary>
        public static void TransferLeader(Message msg)
        {
            Guid targetGamerID = SerializationHelper.Deserialize<Guid>(msg.Obj.Get<byte[]>(0));

            LocalGamer gamer = LocalCache.Gamer;
            gamer.GuildData.GuildTitle = Title.Normal;
            GuildGamer me = gamer.Guild.GamerList.FirstOrDefault(g => g.GamerID == gamer.GamerID);
            if (me != null) { me.Title = Title.Normal; }

            gamer.Guild.LeaderID = targetGamerID;
            GuildGamer newLeader = gamer.Guild.GamerList.FirstOrDefault(g => g.GamerID == targetGamerID);
            if (newLeader != null) { newLeader.Title = Title.Leader; }

            ClientNotifier.Instance().NotifyAll(NotifyType.TransferLeader);
        }

        /// <summary>
        /// Overwrites ID, name and title. The exit time is written only when it is later than
        /// DateTime.MinValue, so a default date in Dat slot 0 keeps the stored exit time.
        /// </summary>
        public static void UpdateGuildGamerData(Message msg)
        {
            Guid guildID = SerializationHelper.Deserialize<Guid>(msg.Obj.Get<byte[]>(0));
            string name = msg.Str.Get<string>(0);
            Title title = (Title)msg.Int.Get<int>(0);
            DateTime exitsTime = msg.Dat.Get<DateTime>(0);

            LocalGamer gamer = LocalCache.Gamer;
            gamer.GuildData.GuildID = guildID;
            gamer.GuildData.GuildName = name;
            gamer.GuildData.GuildTitle = title;
            if (exitsTime > DateTime.MinValue)
            {
                gamer.GuildData.ExitsTime = exitsTime;
            }

            ClientNotifier.Instance().NotifyAll(NotifyType.UpdateGamerGuildData);
        }

        /// <summary>
        /// totalCoins is added to TotalMoney rather than replacing it; for example, a stored 30 and
        /// an incoming 20 give 50. The daily count of likes received is written to the local
        /// player's own member entry.
        /// </summary>
        public static void UpdateGuildGamer(Message msg)
        {
            int totalCoins = msg.Int.Get<int>(0);
            int dailyBeLikeTimes = msg.Int.Get<int>(1);

            LocalGamer gamer = LocalCache.Gamer;
            gamer.GuildData.TotalMoney += totalCoins;
            GuildGamer guildGamer = gamer.Guild.GamerList.FirstOrDefault(g => g.GamerID == gamer.GamerID);
            guildGamer.DailyBeLikeTimes = dailyBeLikeTimes;

            ClientNotifier.Instance().NotifyAll(NotifyType.UpdateGamerGuildData);
        }

        /// <summary>
        /// The returned integer becomes the total apply count, the same field GuildJoinRequest
        /// sets; the requests left (Obj slot 0) go to listeners, as with ApprovalJoinGuild.
        /// </summary>
        public static void RefuseApply(Message msg)
        {
            int result = msg.Int.Get<int>(0);

            LocalGamer gamer = LocalCache.Gamer;
            gamer.TotalApplyTimes = result;

            GameEvent ge = new GameEvent();
            ge.addArgs(SerializationHelper.Deserialize<List<ApplyGamer>>(msg.Obj.Get<byte[]>(0)));

            ClientNotifier.Instance().NotifyAll(NotifyType.RefuseApply, ge);
        }
    }
}
