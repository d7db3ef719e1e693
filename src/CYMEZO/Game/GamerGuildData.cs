/*
 * Protobuf guild membership for a player: guild ID, name, title, exit time, daily likes, money
 * total, boss starts and cheer flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;

namespace CYMEZO.Game
{
    [ProtoContract]
    public class GamerGuildData
    {
        [ProtoMember(1)]
        public Guid GuildID;
        [ProtoMember(2)]
        public String GuildName;
        [ProtoMember(3)]
        public Title GuildTitle;
        [ProtoMember(5)]
        public DateTime ExitsTime;
        [ProtoMember(6)]
        public List<Guid> DailyLikeList = new List<Guid>();
        [ProtoMember(7)]
        public Int32 TotalMoney;
        [ProtoMember(8)]
        public Int32 DailyStartBossTimes;
        [ProtoMember(9)]
        public Boolean DisableCheer;

        /// <summary>
        /// Guid.Empty means the player is in no guild.
        /// </summary>
        public Boolean HasGuild
        {
            get { return this.GuildID != Guid.Empty; }
        }

        public Boolean CanLike
        {
            // A null list allows liking. Otherwise, with a limit of 3, two entries allow a third
            // like and three do not.
            get { return (this.DailyLikeList == null ||
                this.DailyLikeList.Count < GlobalVar.DailyMaxLikeTimes);
            }
        }
    }
}
