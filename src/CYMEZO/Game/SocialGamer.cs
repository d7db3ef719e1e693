/*
 * Protobuf minimal player reference: a Guid and a display name.
 */
using System;
using ProtoBuf;

namespace CYMEZO.Game
{
    [ProtoContract]
    public class SocialGamer
    {
        [ProtoMember(1)]
        public Guid GamerID;
        [ProtoMember(2)]
        public String GamerName;
    }
}
