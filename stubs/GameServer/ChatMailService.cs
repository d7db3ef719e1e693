/*
 * Game server stand-in, chat, blacklist and mail area. Chat: the world channel and one channel per
 * guild ("Guild_{id}") keep their last MaxChatMessageQueueLength messages, each gamer his last
 * MaxChatWhisperQueueLength whispers; a message goes to every gamer online in its channel. Each
 * day GetMaxDailyChatTimes(VIP) world/guild messages are free, each one after costs
 * SendMessagePrice gems. A whisper needs a gamer who is online and has not blocked the sender. Mail: the world's mails
 * (World.SendMail, used by the areas that mail rewards, and the global mails every gamer gets at
 * login) are recorded per gamer; claiming an attachment gives its reward as a DepositGain.
 */

namespace GameServer
{
    public static class ChatMailService
    {
        public static void Register(GameServerHost host)
        {
            host.Register(ServiceID.QueryMessageList, r => SendChannel(r, Channel(r.Gamer, r.Arg(0))));
            host.Register(ServiceID.QueryWhisperList, QueryWhisperList);
            host.Register(ServiceID.SendMessage, SendMessage);
            host.Register(ServiceID.ChatToFriend, ChatToFriend);
            host.Register(ServiceID.QueryBlackList, QueryBlackList);
            host.Register(ServiceID.AddBlackList, r => ChangeBlackList(r, true));
            host.Register(ServiceID.RemoveBlackList, r => ChangeBlackList(r, false));
            host.Register(ServiceID.QueryMailList, QueryMailList);
            host.Register(ServiceID.ReadMail, ReadMail);
            host.Register(ServiceID.GetMailReward, GetMailReward);
            host.Register(ServiceID.DeleteMail, DeleteMail);
        }

        /// <summary>The channel a tag names for this gamer: the guild tag is filled with his guild.</summary>
        private static string Channel(Gamer gamer, string tag)
        {
            return tag == GlobalVar.ChannelGuild ? string.Format(GlobalVar.ChannelGuild, gamer.GuildData.GuildID) : tag;
        }

        private static List<ChatMessage> Messages(GameWorld world, string channel)
        {
            List<ChatMessage> list;
            if (!world.ChatChannels.TryGetValue(channel, out list))
            {
                world.ChatChannels[channel] = list = new List<ChatMessage>();
            }
            return list;
        }

        private static void SendChannel(Request r, string channel)
        {
            Message msg = new Message { Type = (int)GameLogType.ChatMessageQuery };
            msg.Obj.Add(SerializationHelper.Serialize(Messages(r.World, channel)));
            msg.Str.Add(channel);
            r.Reply(msg);
        }

        private static List<ChatMessage> Whispers(GameWorld world, Guid gamerID)
        {
            List<ChatMessage> list;
            if (!world.Whispers.TryGetValue(gamerID, out list))
            {
                world.Whispers[gamerID] = list = new List<ChatMessage>();
            }
            return list;
        }

        private static void QueryWhisperList(Request r)
        {
            Message msg = new Message { Type = (int)GameLogType.ChatWhisperQuery };
            msg.Obj.Add(SerializationHelper.Serialize(Whispers(r.World, r.Gamer.GamerID)));
            r.Reply(msg);
        }

        private static ChatMessage From(Gamer gamer, string text, bool isSend)
        {
            Hero leader = gamer.PvEData.HeroList.FirstOrDefault();
            return new ChatMessage
            {
                GamerID = gamer.GamerID, GamerName = gamer.Name, Content = text, CreateTime = DateTime.Now,
                Avatar = leader == null ? string.Empty : leader.HeroID.ToString(), Level = gamer.CoreData.Level, IsSend = isSend
            };
        }

        /// <summary>Args: channel tag, text. The text goes to the channel; past the daily free count it costs gems.</summary>
        private static void SendMessage(Request r)
        {
            Gamer gamer = r.Gamer;
            string text = r.Arg(1);
            string channel = Channel(gamer, r.Arg(0));
            if (text.Length == 0 || (channel != GlobalVar.ChannelWorld && (!gamer.GuildData.HasGuild || channel != string.Format(GlobalVar.ChannelGuild, gamer.GuildData.GuildID))))
            {
                r.Fail(GameExceptionType.ChatInvalidTarget);
                return;
            }
            bool paid = gamer.ExtraData.DailyChatTimes >= Calculation.Instance().GetMaxDailyChatTimes(gamer.VIPData.Level);
            if (paid && GameValueHelper.Get(gamer.ValueList, GameValueType.RMB) < GlobalVar.SendMessagePrice)
            {
                r.Fail(GameExceptionType.Unknown, "not enough gems");
                return;
            }
            if (paid)
            {
                gamer.ValueList.Change(GameValueType.RMB, -GlobalVar.SendMessagePrice);
                r.Reply(BattleService.Deposit(GameLogType.DepositPay, GlobalVar.SendMessagePrice, 0, new List<Item>()));
            }
            gamer.ExtraData.DailyChatTimes++;
            Say(r.Session.Host, gamer, channel, text);
            Message times = new Message { Type = (int)GameLogType.DailyChatTimesUpdate };
            times.Int.Add(gamer.ExtraData.DailyChatTimes);
            r.Reply(times);
        }

        /// <summary>Keeps a message in its channel and sends it to every gamer online there.</summary>
        public static void Say(GameServerHost host, Gamer gamer, string channel, string text)
        {
            ChatMessage message = From(gamer, text, false);
            ChatHelper.AddMessage(host.World.ChatChannels, channel, message, GlobalVar.MaxChatMessageQueueLength);
            Message msg = new Message { Type = (int)GameLogType.ChatMessage };
            msg.Str.Add(channel);
            msg.Obj.Add(SerializationHelper.Serialize(message));
            host.Push(g => channel == GlobalVar.ChannelWorld || (g.GuildData.HasGuild && channel == string.Format(GlobalVar.ChannelGuild, g.GuildData.GuildID)), msg);
        }

        /// <summary>Args: target gamer ID, text. Both sides keep the whisper; the target must be online and not block the sender.</summary>
        private static void ChatToFriend(Request r)
        {
            Gamer target;
            string text = r.Arg(1);
            if (!r.World.Gamers.TryGetValue(r.GuidArg(0), out target) || target == r.Gamer || text.Length == 0
                || target.SocialData.BlackList.Contains(r.Gamer.GamerID))
            {
                r.Fail(GameExceptionType.ChatInvalidTarget);
                return;
            }
            if (!r.Session.Host.IsOnline(target))
            {
                r.Fail(GameExceptionType.TargetIsNotOnline);
                return;
            }
            foreach (var side in new[] { new { Owner = r.Gamer, Message = From(r.Gamer, text, true) }, new { Owner = target, Message = From(r.Gamer, text, false) } })
            {
                ChatHelper.AddMessage(Whispers(r.World, side.Owner.GamerID), side.Message, GlobalVar.MaxChatWhisperQueueLength);
                Message msg = new Message { Type = (int)GameLogType.ChatWhisper };
                msg.Obj.Add(SerializationHelper.Serialize(side.Message));
                r.Session.Host.Push(side.Owner, msg);
            }
        }

        private static SocialGamer Social(Gamer gamer)
        {
            return new SocialGamer { GamerID = gamer.GamerID, GamerName = gamer.Name };
        }

        private static void QueryBlackList(Request r)
        {
            List<SocialGamer> list = r.Gamer.SocialData.BlackList.Where(id => r.World.Gamers.ContainsKey(id)).Select(id => Social(r.World.Gamers[id])).ToList();
            Message msg = new Message { Type = (int)GameLogType.SocialBlackListQuery };
            msg.Obj.Add(SerializationHelper.Serialize(list));
            r.Reply(msg);
        }

        /// <summary>Args: target gamer ID.</summary>
        private static void ChangeBlackList(Request r, bool add)
        {
            Gamer target;
            if (!r.World.Gamers.TryGetValue(r.GuidArg(0), out target) || target == r.Gamer)
            {
                r.Fail(GameExceptionType.ChatInvalidTarget);
                return;
            }
            r.Gamer.SocialData.BlackList.Remove(target.GamerID);
            if (add)
            {
                r.Gamer.SocialData.BlackList.Add(target.GamerID);
            }
            Message msg = new Message { Type = (int)GameLogType.SocialBlackListChange };
            msg.Obj.Add(SerializationHelper.Serialize(Social(target)));
            msg.Bool.Add(add);
            r.Reply(msg);
        }

        /// <summary>Args: the ';'-joined IDs of the gamer's mails; answers their contents.</summary>
        private static void QueryMailList(Request r)
        {
            List<MailRecord> records = r.Gamer.ExtraData.MailList;
            List<SystemMail> mails = r.Arg(0).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(id => r.World.Mails.Values.FirstOrDefault(m => m.MailID.ToString() == id && records.Exists(rec => rec.MailID == m.MailID)))
                .Where(m => m != null).ToList();
            Message msg = new Message { Type = (int)GameLogType.MailListQuery };
            msg.Obj.Add(SerializationHelper.Serialize(mails));
            r.Reply(msg);
        }

        private static MailRecord Record(Request r)
        {
            return r.Gamer.ExtraData.MailList.Find(m => m.MailID.ToString() == r.Arg(0) && !m.HasDeleted);
        }

        private static void ReadMail(Request r)
        {
            MailRecord record = Record(r);
            if (record != null)
            {
                record.HasRead = true;
                Message msg = new Message { Type = (int)GameLogType.MailRead };
                msg.Str.Add(r.Arg(0));
                r.Reply(msg);
            }
        }

        /// <summary>Args: mail ID. Gives the attachment once; the mail leaves the mailbox.</summary>
        private static void GetMailReward(Request r)
        {
            MailRecord record = Record(r);
            if (record == null || record.HasRewarded || record.Reward == null)
            {
                r.Fail(GameExceptionType.Unknown, "no attachment");
                return;
            }
            record.HasRead = record.HasRewarded = true;
            r.Gamer.ExtraData.MailList.Remove(record);
            ItemService.Give(r.World, r.Gamer, record.Reward.RewardValueList, record.Reward.RewardItemList, 0).ForEach(r.Reply);
            Message msg = new Message { Type = (int)GameLogType.MailGetReward };
            msg.Str.Add(r.Arg(0));
            r.Reply(msg);
        }

        /// <summary>Args: the ';'-joined mail IDs.</summary>
        private static void DeleteMail(Request r)
        {
            string[] ids = r.Arg(0).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            r.Gamer.ExtraData.MailList.RemoveAll(m => ids.Contains(m.MailID.ToString()));
            Message msg = new Message { Type = (int)GameLogType.MailListDelete };
            msg.Str.AddRange(ids);
            r.Reply(msg);
        }
    }
}
