/*
 * Game server stand-in, gacha area: the gamer's gacha list (one record per GachaSource row) and a
 * draw. A draw is free when the gacha has a free interval and its free time has come (the next one
 * is then the interval later), else it takes one ticket item when the gacha names one and the gamer
 * holds it, else the cost in the gacha's currency. It needs room for a hero in the bag and the VIP
 * level the source names. Each of DropLoopNumber loops draws from the item drop group (the
 * first-draw group on the first draw, the VIP group at its VIP level) by chance weight; hero items
 * become heroes, other items join the bag. The gacha's reward points are added, the draw counts for
 * the gamer's quests (GachaAny, Gacha) and activities (GachaAny), its points for the activities' score (GachaRewardPoint).
 */

namespace GameServer
{
    public static class GachaService
    {
        private static readonly Random random = new Random();

        public static void Register(GameServerHost host)
        {
            host.Register(ServiceID.QueryGachaList, QueryGachaList);
            host.Register(ServiceID.Gacha, Gacha);
        }

        /// <summary>GachaQuery: O0 the gamer's [Gacha].</summary>
        private static void QueryGachaList(Request r)
        {
            Message msg = new Message { Type = (int)GameLogType.GachaQuery };
            msg.Obj.Add(SerializationHelper.Serialize(GachaList(r.World, r.Gamer)));
            r.Reply(msg);
        }

        /// <summary>The gamer's gacha records, a new one (free since the gamer was made when it has a free interval) for each source without one.</summary>
        private static List<Gacha> GachaList(GameWorld world, Gamer gamer)
        {
            List<Gacha> list = gamer.ExtraData.GachaList;
            foreach (GachaSource source in world.Sources.List<GachaSource>().Where(s => !list.Any(g => g.GachaID == s.GachaID)))
            {
                list.Add(new Gacha
                {
                    GachaID = source.GachaID,
                    Vars = source.Vars,
                    NextFreeTime = source.FreeGachaInterval > 0 ? gamer.CoreData.CreatedTime : DateTime.MaxValue
                });
            }
            return list;
        }

        /// <summary>Args: gacha ID. Answers DepositPay (the cost), HeroAdd for each hero, DepositGain (items, points), then GachaBuy: O0 Gacha, O1 [Item] drawn.</summary>
        private static void Gacha(Request r)
        {
            Gamer gamer = r.Gamer;
            GachaSource source = r.World.Sources.Get<GachaSource>(r.IntArg(0));
            if (source == null)
            {
                r.Fail(GameExceptionType.Unknown, "no gacha " + r.Arg(0));
                return;
            }
            Gacha gacha = GachaList(r.World, gamer).First(g => g.GachaID == source.GachaID);
            if (gamer.PvEData.HeroList.Count >= gamer.PvEData.MaxHeroSlotNumber)
            {
                r.Fail(GameExceptionType.HeroIsFull);
                return;
            }
            if (gamer.VIPData.Level < source.RequireVIPLevel)
            {
                r.Fail(GameExceptionType.Unknown, "gacha " + source.GachaID + " is not open");
                return;
            }

            Message pay = new Message { Type = (int)GameLogType.DepositPay };
            List<Item> paidItems = new List<Item>();
            Item ticket = gamer.ItemData.ItemList.FirstOrDefault(i => source.EnableTicket && i.ItemID == source.TicketItemID && i.Number > 0);
            if (source.FreeGachaInterval > 0 && DateTime.Now >= gacha.NextFreeTime)
            {
                gacha.NextFreeTime = DateTime.Now.AddMinutes(source.FreeGachaInterval);
                pay = null;
            }
            else if (ticket != null)
            {
                ticket.Number--;
                if (ticket.Number <= 0)
                {
                    gamer.ItemData.ItemList.Remove(ticket);
                }
                paidItems.Add(new Item(ticket.ItemID, 1) { SlotKey = ticket.SlotKey });
                pay.Int.AddRange(new[] { 0, 0, (int)GameValueType.NULL, 0 });
            }
            else
            {
                int cost = gacha.DailyTimes < gacha.DiscountTimes ? (int)(source.CostValue * gacha.Discount) : source.CostValue;
                if (GameValueHelper.Get(gamer.ValueList, source.CostType) < cost)
                {
                    r.Fail(GameExceptionType.Unknown, "not enough " + source.CostType);
                    return;
                }
                gamer.ValueList.Change(source.CostType, -cost);
                bool currency = source.CostType == GameValueType.RMB || source.CostType == GameValueType.Money;
                pay.Int.AddRange(new[]
                {
                    source.CostType == GameValueType.RMB ? cost : 0, source.CostType == GameValueType.Money ? cost : 0,
                    currency ? (int)GameValueType.NULL : (int)source.CostType, currency ? 0 : cost
                });
            }
            if (pay != null)
            {
                pay.Obj.Add(SerializationHelper.Serialize(paidItems));
                r.Reply(pay);
            }

            List<Item> drawn = new List<Item>();
            for (int loop = 0; loop < source.DropLoopNumber; loop++)
            {
                int group = source.ItemDropGroupID;
                if (gacha.TotalTimes == 0 && loop == 0 && source.FirstGachaItemDropGroupID > 0)
                {
                    group = source.FirstGachaItemDropGroupID;
                }
                else if (source.VIPGachaItemDropGroupID > 0 && gamer.VIPData.Level >= source.VIPGachaRequireVIPLevel)
                {
                    group = source.VIPGachaItemDropGroupID;
                }
                int picks = random.Next(Math.Max(1, source.MinGachaNumber), Math.Max(1, source.MaxGachaNumber) + 1);
                for (int i = 0; i < picks; i++)
                {
                    Draw(r.World, group, drawn);
                }
            }
            gacha.DailyTimes++;
            gacha.TotalTimes++;

            List<GameValue> points = new List<GameValue> { new GameValue { Type = source.RewardValueType, Value = source.RewardValue } };
            ItemService.Give(r.World, gamer, points, drawn, 0).ForEach(r.Reply);

            Message buy = new Message { Type = (int)GameLogType.GachaBuy };
            buy.Obj.Add(SerializationHelper.Serialize(gacha));
            buy.Obj.Add(SerializationHelper.Serialize(drawn));
            r.Reply(buy);
            QuestService.Progress(r.World, gamer, ObjectiveTriggerType.GachaAny, source.GachaID.ToString(), 1).ForEach(r.Reply);
            QuestService.Progress(r.World, gamer, ObjectiveTriggerType.Gacha, source.GachaID.ToString(), 1).ForEach(r.Reply);
            ActivityService.Progress(r.World, gamer, ObjectiveTriggerType.GachaAny, source.GachaID.ToString(), 1).ForEach(r.Reply);
            ActivityService.Progress(r.World, gamer, ObjectiveTriggerType.GachaRewardPoint, source.RewardValueType.ToString(), source.RewardValue).ForEach(r.Reply);
        }

        /// <summary>One drop of the group, picked by chance weight; a drop naming a group draws from that group.</summary>
        private static void Draw(GameWorld world, int groupID, List<Item> drawn)
        {
            ItemDropGroupSource group = world.Sources.Get<ItemDropGroupSource>(groupID);
            int total = group.DropList.Sum(d => d.Chance);
            int roll = random.Next(total);
            foreach (ItemDrop drop in group.DropList)
            {
                roll -= drop.Chance;
                if (roll < 0)
                {
                    if (drop.ItemDropGroupID > 0)
                    {
                        Draw(world, drop.ItemDropGroupID, drawn);
                    }
                    else
                    {
                        drawn.Add(new Item(drop.ItemID, random.Next(Math.Max(1, drop.MinNumber), Math.Max(1, drop.MaxNumber) + 1)));
                    }
                    return;
                }
            }
        }
    }
}
