/*
 * A projectile configuration row holds speed, slope, size, dimensions, sounds, a resource prefix,
 * a count, a behaviour number, particle strings, a range and extra arguments. Three getters parse
 * the raw strings on first call and keep the results in private fields. After that they return the
 * same objects, so later edits to ExtraArg, Particle or OnHitParticle on the same instance do not
 * change what the getters return.
 */
using System.Collections.Generic;
using ProtoBuf;
using DrasaNia.Framework;

namespace CYMEZO.Game
{
    /// <summary>
    /// Only the sixteen ProtoMember properties are serialized. The parse caches and
    /// SourceStatus/SourceVersion are not, so a freshly loaded row parses again on first use.
    /// </summary>
    [ProtoContract]
    public class BulletSource : ISource
    {
        public BulletSource()
        {
        }

        /// <summary>
        /// 编号
        /// </summary>
        [ProtoMember(1)]
        [SourceField(Title = "弹道编号")]
        public int BullletID { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        [ProtoMember(2)]
        [SourceField(Title = "名称")]
        public string Name { get; set; }

        /// <summary>
        /// 速度
        /// </summary>
        [ProtoMember(3)]
        [SourceField(Title = "速度")]
        public float Speed { get; set; }

        /// <summary>
        /// 斜率
        /// </summary>
        [ProtoMember(4)]
        [SourceField(Title = "斜率")]
        public float Slope { get; set; }

        /// <summary>
        /// 体积
        /// </summary>
        [ProtoMember(5)]
        [SourceField(Title = "体积")]
        public float Size { get; set; }

        /// <summary>
        /// 宽度
        /// </summary>
        [ProtoMember(6)]
        [SourceField(Title = "宽度")]
        public int Width { get; set; }

        /// <summary>
        /// 高度
        /// </summary>
        [ProtoMember(7)]
        [SourceField(Title = "高度")]
        public int Height { get; set; }

        /// <summary>
        /// 发射声音
        /// </summary>
        [ProtoMember(8)]
        [SourceField(Title = "发射声音")]
        public string ShootSound { get; set; }

        /// <summary>
        /// 击中声音
        /// </summary>
        [ProtoMember(9)]
        [SourceField(Title = "击中声音")]
        public string OnHitSound { get; set; }

        /// <summary>
        /// 资源前缀
        /// </summary>
        [ProtoMember(10)]
        [SourceField(Title = "前缀")]
        public string Prefix { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        [ProtoMember(11)]
        [SourceField(Title = "数量")]
        public int Count { get; set; }

        /// <summary>
        /// 行为模式
        /// </summary>
        [ProtoMember(12)]
        [SourceField(Title = "行为模式")]
        public int Behaviour { get; set; }

        /// <summary>
        /// 粒子
        /// </summary>
        [ProtoMember(13)]
        [SourceField(Title = "粒子")]
        public string Particle { get; set; }

        /// <summary>
        /// 击中粒子
        /// </summary>
        [ProtoMember(14)]
        [SourceField(Title = "击中粒子")]
        public string OnHitParticle { get; set; }

        /// <summary>
        /// 范围
        /// </summary>
        [ProtoMember(15)]
        [SourceField(Title = "范围")]
        public float Range { get; set; }

        /// <summary>
        /// 附加参数
        /// </summary>
        [ProtoMember(16)]
        [SourceField(Title = "附加参数")]
        public string ExtraArg { get; set; }

        /// <summary>
        /// 来源ID
        /// </summary>
        public int SourceID
        {
            get
            {
                // SourceID maps to BullletID, so setting either one changes both.
                return BullletID;
            }
            set
            {
                BullletID = value;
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

        public int SourceVersion { get; set; }

        /// <summary>
        /// 初始化配置
        /// </summary>
        public void Initialize()
        {
        }

        /// <summary>
        /// 额外参数
        /// </summary>
        string[] _extraArgs;

        /// <summary>
        /// 获取弹道额外参数
        /// </summary>
        /// <returns></returns>
        public string[] GetExtraArgs()
        {
            // The string is parsed only while the cache is null, and nothing resets the cache.
            // Every call returns the same array instance, so a caller that changes an element
            // changes what later callers see.
            if (_extraArgs == null) {
                _extraArgs = ExtraArg.SplitTrim(",");
            }
            return _extraArgs;
        }

        /// <summary>
        /// 粒子效果
        /// </summary>
        Dictionary<string, float> _particles;

        /// <summary>
        /// 粒子效果
        /// </summary>
        Dictionary<string, float> _onHitParticles;

        /// <summary>
        /// 获取粒子效果
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, float> GetParticles()
        {
            if (_particles == null) {
                // Particle is parsed once with ',' and ':' as separators and kept. Later changes
                // to Particle are ignored on this instance.
                _particles = Particle.ToDictionary<string, float>(",", ":");
            }
            return _particles;
        }

        /// <summary>
        /// 获取粒子效果
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, float> GetOnHitParticles()
        {
            if (_onHitParticles == null) {
                // The same one-time parse and cache applies to OnHitParticle, kept apart from the
                // fire-time particles in _onHitParticles.
                _onHitParticles = OnHitParticle.ToDictionary<string, float>(",", ":");
            }
            return _onHitParticles;
        }
    }
}
