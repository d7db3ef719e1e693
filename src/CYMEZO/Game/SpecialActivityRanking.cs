/*
 * Protobuf ranking entry: group number, participant ID and name, and the value used to compare
 * entries.
 */
using System;
using ProtoBuf;

namespace CYMEZO.Game
{
    [ProtoContract]
    public class SpecialActivityRanking
    {
        [ProtoMember(1)]
        public int Group;
        [ProtoMember(2)]
        public Guid UniqueID;
        [ProtoMember(3)]
        public String Name;
        [ProtoMember(4)]
        public Int32 CompareValue;
    }
}
