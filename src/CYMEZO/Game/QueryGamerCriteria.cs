/*
 * Protobuf query message selecting a player by Guid.
 */
using System;
using ProtoBuf;

namespace CYMEZO.Game
{
    [ProtoContract]
    public class QueryGamerCriteria
    {
        [ProtoMember(1)]
        public Guid GamerID;
    }
}
