/*
 * Protobuf record pairing an activity ID with a per-day count for one player.
 */
using System;
using ProtoBuf;

namespace CYMEZO.Game
{
    [ProtoContract]
    public class ActivityHistory
    {
        [ProtoMember(1)]
        public Int32 ActivityID;
        [ProtoMember(2)]
        public Int32 DailyNumber;
    }
}
