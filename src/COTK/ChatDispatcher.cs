/*
 * Handles chat and announcement messages. Full lists replace LocalCache entries, single messages
 * are appended to bounded queues through ChatHelper, and messages that are only broadcast become
 * GameEvent arguments. Each handler ends with one ClientNotifier broadcast, and channel-scoped
 * updates carry the channel name so observers can tell channels apart.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CYMEZO.Game;
using DrasaNia.Framework;

namespace COTK
{
    public static class ChatDispatcher
    {
        public static void Chat(Message msg)
        {
            var content = msg.Str.Get(0);
            var from = msg.Str.Get(1);
            var channel = msg.Str.Get(2);
            var links = SerializationHelper.Deserialize<List<int> >(msg.Obj.Get(0));
            // Argument order is content, sender, channel, then link IDs, and observers read them
            // by position.
            var e = new model.GameEvent();
            e.addArgs(content);
            e.addArgs(from);
            e.addArgs(channel);
            e.addArgs(links);
            ClientNotifier.Instance().NotifyAll(NotifyType.ChatMessage, e);
        }

        public static void QueryAnnouncementList(Message msg)
        {
            var annoucementList = (List<Announcement>)SerializationHelper.Deserialize<List<Announcement> >(msg.Obj.Get(0));
            LocalCache.AnnouncementList = annoucementList;

            ClientNotifier.Instance().NotifyAll(NotifyType.AnnouncementListUpdate);
        }

        public static void Announcement(Message msg)
        {
            // The announcement is only broadcast; it is not added to AnnouncementList.
            var annoucementType = (AnnouncementType)msg.Int.Get(0);
            var content = msg.Str.Get(0);

            var annoucement = new Announcement
            {
                Type = annoucementType,
                Content = content
            };

            var e = new model.GameEvent();
            e.addArgs(annoucement);
            ClientNotifier.Instance().NotifyAll(NotifyType.Announcement, e);
        }

        public static void QueryMessageList (Message msg)
        {
            var messageList = (List<ChatMessage>)SerializationHelper.Deserialize<List<ChatMessage>> (msg.Obj.Get (0));
            var channel = msg.Str.Get (0);
            // Replaces the whole list for the channel. The ContainsKey branch keeps Add from
            // throwing on a key that already exists.
            if(LocalCache.ChannelMessageTable.ContainsKey(channel))
            {
                LocalCache.ChannelMessageTable[channel] = messageList;
            }
            else
            {
                LocalCache.ChannelMessageTable.Add(channel, messageList);
            }

            var e = new model.GameEvent();
            e.addArgs(channel);
            ClientNotifier.Instance().NotifyAll(NotifyType.MessageListUpdate, e);
        }

        public static void QueryWhisperList (Message msg)
        {
            var whisperMessageList = (List<ChatMessage>)SerializationHelper.Deserialize<List<ChatMessage>> (msg.Obj.Get (0));
            LocalCache.WhisperMessageList = whisperMessageList;

            ClientNotifier.Instance().NotifyAll(NotifyType.WhisperListUpdate);
        }

        public static void ChatToFriend(Message msg)
        {
            var message = SerializationHelper.Deserialize<ChatMessage> (msg.Obj.Get (0));
            // Appends to the cached whisper list with MaxChatWhisperQueueLength as the limit, then
            // reuses the WhisperListUpdate event that a full list refresh sends.
            ChatHelper.AddMessage(LocalCache.WhisperMessageList, message, GlobalVar.MaxChatWhisperQueueLength);

            ClientNotifier.Instance().NotifyAll(NotifyType.WhisperListUpdate);
        }

        public static void ReceiveMessage (Message msg)
        {
            var channel = msg.Str.Get (0);
            var message = (ChatMessage)SerializationHelper.Deserialize<ChatMessage> (msg.Obj.Get (0));
            // Uses the table overload keyed by channel, with MaxChatMessageQueueLength as the
            // limit. The event carries only the channel, so observers reread the cached list.
            ChatHelper.AddMessage (LocalCache.ChannelMessageTable, channel, message, GlobalVar.MaxChatMessageQueueLength);

            var e = new model.GameEvent();
            e.addArgs(channel);
            ClientNotifier.Instance().NotifyAll(NotifyType.MessageListUpdate, e);
        }

        public static void DailyChatTimesUpdate (Message msg)
        {
            var dailyChatTimes = msg.Int.Get (0);
            // Overwrites the counter with the server's value instead of counting locally.
            LocalCache.Gamer.DailyChatTimes = dailyChatTimes;

            ClientNotifier.Instance().NotifyAll(NotifyType.DailyChatTimesUpdate);
        }
    }
}
