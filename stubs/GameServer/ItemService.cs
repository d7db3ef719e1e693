/*
 * Game server stand-in, equipment and item area: sell an item (its Price a piece), use one (a token
 * pays out its TokenValue a piece, a capacity coupon adds 5 hero slots a piece, as the client's
 * check counts them), forge an item from its ForgeReagentList for its ForgeCost (a hero item makes
 * the hero), fuse a recipe (its materials, heroes among them, and its Cost for Number of its target)
 * and equip a bag item on a hero in the slot its rank's equipment list names.
 * Item counts reach the client as DepositPay (a stack's number taken) and DepositGain (a stack's new
 * total), as GamerDispatcher.DepositChange reads them; money and gems live in the gamer's ValueList.
 */

namespace GameServer
{
    public static class ItemService
    {
        public const int CapacityCouponID = 562;
        public const int SlotsPerCoupon = 5;

        public static void Register(GameServerHost host)
        {
            host.Register(ServiceID.SellItem, SellItem);
            host.Register(ServiceID.UseItem, UseItem);
            host.Register(ServiceID.ForgeItem, ForgeItem);
            host.Register(ServiceID.Recipe, Recipe);
            host.Register(ServiceID.EquipItem, EquipItem);
        }

        /// <summary>Args: slot key, number. Replies ItemSell (I0 slot key, I1 coins), then DepositGain.</summary>
        private static void SellItem(Request r)
        {
            Item item = r.Gamer.ItemData.ItemList.GetItemBySlotKey(r.IntArg(0));
            int number = r.IntArg(1);
            ItemSource source = item == null ? null : r.World.Sources.Get<ItemSource>(item.ItemID);
            if (source == null || !source.IsSellable || number <= 0 || number > item.Number)
            {
                r.Fail(GameExceptionType.Unknown, "item cannot be sold");
                return;
            }
            int coins = source.Price * number;
            Message sold = new Message { Type = (int)GameLogType.ItemSell };
            sold.Int.AddRange(new[] { item.SlotKey, coins });
            r.Reply(sold);
            item.Number -= number;
            if (item.Number == 0)
            {
                r.Gamer.ItemData.ItemList.Remove(item);
            }
            r.Reply(Gain(r.Gamer, GameValueType.Money, coins, new List<Item> { Copy(item, item.Number) }));
        }

        /// <summary>Args: slot key, number, target ID (unused by the items handled).</summary>
        private static void UseItem(Request r)
        {
            Gamer g = r.Gamer;
            Item item = g.ItemData.ItemList.GetItemBySlotKey(r.IntArg(0));
            int number = r.IntArg(1);
            ItemSource source = item == null ? null : r.World.Sources.Get<ItemSource>(item.ItemID);
            if (source == null || number <= 0 || number > item.Number)
            {
                r.Fail(GameExceptionType.Unknown, "no such item");
                return;
            }
            GameValueType type = GameValueType.NULL;
            int value = 0;
            if (source.IsToken)
            {
                type = source.TokenValue.Type;
                value = source.TokenValue.Value * number;
            }
            else if (source.ItemID == CapacityCouponID)
            {
                int slots = g.PvEData.MaxHeroSlotNumber + SlotsPerCoupon * number;
                if (slots > Calculation.Instance().GetMaxHeroSlotNumber(g.VIPData.Level))
                {
                    r.Fail(GameExceptionType.Unknown, "hero slots at their limit");
                    return;
                }
                g.PvEData.MaxHeroSlotNumber = slots;
                Message capacity = new Message { Type = (int)GameLogType.HeroBuyCapacity };
                capacity.Int.AddRange(new[] { 0, slots });
                r.Reply(capacity);
            }
            else
            {
                r.Fail(GameExceptionType.Unknown, "item cannot be used");
                return;
            }
            List<Item> paid = new List<Item>();
            Take(g, item.ItemID, number, paid, item);
            r.Reply(Deposit(GameLogType.DepositPay, 0, 0, GameValueType.NULL, 0, paid));
            if (type == GameValueType.Energy)
            {
                g.PvEData.Energy += value;
                Message energy = new Message { Type = (int)GameLogType.GamerChangeEnergy };
                energy.Int.AddRange(new[] { g.PvEData.Energy, value });
                r.Reply(energy);
            }
            else if (type != GameValueType.NULL)
            {
                r.Reply(Gain(g, type, value, new List<Item>()));
            }
            QuestService.Progress(r.World, g, ObjectiveTriggerType.UseItem, source.ItemID.ToString(), number).ForEach(r.Reply);
        }

        /// <summary>Args: item ID. Takes the reagents and the forge cost, gives the item (or its hero); replies ItemForge (I0 item ID).</summary>
        private static void ForgeItem(Request r)
        {
            Gamer g = r.Gamer;
            ItemSource source = r.World.Sources.Get<ItemSource>(r.IntArg(0));
            if (source == null || source.ForgeReagentList.Count == 0)
            {
                r.Fail(GameExceptionType.Unknown, "item has no recipe");
                return;
            }
            if (HeroBagFull(r, source))
            {
                return;
            }
            List<MaterialItem> reagents = source.ForgeReagentList.Select(m => new MaterialItem { ItemID = m.ItemID, Number = m.Number }).ToList();
            List<Hero> used;
            if (!Pay(r, reagents, new List<Guid>(), new GameValue { Type = GameValueType.Money, Value = source.ForgeCost }, out used))
            {
                return;
            }
            if (!GiveTarget(r, source, 1))
            {
                return;
            }
            Message forged = new Message { Type = (int)GameLogType.ItemForge };
            forged.Int.Add(source.ItemID);
            r.Reply(forged);
        }

        /// <summary>
        /// Args: recipe ID, ';'-joined hero unique IDs (the hero materials), ';'-joined item IDs.
        /// Replies RecipeMerge: I0 the first hero material's hero ID (0 if none), I1 the target's hero ID, O0 [Guid] heroes used.
        /// </summary>
        private static void Recipe(Request r)
        {
            RecipeSource recipe = r.World.Sources.Get<RecipeSource>(r.IntArg(0));
            if (recipe == null)
            {
                r.Fail(GameExceptionType.Unknown, "no such recipe");
                return;
            }
            if (HeroBagFull(r, r.World.Sources.Get<ItemSource>(recipe.TargetItem)))
            {
                return;
            }
            List<Guid> heroes = r.Arg(1).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(Guid.Parse).ToList();
            List<Hero> used;
            if (!Pay(r, recipe.MaterialList, heroes, recipe.Cost, out used))
            {
                return;
            }
            ItemSource target = r.World.Sources.Get<ItemSource>(recipe.TargetItem);
            if (!GiveTarget(r, target, Math.Max(1, recipe.Number)))
            {
                return;
            }
            Message merged = new Message { Type = (int)GameLogType.RecipeMerge };
            merged.Int.AddRange(new[] { used.Count > 0 ? used[0].HeroID : 0, target.HeroID });
            merged.Obj.Add(SerializationHelper.Serialize(used.Select(h => h.UniqueID).ToList()));
            r.Reply(merged);
        }

        /// <summary>Args: hero unique ID, item ID. Replies ItemEquip (S0 hero, O0 item), then DepositPay for the bag item.</summary>
        private static void EquipItem(Request r)
        {
            Gamer g = r.Gamer;
            Guid heroID = r.GuidArg(0);
            int itemID = r.IntArg(1);
            Hero hero = g.PvEData.HeroList.Find(h => h.UniqueID == heroID);
            HeroSource heroSource = hero == null ? null : r.World.Sources.Get<HeroSource>(hero.HeroID);
            ItemSource source = r.World.Sources.Get<ItemSource>(itemID);
            if (heroSource == null || source == null || !heroSource.RankEquipList.Any(e => e.Rank == hero.Rank && e.ItemID == itemID))
            {
                r.Fail(GameExceptionType.Unknown, "the hero cannot wear this item");
                return;
            }
            if (hero.EquipList.Any(e => SlotOf(r.World, e.ItemID) == source.SlotType))
            {
                r.Fail(GameExceptionType.Unknown, "slot already taken");
                return;
            }
            if (Count(g, itemID) < 1 || g.CoreData.Level < source.RequireLevel)
            {
                r.Fail(GameExceptionType.Unknown, Count(g, itemID) < 1 ? "no such item" : "level too low");
                return;
            }
            List<Item> paid = new List<Item>();
            Take(g, itemID, 1, paid, null);
            Item worn = NewItem(source, 1, 0);
            hero.EquipList.Add(worn);
            Message equip = new Message { Type = (int)GameLogType.ItemEquip };
            equip.Str.Add(hero.UniqueID.ToString());
            equip.Obj.Add(SerializationHelper.Serialize(worn));
            r.Reply(equip);
            r.Reply(Deposit(GameLogType.DepositPay, 0, 0, GameValueType.NULL, 0, paid));
        }

        private static ItemEquipSlotType SlotOf(GameWorld world, int itemID)
        {
            ItemSource source = world.Sources.Get<ItemSource>(itemID);
            return source == null ? ItemEquipSlotType.None : source.SlotType;
        }

        /// <summary>
        /// Checks the materials (hero materials among the given heroes, of the material's hero ID, not in
        /// a formation), the items and the cost, then takes them and replies DepositPay; false after a Fail.
        /// </summary>
        private static bool Pay(Request r, List<MaterialItem> materials, List<Guid> heroIDs, GameValue cost, out List<Hero> used)
        {
            Gamer g = r.Gamer;
            List<Item> paid = new List<Item>();
            List<Hero> heroes = new List<Hero>();
            used = heroes;
            foreach (MaterialItem m in materials)
            {
                ItemSource source = r.World.Sources.Get<ItemSource>(m.ItemID);
                if (IsHeroMaterial(r.World, m.ItemID))
                {
                    List<Hero> free = g.PvEData.HeroList.Where(h => heroIDs.Contains(h.UniqueID) && h.HeroID == source.HeroID && !heroes.Contains(h)
                        && !HeroService.InLineUp(g, h)).Take(m.Number).ToList();
                    if (free.Count < m.Number)
                    {
                        r.Fail(GameExceptionType.Unknown, "not enough heroes");
                        return false;
                    }
                    heroes.AddRange(free);
                }
                else if (Count(g, m.ItemID) < materials.Where(o => o.ItemID == m.ItemID).Sum(o => o.Number))
                {
                    r.Fail(GameExceptionType.Unknown, "not enough materials");
                    return false;
                }
            }
            int rmb = cost.Type == GameValueType.RMB ? cost.Value : 0;
            int money = cost.Type == GameValueType.Money ? cost.Value : 0;
            GameValueType other = rmb == 0 && money == 0 ? cost.Type : GameValueType.NULL;
            if (cost.Type != GameValueType.NULL && GameValueHelper.Get(g.ValueList, cost.Type) < cost.Value)
            {
                r.Fail(GameExceptionType.Unknown, "not enough " + cost.Type);
                return false;
            }
            foreach (MaterialItem m in materials.Where(m => !IsHeroMaterial(r.World, m.ItemID)))
            {
                Take(g, m.ItemID, m.Number, paid, null);
            }
            g.PvEData.HeroList.RemoveAll(heroes.Contains);
            if (cost.Type != GameValueType.NULL)
            {
                g.ValueList.Change(cost.Type, -cost.Value);
            }
            if (paid.Count > 0 || cost.Value > 0)
            {
                r.Reply(Deposit(GameLogType.DepositPay, rmb, money, other, other == GameValueType.NULL ? 0 : cost.Value, paid));
            }
            return true;
        }

        /// <summary>An item that stands for a whole hero (a hero fragment is a plain item).</summary>
        private static bool IsHeroMaterial(GameWorld world, int itemID)
        {
            ItemSource source = world.Sources.Get<ItemSource>(itemID);
            return source != null && source.IsHero && source.Type != ItemType.HeroFragment;
        }

        /// <summary>A hero target with every hero slot taken: answers HeroIsFull.</summary>
        private static bool HeroBagFull(Request r, ItemSource target)
        {
            if (target != null && IsHeroMaterial(r.World, target.ItemID) && r.Gamer.PvEData.HeroList.Count >= r.Gamer.PvEData.MaxHeroSlotNumber)
            {
                r.Fail(GameExceptionType.HeroIsFull);
                return true;
            }
            return false;
        }

        /// <summary>Number of the item: its hero(es) with HeroAdd when it stands for a hero, else into the bag with DepositGain.</summary>
        private static bool GiveTarget(Request r, ItemSource target, int number)
        {
            if (target == null)
            {
                r.Fail(GameExceptionType.Unknown, "no such item");
                return false;
            }
            Give(r.World, r.Gamer, new List<GameValue>(), new List<Item> { new Item(target.ItemID, number) }, 0).ForEach(r.Reply);
            return true;
        }

        public static int Count(Gamer g, int itemID)
        {
            return g.ItemData.ItemList.Where(i => i.ItemID == itemID).Sum(i => i.Number);
        }

        /// <summary>Takes number of the item (from the given stack first), adding each stack touched with the number taken to paid.</summary>
        public static void Take(Gamer g, int itemID, int number, List<Item> paid, Item first)
        {
            List<Item> stacks = g.ItemData.ItemList.Where(i => i.ItemID == itemID).OrderBy(i => i == first ? 0 : 1).ToList();
            foreach (Item stack in stacks)
            {
                int taken = Math.Min(number, stack.Number);
                if (taken <= 0)
                {
                    break;
                }
                stack.Number -= taken;
                number -= taken;
                paid.Add(Copy(stack, taken));
                if (stack.Number <= 0)
                {
                    g.ItemData.ItemList.Remove(stack);
                }
            }
        }

        /// <summary>Puts number of the item in the bag (filling stacks up to MaxStackNumber); returns the stacks touched with their totals.</summary>
        public static List<Item> Give(GameWorld world, Gamer g, ItemSource source, int number)
        {
            List<Item> changed = new List<Item>();
            int max = Math.Max(1, source.MaxStackNumber);
            foreach (Item stack in g.ItemData.ItemList.Where(i => i.ItemID == source.ItemID && i.Number < max))
            {
                int put = Math.Min(number, max - stack.Number);
                stack.Number += put;
                number -= put;
                changed.Add(Copy(stack, stack.Number));
            }
            while (number > 0)
            {
                int slot = g.ItemData.ItemList.Count == 0 ? 1 : g.ItemData.ItemList.Max(i => i.SlotKey) + 1;
                Item stack = NewItem(source, Math.Min(number, max), slot);
                number -= stack.Number;
                g.ItemData.ItemList.Add(stack);
                changed.Add(Copy(stack, stack.Number));
            }
            return changed;
        }

        /// <summary>
        /// Gives values, items and exp: the one way a reward, a purchase or a drop reaches the gamer. Returns the
        /// messages that tell the client: DepositGain with gems, money and the bag's changed stacks (their new
        /// totals), a DepositGain for each other value, GamerChangeEnergy for energy, HeroAdd for each hero an
        /// item stands for, the exp pushes and what a level-up renews.
        /// </summary>
        public static List<Message> Give(GameWorld world, Gamer g, IEnumerable<GameValue> values, IEnumerable<Item> items, int exp)
        {
            List<Message> msgs = new List<Message>();
            int rmb = 0, money = 0;
            foreach (GameValue value in values.Where(v => v.Value != 0))
            {
                switch (value.Type)
                {
                    case GameValueType.Energy:
                        g.PvEData.Energy += value.Value;
                        msgs.Add(PlayerService.ChangeEnergy(g, value.Value));
                        break;
                    case GameValueType.RMB:
                        rmb += value.Value;
                        break;
                    case GameValueType.Money:
                        money += value.Value;
                        break;
                    default:
                        msgs.Add(Gain(g, value.Type, value.Value, new List<Item>()));
                        break;
                }
            }
            List<Item> bag = new List<Item>();
            foreach (Item item in items)
            {
                ItemSource source = world.Sources.Get<ItemSource>(item.ItemID);
                if (IsHeroMaterial(world, item.ItemID))
                {
                    for (int i = 0; i < item.Number; i++)
                    {
                        Message add = new Message { Type = (int)GameLogType.HeroAdd };
                        add.Obj.Add(SerializationHelper.Serialize(HeroService.NewHero(world, g, source.HeroID)));
                        msgs.Add(add);
                    }
                    continue;
                }
                foreach (Item stack in Give(world, g, source, item.Number))
                {
                    bag.RemoveAll(i => i.SlotKey == stack.SlotKey);
                    bag.Add(stack);
                }
            }
            g.ValueList.Change(GameValueType.RMB, rmb);
            g.ValueList.Change(GameValueType.Money, money);
            if (rmb != 0 || money != 0 || bag.Count > 0)
            {
                msgs.Insert(0, Deposit(GameLogType.DepositGain, rmb, money, GameValueType.NULL, 0, bag));
            }
            if (exp > 0)
            {
                int level = g.CoreData.Level;
                msgs.AddRange(PlayerService.GainExp(g, exp));
                if (g.CoreData.Level != level)
                {
                    msgs.AddRange(QuestService.LevelUp(world, g));
                }
            }
            return msgs;
        }

        private static Item NewItem(ItemSource source, int number, int slotKey)
        {
            return new Item(source.ItemID, number) { SlotKey = slotKey, EquipData = source.IsEquip ? new ItemEquipData { AttributeList = source.AttributeTable.ToList() } : null };
        }

        private static Item Copy(Item item, int number)
        {
            return new Item(item.ItemID, number) { SlotKey = item.SlotKey, EquipData = item.EquipData };
        }

        /// <summary>A DepositGain of a value (Money and RMB in their own slots) and items, the value added to the gamer.</summary>
        public static Message Gain(Gamer g, GameValueType type, int value, List<Item> items)
        {
            if (type != GameValueType.NULL)
            {
                g.ValueList.Change(type, value);
            }
            return Deposit(GameLogType.DepositGain, type, value, items);
        }

        /// <summary>DepositGain / DepositPay of one value: RMB and Money in their own slots, another type in I2/I3.</summary>
        public static Message Deposit(GameLogType logType, GameValueType type, int value, List<Item> items)
        {
            return Deposit(logType, type == GameValueType.RMB ? value : 0, type == GameValueType.Money ? value : 0,
                type == GameValueType.RMB || type == GameValueType.Money ? GameValueType.NULL : type, value, items);
        }

        /// <summary>DepositGain / DepositPay: I0 RMB, I1 money, I2 value type, I3 value, O0 [Item].</summary>
        public static Message Deposit(GameLogType type, int rmb, int money, GameValueType valueType, int value, List<Item> items)
        {
            Message msg = new Message { Type = (int)type };
            msg.Int.AddRange(new[] { rmb, money, (int)valueType, valueType == GameValueType.NULL ? 0 : value });
            msg.Obj.Add(SerializationHelper.Serialize(items));
            return msg;
        }
    }
}
