/*
 * Models system mail, each player's state for a mail, and per-player attachments of a mass
 * mailing. SystemMail carries the message and its reward. MailRecord tracks read, delete and
 * reward flags per mail ID and decides expiry. MailAttachment ties a reward to one player by
 * server and ID.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;

namespace CYMEZO.Game
{
    [ProtoContract]
    public class SystemMail
    {
        [ProtoMember(1)]
        public Guid MailID { get; set; }
        [ProtoMember(2)]
        public MailType Type { get; set; }
        [ProtoMember(3)]
        public string Title { get; set; }
        [ProtoMember(4)]
        public string Content { get; set; }
        [ProtoMember(5)]
        public Reward Reward { get; set; }
        [ProtoMember(6)]
        public DateTime CreatedTime { get; set; }
        [ProtoMember(7)]
        public bool IsGlobal { get; set; }
        //是否隐藏在后台
        [ProtoMember(8)]
        public bool IsHidden;

        //globaM才有的内容
        //群发邮件的附件
        [ProtoMember(9)]
        public List<MailAttachment> AttachmentList = new List<MailAttachment>();
        //群发邮件的玩家ID。ServerID + GamerID
        [ProtoMember(10)]
        public string UniqueCode { get; set; }
        //过滤器
        public GamerFilter Filter { get; set; }
    }

    /// <summary>
    /// Per-player state of one mail, matched to SystemMail by MailID.
    /// </summary>
    [ProtoContract]
    public class MailRecord
    {
        [ProtoMember(1)]
        public Guid MailID;
        [ProtoMember(2)]
        public bool HasRead;
        [ProtoMember(3)]
        public bool HasDeleted;
        [ProtoMember(4)]
        public bool HasRewarded;
        [ProtoMember(5)]
        public Reward Reward;
        [ProtoMember(6)]
        public DateTime LastUpdateTime;

        public bool HasExpired
        {
            // Only read mail expires, and only once seven days have passed since LastUpdateTime by
            // local time. Mail read and last updated at noon on day 1 expires after noon on day 8,
            // and unread mail never expires here.
            get { return HasRead && LastUpdateTime.AddDays(7) < DateTime.Now; }
        }
    }

    [ProtoContract]
    public class MailAttachment
    {
        [ProtoMember(1)]
        public int ServerID;
        [ProtoMember(2)]
        public string UniqueCode;
        [ProtoMember(3)]
        public Guid GamerID;
        [ProtoMember(4)]
        public Reward Reward;
        [ProtoMember(5)]
        public string Username;
        [ProtoMember(6)]
        public string SDKTag;
    }
}
