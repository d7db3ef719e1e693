/*
 * Runtime-only grouping of cached messages under an Int32 ticket ID; it is not serialized.
 */
using System;
using System.Collections.Generic;
using DrasaNia.Framework;

namespace CYMEZO.Game
{
    public class MessageCacheObject
    {
        public Int32 TicketID;
        public List<Message> cachedMessage;
    }
}
