using System.Linq;
using CYMEZO.Game;
using DrasaNia.Framework;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The top-up hint: the village's top-up button shows the claim sprite while the first
    /// top-up reward waits.
    /// </summary>
    [Collection("Engine")]
    public class BadgeTests : Play
    {
        [Fact]
        public void TopUpButtonShowsTheClaimSpriteWhileTheFirstChargeRewardWaits()
        {
            EnterTown();
            UISprite sprite = Host.Find("BuyGemButton").GetComponent<UISprite>();
            Settle();
            Assert.Equal("main_charge", sprite.spriteName);

            RewardSource source = SourceCache<RewardSource>.GetSourceList().First(r => r.Type == RewardType.ChargeRMB && r.CompareValue == 0);
            LocalCache.Gamer.RewardList.Add(new Reward { RewardID = source.RewardID });
            Pump(() => sprite.spriteName == "main_charge_get", "the claim sprite");
        }
    }
}
