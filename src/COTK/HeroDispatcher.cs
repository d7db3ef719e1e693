/*
 * Applies server replies about heroes to the cached player's hero list and hero wiki, then
 * notifies listeners. Most handlers pass a GameEvent whose arguments are read by position. The
 * common pattern is to remove consumed heroes from gamer.HeroList by UniqueID, then replace or add
 * the resulting hero the server sent. Newly created heroes go through HeroHelper.AddHero, and
 * their wiki entry is marked WikiStatus.Normal through CYMEZO.Game.HeroHelper.RenewWiki. Handlers
 * that look up a target hero return early, without notifying, when it is not found.
 */
using COTK;
using model;
using model.hero;
using System;
using System.Collections.Generic;
using CYMEZO.Game;
using DrasaNia.Framework;

namespace COTK
{
	public static class HeroDispatcher
	{
        /// <summary>
        /// The whole wiki list is replaced by the server's copy.
        /// </summary>
        public static void QueryHeroWikiList(Message msg)
        {
            List<HeroWiki> wikiList = SerializationHelper.Deserialize<List<HeroWiki>>(msg.Obj.Get<byte[]>(0));

            LocalGamer gamer = LocalCache.Gamer;
            gamer.HeroWikiList = wikiList;

            ClientNotifier.Instance().NotifyAll(NotifyType.HeroWikiQuery);
        }

        /// <summary>
        /// The hero list matches heroes by UniqueID, while the wiki entry is renewed by HeroID.
        /// </summary>
        public static void AddHero(Message msg)
        {
            Hero hero = SerializationHelper.Deserialize<Hero>(msg.Obj.Get<byte[]>(0));

            LocalGamer gamer = LocalCache.Gamer;
            HeroHelper.AddHero(gamer, hero);
            CYMEZO.Game.HeroHelper.RenewWiki(gamer.HeroWikiList, hero.HeroID, WikiStatus.Normal);

            GameEvent e = new GameEvent();
            e.addArgs(hero);

            ClientNotifier.Instance().NotifyAll(NotifyType.HeroAdd, e);
        }

		/// <summary>
		/// The server sends the merged hero plus the ID list of consumed heroes. The target
		/// container is found by the new hero's UniqueID before the consumed heroes are removed,
		/// and then its Hero is swapped in place. Event arguments are hero, level and exp, in that
		/// order.
		/// </summary>
		public static void Merge(Message msg)
		{
            int level = msg.Int.Get<int>(0);
            List<Guid> mergeList = SerializationHelper.Deserialize<List<Guid>>(msg.Obj.Get<byte[]>(0));
            Hero hero = SerializationHelper.Deserialize<Hero>(msg.Obj.Get<byte[]>(1));
            double exp = msg.Dbl.Get<double>(0);

            LocalGamer gamer = LocalCache.Gamer;

            HeroContainer mergeHero = gamer.HeroList.Find(h => h.Hero.UniqueID == hero.UniqueID);
            gamer.HeroList.RemoveAll(h => mergeList.Has(sid => sid == h.Hero.UniqueID));

            if (mergeHero != null)
            {
                mergeHero.Hero = hero;
            }
            
            GameEvent e = new GameEvent();
            e.addArgs(hero);
            e.addArgs(level);
            e.addArgs(exp);

            ClientNotifier.Instance().NotifyAll(NotifyType.HeroMerge, e);
		}

        /// <summary>
        /// Removes every hero whose UniqueID is in the sold list and forwards that same list; IDs
        /// not present are ignored.
        /// </summary>
        public static void Sell(Message msg)
        {
            List<Guid> sellList = SerializationHelper.Deserialize<List<Guid>>(msg.Obj.Get<byte[]>(0));

            LocalGamer gamer = LocalCache.Gamer;
            gamer.HeroList.RemoveAll(h => sellList.Has(sid => sid == h.Hero.UniqueID));

            GameEvent e = new GameEvent();
            e.addArgs(sellList);

            ClientNotifier.Instance().NotifyAll(NotifyType.HeroSell, e);
        }

        /// <summary>
        /// The evolved hero is added as a new entry. The old hero, whose ID comes from Str slot 0,
        /// and the material heroes are removed first, then the result is added and its wiki entry
        /// renewed as in AddHero.
        /// </summary>
        public static void Evolve(Message msg)
        {
            Guid oldHeroID = msg.Str.GetGuid(0);
            List<Guid> materialList = SerializationHelper.Deserialize<List<Guid>>(msg.Obj.Get<byte[]>(0));
            Hero hero = SerializationHelper.Deserialize<Hero>(msg.Obj.Get<byte[]>(1));

            LocalGamer gamer = LocalCache.Gamer;

            gamer.HeroList.RemoveAll(h => h.Hero.UniqueID == oldHeroID);
            gamer.HeroList.RemoveAll(h => materialList.Has(mid => mid == h.Hero.UniqueID));

            HeroHelper.AddHero(gamer, hero);
            CYMEZO.Game.HeroHelper.RenewWiki(gamer.HeroWikiList, hero.HeroID, WikiStatus.Normal);

            GameEvent e = new GameEvent();
            e.addArgs(hero);

            ClientNotifier.Instance().NotifyAll(NotifyType.HeroEvolve, e);
        }

        /// <summary>
        /// Only the hero ID comes from the message. The rank is raised by one locally, and the
        /// hero's equipment list is replaced with an empty one, so every equipped item is gone
        /// afterwards.
        /// </summary>
        public static void UpgradeRank(Message msg)
        {
            Guid heroID = msg.Str.GetGuid(0);

            LocalGamer gamer = LocalCache.Gamer;

            HeroContainer heroContainer = gamer.GetHero(heroID);

            if (heroContainer == null) return;

            heroContainer.Hero.EquipList = new List<Item>();
            heroContainer.Hero.Rank += 1;

            GameEvent e = new GameEvent();
            e.addArgs(heroContainer);

            ClientNotifier.Instance().NotifyAll(NotifyType.HeroUpgradeRank, e);
        }

        /// <summary>
        /// Locally, only the consumed material heroes are removed. Event arguments are success,
        /// level, pos, criti and diamond, an order that differs from the order they are read.
        /// </summary>
        public static void Forge(Message msg)
        {
            bool success = msg.Bool.Get<bool>(0);
            bool criti = msg.Bool.Get<bool>(1);
            int level = msg.Int.Get<int>(0);
            int pos = msg.Int.Get<int>(1);
            int diamond = msg.Int.Get<int>(2);
            List<Guid> materialList = SerializationHelper.Deserialize<List<Guid>>(msg.Obj.Get<byte[]>(0));

            LocalGamer gamer = LocalCache.Gamer;

            gamer.HeroList.RemoveAll(h => materialList.Has(mid => mid == h.Hero.UniqueID));

            GameEvent ge = new GameEvent();
            ge.addArgs(success);
            ge.addArgs(level);
            ge.addArgs(pos);
            ge.addArgs(criti);
            ge.addArgs(diamond);

            ClientNotifier.Instance().NotifyAll(NotifyType.HeroFusion, ge);
        }

        /// <summary>
        /// The old level is captured before the container's hero is replaced, so the second event
        /// argument is the number of levels gained; for example, old level 12 and new level 15 give
        /// 3.
        /// </summary>
        public static void PowerUp(Message msg)
        {
            int diamond = msg.Int.Get<int>(0);
            List<Guid> materialList = SerializationHelper.Deserialize<List<Guid>>(msg.Obj.Get<byte[]>(0));
            Hero hero = SerializationHelper.Deserialize<Hero>(msg.Obj.Get<byte[]>(1));

            LocalGamer gamer = LocalCache.Gamer;

            var heroContainer = gamer.GetHero(hero.UniqueID);

            if (heroContainer == null) return;

            var oldLevel = heroContainer.Hero.Level;

            gamer.HeroList.RemoveAll(h => materialList.Has(mid => mid == h.Hero.UniqueID));

            heroContainer.Hero = hero;

            GameEvent e = new GameEvent();
            e.addArgs(hero);
            e.addArgs(hero.Level - oldLevel);


            ClientNotifier.Instance().NotifyAll(NotifyType.HeroBrk, e);
        }

        /// <summary>
        /// The skill is updated locally by passing the server's level value to GainExp with
        /// ExpType.Skill and the skill's own ExpCurve. The material heroes are removed afterwards.
        /// </summary>
        public static void UpgradeSkill(Message msg)
        {
            Guid heroID = msg.Str.GetGuid(0);
            int skillID = msg.Int.Get<int>(0);
            int level = msg.Int.Get<int>(1);
            int diamond = msg.Int.Get<int>(2);
            List<Guid> materialList = SerializationHelper.Deserialize<List<Guid>>(msg.Obj.Get<byte[]>(0));

            LocalGamer gamer = LocalCache.Gamer;

            var heroContainer = gamer.GetHero(heroID);

            if (heroContainer == null) return;

            MobSkill skill = heroContainer.Hero.SkillList.Find(s => s.SkillID == skillID);
            skill.GainExp(level, ExpType.Skill, skill.Data.ExpCurve);

            gamer.HeroList.RemoveAll(h => materialList.Has(mid => mid == h.Hero.UniqueID));

            GameEvent ge = new GameEvent();
            ge.addArgs(heroContainer);
            ge.addArgs(skillID);
            ge.addArgs(level);
            ge.addArgs(diamond);

            ClientNotifier.Instance().NotifyAll(NotifyType.HeroUpgradeSkill, ge);
        }

        /// <summary>
        /// Only the new slot maximum is stored; the cost goes to listeners as the sole event
        /// argument.
        /// </summary>
        public static void BuyHeroSlot(Message msg)
        {
            int cost = msg.Int.Get<int>(0);
            int maxHeroSlotnumber = msg.Int.Get<int>(1);

            LocalGamer gamer = LocalCache.Gamer;

            gamer.MaxHeroSlotNumber = maxHeroSlotnumber;

            GameEvent ge = new GameEvent();
            ge.addArgs(cost);

            ClientNotifier.Instance().NotifyAll(NotifyType.HeroBuyCapacity, ge);
        }
    }
}
