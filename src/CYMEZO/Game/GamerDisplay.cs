/*
 * Protobuf summary of a player for lists and profiles, filled by Gamer.RefreshDisplayOnline. It
 * also holds an unserialized TempData with ban and mute windows, whose properties test whether the
 * current local time falls inside each window.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using DrasaNia.Framework;

namespace CYMEZO.Game
{
    [ProtoContract]
    public class GamerDisplay
    {
        [ProtoMember(1)]
        public Guid GamerID;
        [ProtoMember(2)]
        public String GamerName;
        [ProtoMember(3)]
        public String Username;
        [ProtoMember(4)]
        public Gender Gender;
        [ProtoMember(5)]
        public Int32 Level;
        [ProtoMember(6)]
        public Int32 VIPLevel;
        [ProtoMember(7)]
        public String GuildName;
        [ProtoMember(8)]
        public Int32 Fighting;
        [ProtoMember(9)]
        public String Avatar;
        [ProtoMember(10)]
        public Boolean IsMonthVIP;
        [ProtoMember(11)]
        public DateTime LastLoginDate;
        [ProtoMember(12)]
        public List<Int32> DisplayValueList = new List<Int32>();
        [ProtoMember(13)]
        public String UniqueCode;
        [ProtoMember(14)]
        public Int32 ChargedRMB;
        [ProtoMember(15)]
        public Int32 UsedRMB;
        /// <summary>
        /// No ProtoMember, so TempData is not sent and is recreated empty on deserialization.
        /// </summary>
        public TempData TempData = new TempData();
    }

    public class TempData
    {
        public String RandomID;
        public DateTime BanStartTime;
        public DateTime BanEndTime;
        public DateTime MutedStartTime;
        public DateTime MutedEndTime;
        
        public Boolean IsAccountClosure
        {
            get
            {
                DateTime now = DateTime.Now;
                // Both bounds are inclusive. With both times left at DateTime.MinValue the window
                // never contains now, so the result is false.
                return ((now >= BanStartTime) && (now <= BanEndTime));
            }
        }

        public Boolean IsAccountMuted
        {
            get
            {
                DateTime now = DateTime.Now;
                // Same inclusive window test as IsAccountClosure, using the mute times.
                return ((now >= MutedStartTime) && (now <= MutedEndTime));
            }
        }
    }
}
