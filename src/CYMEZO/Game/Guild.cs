/*
 * Defines guild records: the guild itself with its members and bosses, join requests, and guild
 * boss fights with each member's challenge tally. GuildBoss derives its state from its challenger
 * list and HP. A boss is new until some challenger has a nonzero ChallengeTimes, dead at zero HP
 * or below, and open to assistance only between those two states. Display records flatten a boss
 * or a challenger for the client by carrying names beside the IDs.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Linq;
using DrasaNia;
using DrasaNia.Framework;

namespace CYMEZO.Game
{
    [ProtoContract]
    public class Guild
    {
        [ProtoMember(1)]
        public Guid GuildID;
        [ProtoMember(2)]
        public string UniqueCode;
        [ProtoMember(3)]
        public string Name;
        [ProtoMember(4)]
        public string Icon;
        [ProtoMember(5)]
        public DateTime CreateTime;
        [ProtoMember(6)]
        public string Announcement;
        [ProtoMember(7)]
        public int Toplimit;
        [ProtoMember(8)]
        public Guid LeaderID;
        [ProtoMember(9)]
        public List<GuildGamer> GamerList = new List<GuildGamer>();
        [ProtoMember(10)]
        public GuildStatus Status;
        [ProtoMember(11)]
        public List<GuildBoss> BossList = new List<GuildBoss>();
    }

    [ProtoContract]
    public class GuildGamer
    {
        [ProtoMember(1)]
        public Guid GamerID;
        [ProtoMember(2)]
        public string Icon;
        [ProtoMember(3)]
        public string Name;
        [ProtoMember(4)]
        public int Level;
        [ProtoMember(5)]
        public Title Title;
        [ProtoMember(6)]
        public DateTime JoinTime;
        [ProtoMember(7)]
        public int Points;
        [ProtoMember(8)]
        public int DailyBeLikeTimes;
    }

    /// <summary>
    /// A player's request to join the guild named by GuildID, stamped with RequestTime.
    /// </summary>
    [ProtoContract]
    public class ApplyGamer
    {
        [ProtoMember(1)]
        public Guid GamerID;
        [ProtoMember(2)]
        public string Icon;
        [ProtoMember(3)]
        public string Name;
        [ProtoMember(4)]
        public int Level;
        [ProtoMember(5)]
        public Guid GuildID;
        [ProtoMember(6)]
        public DateTime RequestTime;
    }

    [ProtoContract]
    public class GuildBoss
    {
        [ProtoMember(1)]
        public Guid UniqueID;
        [ProtoMember(2)]
        public int BossID;
        [ProtoMember(3)]
        public Guid StartGamerID;
        [ProtoMember(4)]
        public int Level;
        [ProtoMember(5)]
        public int CurrentHP;
        [ProtoMember(6)]
        public List<GuildBossChallenger> ChallengeList = new List<GuildBossChallenger>();
        //次数全为0的时候，这个stamp的数值来自BossID所对应的时间
        [ProtoMember(7)]
        public DateTime CreateTime;
        //boss开始淡入界面和开始计时的时间
        [ProtoMember(8)]
        public DateTime UnlockTime;
        [ProtoMember(9)]
        public Guid LastChallengerID;

        private GuildBossSource _data;
        /// <summary>
        /// Reloads from SourceCache when the cached GuildBossSource fails validation and BossID is
        /// positive. Otherwise it returns the cached field, which stays null until loaded.
        /// </summary>
        public GuildBossSource Data
        {
            get
            {
                if (!SourceHelper.ValidateSource(_data) && BossID > 0)
                    _data = SourceCache<GuildBossSource>.GetSource(BossID);

                return _data;
            }
        }

        /// <summary>
        /// boss是否从未被打过
        /// </summary>
        public bool IsNew
        {
            // Summing over an empty list yields 0, so the Count check only short-circuits. Two
            // challengers with 0 and 0 times make the boss new, while 0 and 1 do not.
            get { return ChallengeList.Count == 0 || ChallengeList.Sum(c => c.ChallengeTimes) == 0; }
        }

        public bool IsDead
        {
            // HP of exactly 0 already counts as dead, as does any negative value.
            get { return CurrentHP <= 0; }
        }

        public bool IsAssistable
        {
            // For example, a boss hit once with 500 HP left is assistable, while an untouched boss
            // or one at 0 HP is not.
            get { return !IsNew && !IsDead; }
        }
    }

    /// <summary>
    /// Flattened GuildBoss for display. The starter and the last challenger appear by name as well
    /// as by ID, and IsNew is sent as a stored value rather than computed.
    /// </summary>
    [ProtoContract]
    public class GuildBossDisplay
    {
        [ProtoMember(1)]
        public Guid UniqueID;
        [ProtoMember(2)]
        public int BossID;
        [ProtoMember(3)]
        public string StartGamerName;
        [ProtoMember(4)]
        public int Level;
        [ProtoMember(5)]
        public int CurrentHP;
        [ProtoMember(6)]
        public DateTime UnlockTime;
        [ProtoMember(7)]
        public string LastChallengerName;
        [ProtoMember(8)]
        public DateTime NextChallengerTime;
        [ProtoMember(9)]
        public DateTime CreateTime;
        [ProtoMember(10)]
        public bool IsNew;
        [ProtoMember(11)]
        public Guid StartGamerID;
        [ProtoMember(12)]
        public Guid LastChallengerID;
    }

    [ProtoContract]
    public class GuildBossChallenger
    {
        [ProtoMember(1)]
        public Guid GamerID;
        [ProtoMember(2)]
        public int ChallengeTimes;
        [ProtoMember(3)]
        public DateTime NextChallengeTime;
        /// <summary>
        /// Tags here run 1, 2, 3, 5, 6; protobuf-net reads members by tag number, not by position.
        /// </summary>
        [ProtoMember(5)]
        public int TotalDamage;
        [ProtoMember(6)]
        public List<Item> RewardList = new List<Item>();
    }

    /// <summary>
    /// Per-challenger display row giving name, level and accumulated TotalDamage, keyed by GamerID.
    /// </summary>
    [ProtoContract]
    public class GuildBossChallengerDisplay
    {
        [ProtoMember(1)]
        public string GamerName;
        [ProtoMember(2)]
        public int TotalDamage;
        [ProtoMember(3)]
        public int Level;
        [ProtoMember(4)]
        public Guid GamerID;
    }
}
