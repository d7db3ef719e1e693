/*
 * Protobuf charge reward entry with an index, a count and a multiplier factor that defaults to 1.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace CYMEZO.Game
{
    [ProtoContract]
    public class ChargeReward
    {
        [ProtoMember(1)]
        public Int32 Index;
        [ProtoMember(2), DefaultValue(1D)]
        public Double Factor = 1;
        [ProtoMember(3)]
        public Int32 Number;
    }
}
