/*
 * Game server stand-in, shop, charge and VIP area: the gamer's shops (QueryShop, RefreshShop,
 * BuyShopItem) and a top-up order (ChargeRMB); a pending reward such as the first charge's is
 * claimed through QuestService (GetAchievementReward).
 * A shop is stocked from its ShopSource when first asked for and again once its next refresh time
 * (RefreshInterval minutes after stocking) has passed: each ShopItem is on sale with its Chance in
 * 10000, for Stack purchases (the free shop GetActiveShopStackNumber, the black market
 * GetBlackMarketStackNumber of the gamer's VIP level, other shops one); a shop with a Duration
 * expires that many minutes after stocking. A manual refresh costs ShopSource.GetRefreshPrice(refreshes
 * today) in its RefreshCostType, at most GlobalVar.MaxShopDailyRefreshTimes a day. A purchase costs
 * the sale's CostValue in its CostType and gives Number of the item: a hero item adds a hero, a chest
 * one draw of its drop group (by Chance), anything else goes to the bag. A top-up answers
 * PaymentCreated; paying is the platform's business, which answers unpaid, so no gems come from here.
 * Requests that the client's own checks rule out (an unknown shop or sale, a sold-out sale, a cost
 * the gamer cannot pay, no pending reward) are answered Fail Unknown: the client is out of step.
 */
using System.Runtime.CompilerServices;

namespace GameServer
{
    public static class ShopService
    {
        public const int FreeShopID = 2;
        public const int BlackShopID = 3;

        private static readonly ConditionalWeakTable<Gamer, GamerShops> shops = new ConditionalWeakTable<Gamer, GamerShops>();
        private static readonly Random random = new Random();

        public static void Register(GameServerHost host)
        {
            host.Register(ServiceID.QueryShop, QueryShop);
            host.Register(ServiceID.RefreshShop, RefreshShop);
            host.Register(ServiceID.BuyShopItem, BuyShopItem);
            host.Register(ServiceID.ChargeRMB, ChargeRMB);
        }

        /// <summary>The gamer's shops, with today's refresh counts (cleared when the day turns at DailyRenewHour).</summary>
        public static List<Shop> ShopsOf(Gamer gamer)
        {
            GamerShops state = shops.GetOrCreateValue(gamer);
            DateTime day = DateTime.Now.AddHours(-GlobalVar.DailyRenewHour).Date;
            if (state.Day != day)
            {
                state.Day = day;
                state.List.ForEach(s => s.DailyRefreshTimes = 0);
            }
            return state.List;
        }

        /// <summary>The gamer's shop of that ID, stocked first when it has none or its refresh time has passed; null for an unknown shop.</summary>
        private static Shop CurrentShop(Request r, int shopID)
        {
            ShopSource source = r.World.Sources.Get<ShopSource>(shopID);
            if (source == null)
            {
                return null;
            }
            List<Shop> list = ShopsOf(r.Gamer);
            Shop shop = list.Find(s => s.ShopID == shopID);
            if (shop == null)
            {
                shop = new Shop { ShopID = shopID };
                list.Add(shop);
                Stock(r, shop, source);
            }
            else if (DateTime.Now >= shop.NextRefreshTime)
            {
                Stock(r, shop, source);
            }
            return shop;
        }

        private static void Stock(Request r, Shop shop, ShopSource source)
        {
            int vip = r.Gamer.VIPData.Level;
            int stack = shop.ShopID == FreeShopID ? Calculation.Instance().GetActiveShopStackNumber(vip)
                : shop.ShopID == BlackShopID ? Calculation.Instance().GetBlackMarketStackNumber(vip) : 1;
            shop.SaleList = source.SaleList.Where(i => random.Next(10000) < i.Chance).Select((i, n) => new ShopSale
            {
                Index = n + 1, ItemID = i.ItemID, CostType = i.CostType, CostValue = i.CostValue, Number = i.Number, Stack = stack
            }).ToList();
            shop.NextRefreshTime = source.EnableRefresh ? DateTime.Now.AddMinutes(source.RefreshInterval) : DateTime.MaxValue;
            shop.ExpireTime = source.Duration > 0 ? DateTime.Now.AddMinutes(source.Duration) : DateTime.MaxValue;
        }

        /// <summary>Args: shop ID. Answers ShopQuery with the gamer's shop.</summary>
        private static void QueryShop(Request r)
        {
            Shop shop = CurrentShop(r, r.IntArg(0));
            if (shop == null)
            {
                r.Fail(GameExceptionType.Unknown, r.Arg(0));
                return;
            }
            Message msg = new Message { Type = (int)GameLogType.ShopQuery };
            msg.Obj.Add(SerializationHelper.Serialize(shop));
            r.Reply(msg);
        }

        /// <summary>Args: shop ID. Takes the refresh price and answers ShopRefresh with the new sales and times.</summary>
        private static void RefreshShop(Request r)
        {
            Shop shop = CurrentShop(r, r.IntArg(0));
            if (shop == null || shop.DailyRefreshTimes >= GlobalVar.MaxShopDailyRefreshTimes)
            {
                r.Fail(GameExceptionType.Unknown, r.Arg(0));
                return;
            }
            ShopSource source = r.World.Sources.Get<ShopSource>(shop.ShopID);
            if (!Pay(r, source.RefreshCostType, source.GetRefreshPrice(shop.DailyRefreshTimes)))
            {
                return;
            }
            Stock(r, shop, source);
            shop.DailyRefreshTimes++;
            Message msg = new Message { Type = (int)GameLogType.ShopRefresh };
            msg.Int.Add(shop.ShopID);
            msg.Obj.Add(SerializationHelper.Serialize(shop.SaleList));
            msg.Dat.Add(shop.NextRefreshTime);
            msg.Dat.Add(shop.ExpireTime);
            r.Reply(msg);
        }

        /// <summary>Args: shop ID, sale index. Takes the cost, gives the goods and answers ShopBuyItem with the item given.</summary>
        private static void BuyShopItem(Request r)
        {
            Shop shop = ShopsOf(r.Gamer).Find(s => s.ShopID == r.IntArg(0));
            ShopSale sale = shop == null ? null : shop.SaleList.Find(s => s.Index == r.IntArg(1));
            // As the client reads it: a gamer at the shop's VIP level keeps it, others only until it expires.
            if (sale == null || sale.HasBought || (r.Gamer.VIPData.Level < r.World.Sources.Get<ShopSource>(shop.ShopID).VIPLevel && shop.ExpireTime < DateTime.Now))
            {
                r.Fail(GameExceptionType.Unknown, r.Arg(1));
                return;
            }
            if (!Pay(r, sale.CostType, sale.CostValue))
            {
                return;
            }
            sale.Stack--;
            Item given = Give(r, sale.ItemID, sale.Number);
            Message msg = new Message { Type = (int)GameLogType.ShopBuyItem };
            msg.Int.Add(shop.ShopID);
            msg.Int.Add(sale.Index);
            msg.Obj.Add(SerializationHelper.Serialize(given));
            r.Reply(msg);
        }

        /// <summary>
        /// Args: pack index, pay token, channel, platform user. Answers PaymentCreated (S1 order token,
        /// S2 order info, I0 pack index, I1 gems of the pack) for the client to pay on the platform; an
        /// index that Calculation has no pack for throws, which the host answers Fail Unknown.
        /// </summary>
        private static void ChargeRMB(Request r)
        {
            int index = r.IntArg(0);
            Message msg = new Message { Type = (int)GameLogType.PaymentCreated };
            msg.Str.Add(string.Empty);
            msg.Str.Add(Guid.NewGuid().ToString("N"));
            msg.Str.Add(r.Gamer.GamerID + "|" + index + "|" + r.Arg(2));
            msg.Int.Add(index);
            msg.Int.Add(Calculation.Instance().GetRMB(index));
            r.Reply(msg);
        }


        private static Message IdMessage(GameLogType type, int id)
        {
            Message msg = new Message { Type = (int)type };
            msg.Int.Add(id);
            return msg;
        }

        /// <summary>Takes amount of the value (answering DepositPay); false after answering Fail when the gamer has less.</summary>
        private static bool Pay(Request r, GameValueType type, int amount)
        {
            if (GameValueHelper.Get(r.Gamer.ValueList, type) < amount)
            {
                r.Fail(GameExceptionType.Unknown, type.ToString());
                return false;
            }
            r.Gamer.ValueList.Change(type, -amount);
            r.Reply(ItemService.Deposit(GameLogType.DepositPay, type, amount, new List<Item>()));
            return true;
        }


        /// <summary>Gives number of the item: a hero (HeroAdd), one draw of a chest's drop group, or bag items (DepositGain). Returns what was given.</summary>
        private static Item Give(Request r, int itemID, int number)
        {
            ItemSource source = r.World.Sources.Get<ItemSource>(itemID);
            if (source.IsChest)
            {
                ItemDrop drop = Draw(r.World.Sources, source.ItemDropGroupID);
                return drop == null ? new Item(itemID, 0) : Give(r, drop.ItemID, random.Next(drop.MinNumber, Math.Max(drop.MinNumber, drop.MaxNumber) + 1));
            }
            ItemService.Give(r.World, r.Gamer, new List<GameValue>(), new List<Item> { new Item(itemID, number) }, 0).ForEach(r.Reply);
            return new Item(itemID, number);
        }

        /// <summary>One entry of the group, picked by Chance; an entry naming a group draws from that group.</summary>
        private static ItemDrop Draw(SourceTables sources, int groupID)
        {
            ItemDropGroupSource group = sources.Get<ItemDropGroupSource>(groupID);
            if (group == null || group.DropList.Count == 0)
            {
                return null;
            }
            int roll = random.Next(Math.Max(1, group.DropList.Sum(d => d.Chance)));
            ItemDrop drop = group.DropList.FirstOrDefault(d => (roll -= d.Chance) < 0) ?? group.DropList[0];
            return drop.ItemDropGroupID > 0 ? Draw(sources, drop.ItemDropGroupID) : drop;
        }

        private class GamerShops
        {
            public readonly List<Shop> List = new List<Shop>();
            public DateTime Day;
        }
    }
}
