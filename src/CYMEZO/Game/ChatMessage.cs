/*
 * Defines the serialized chat message, carrying sender identity, avatar, level, text, creation
 * time and an IsSend flag, plus ChatLinkData, a contract with no members.
 */
using ProtoBuf;
using System;

namespace CYMEZO.Game
{
    [ProtoContract]
    public class ChatMessage
    {
        [ProtoMember(1)]
        public Guid GamerID;

        [ProtoMember(2)]
        public string GamerName;

        [ProtoMember(3)]
        public string Content;

        [ProtoMember(4)]
        public DateTime CreateTime;

        [ProtoMember(5)]
        public string Avatar;

        [ProtoMember(6)]
        public int Level;

        [ProtoMember(7)]
        public bool IsSend;
    }

    [ProtoContract]
    public class ChatLinkData
    {

    }
}
