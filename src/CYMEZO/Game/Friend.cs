/*
 * Serialized friend entry identifying another player by GamerID only.
 */
using ProtoBuf;
using System;
using DrasaNia;
using DrasaNia.Framework;

namespace CYMEZO.Game
{
    [ProtoContract]
    public class Friend
    {
        [ProtoMember(1)]
        public Guid GamerID;
    }
}
