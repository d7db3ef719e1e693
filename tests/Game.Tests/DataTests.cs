// Static data: the assets/ tables packed as the content server packs them, installed as
// ClientHelper.LoadSource installs them, and read back through the game's own getters.
using System.Collections.Generic;
using System.Linq;
using CYMEZO.Game;
using DrasaNia.Framework;
using GameServer;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// SourceCache and LanguageCache are static, so these tests share one xUnit collection and
    /// never run in parallel with one another.
    /// </summary>
    [Collection("StaticData")]
    public class DataTests
    {
        /// <summary>
        /// The packed tables are keyed by type name and built once for the class.
        /// </summary>
        private static readonly Dictionary<string, byte[]> Packed = SourcePacker.PackSources();

        // The body of ClientHelper.LoadSource once the "Source" bundle entry's bytes are in hand.
        private static void Install<T>(int version) where T : ISource, new()
        {
            // The bytes are looked up by typeof(T).Name, so a type with no packed table throws
            // KeyNotFoundException.
            List<T> list = SerializationHelper.Deserialize<List<T>>(Packed[typeof(T).Name]);
            Dictionary<int, T> dictionary = new Dictionary<int, T>();
            foreach (T item in list)
            {
                // Each row is stamped with the install version before it is added.
                item.SourceVersion = version;
                dictionary.Add(item);
            }
            SourceCache<T>.InitializeSourceTable(dictionary, version);
        }

        private static void InstallAll(int version)
        {
            Install<HeroSource>(version);
            Install<MobSource>(version);
            Install<SkillSource>(version);
            Install<ItemSource>(version);
            Install<ShopSource>(version);
        }

        [Fact]
        public void PackedTablesReadBackThroughTheGameGetters()
        {
            // Twenty-two tables are packed, but InstallAll installs only five of them.
            Assert.Equal(22, Packed.Count);
            InstallAll(1);

            Hero hero = new Hero { HeroID = 101 };
            Assert.Equal("Hero 1", hero.Data.Name);
            Assert.Equal("蜀国的勇将，擅长近战。", hero.Data.Description);
            // Hero 101 links to mob 1001, whose first skill must be of type Normal.
            Assert.Equal(1001, hero.Mob.MobID);
            Assert.Equal(SkillType.Normal, hero.Mob.SkillList[0].Data.Type);

            Item equip = new Item { ItemID = 301 };
            Assert.True(equip.Data.IsEquip);
            Assert.Equal(5, new ItemDrop { ItemID = 1105 }.Level);
            // Shop IDs 1 to 5 all resolve to data.
            Assert.Equal(Enumerable.Range(1, 5), Enumerable.Range(1, 5).Where(id => new Shop { ShopID = id }.Data != null));
            // Shop 1's refresh price for argument 1 must be 20.
            Assert.Equal(20, SourceCache<ShopSource>.GetSource(1).GetRefreshPrice(1));
        }

        [Fact]
        public void LanguagePackReloadServesGlobalTexts()
        {
            Assert.True(LanguageCache.Reload(SourcePacker.PackLanguage()));
            Assert.Equal("武将数量已满", LanguageCache.Get("Exception_HeroIsFull"));
            Assert.True(LanguageCache.Has("RULE1"));
            // An unknown tag comes back as the tag itself.
            Assert.Equal("No_Such_Tag", LanguageCache.Get("No_Such_Tag"));
        }

        [Fact]
        public void AbsentSourceIsNull()
        {
            InstallAll(1);
            // An unknown ID is null both from the cache and through Hero.Data.
            Assert.Null(SourceCache<HeroSource>.GetSource(99999));
            Assert.Null(new Hero { HeroID = 99999 }.Data);
        }

        [Fact]
        public void ReloadedTableReplacesRowsAHolderCached()
        {
            InstallAll(1);
            Hero hero = new Hero { HeroID = 103 };
            HeroSource before = hero.Data;
            // Repeated reads return the same row instance.
            Assert.Same(before, hero.Data);

            // Reinstalling as version 2 must make Data return the new row, not a held copy of the
            // first.
            Install<HeroSource>(2);
            Assert.NotSame(before, hero.Data);
            Assert.Equal(2, hero.Data.SourceVersion);
        }
    }
}
