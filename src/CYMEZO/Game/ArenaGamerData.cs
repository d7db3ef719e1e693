/*
 * Holds a player's arena standing and challenge log for protobuf exchange, and turns that standing
 * into a flat display record. ArenaGamerData keeps rank, win streak and win counts next to the
 * fighting snapshot in BattleGamer. ToDisplay merges the snapshot's identity and heroes with this
 * record's ranks into an ArenaGamerDisplay. ArenaOpponent pairs a target player with an index.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;
using DrasaNia;
using DrasaNia.Framework;

namespace CYMEZO.Game
{
    #region ArenaGamerData
    /// <summary>
    /// protobuf-net matches members by these tag numbers, so renumbering one breaks data already
    /// serialized.
    /// </summary>
    [ProtoContract]
    public class ArenaGamerData
    {
        [ProtoMember(1)]
        public int Rank;

        [ProtoMember(2)]
        public Guid GamerID;

        [ProtoMember(3)]
        public List<ArenaChallengeHistory> HistoryList = new List<ArenaChallengeHistory>();

        [ProtoMember(4)]
        public int WinStreak;

        [ProtoMember(5)]
        public int PreviousRank;

        [ProtoMember(6)]
        public int TotalWin;

        [ProtoMember(7)]
        public BattleGamer BattleGamer;

        /// <summary>
        /// Returns null when no BattleGamer snapshot is present, so callers must check the result.
        /// Identity, level, avatar, fighting and heroes come from the snapshot, while Rank and
        /// PreviousRank come from this record.
        /// </summary>
        public ArenaGamerDisplay ToDisplay()
        {
            if (BattleGamer == null)
                return null;

            var nDisplay = new ArenaGamerDisplay
            {
                GamerID = BattleGamer.GamerID,
                Name = BattleGamer.Name,
                Level = BattleGamer.Level,
                Avatar = BattleGamer.Avatar,
                Fighting = BattleGamer.Fighting,
                Rank = Rank,
                PreviousRank = PreviousRank,
                BattleHeroList = BattleGamer.SimpleHeroInfoList
            };
            return nDisplay;
        }
    }
    #endregion

    [ProtoContract]
    public class ArenaChallengeHistory
    {
        [ProtoMember(1)]
        public Guid TargetID;

        [ProtoMember(2)]
        public string Name;

        [ProtoMember(3)]
        public bool IsChallenge;

        [ProtoMember(4)]
        public int Rank;

        [ProtoMember(5)]
        public bool HasWin;

        [ProtoMember(6)]
        public DateTime Date;

        [ProtoMember(7)]
        public string Avatar;
    }

    [ProtoContract]
    public class ArenaGamerDisplay
    {
        [ProtoMember(1)]
        public Guid GamerID;

        [ProtoMember(2)]
        public string Name;

        [ProtoMember(3)]
        public int Level;

        [ProtoMember(4)]
        public string Avatar;

        [ProtoMember(5)]
        public int Rank;

        [ProtoMember(6)]
        public int Fighting;

        [ProtoMember(7)]
        public int PreviousRank;

        [ProtoMember(8)]
        public List<BattleHeroInfo> BattleHeroList = new List<BattleHeroInfo>();
    }

    [ProtoContract]
    public class ArenaOpponent
    {
        [ProtoMember(1)]
        public int Index;

        [ProtoMember(2)]
        public Guid TargetID;
    }
}
