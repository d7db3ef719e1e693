/*
 * Tests for the mail, chat and legend helpers, each driving one helper and checking the cached
 * state or value it leaves. The mail test sends one serialized message twice, and the chat test
 * overfills a fresh channel by one. The legend test loads a small campaign table into SourceCache
 * and prices what is left of one legend. The first class runs in the "Engine" collection and the
 * second in "StaticData", because they reset shared static caches.
 */
using System;
using System.Collections.Generic;
using COTK;
using CYMEZO.Game;
using DrasaNia.Framework;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Rules of the helper classes as the dispatchers and screens use them: the gamer's mail
    /// records, the chat queues, the price of auto-clearing a legend.
    /// </summary>
    [Collection("Engine")]
    public class HelperTests
    {
        [Fact]
        public void AMailReceivedTwiceKeepsOneRecordWithItsReward()
        {
            // A fresh gamer and an empty mail list mean the single record checked below can only
            // come from this test's message.
            LocalCache.Gamer = new LocalGamer();
            LocalCache.MailList.Clear();
            SystemMail mail = new SystemMail { MailID = Guid.NewGuid(), Title = "t", CreatedTime = new DateTime(2026, 1, 2) };
            Reward reward = new Reward();
            reward.RewardValueList.Add(new GameValue { Type = GameValueType.Money, Value = 500 });
            Message msg = new Message();
            // The message carries the serialized mail first and its reward second, in Obj.
            msg.Obj.Add(SerializationHelper.Serialize(mail));
            msg.Obj.Add(SerializationHelper.Serialize(reward));

            MailDispatcher.AddMail(msg);
            // The same message is delivered a second time with the same MailID, and Assert.Single
            // requires that it adds no second record.
            MailDispatcher.AddMail(msg);

            MailRecord record = Assert.Single(LocalCache.Gamer.MailList);
            Assert.Equal(mail.MailID, record.MailID);
            Assert.False(record.HasRead);
            Assert.Equal(500, record.Reward.RewardValueList[0].Value);
        }

        [Fact]
        public void AChannelKeepsOnlyTheNewestMessages()
        {
            // A channel name unique to this run, so entries left in ChannelMessageTable by other
            // runs can't be counted.
            string channel = "Test_" + Guid.NewGuid();
            // The loop runs from 0 to the maximum inclusive, so it sends one message more than the
            // queue keeps. With a maximum of N, m0 through mN arrive, so the oldest, m0, must be
            // gone and m1 comes first.
            for (int i = 0; i <= GlobalVar.MaxChatMessageQueueLength; i++)
            {
                Message msg = new Message();
                msg.Str.Add(channel);
                msg.Obj.Add(SerializationHelper.Serialize(new ChatMessage { Content = "m" + i }));
                ChatDispatcher.ReceiveMessage(msg);
            }

            List<ChatMessage> list = LocalCache.ChannelMessageTable[channel];
            Assert.Equal(GlobalVar.MaxChatMessageQueueLength, list.Count);
            Assert.Equal("m1", list[0].Content);
            Assert.Equal("m" + GlobalVar.MaxChatMessageQueueLength, list[list.Count - 1].Content);
        }
    }

    [Collection("StaticData")]
    public class LegendHelperTests
    {
        [Fact]
        public void AutoClearingPaysOnlyForTheCampaignsNotYetFought()
        {
            // Legend 1 has campaigns costing 10, 15 and 20 energy, and legend 2 has one costing 99
            // that must never be counted for legend 1.
            SourceCache<LegendCampaignSource>.InitializeSourceTable(new Dictionary<int, LegendCampaignSource>
            {
                { 11, new LegendCampaignSource { LegendCampaignID = 11, LegendID = 1, Cost = new GameValue { Type = GameValueType.Energy, Value = 10 } } },
                { 12, new LegendCampaignSource { LegendCampaignID = 12, LegendID = 1, Cost = new GameValue { Type = GameValueType.Energy, Value = 15 } } },
                { 13, new LegendCampaignSource { LegendCampaignID = 13, LegendID = 1, Cost = new GameValue { Type = GameValueType.Energy, Value = 20 } } },
                { 21, new LegendCampaignSource { LegendCampaignID = 21, LegendID = 2, Cost = new GameValue { Type = GameValueType.Energy, Value = 99 } } },
            }, 1);
            LegendHistory history = new LegendHistory { LegendID = 1 };
            // Campaign 11 is recorded as fought, leaving 12 and 13. Their costs add up to 15 + 20
            // = 35 energy, and the gem price is two campaigns' worth of AutoCampaignRMBCost.
            history.CampaignHistoryList.Add(new LegendCampaignHistory { LegendCampaignID = 11 });

            GameValue cost = COTK.Utils.LegendHelper.GetAutoLegendCost(history, 1);

            Assert.Equal(2, COTK.Utils.LegendHelper.GetLeftCampaignCount(history, 1));
            Assert.Equal(GameValueType.Energy, cost.Type);
            Assert.Equal(35, cost.Value);
            Assert.Equal(2 * GlobalVar.AutoCampaignRMBCost, COTK.Utils.LegendHelper.GetAutoLegendRMBCost(history, 1));
        }
    }
}
