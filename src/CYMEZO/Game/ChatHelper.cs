/*
 * Chat queues: a message is appended and the oldest dropped beyond max; channel messages go to
 * the channel's list, made on the first message.
 */
using System.Collections.Generic;
using DrasaNia.Framework;

namespace CYMEZO.Game
{
    public static class ChatHelper
    {
        public static void AddMessage(List<ChatMessage> list, ChatMessage message, int max)
        {
            list.Record(message, max);
        }

        public static void AddMessage(Dictionary<string, List<ChatMessage>> table, string channel, ChatMessage message, int max)
        {
            if (!table.ContainsKey(channel))
            {
                table.Add(channel, new List<ChatMessage>());
            }
            AddMessage(table[channel], message, max);
        }
    }
}
