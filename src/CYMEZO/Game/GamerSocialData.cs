/*
 * Protobuf social lists for a player: friends and blocked players by Guid, both created empty.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace CYMEZO.Game
{
    [ProtoContract]
    public class GamerSocialData
    {
        [ProtoMember(1)]
        public List<Friend> FriendList = new List<Friend>();
        [ProtoMember(2)]
        public List<Guid> BlackList = new List<Guid>();
    }
}
