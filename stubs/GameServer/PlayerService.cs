/*
 * Game server stand-in, village resources and player area (energy, money, hero slots, name, guild leave).
 * Prices, gains and daily limits are the client's own (Calculation, GlobalVar, and the 5 slots for 50
 * gems that FarmUIManager.onBuyHeroRoomClick offers); the client checks them before it sends, so a
 * request that breaks one is out of step with the client and is answered Fail Unknown. Energy comes
 * back one point every GlobalVar.EnergyRestoreDuration seconds up to the level's maximum.
 * GainExp / GainVIPExp are the pushes for whatever gives a gamer experience or VIP experience.
 */

namespace GameServer
{
    public static class PlayerService
    {
        public const int HeroSlotsBought = 5;
        public const int HeroSlotsCost = 50;

        public static void Register(GameServerHost host)
        {
            host.Register(ServiceID.BuyEnergy, BuyEnergy);
            host.Register(ServiceID.BuyMoney, r => BuyMoney(r, false));
            host.Register(ServiceID.BuyMoneySerial, r => BuyMoney(r, true));
            host.Register(ServiceID.HeroBuySlot, BuyHeroSlot);
            host.Register(ServiceID.ChangeName, ChangeName);
            host.Register(ServiceID.QuitGuild, QuitGuild);
            host.Register(ServiceID.RefreshGamerInfo, r => r.Reply(LoginService.GamerInfo(r.Gamer)));
        }

        public static int Gems(Gamer g)
        {
            return GameValueHelper.Get(g.ValueList, GameValueType.RMB);
        }

        /// <summary>Takes cost gems; false (after answering Fail) when the gamer has fewer.</summary>
        private static bool Pay(Request r, int cost)
        {
            if (Gems(r.Gamer) < cost)
            {
                r.Fail(GameExceptionType.Unknown, "not enough RMB");
                return false;
            }
            r.Gamer.ValueList.Change(GameValueType.RMB, -cost);
            return true;
        }

        /// <summary>DepositPay (pay) or DepositGain: I0 gems, I1 money, I2 no other value, O0 no items.</summary>
        public static Message Deposit(bool pay, int rmb, int money)
        {
            return BattleService.Deposit(pay ? GameLogType.DepositPay : GameLogType.DepositGain, rmb, money, new List<Item>());
        }

        /// <summary>Adds the energy restored since NextEnergyRestoreTime; true when it changed.</summary>
        public static bool RestoreEnergy(Gamer g)
        {
            int max = Calculation.Instance().GetMaxEnergy(g.CoreData.Level);
            DateTime now = DateTime.Now;
            if (g.PvEData.Energy >= max)
            {
                g.PvEData.NextEnergyRestoreTime = now.AddSeconds(GlobalVar.EnergyRestoreDuration);
                return false;
            }
            int restored = Calculation.Instance().CalculateEnergy(now, g.PvEData.NextEnergyRestoreTime, max - g.PvEData.Energy);
            g.PvEData.Energy += restored;
            g.PvEData.NextEnergyRestoreTime = g.PvEData.Energy >= max ? now.AddSeconds(GlobalVar.EnergyRestoreDuration)
                : g.PvEData.NextEnergyRestoreTime.AddSeconds(restored * GlobalVar.EnergyRestoreDuration);
            return restored > 0;
        }

        /// <summary>GamerEnergyRestore: D0 next restore time, I0 energy.</summary>
        public static Message EnergyRestore(Gamer g)
        {
            Message msg = new Message { Type = (int)GameLogType.GamerEnergyRestore };
            msg.Dat.Add(g.PvEData.NextEnergyRestoreTime);
            msg.Int.Add(g.PvEData.Energy);
            return msg;
        }

        public static Message ChangeEnergy(Gamer g, int restored)
        {
            Message msg = new Message { Type = (int)GameLogType.GamerChangeEnergy };
            msg.Int.AddRange(new[] { g.PvEData.Energy, restored });
            return msg;
        }

        private static void BuyEnergy(Request r)
        {
            Gamer g = r.Gamer;
            int times = g.PvEData.DailyBuyEnergyTimes;
            if (times >= Calculation.Instance().GetDailyBuyEnergyTimes(g.VIPData.Level))
            {
                r.Fail(GameExceptionType.Unknown, "no energy purchase left today");
                return;
            }
            int cost = Calculation.Instance().GetDailyBuyEnergyCost(times);
            if (!Pay(r, cost))
            {
                return;
            }
            if (RestoreEnergy(g))
            {
                r.Reply(EnergyRestore(g));
            }
            g.PvEData.DailyBuyEnergyTimes = times + 1;
            g.PvEData.Energy += GlobalVar.BuyRestoreEnergy;
            Message bought = new Message { Type = (int)GameLogType.GamerBuyEnergy };
            bought.Int.Add(g.PvEData.DailyBuyEnergyTimes);
            r.Reply(bought);
            r.Reply(Deposit(true, cost, 0));
            r.Reply(ChangeEnergy(g, GlobalVar.BuyRestoreEnergy));
        }

        /// <summary>One purchase, or (serial) as many as GetDailyLeftTime allows. GamerBuyMoney: I0 today's
        /// purchases, I1 the money gained, I2 the purchases made (PopMainBuyMoneyManager.buyResult's order).</summary>
        private static void BuyMoney(Request r, bool serial)
        {
            Gamer g = r.Gamer;
            Calculation calc = Calculation.Instance();
            int times = g.ExtraData.DailyBuyMoneyTimes;
            int vip = g.VIPData.Level;
            int count = serial ? calc.GetDailyLeftTime(times, vip) : 1;
            if (count <= 0 || times + count > calc.GetDailyBuyMoneyTimes(vip))
            {
                r.Fail(GameExceptionType.Unknown, "no money purchase left today");
                return;
            }
            int cost = serial ? calc.GetBuyMoneySerialCost(times, vip) : calc.GetDailyBuyMoneyCost(times);
            int money = serial ? calc.GetBuyMoneySerialValue(g.CoreData.Level, times, vip) : calc.GetDailyBuyMoneyValue(g.CoreData.Level, times);
            if (!Pay(r, cost))
            {
                return;
            }
            g.ValueList.Change(GameValueType.Money, money);
            g.ExtraData.DailyBuyMoneyTimes = times + count;
            r.Reply(Deposit(true, cost, 0));
            r.Reply(Deposit(false, 0, money));
            Message bought = new Message { Type = (int)GameLogType.GamerBuyMoney };
            bought.Int.AddRange(new[] { g.ExtraData.DailyBuyMoneyTimes, money, count });
            r.Reply(bought);
            QuestService.Progress(r.World, g, ObjectiveTriggerType.BuyMoney, string.Empty, count).ForEach(r.Reply);
        }

        /// <summary>HeroBuyCapacity: I0 cost, I1 hero slots.</summary>
        private static void BuyHeroSlot(Request r)
        {
            Gamer g = r.Gamer;
            if (g.PvEData.MaxHeroSlotNumber + HeroSlotsBought > Calculation.Instance().GetMaxHeroSlotNumber(g.VIPData.Level))
            {
                r.Fail(GameExceptionType.Unknown, "hero slots at the VIP limit");
                return;
            }
            if (!Pay(r, HeroSlotsCost))
            {
                return;
            }
            g.PvEData.MaxHeroSlotNumber += HeroSlotsBought;
            r.Reply(Deposit(true, HeroSlotsCost, 0));
            Message msg = new Message { Type = (int)GameLogType.HeroBuyCapacity };
            msg.Int.AddRange(new[] { HeroSlotsCost, g.PvEData.MaxHeroSlotNumber });
            r.Reply(msg);
        }

        /// <summary>Args: new name. The first change is free, later ones cost GlobalVar.CostGamerChangeName gems.</summary>
        private static void ChangeName(Request r)
        {
            Gamer g = r.Gamer;
            string name = r.Arg(0).Trim();
            GameExceptionType error = r.World.CheckName(name);
            if (error != GameExceptionType.Success)
            {
                r.Fail(error);
                return;
            }
            int cost = g.ExtraData.ModifyNameTimes > 0 ? GlobalVar.CostGamerChangeName : 0;
            if (!Pay(r, cost))
            {
                return;
            }
            g.Name = name;
            g.ExtraData.ModifyNameTimes++;
            if (cost > 0)
            {
                r.Reply(Deposit(true, cost, 0));
            }
            Message msg = new Message { Type = (int)GameLogType.GamerChangeName };
            msg.Str.Add(name);
            msg.Int.Add(g.ExtraData.ModifyNameTimes);
            r.Reply(msg);
        }

        /// <summary>QuitGuild: D0 the exit time. A leader cannot leave.</summary>
        private static void QuitGuild(Request r)
        {
            GamerGuildData guild = r.Gamer.GuildData;
            if (!guild.HasGuild)
            {
                r.Fail(GameExceptionType.GamerNotInGuild);
                return;
            }
            if (guild.GuildTitle == Title.Leader)
            {
                r.Fail(GameExceptionType.GuildGamerIsLeader);
                return;
            }
            guild.GuildID = Guid.Empty;
            guild.GuildName = string.Empty;
            guild.GuildTitle = Title.Unknown;
            guild.ExitsTime = DateTime.Now;
            Message msg = new Message { Type = (int)GameLogType.QuitGuild };
            msg.Dat.Add(guild.ExitsTime);
            r.Reply(msg);
        }

        /// <summary>
        /// Adds exp to the gamer; returns the pushes to send: on a level-up GamerChangeEnergy (each new
        /// level restores its energy), then GamerGainExp (I0 level, I1 levels gained, I2 exp gained,
        /// F0 total exp).
        /// </summary>
        public static List<Message> GainExp(Gamer g, int exp)
        {
            List<Message> pushes = new List<Message>();
            int before = g.CoreData.Level;
            g.CoreData.GainExp(exp, ExpType.Gamer, null);
            int gap = g.CoreData.Level - before;
            if (gap > 0)
            {
                int restored = Calculation.Instance().GetGamerLevelUpRestoreEnergy(before, g.CoreData.Level);
                g.PvEData.Energy += restored;
                pushes.Add(ChangeEnergy(g, restored));
            }
            Message msg = new Message { Type = (int)GameLogType.GamerGainExp };
            msg.Int.AddRange(new[] { g.CoreData.Level, gap, exp });
            msg.Dbl.Add(g.CoreData.Exp);
            pushes.Add(msg);
            return pushes;
        }

        /// <summary>Adds VIP exp; GamerGainVIPExp: I0 VIP level, I1 levels gained, I2 exp gained, I3 total VIP exp.</summary>
        public static Message GainVIPExp(Gamer g, int exp)
        {
            int before = g.VIPData.Level;
            g.VIPData.GainExp(exp, ExpType.VIP, null);
            Message msg = new Message { Type = (int)GameLogType.GamerGainVIPExp };
            msg.Int.AddRange(new[] { g.VIPData.Level, g.VIPData.Level - before, exp, g.VIPData.Exp });
            return msg;
        }
    }
}
