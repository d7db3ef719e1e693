/*
 * A battle room configuration holds spawned units and waves, both tagged with a Group number,
 * along with a scene name and the scene size. BattleSpawn and BattleWave are list entries that the
 * editor stores as '^'-separated text through Serialize and Deserialize. Those two methods must
 * keep the same field positions. BattleSpawn also looks up its MobSource lazily by MobID to supply
 * a name and a boss flag.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using DrasaNia.Framework;

namespace CYMEZO.Game
{
    /// <summary>
    /// 战斗房间数据
    /// </summary>
    [ProtoContract]
    public class BattleSource : ISource
    {
        /// <summary>
        /// Both lists start empty so a new battle row can take entries straight away.
        /// </summary>
        public BattleSource()
        {
            SpawnList = new List<BattleSpawn>();
            WaveList = new List<BattleWave>();
        }
        /// <summary>
        /// 房间编号
        /// </summary>
        [ProtoMember(1)]
        [SourceField(Title = "战斗编号")]
        public int BattleID { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        [ProtoMember(2)]
        [SourceField(Title = "名称")]
        public string Name { get; set; }

        /// <summary>
        /// 出怪点列表
        /// </summary>
        /// <remarks>
        /// 出生点
        /// </remarks>
        [ProtoMember(3)]
        [SourceField(Title = "单位列表", SerializeType = SerializeType.ISourceEntityList, Type = typeof(BattleSpawn))]
        public List<BattleSpawn> SpawnList { get; set; }

        /// <summary>
        /// 波数列表
        /// </summary>
        [ProtoMember(4)]
        [SourceField(Title = "波数", SerializeType = SerializeType.ISourceEntityList, Type = typeof(BattleWave))]
        public List<BattleWave> WaveList { get; set; }

        /// <summary>
        /// 战斗背景
        /// </summary>
        [ProtoMember(5)]
        [SourceField(Title = "战斗背景")]
        public string SceneName { get; set; }

        /// <summary>
        /// 场景宽度
        /// </summary>
        [ProtoMember(6)]
        [SourceField(Title = "场景宽度")]
        public int Width { get; set; }

        /// <summary>
        /// 场景高度
        /// </summary>
        [ProtoMember(7)]
        [SourceField(Title = "场景高度")]
        public int Height { get; set; }

        /// <summary>
        /// 来源ID
        /// </summary>
        public int SourceID
        {
            get
            {
                return BattleID;
            }
            set
            {
                BattleID = value;
            }
        }

        /// <summary>
        /// 来源名称
        /// </summary>
        public string SourceName
        {
            get
            {
                return Name;
            }
        }

        /// <summary>
        /// 是否已发布
        /// </summary>
        [SourceField(Order = 0, Title = "发布状态")]
        public SourceStatus SourceStatus { get; set; }

        /// <summary>
        /// SourceVersion has neither ProtoMember nor SourceField, so it is not serialized or edited
        /// with the row.
        /// </summary>
        public int SourceVersion { get; set; }

        /// <summary>
        /// 初始化配置
        /// </summary>
        public void Initialize()
        {
        }
    }

    /// <summary>
    /// 战斗房间怪物
    /// </summary>
    [ProtoContract]
    public class BattleSpawn : ISourceEntity
    {
        public BattleSpawn() {
        }

        /// <summary>
        /// 组别
        /// </summary>
        [ProtoMember(1)]
        public int Group { get; set; }

        /// <summary>
        /// 怪物编号
        /// </summary>
        [ProtoMember(2)]
        public int MobID { get; set; }

        /// <summary>
        /// Y坐标
        /// </summary>
        [ProtoMember(3)]
        public int LaneIndex { get; set; }

        /// <summary>
        /// X坐标
        /// </summary>
        [ProtoMember(4)]
        public int X { get; set; }

        /// <summary>
        /// 等级
        /// </summary>
        [ProtoMember(5)]
        public int Level { get; set; }

        /// <summary>
        /// 生命系数
        /// </summary>
        [ProtoMember(6)]
        public double HPFactor { get; set; }

        /// <summary>
        /// 物攻系数
        /// </summary>
        [ProtoMember(7)]
        public double PhysicalAttackFactor { get; set; }

        /// <summary>
        /// 物防系数
        /// </summary>
        [ProtoMember(8)]
        public double PhysicalDefenseFactor { get; set; }

        /// <summary>
        /// 生命数量
        /// </summary>
        [ProtoMember(9)]
        public int BossHPNumber { get; set; }

        /// <summary>
        /// 显示名称
        /// </summary>
        [ProtoMember(10)]
        public string DisplayName { get; set; }

        /// <summary>
        /// 法攻系数
        /// </summary>
        [ProtoMember(11)]
        public double SpellAttackFactor { get; set; }

        /// <summary>
        /// 法防系数
        /// </summary>
        [ProtoMember(12)]
        public double SpellDefenseFactor { get; set; }

        /// <summary>
        /// 序列化
        /// </summary>
        /// <returns></returns>
        public string Serialize()
        {
            // Twelve fields are written in a fixed order. Deserialize reads them back by position,
            // so a new field must be added at the end of both methods. For example, Group 1, MobID
            // 2001, lane 0, X 300, level 5, factors 1.5/1/1, BossHPNumber 0, no name and spell
            // factors 1/1 give "1^2001^0^300^5^1.5^1^1^0^^1^1".
            var sb = new System.Text.StringBuilder();
            sb.Append(Group).Append("^");
            sb.Append(MobID).Append("^");
            sb.Append(LaneIndex).Append("^");
            sb.Append(X).Append("^");
            sb.Append(Level).Append("^");
            sb.Append(HPFactor).Append("^");
            sb.Append(PhysicalAttackFactor).Append("^");
            sb.Append(PhysicalDefenseFactor).Append("^");
            sb.Append(BossHPNumber).Append("^");
            // A null DisplayName writes nothing between its separators. A name that contains '^'
            // would move every later field one slot after splitting.
            sb.Append(DisplayName).Append("^");
            sb.Append(SpellAttackFactor).Append("^");
            sb.Append(SpellDefenseFactor);
            return sb.ToString();
        }

        /// <summary>
        /// 反序列化
        /// </summary>
        /// <param name="data"></param>
        public void Deserialize(string data)
        {
            // This uses a plain Split on '^', while BattleWave uses SplitTrim. Index 0 is Group
            // and index 11 is SpellDefenseFactor, matching the write order in Serialize.
            var pars = data.Split('^');
            Group = pars.GetInt(0);
            MobID = pars.GetInt(1);
            LaneIndex = pars.GetInt(2);
            X = pars.GetInt(3);
            Level = pars.GetInt(4);
            HPFactor = pars.GetDouble(5);
            PhysicalAttackFactor = pars.GetDouble(6);
            PhysicalDefenseFactor = pars.GetDouble(7);
            BossHPNumber = pars.GetInt(8);
            // string.Empty is passed as the fallback for the name at position 9.
            DisplayName = pars.GetString(9, string.Empty);
            SpellAttackFactor = pars.GetDouble(10);
            SpellDefenseFactor = pars.GetDouble(11);
        }

        /// <summary>
        /// 是否首领
        /// </summary>
        public bool IsBoss
        {
            get
            {
                // A unit is a boss only when BossHPNumber is positive. A value of 0 or a negative
                // value marks an ordinary mob.
                return BossHPNumber > 0;
            }
        }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get
            {
                // An empty string is returned instead of null when no MobSource is found, for
                // example when MobID is 0.
                return Data != null ? Data.Name : string.Empty;
            }
        }

        /// <summary>
        /// This cached MobSource is not serialized, so after loading it is fetched again on first
        /// access.
        /// </summary>
        MobSource _data;

        /// <summary>
        /// 怪物
        /// </summary>
        public MobSource Data
        {
            get
            {
                // SourceCache is queried only for a positive MobID whose held value fails
                // ValidateSource.
                if (!_data.ValidateSource() && MobID > 0)
                {
                    _data = SourceCache<MobSource>.GetSource(MobID);
                }
                return _data;
            }
        }
    }



    /// <summary>
    /// 战斗房间波次
    /// </summary>
    [ProtoContract]
    public class BattleWave : ISourceEntity
    {
        public BattleWave()
        {
        }

        /// <summary>
        /// 分组
        /// </summary>
        [ProtoMember(1)]
        public int Group { get; set; }

        /// <summary>
        /// 波次
        /// </summary>
        [ProtoMember(2)]
        public int Wave { get; set; }

        /// <summary>
        /// 持续时间
        /// </summary>
        [ProtoMember(3)]
        public int Time { get; set; }

        /// <summary>
        /// 随机数量
        /// </summary>
        [ProtoMember(4)]
        public int RandomNumber { get; set; }

        /// <summary>
        /// 随机等级
        /// </summary>
        [ProtoMember(5)]
        public int RandomLevel { get; set; }

        /// <summary>
        /// 序列化
        /// </summary>
        /// <returns></returns>
        public string Serialize()
        {
            // Five fields are written in the order Deserialize reads them. Group 2, Wave 1, Time
            // 30, RandomNumber 3, RandomLevel 0 gives "2^1^30^3^0".
            var sb = new System.Text.StringBuilder();
            sb.Append(Group).Append("^");
            sb.Append(Wave).Append("^");
            sb.Append(Time).Append("^");
            sb.Append(RandomNumber).Append("^");
            sb.Append(RandomLevel);
            return sb.ToString();
        }

        public void Deserialize(string data)
        {
            // The text is split with SplitTrim on "^", not the plain Split that BattleSpawn uses.
            // Positions 0 to 4 match the write order.
            var pars = data.SplitTrim("^");
            Group = pars.GetInt(0);
            Wave = pars.GetInt(1);
            Time = pars.GetInt(2);
            RandomNumber = pars.GetInt(3);
            RandomLevel = pars.GetInt(4);
        }
    }
}
