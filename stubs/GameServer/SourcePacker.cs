/*
 * Stand-in for the game maker's data pipeline (editor tables -> "Source" bundle and language packs).
 * Reads the readable static data in assets/ and packs it the way the client reads it.
 *
 * Layout (under the assets folder, UnityEngine.Host.AssetsPath unless a path is given):
 *   sources/<SourceType>.json  one per table that ClientHelper.ReloadSource loads (HeroSource.json ...):
 *                              a JSON array of rows; property names exactly as in the C# class, enums
 *                              by name (or number), entity lists as arrays of objects. Comments and
 *                              trailing commas are allowed; an unknown property name is an error.
 *   lang/<language>.json       the global texts: one JSON object {"Tag": "Text", ...} (zh-CN.json).
 *
 * API (all static):
 *   SourceTypes                     the 22 source types, in ReloadSource order.
 *   AssetsPath                      the assets folder used when none is given.
 *   LoadTable<T>(assets)            List<T> of sources/T.json (rows as C# objects).
 *   LoadTables(assets)              SourceTables: every table, for the game server (Get<T>(id), List<T>()).
 *   PackSource(type, rows)          protobuf bytes of List<type>: the bytes of the "Source" bundle
 *                                   entry named type.Name, as ClientHelper.LoadSource deserializes it.
 *   PackSources(assets)             entry name (type name) -> bytes, for all 22 tables.
 *   InstallSourceCache(version, assets)  installs every table in SourceCache<T> as ClientHelper.LoadSource
 *                                   does (rows stamped with version), for a process that uses the game's
 *                                   own getters (Hero.Data ...) without the client's loader.
 *   LoadLanguage(language, assets)  the LanguagePack of lang/<language>.json.
 *   PackLanguage(language, assets)  its protobuf bytes: the bundle entry "zh-CN" that LanguageCache.Reload reads.
 */
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace GameServer
{
    public static class SourcePacker
    {
        public static readonly Type[] SourceTypes =
        {
            typeof(SpecialActivitySource), typeof(BattleSource), typeof(BulletSource), typeof(CampaignSource),
            typeof(FormationSource), typeof(GachaSource), typeof(HeroSource), typeof(ItemDropGroupSource),
            typeof(ItemSource), typeof(MobSource), typeof(QuestSource), typeof(RewardSource), typeof(ShopSource),
            typeof(SkillSource), typeof(HeroForgeGroupSource), typeof(LegendCampaignSource), typeof(LegendSource),
            typeof(BuffSource), typeof(DeblockSource), typeof(TowerSource), typeof(RecipeSource), typeof(GuildBossSource)
        };

        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            IncludeFields = true,
            ReadCommentHandling = JsonCommentHandling.Skip,
            AllowTrailingCommas = true,
            UnmappedMemberHandling = JsonUnmappedMemberHandling.Disallow,
            Converters = { new JsonStringEnumConverter() }
        };

        public static string AssetsPath
        {
            get { return UnityEngine.Host.AssetsPath; }
        }

        public static List<T> LoadTable<T>(string assets = null)
        {
            return (List<T>)LoadTable(typeof(T), assets);
        }

        public static IList LoadTable(Type type, string assets = null)
        {
            string file = Path.Combine(assets ?? AssetsPath, "sources", type.Name + ".json");
            Type listType = typeof(List<>).MakeGenericType(type);
            try
            {
                return (IList)JsonSerializer.Deserialize(File.ReadAllText(file), listType, Options);
            }
            catch (JsonException e)
            {
                throw new InvalidDataException(file + ": " + e.Message, e);
            }
        }

        public static SourceTables LoadTables(string assets = null)
        {
            assets = assets ?? AssetsPath;
            SourceTables tables = new SourceTables();
            foreach (Type type in SourceTypes)
            {
                tables.Add(type, LoadTable(type, assets));
            }
            return tables;
        }

        public static byte[] PackSource(Type type, IList rows)
        {
            Type listType = typeof(List<>).MakeGenericType(type);
            return (byte[])typeof(SerializationHelper).GetMethod("Serialize").MakeGenericMethod(listType).Invoke(null, new object[] { rows });
        }

        public static Dictionary<string, byte[]> PackSources(string assets = null)
        {
            assets = assets ?? AssetsPath;
            return SourceTypes.ToDictionary(t => t.Name, t => PackSource(t, LoadTable(t, assets)));
        }

        public static void InstallSourceCache(int version = 0, string assets = null)
        {
            assets = assets ?? AssetsPath;
            foreach (Type type in SourceTypes)
            {
                typeof(SourcePacker).GetMethod("Install", BindingFlags.NonPublic | BindingFlags.Static).MakeGenericMethod(type)
                    .Invoke(null, new object[] { LoadTable(type, assets), version });
            }
        }

        private static void Install<T>(List<T> rows, int version) where T : ISource
        {
            Dictionary<int, T> table = new Dictionary<int, T>();
            foreach (T row in rows)
            {
                row.SourceVersion = version;
                table.Add(row.SourceID, row);
            }
            SourceCache<T>.InitializeSourceTable(table, version);
        }

        public static LanguagePack LoadLanguage(string language = "zh-CN", string assets = null)
        {
            string file = Path.Combine(assets ?? AssetsPath, "lang", language + ".json");
            Dictionary<string, string> texts = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file), Options);
            LanguagePack pack = new LanguagePack();
            pack.GlobalTextList = texts.Select(p => new TagText { Tag = p.Key, Text = p.Value }).ToList();
            return pack;
        }

        public static byte[] PackLanguage(string language = "zh-CN", string assets = null)
        {
            return SerializationHelper.Serialize(LoadLanguage(language, assets));
        }
    }

    /// <summary>The loaded tables, each a List of its source type; rows by SourceID.</summary>
    public class SourceTables
    {
        private readonly Dictionary<Type, IList> _lists = new Dictionary<Type, IList>();
        private readonly Dictionary<Type, Dictionary<int, ISource>> _byID = new Dictionary<Type, Dictionary<int, ISource>>();

        internal void Add(Type type, IList rows)
        {
            _lists[type] = rows;
            Dictionary<int, ISource> byID = new Dictionary<int, ISource>();
            foreach (ISource row in rows)
            {
                byID.Add(row.SourceID, row);
            }
            _byID[type] = byID;
        }

        public List<T> List<T>() where T : ISource
        {
            return (List<T>)_lists[typeof(T)];
        }

        public T Get<T>(int id) where T : class, ISource
        {
            ISource row;
            return _byID[typeof(T)].TryGetValue(id, out row) ? (T)row : null;
        }
    }
}
