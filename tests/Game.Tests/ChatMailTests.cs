/*
 * Drives chat and mail through the town's buttons and checks each result in three places: the
 * client's LocalCache.Gamer, the server's ServerGamer and world, and the visible rows. Other
 * gamers are created directly in Game.World. An online one gets his own TCP connection that sends
 * a length-prefixed protobuf login, so the server counts him as online. Other gamers' lines are
 * injected with ChatMailService.Say after ChatChannels is cleared, so only the test's lines
 * appear. Every send first waits out the chat interval.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using CYMEZO.Client;
using DrasaNia.Config.Network;
using ProtoBuf;
using CYMEZO.Game;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Chat and mail from the town's chat and mail buttons.</summary>
    [Collection("Engine")]
    public class ChatMailTests : Play
    {
        /// <summary>
        /// Gathers the label text in objs[slot] of every active UIRefrence under all roots,
        /// skipping objects named rowName. Rows whose objs array is too short for the slot are
        /// skipped, so the indexing cannot throw. The order follows the hierarchy, which the
        /// assertions rely on.
        /// </summary>
        private static string[] RowTexts(string rowName, int slot)
        {
            return Host.AllRoots.SelectMany(r => r.GetComponentsInChildren<UIRefrence>())
                .Where(u => u.gameObject.activeInHierarchy && u.gameObject.name != rowName && u.objs.Length > slot)
                .Select(u => u.objs[slot].GetComponent<UILabel>().text).ToArray();
        }

        /// <summary>Another gamer, logged in on his own connection when online (he reads nothing of it).</summary>
        private static Gamer OtherGamer(bool online, out TcpClient connection)
        {
            // The account name is "o" plus 8 hex characters. The gamer's name is "Cao" plus
            // characters 1 to 5 of the account, i.e. the first five hex characters.
            string account = "o" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Game.World.Accounts.Add(account, new Account { Username = account, Password = "pw" });
            Gamer other = Game.World.CreateGamer(account, "Cao" + account.Substring(1, 5));
            // An offline gamer gets no connection, so the out value stays null.
            connection = null;
            if (online)
            {
                connection = new TcpClient("127.0.0.1", Game.Port);
                // The login VarTable carries the account, the password and the gamer ID as
                // strings, in that order.
                RequestData login = new RequestData { Type = (int)ServiceID.NonAuth_LoginGameContinue };
                login.VarTable.AddRange(new[] { account, "pw", other.GamerID.ToString() });
                MemoryStream body = new MemoryStream();
                Serializer.Serialize(body, login);
                byte[] bytes = body.ToArray();
                // Four-byte big-endian length prefix: a 300-byte body writes 0, 0, 1, 44.
                connection.GetStream().Write(new[] { (byte)(bytes.Length >> 24), (byte)(bytes.Length >> 16), (byte)(bytes.Length >> 8), (byte)bytes.Length }, 0, 4);
                connection.GetStream().Write(bytes, 0, bytes.Length);
                // Only the server's online flag is awaited; the reply on the stream is never read.
                Pump(() => Game.IsOnline(other), "the other gamer's login");
            }
            return other;
        }

        private static void OpenChat()
        {
            Tap("ChatButton");
            // The window counts as open once inputAll exists.
            Pump(() => Host.Find("inputAll") != null, "the chat window");
            Settle();
        }

        // The code allows one message per ChatMessageInterval (+1) seconds of game time, the first one too.
        private static void SendWorld(string text)
        {
            // Waits (interval + 1) / deltaTime frames plus one. For example, an interval of 5 with
            // deltaTime 0.5 gives 12 + 1 = 13 frames, just past the limit.
            Host.Frames((int)((GlobalVar.ChatMessageInterval + 1) / Time.deltaTime) + 1);
            Type("inputAll", text);
            Tap("SendWorldButton");
            Settle();
        }

        [Fact]
        public void WorldMessageReachesTheChannelAndCountsTowardsTheDailyQuota()
        {
            EnterTown();
            Gamer other = Game.World.CreateGamer("someone", "Cao" + Guid.NewGuid().ToString("N").Substring(0, 4));
            // Emptying the channels leaves only the injected line and the test's own messages.
            Game.World.ChatChannels.Clear();
            ChatMailService.Say(Game, other, GlobalVar.ChannelWorld, "hello town");
            OpenChat();
            Tap("rootTab2");  // no guild: the world tab stays the one shown
            Settle();

            SendWorld("greetings");

            // The newest line comes first, so the sent message precedes the injected one.
            Assert.Equal(new[] { "greetings", "hello town" }, RowTexts("itemPrefabs0", 1));
            // The server counts exactly one daily chat for the send.
            Assert.Equal(1, ServerGamer.ExtraData.DailyChatTimes);
            // The label shows the remaining quota in parentheses, here the maximum minus one.
            Assert.Equal("(" + (Calculation.Instance().GetMaxDailyChatTimes(0) - 1) + ")", Label("LabelChatTimes"));
        }
    
        [Fact]
        public void EmptyMessageIsRefusedByTheCodeAndPastTheQuotaAMessageCostsGems()
        {
            EnterTown();
            OpenChat();
            // The empty text must not reach the server, so the daily count stays at zero.
            SendWorld(string.Empty);
            Assert.Equal(0, ServerGamer.ExtraData.DailyChatTimes);

            int max = Calculation.Instance().GetMaxDailyChatTimes(0);
            // Server and client counts are both set to the maximum, so the next send falls past
            // the quota.
            ServerGamer.ExtraData.DailyChatTimes = LocalCache.Gamer.DailyChatTimes = max;
            SendWorld("paid");

            // The paid send costs SendMessagePrice gems on the server and on the client alike.
            Assert.Equal(StartGems - GlobalVar.SendMessagePrice, GameValueHelper.Get(ServerGamer.ValueList, GameValueType.RMB));
            Assert.Equal(StartGems - GlobalVar.SendMessagePrice, LocalCache.Gamer.RMB);
            Assert.Equal(max + 1, LocalCache.Gamer.DailyChatTimes);

            // Adding minus the client's current gems zeroes RMB on both sides; the previous
            // asserts showed both sides hold the same amount.
            ServerGamer.ValueList.Change(GameValueType.RMB, -LocalCache.Gamer.RMB);
            LocalCache.Gamer.ValueList.Change(GameValueType.RMB, -LocalCache.Gamer.RMB);
            SendWorld("cannot pay");
            // With no gems, the server count stays at max + 1 and the line never shows.
            Assert.Equal(max + 1, ServerGamer.ExtraData.DailyChatTimes);
            Assert.DoesNotContain("cannot pay", RowTexts("itemPrefabs0", 1));
        }

        [Fact]
        public void WhisperGoesToAnOnlineGamerOnlyAndABlockedSenderLeavesTheListUntilRemoved()
        {
            EnterTown();
            TcpClient connection, none;
            Gamer online = OtherGamer(true, out connection);
            Gamer offline = OtherGamer(false, out none);
            Game.World.ChatChannels.Clear();
            // The offline gamer speaks first and the online one last. With newest first, grid/0 is
            // the online gamer's "psst" and grid/1 is "from afar".
            ChatMailService.Say(Game, offline, GlobalVar.ChannelWorld, "from afar");
            ChatMailService.Say(Game, online, GlobalVar.ChannelWorld, "psst");
            OpenChat();

            Tap("chatListPanel/grid/0");
            Pump(() => Label("LabelName") == online.Name, "the sender's card");
            // LabelLeft on the sender's card opens a whisper to him.
            Tap("LabelLeft");
            Settle();
            Assert.Equal(online.Name, Label("LabelPrivateName"));
            Host.Frames((int)((GlobalVar.ChatMessageInterval + 1) / Time.deltaTime) + 1);
            Type("inputPrivate", "hi there");
            Tap("LabelPrivateSend");
            Settle();
            Assert.Equal(new[] { "hi there" }, RowTexts("itemPrefabs0", 1));
            // The server files whispers under the recipient's ID.
            Assert.True(Game.World.Whispers[online.GamerID].Single().Content == "hi there");

            Tap("rootTab0");
            Settle();
            Tap("chatListPanel/grid/1");
            Pump(() => Label("LabelName") == offline.Name, "the other sender's card");
            // LabelRight on the offline sender's card blocks him, and the server's blacklist then
            // holds only his ID.
            Tap("LabelRight");
            Settle();
            Assert.Equal(new[] { offline.GamerID }, ServerGamer.SocialData.BlackList);
            // Switching to another tab and back rebuilds the list, so the blocked sender's line
            // must be gone.
            Tap("rootTab1");
            Settle();
            Tap("rootTab0");
            Settle();
            Assert.Equal(new[] { "psst" }, RowTexts("itemPrefabs0", 1));

            Tap("CloseButton");
            Settle();
            Tap("ConfigButton");
            Settle();
            Tap("buttonBlackList");
            Pump(() => RowTexts("itemPrefabs0", 0).Contains(offline.Name), "the blacklist");
            // objs4 of the first blacklist row removes the entry, which must empty both the
            // server's and the client's list.
            Tap("grid/0/objs4");
            Settle();
            Assert.Empty(ServerGamer.SocialData.BlackList);
            Assert.Empty(LocalCache.Gamer.BlackList);
            connection.Close();
        }

        [Fact]
        public void WhisperIsRefusedToAnOfflineGamerAndToOneWhoBlockedTheSender()
        {
            EnterTown();
            TcpClient none, connection;
            Gamer offline = OtherGamer(false, out none);
            Gamer blocking = OtherGamer(true, out connection);
            // The block is put straight onto the server-side gamer, so the refusal comes from the
            // server and not from the client's list.
            blocking.SocialData.BlackList.Add(LocalCache.Gamer.GamerID);
            Game.World.ChatChannels.Clear();
            ChatMailService.Say(Game, offline, GlobalVar.ChannelWorld, "bye");
            ChatMailService.Say(Game, blocking, GlobalVar.ChannelWorld, "go away");
            OpenChat();
            // Each case names the row to tap, the gamer behind it and the expected box text. The
            // offline text comes from TxtConstants, the blocked text from the language pack.
            foreach (var target in new[] { new { Row = "chatListPanel/grid/1", Gamer = offline, Box = model.TxtConstants.TXT_CHAT_WARINING_OFFLINE },
                                           new { Row = "chatListPanel/grid/0", Gamer = blocking, Box = LanguageCache.Get("TXT_ERROR_INBLACKLIST") } })
            {
                Tap("rootTab0");
                Settle();
                Tap(target.Row);
                Pump(() => Label("LabelName") == target.Gamer.Name, "the sender's card");
                Tap("LabelLeft");
                Host.Frames((int)((GlobalVar.ChatMessageInterval + 1) / Time.deltaTime) + 1);
                Type("inputPrivate", "anyone?");
                Tap("LabelPrivateSend");
                Settle();

                Assert.True(Shown(target.Box), target.Box);
                // A refused whisper must not be stored for the target.
                Assert.False(Game.World.Whispers.ContainsKey(target.Gamer.GamerID));
                // The box's centre button is tapped before the next case.
                Tap("buttonCenter");
            }
            connection.Close();
        }

        [Fact]
        public void MailIsReadItsAttachmentClaimedAndAnotherDeleted()
        {
            // The global notice is added to the world before login, one day old.
            SystemMail notice = new SystemMail { MailID = Guid.NewGuid(), Title = "Notice", Content = "Maintenance tonight", CreatedTime = DateTime.Now.AddDays(-1), IsGlobal = true };
            Game.World.Mails.Add(notice.MailID, notice);
            try
            {
                EnterTown();
                ServerGamer.ActivityData.RewardList.Clear();  // the launch login's day, which the mail list shows too
                LocalCache.Gamer.RewardList.Clear();
                // The welcome mail is the first world mail with a Reward, and it lists above the
                // notice.
                SystemMail welcome = Game.World.Mails.Values.First(m => m.Reward != null);
                Tap("MessageButton");
                Pump(() => Host.Find("mailList/grid/0") != null, "the mail list");
                Settle();
                Assert.Equal(new[] { welcome.Title, "Notice" }, Host.AllRoots.SelectMany(r => r.GetComponentsInChildren<UIMessageContent>())
                    .Where(c => c.gameObject.activeInHierarchy && c.name != "itemPrefabs0").Select(c => c.title.text));

                Tap("mailList/grid/0");
                Settle();
                Assert.Equal(welcome.Content, Label("uiMessageDetail/content"));
                // Opening a mail marks it read on the server.
                Assert.True(ServerGamer.ExtraData.MailList.Single(m => m.MailID == welcome.MailID).HasRead);
                Tap("getButtonSprite");
                // Single asserts the reward has exactly one RMB entry and exactly one Money entry.
                int gems = welcome.Reward.RewardValueList.Single(v => v.Type == GameValueType.RMB).Value;
                int money = welcome.Reward.RewardValueList.Single(v => v.Type == GameValueType.Money).Value;
                Pump(() => LocalCache.Gamer.RMB == StartGems + gems, "the attachment claimed");
                Settle();
                Assert.Equal(StartGems + gems, LocalCache.Gamer.RMB);
                Assert.Equal(StartMoney + money, GameValueHelper.Get(LocalCache.Gamer.ValueList, GameValueType.Money));
                Assert.Equal(StartGems + gems, GameValueHelper.Get(ServerGamer.ValueList, GameValueType.RMB));
                // A claimed mail leaves the client's list.
                Assert.DoesNotContain(LocalCache.Gamer.MailList, m => m.MailID == welcome.MailID);

                // With the welcome mail gone, grid/0 is now the notice, so deleting it empties
                // both lists.
                Tap("mailList/grid/0");
                Settle();
                Tap("DeleteButton");
                Settle();
                Assert.Empty(ServerGamer.ExtraData.MailList);
                Assert.Empty(LocalCache.Gamer.MailList);
            }
            finally
            {
                // The notice is removed even when an assert fails, so later tests in the shared
                // world never see it.
                Game.World.Mails.Remove(notice.MailID);
            }
        }
    }
}
