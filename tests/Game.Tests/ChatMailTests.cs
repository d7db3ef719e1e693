using System;
using System.Linq;
using CYMEZO.Game;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Chat (CH1-CH5) and mail (M1-M3) from the town's chat and mail buttons.</summary>
    [Collection("Engine")]
    public class ChatMailTests : Play
    {
        private static string[] RowTexts(string rowName, int slot)
        {
            return Host.AllRoots.SelectMany(r => r.GetComponentsInChildren<UIRefrence>())
                .Where(u => u.gameObject.activeInHierarchy && u.gameObject.name != rowName && u.objs.Length > slot)
                .Select(u => u.objs[slot].GetComponent<UILabel>().text).ToArray();
        }

        private static void OpenChat()
        {
            Tap("ChatButton");
            Pump(() => Host.Find("inputAll") != null, "the chat window");
            Settle();
        }

        // The code allows one message per ChatMessageInterval (+1) seconds of game time, the first one too.
        private static void SendWorld(string text)
        {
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
            ChatMailService.Say(Game, other, GlobalVar.ChannelWorld, "hello town");
            OpenChat();

            SendWorld("greetings");

            Assert.Equal(new[] { "greetings", "hello town" }, RowTexts("itemPrefabs0", 1));
            Assert.Equal(1, ServerGamer.ExtraData.DailyChatTimes);
            Assert.Equal("(" + (Calculation.Instance().GetMaxDailyChatTimes(0) - 1) + ")", Label("LabelChatTimes"));
        }
    }
}
