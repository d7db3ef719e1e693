/*
 * Defines the ranking ladder entries sent to the client, for level, strength, charged and consumed
 * currency. Each entry implements ILadder with the same first four members: a player key, the
 * current and previous rank, and a long CompareValue. Each also carries a GamerLadderDisplay for
 * rendering. The level and strength ladders add fighting power or level under tag 6.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;

namespace CYMEZO.Game
{
    /// <summary>
    /// Tags 1 to 4 match the other three ladder types member for member.
    /// </summary>
    [ProtoContract]
    public class LevelLadder : ILadder
    {
        [ProtoMember(1)]
        public Guid Key { get; set; }
        [ProtoMember(2)]
        public int Rank { get; set; }
        [ProtoMember(3)]
        public int PreviousRank { get; set; }
        [ProtoMember(4)]
        public long CompareValue { get; set; }
        [ProtoMember(5)]
        public GamerLadderDisplay Display;
        [ProtoMember(6)]
        public int Fighting;
    }

    [ProtoContract]
    public class StrengthLadder : ILadder
    {
        [ProtoMember(1)]
        public Guid Key { get; set; }
        [ProtoMember(2)]
        public int Rank { get; set; }
        [ProtoMember(3)]
        public int PreviousRank { get; set; }
        [ProtoMember(4)]
        public long CompareValue { get; set; }
        [ProtoMember(5)]
        public GamerLadderDisplay Display;
        [ProtoMember(6)]
        public int Level;
    }

    [ProtoContract]
    public class ChargeRMBLadder : ILadder
    {
        [ProtoMember(1)]
        public Guid Key { get; set; }
        [ProtoMember(2)]
        public int Rank { get; set; }
        [ProtoMember(3)]
        public int PreviousRank { get; set; }
        [ProtoMember(4)]
        public long CompareValue { get; set; }
        [ProtoMember(5)]
        public GamerLadderDisplay Display;
    }

    [ProtoContract]
    public class ConsumeRMBLadder : ILadder
    {
        [ProtoMember(1)]
        public Guid Key { get; set; }
        [ProtoMember(2)]
        public int Rank { get; set; }
        [ProtoMember(3)]
        public int PreviousRank { get; set; }
        [ProtoMember(4)]
        public long CompareValue { get; set; }
        [ProtoMember(5)]
        public GamerLadderDisplay Display;
    }

    /// <summary>
    /// Shared display block for every ladder: name, guild name, VIP level, player level, extra
    /// numbers and a short hero list.
    /// </summary>
    [ProtoContract]
    public class GamerLadderDisplay
    {
        [ProtoMember(1)]
        public string GamerName;
        [ProtoMember(2)]
        public string GuildName;
        [ProtoMember(3)]
        public int VIPLevel;
        [ProtoMember(4)]
        public List<int> DisplayValueList = new List<int>();//排行榜特殊显示数值
        [ProtoMember(5)]
        public List<HeroDisplaySimple> HeroList = new List<HeroDisplaySimple>();//3个最强的Hero的简化显示
        [ProtoMember(6)]
        public int Level;
    }

    /// <summary>
    /// Compact hero entry used in ladder displays: static hero ID plus level and rank.
    /// </summary>
    [ProtoContract]
    public class HeroDisplaySimple
    {
        [ProtoMember(1)]
        public int HeroID;
        [ProtoMember(2)]
        public int Level;
        [ProtoMember(3)]
        public int Rank;
    }
}
