/*
 * A ban record for one gamer with two separate windows: an account ban and a chat mute. Three
 * computed properties compare these windows against local time. An account ban also counts as a
 * mute.
 */
using System;
using ProtoBuf;

namespace CYMEZO.Game
{
    /// <summary>
    /// 停封信息
    /// </summary>
    [ProtoContract]
    public class BanInfo
    {
        /// <summary>
        /// 角色编号
        /// </summary>
        [ProtoMember(1)]
        public Guid GamerID = Guid.Empty;

        /// <summary>
        /// 停封原因
        /// </summary>
        [ProtoMember(3)]
        public string Reason;

        /// <summary>
        /// 账号停封开始时间
        /// </summary>
        [ProtoMember(5)]
        public DateTime BanStartTime;

        /// <summary>
        /// 账号停封结束时间
        /// </summary>
        [ProtoMember(6)]
        public DateTime BanEndTime;

        /// <summary>
        /// 角色禁言开始时间
        /// </summary>
        [ProtoMember(7)]
        public DateTime MutedStartTime;

        /// <summary>
        /// 角色禁言结束时间
        /// </summary>
        [ProtoMember(8)]
        public DateTime MutedEndTime;

        /// <summary>
        /// 是否可以移除
        /// </summary>
        public bool IsRemovable
        {
            // The record is removable only once both end times are at or before now. Unset end
            // times (MinValue) count as already passed. So a record with only a ban window becomes
            // removable when that ban ends.
            get { return BanEndTime <= DateTime.Now && MutedEndTime <= DateTime.Now; }
        }

        /// <summary>
        /// 是否角色停封中
        /// </summary>
        public bool IsAccountClosure
        {
            // Both ends are inclusive. For a ban from 10:00 to 12:00, the account is still closed
            // at exactly 12:00 and open one tick later.
            get { return DateTime.Now >= BanStartTime && DateTime.Now <= BanEndTime; }
        }

        /// <summary>
        /// 是否角色禁言中
        /// </summary>
        public bool IsAccountMuted
        {
            get
            {
                // A closed account reports as muted even when the mute window is empty or past.
                // Only without a ban does the inclusive mute window decide.
                return IsAccountClosure || (
                DateTime.Now >= MutedStartTime && DateTime.Now <= MutedEndTime);
            }
        }
    }
}
