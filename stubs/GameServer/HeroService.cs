/*
 * Game server stand-in, hero area: selling heroes, feeding (merge), evolving,
 * breaking through (power up), skill upgrades and promotion (rank). The rules are the client's
 * own: costs and experience from Calculation, materials from HeroSource, levels from ExpHelper.
 * Materials come as ';'-joined hero UniqueIDs; a request naming a hero the gamer does not own or a
 * wrong material is answered Fail Unknown (the client checks these before it sends, so the
 * server's copy is out of step), a cost the gamer cannot pay Fail NotEnoughValue. Costs go out as DepositPay, money gained
 * as DepositGain, before the area's own reply. (The hero dex, QueryHeroWikiList, is answered in
 * LegendTowerService.) A hero gained is entered in the dex as Normal.
 * A new hero (NewHero, which every area's hero gain goes through) starts at level 1 and rank 1 (the first rank the
 * client shows) with its mob's skills at Level 0 (the client reads a skill's Level as zero-based: Lv.1). Fusion gives one picked by Chance from the HeroForgeGroupSource drops;
 * forging a hero item out of its fragments is ItemService's.
 */

namespace GameServer
{
    public static class HeroService
    {
        private static readonly Random Random = new Random();

        public static void Register(GameServerHost host)
        {
            host.Register(ServiceID.HeroSell, Sell);
            host.Register(ServiceID.HeroFeed, Feed);
            host.Register(ServiceID.HeroEvo, Evolve);
            host.Register(ServiceID.HeroBreak, Break);
            host.Register(ServiceID.UpgradeSkill, UpgradeSkill);
            host.Register(ServiceID.HeroRankLevelUp, UpgradeRank);
            host.Register(ServiceID.FusionHero, Fusion);
        }

        /// <summary>Args: sold UniqueIDs, none in a line-up (the client's GetRestHeroList). Gains each hero's sell price (price x level); HeroSell: O0 [Guid].</summary>
        private static void Sell(Request r)
        {
            List<Hero> sold = Heroes(r, r.Arg(0), null);
            if (sold == null || sold.Count == 0
                || sold.Any(h => InLineUp(r.Gamer, h)))
            {
                r.Fail(GameExceptionType.Unknown, "no such hero or a line-up hero");
                return;
            }
            Remove(r.Gamer, sold);
            r.Reply(ItemService.Gain(r.Gamer, GameValueType.Money, sold.Sum(h => global::HeroHelper.GetSellPrice(h)), new List<Item>()));
            Message msg = new Message { Type = (int)GameLogType.HeroSell };
            msg.Obj.Add(SerializationHelper.Serialize(Ids(sold)));
            r.Reply(msg);
        }

        /// <summary>Args: hero UniqueID, material UniqueIDs. HeroMerge: I0 level, O0 [Guid] consumed, O1 Hero, F0 exp rate.</summary>
        private static void Feed(Request r)
        {
            Hero hero = Owned(r, r.GuidArg(0));
            List<Hero> materials = Heroes(r, r.Arg(1), hero);
            if (hero == null || materials == null || materials.Count == 0 || hero.Level >= hero.MaxLevel)
            {
                r.Fail(GameExceptionType.Unknown, "no such hero or material");
                return;
            }
            if (!Pay(r, Calculation.Instance().GetHeroMergeCost(hero, materials), 0))
            {
                return;
            }
            Remove(r.Gamer, materials);
            int level = hero.Level;
            hero.GainExp(Calculation.Instance().GetHeroMergeExp(materials), ExpType.Curve, hero.Data.ExpCurve);
            Message msg = new Message { Type = (int)GameLogType.HeroMerge };
            msg.Int.Add(hero.Level);
            msg.Obj.Add(SerializationHelper.Serialize(Ids(materials)));
            msg.Obj.Add(SerializationHelper.Serialize(hero));
            msg.Dbl.Add(1d);
            r.Reply(msg);
            QuestService.Progress(r.World, r.Gamer, ObjectiveTriggerType.HeroLevelUp, hero.HeroID.ToString(), hero.Level - level).ForEach(r.Reply);
        }

        /// <summary>
        /// Args: hero UniqueID, using gems. The hero must have reached its level cap (NormalMaxLevel
        /// when set, else MaxLevel) and have an EvolveID; each EvolveMaterialList hero is taken from
        /// the gamer's other heroes, or with gems paid for the missing ones (GetHeroEvolveRMBCost).
        /// The money cost is GetHeroEvolveCost. The hero becomes its EvolveID, keeping its level,
        /// and gets its new mob's skills it lacked. HeroEvolve: S0 old UniqueID, O0 [Guid] materials, O1 Hero.
        /// </summary>
        private static void Evolve(Request r)
        {
            Hero hero = Owned(r, r.GuidArg(0));
            bool usingRMB = r.Arg(1).Equals("True", StringComparison.OrdinalIgnoreCase);
            if (hero == null || hero.Data.EvolveID <= 0
                || hero.Level < (hero.Data.NormalMaxLevel > 0 ? hero.Data.NormalMaxLevel : hero.MaxLevel))
            {
                r.Fail(GameExceptionType.Unknown, "hero cannot evolve");
                return;
            }
            List<Hero> materials = new List<Hero>();
            List<HeroSource> missing = new List<HeroSource>();
            foreach (int heroID in hero.Data.EvolveMaterialList)
            {
                Hero owned = r.Gamer.PvEData.HeroList.Find(h => h != hero && h.HeroID == heroID && !materials.Contains(h));
                if (owned != null)
                {
                    materials.Add(owned);
                }
                else
                {
                    missing.Add(r.World.Sources.Get<HeroSource>(heroID));
                }
            }
            if (missing.Count > 0 && !usingRMB)
            {
                r.Fail(GameExceptionType.Unknown, "missing evolve material");
                return;
            }
            List<HeroSource> all = materials.Select(h => h.Data).Concat(missing).ToList();
            int rmb = missing.Count > 0 ? Calculation.Instance().GetHeroEvolveRMBCost(hero, missing) : 0;
            if (!Pay(r, Calculation.Instance().GetHeroEvolveCost(hero, all), rmb))
            {
                return;
            }
            Remove(r.Gamer, materials);
            Guid oldID = hero.UniqueID;
            r.Gamer.PvEData.HeroList.Remove(hero);
            Hero evolved = DrasaNia.Framework.SerializationHelper.DeepClone(hero);
            evolved.HeroID = hero.Data.EvolveID;
            evolved.UniqueID = Guid.NewGuid();
            MobSource mob = r.World.Sources.Get<MobSource>(r.World.Sources.Get<HeroSource>(evolved.HeroID).MobID);
            if (mob != null)
            {
                evolved.SkillList.AddRange(mob.SkillList.Where(s => !evolved.SkillList.Exists(o => o.SkillID == s.SkillID))
                    .Select(s => new MobSkill { SkillID = s.SkillID, Level = 0 }));
            }
            r.Gamer.PvEData.HeroList.Add(evolved);
            CYMEZO.Game.HeroHelper.RenewWiki(r.Gamer.PvEData.WikiList, evolved.HeroID, WikiStatus.Normal);
            Message msg = new Message { Type = (int)GameLogType.HeroEvolve };
            msg.Str.Add(oldID.ToString());
            msg.Obj.Add(SerializationHelper.Serialize(Ids(materials)));
            msg.Obj.Add(SerializationHelper.Serialize(evolved));
            r.Reply(msg);
            QuestService.Progress(r.World, r.Gamer, ObjectiveTriggerType.HeroEvolve, hero.HeroID.ToString(), 1).ForEach(r.Reply);
        }

        /// <summary>
        /// Args: hero UniqueID, material UniqueIDs. The breakthrough at the hero's level cap is the
        /// PowerUpMaterialList entry whose RequireLevel is that cap: Number heroes of its HeroID.
        /// Costs GetHeroPowerUpCost; PowerLevel rises by one, and experience gathered at the old cap
        /// counts toward the new one. HeroPowerUp: I0 gems, O0 [Guid] materials, O1 Hero.
        /// </summary>
        private static void Break(Request r)
        {
            Hero hero = Owned(r, r.GuidArg(0));
            List<Hero> materials = Heroes(r, r.Arg(1), hero);
            PowerUpMaterial need = hero == null ? null : hero.Data.PowerUpMaterialList.Find(m => m.RequireLevel == hero.MaxLevel);
            if (need == null || materials == null || hero.PowerLevel >= Calculation.Instance().GetHeroMaxPowerLevel(hero)
                || materials.Count < need.Number || materials.Any(m => m.HeroID != need.HeroID))
            {
                r.Fail(GameExceptionType.Unknown, "hero cannot break through");
                return;
            }
            if (!Pay(r, Calculation.Instance().GetHeroPowerUpCost(hero), 0))
            {
                return;
            }
            Remove(r.Gamer, materials);
            hero.PowerLevel++;
            hero.GainExp(0, ExpType.Curve, hero.Data.ExpCurve);
            Message msg = new Message { Type = (int)GameLogType.HeroPowerUp };
            msg.Int.Add(0);
            msg.Obj.Add(SerializationHelper.Serialize(Ids(materials)));
            msg.Obj.Add(SerializationHelper.Serialize(hero));
            r.Reply(msg);
            QuestService.Progress(r.World, r.Gamer, ObjectiveTriggerType.HeroPowerUp, hero.HeroID.ToString(), 1).ForEach(r.Reply);
        }

        /// <summary>
        /// Args: hero UniqueID, skill ID, material UniqueIDs. The skill gains GetHeroUpgradeSkillExp
        /// for GetHeroUpgradeSkillCost. HeroUpgradeSkill: S0 hero UniqueID, I0 skill ID, I1 exp gained,
        /// I2 gems, O0 [Guid] materials (the client adds I1 to the skill as experience).
        /// </summary>
        private static void UpgradeSkill(Request r)
        {
            Hero hero = Owned(r, r.GuidArg(0));
            int skillID = r.IntArg(1);
            MobSkill skill = hero == null ? null : hero.SkillList.Find(s => s.SkillID == skillID);
            List<Hero> materials = Heroes(r, r.Arg(2), hero);
            if (skill == null || materials == null || materials.Count == 0 || skill.Level >= skill.MaxLevel)
            {
                r.Fail(GameExceptionType.Unknown, "skill cannot be upgraded");
                return;
            }
            if (!Pay(r, Calculation.Instance().GetHeroUpgradeSkillCost(skill, materials.Count), 0))
            {
                return;
            }
            int exp = Calculation.Instance().GetHeroUpgradeSkillExp(materials, skillID);
            Remove(r.Gamer, materials);
            skill.GainExp(exp, ExpType.Skill, skill.Data.ExpCurve);
            Message msg = new Message { Type = (int)GameLogType.HeroUpgradeSkill };
            msg.Str.Add(hero.UniqueID.ToString());
            msg.Int.AddRange(new[] { skillID, exp, 0 });
            msg.Obj.Add(SerializationHelper.Serialize(Ids(materials)));
            r.Reply(msg);
            QuestService.Progress(r.World, r.Gamer, ObjectiveTriggerType.HeroUpgradeSkill, skillID.ToString(), 1).ForEach(r.Reply);
        }

        /// <summary>
        /// Args: hero UniqueID. The rank may rise to GetHeroMaxRank of the hero's stars and the
        /// gamer's level, once the hero wears every RankEquipList item of its rank; the equipment is
        /// used up. HeroUpgradeRank: S0 hero UniqueID.
        /// </summary>
        private static void UpgradeRank(Request r)
        {
            Hero hero = Owned(r, r.GuidArg(0));
            if (hero == null || hero.Rank >= Calculation.Instance().GetHeroMaxRank(hero.Data.StarLevel, r.Gamer.CoreData.Level)
                || hero.Data.RankEquipList.Where(e => e.Rank == hero.Rank).Any(e => !hero.EquipList.Exists(i => i.ItemID == e.ItemID)))
            {
                r.Fail(GameExceptionType.Unknown, "hero cannot be promoted");
                return;
            }
            hero.Rank++;
            hero.EquipList = new List<Item>();
            Message msg = new Message { Type = (int)GameLogType.HeroUpgradeRank };
            msg.Str.Add(hero.UniqueID.ToString());
            r.Reply(msg);
        }

        /// <summary>
        /// Args: material UniqueIDs, star level, advanced. Same-name fusion takes 3 heroes, advanced
        /// fusion 5, all of that star level; the HeroForgeGroupSource of that star level and kind
        /// sets the cost and the drops, one picked by Chance. HeroForge: B0 advanced, B1 success
        /// (the heroes were made), I0 star level, I1 item won, I2 heroes won, O0 [Guid] materials;
        /// then HeroAdd for each hero won.
        /// </summary>
        private static void Fusion(Request r)
        {
            List<Hero> materials = Heroes(r, r.Arg(0), null);
            int starLevel = r.IntArg(1);
            bool advance = r.Arg(2).Equals("True", StringComparison.OrdinalIgnoreCase);
            HeroForgeGroupSource forge = r.World.Sources.List<HeroForgeGroupSource>().FirstOrDefault(f => f.StarLevel == starLevel && f.IsAdvance == advance);
            if (forge == null || materials == null || materials.Count != (advance ? 5 : 3) || materials.Any(h => h.Data.StarLevel != starLevel))
            {
                r.Fail(GameExceptionType.Unknown, "no such fusion");
                return;
            }
            if (!Pay(r, forge.Cost, 0))
            {
                return;
            }
            Remove(r.Gamer, materials);
            int roll = Random.Next(Math.Max(1, forge.DropList.Sum(d => d.Chance)));
            ItemDrop drop = forge.DropList.SkipWhile(d => (roll -= d.Chance) >= 0).First();
            int number = Random.Next(drop.MinNumber, Math.Max(drop.MinNumber, drop.MaxNumber) + 1);
            Message msg = new Message { Type = (int)GameLogType.HeroForge };
            msg.Bool.AddRange(new[] { advance, true });
            msg.Int.AddRange(new[] { starLevel, drop.ItemID, number });
            msg.Obj.Add(SerializationHelper.Serialize(Ids(materials)));
            r.Reply(msg);
            ItemService.Give(r.World, r.Gamer, new List<GameValue>(), new List<Item> { new Item(drop.ItemID, number) }, 0).ForEach(r.Reply);
        }

        /// <summary>A new hero of that ID at level 1, rank 1, with its mob's skills at Level 0, added to the gamer's heroes and entered in the dex.</summary>
        public static Hero NewHero(GameWorld world, Gamer g, int heroID)
        {
            MobSource mob = world.Sources.Get<MobSource>(world.Sources.Get<HeroSource>(heroID).MobID);
            Hero hero = new Hero
            {
                UniqueID = Guid.NewGuid(),
                HeroID = heroID,
                Level = 1,
                Rank = 1,
                SkillList = mob == null ? new List<MobSkill>() : mob.SkillList.Select(s => new MobSkill { SkillID = s.SkillID, Level = 0 }).ToList()
            };
            g.PvEData.HeroList.Add(hero);
            CYMEZO.Game.HeroHelper.RenewWiki(g.PvEData.WikiList, heroID, WikiStatus.Normal);
            return hero;
        }

        private static Hero Owned(Request r, Guid id)
        {
            return r.Gamer.PvEData.HeroList.Find(h => h.UniqueID == id);
        }

        /// <summary>The gamer's heroes named in a ';'-joined UniqueID list, each once; null when one is not owned or is the target.</summary>
        private static List<Hero> Heroes(Request r, string ids, Hero target)
        {
            List<Hero> heroes = new List<Hero>();
            foreach (string id in ids.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                Guid guid;
                Hero hero = Guid.TryParse(id, out guid) ? Owned(r, guid) : null;
                if (hero == null || hero == target || heroes.Contains(hero))
                {
                    return null;
                }
                heroes.Add(hero);
            }
            return heroes;
        }

        private static List<Guid> Ids(List<Hero> heroes)
        {
            return heroes.Select(h => h.UniqueID).ToList();
        }

        /// <summary>Whether a formation group (a line-up) holds the hero.</summary>
        public static bool InLineUp(Gamer gamer, Hero hero)
        {
            return gamer.PvEData.FormationGroupList.Any(f => f.HeroList.Any(fh => fh.HeroUniqueID == hero.UniqueID));
        }

        private static void Remove(Gamer gamer, List<Hero> heroes)
        {
            gamer.PvEData.HeroList.RemoveAll(heroes.Contains);
        }

        /// <summary>Takes money and gems when the gamer has them (DepositPay); else answers Fail and returns false.</summary>
        private static bool Pay(Request r, int money, int rmb)
        {
            if (GameValueHelper.Get(r.Gamer.ValueList, GameValueType.Money) < money || GameValueHelper.Get(r.Gamer.ValueList, GameValueType.RMB) < rmb)
            {
                r.Fail(GameExceptionType.NotEnoughValue, GameValueType.Money.ToString());
                return false;
            }
            r.Gamer.ValueList.Change(GameValueType.Money, -money);
            r.Gamer.ValueList.Change(GameValueType.RMB, -rmb);
            r.Reply(PlayerService.Deposit(true, rmb, money));
            return true;
        }
    }
}
