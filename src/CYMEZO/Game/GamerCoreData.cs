/*
 * Protobuf core profile of a player: level and experience, gender, data version, online time
 * counters, login and logout times, credit, renew times, unique code and login streak. Level and
 * Exp are properties so the class can implement IExpUser.
 */
using System;
using ProtoBuf;
using DrasaNia.Framework;

namespace CYMEZO.Game
{
    [ProtoContract]
    public class GamerCoreData:IExpUser
    {
        [ProtoMember(1)]
        public Int32 Level
        {
            get;
            set;
        }

        [ProtoMember(2)]
        public Int32 Exp
        {
            get;
            set;
        }
        [ProtoMember(3)]
        public Gender Gender;
        [ProtoMember(4)]
        public Int32 DataVersion;
        [ProtoMember(5)]
        public Int32 TodayOnlineTime;
        [ProtoMember(6)]
        public Int32 TotalOnlineTime;
        [ProtoMember(7)]
        public DateTime CreatedTime;
        /// <summary>
        /// Login and logout times default to the local time at construction.
        /// </summary>
        [ProtoMember(8)]
        public DateTime LastLoginTime = DateTime.Now;
        [ProtoMember(9)]
        public DateTime LastLogoutTime = DateTime.Now;
        [ProtoMember(11)]
        public Int32 Credit;

        [ProtoMember(12)]
        public DateTime LastRenewTime;
        [ProtoMember(13)]
        public String UniqueCode;
        [ProtoMember(14)]
        public Int32 ContinuousLoginDay;
        [ProtoMember(15)]
        public DateTime LastRenewTime_Zero;

        #region IExpUser 成员

        /// <summary>
        /// Read from GlobalVar on each access and not serialized.
        /// </summary>
        public Int32 MaxLevel
        {
            get { return (GlobalVar.MaxGamerLevel); }
        }

        #endregion

    }
}
