/*
 * Protobuf announcement record: index, type, text content, an Int32 period, end and last update
 * times, and a unique ID.
 */
using System;
using ProtoBuf;
using DrasaNia.Framework;

namespace CYMEZO.Game
{
    [ProtoContract]
    public class Announcement
    {
        [ProtoMember(1)]
        public Int32 Index;
        [ProtoMember(2)]
        public AnnouncementType Type;
        [ProtoMember(3)]
        public String Content;
        [ProtoMember(4)]
        public Int32 Period;
        [ProtoMember(5)]
        public DateTime EndTime;
        [ProtoMember(6)]
        public DateTime LastUpdateTime;
        [ProtoMember(7)]
        public Guid UniqueID;
    }
}
