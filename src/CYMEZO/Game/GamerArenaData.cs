/*
 * Protobuf arena state: daily challenge and purchase counts, challenge times, opponents, and a win
 * and loss tally that ends the run.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace CYMEZO.Game
{
    [ProtoContract]
    public class GamerArenaData
    {
        [ProtoMember(1)]
        public Int32 DailyChallengeTimes;
        [ProtoMember(2)]
        public DateTime NextChallengeTime;
        [ProtoMember(3)]
        public Int32 DailyBuyTimes;
        [ProtoMember(4)]
        public List<ArenaOpponent> OpponentList = new List<ArenaOpponent>();
        [ProtoMember(5)]
        public Int32 Win;
        [ProtoMember(6)]
        public Int32 Lose;
        [ProtoMember(7)]
        public DateTime LastChallengeTime;

        /// <summary>
        /// True once either count reaches its GlobalVar cap; with a win cap of 5, Win 5 and Lose 0
        /// already returns true.
        /// </summary>
        public Boolean HasFinished
        {
            get
            {
                if (this.Win >= GlobalVar.MaxArenaWinTimes)
                {
                    return (true);
                }
                if (this.Lose >= GlobalVar.MaxArenaLoseTimes)
                {
                    return (true);
                }
                return (false);
            }
        }

    }
}
