/*
 * Describes one monster species as editable static data serialized with protobuf: its identity and
 * texts, element type, three level curves, an attribute table, skills, and presentation assets.
 * The constructor creates every curve and list so none is null before editing or deserialization
 * fills it. The ISource members map SourceID and SourceName onto MobID and Name. SourceStatus and
 * SourceVersion have no ProtoMember, so they stay out of the protobuf payload. Stats at a level
 * come from evaluating the matching curve against this species' MaxLevel, and IsRange reads the
 * attack range entry of the attribute table.
 */
using System.Collections.Generic;
using DrasaNia.Framework;
using ProtoBuf;

namespace CYMEZO.Game 
{
    /// <summary>
    /// 物种
    /// </summary>
    [ProtoContract]
    public class MobSource: ILanguage, ISource
    {
        /// <summary>
        /// 物种
        /// </summary>
        public MobSource()
        {
            // The curves are created up front so GetHP and the two damage getters can call into
            // them without a null check, and a payload that omits fields 5 to 7 leaves these empty
            // curves in place.
            HPCurve = new CurveValue();
            PhysicalDamageCurve = new CurveValue();
            SpellDamageCurve = new CurveValue();
            // The lists start empty rather than null so editors and the attribute lookup in
            // IsRange can iterate them directly.
            TextList = new List<TagText>();
            AttributeTable = new List<AttributeValue>();
            SkillList = new List<MobSkill>();
        }

        /// <summary>
        /// 物种编号
        /// </summary>
        [ProtoMember(1)]
        [SourceField(Title = "物种编号")]
        public int MobID { get; set; }

        /// <summary>
        /// 物种名称
        /// </summary>
        [SourceField(Title="物种名称")]
        [ProtoMember(2)]
        public string Name { get; set; }

        /// <summary>
        /// 文字列表
        /// </summary>
        [SourceField(Title="文字列表", SerializeType = SerializeType.ISourceEntityList, Type = typeof(TagText))]
        [ProtoMember(3)]
        public List<TagText> TextList { get; set; }

        /// <summary>
        /// 属性系别
        /// </summary>
        [ProtoMember(4)]
        [SourceField(Title = "属性系别")]
        public PrimeType PrimeType { get; set; }

        /// <summary>
        /// 生命曲线
        /// </summary>
        [SourceField(Title="生命曲线", SerializeType = SerializeType.ISourceEntity, Type = typeof(CurveValue))]
        [ProtoMember(5)]
        public CurveValue HPCurve { get; set; }

        /// <summary>
        /// 物理伤害曲线
        /// </summary>
        [ProtoMember(6)]
        [SourceField(Title = "物理伤害曲线", SerializeType = SerializeType.ISourceEntity, Type = typeof(CurveValue))]
        public CurveValue PhysicalDamageCurve { get; set; }

        /// <summary>
        /// 技能伤害曲线
        /// </summary>
        [ProtoMember(7)]
        [SourceField(Title = "技能伤害曲线", SerializeType = SerializeType.ISourceEntity, Type = typeof(CurveValue))]
        public CurveValue SpellDamageCurve { get; set; }

        /// <summary>
        /// 属性列表
        /// </summary>
        [ProtoMember(8)]
        [SourceField(Title="属性表", SerializeType = SerializeType.ISourceEntityList, Type = typeof(AttributeValue))]
        public List<AttributeValue> AttributeTable { get; set; }

        /// <summary>
        /// 技能列表
        /// </summary>
        [ProtoMember(9)]
        [SourceField(Title="技能列表", SerializeType = SerializeType.ISourceEntityList, Type = typeof(MobSkill))]
        public List<MobSkill> SkillList { get; set; }

        /// <summary>
        /// 弹道ID
        /// </summary>
        [ProtoMember(10)]
        [SourceField(Title="弹道")]
        public int BulletID { get; set; }

        /// <summary>
        /// 物种性别
        /// </summary>
        [ProtoMember(11)]
        [SourceField(Title="物种性别")]
        public Gender Gender { get; set; }

        /// <summary>
        /// 死亡音效
        /// </summary>
        [ProtoMember(12)]
        [SourceField(Title="死亡音效")]
        public string DeadSound { get; set; }

        /// <summary>
        /// 选择音效
        /// </summary>
        [ProtoMember(13)]
        [SourceField(Title="选择音效")]
        public string SelectSound { get; set; }

        /// <summary>
        /// 模型ID
        /// </summary>
        [SourceField(Title="模型")]
        [ProtoMember(14)]
        public int ModelID { get; set; }

        /// <summary>
        /// 总等级
        /// </summary>
        [SourceField(Title="总等级")]
        [ProtoMember(15)]
        public int MaxLevel {get;set;}

        /// <summary>
        /// 释放时长
        /// </summary>
        [SourceField(Title="释放时长")]
        [ProtoMember(16)]
        public float CastDuration { get; set; }

        /// <summary>
        /// 蓄力音效
        /// </summary>
        [SourceField(Title="蓄力音效")]
        [ProtoMember(17)]
        public string ChargeSound { get; set; }

        /// <summary>
        /// 图标
        /// </summary>
        [ProtoMember(18)]
        [SourceField(Title = "图标")]
        public string Icon { get; set; }

        #region 实现接口

        /// <summary>
        /// 序号
        /// </summary>
        public int SourceID
        {
            // SourceID is only an alias over MobID, so writing it changes the protobuf field 1
            // value and the two names always agree.
            get { return MobID; }
            set { MobID = value; }
        }

        /// <summary>
        /// 名称
        /// </summary>
        public string SourceName
        {
            // This is a read-only view of Name, so a rename has to go through Name itself.
            get { return Name; }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [SourceField(Order = 0, Title = "发布状态")]
        public SourceStatus SourceStatus { get; set;}

        /// <summary>
        /// 版本
        /// </summary>
        public int SourceVersion { get; set; }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Initialize()
        {
        }

        #endregion

        /// <summary>
        /// 是否远程攻击
        /// </summary>
        public bool IsRange
        {
            get
            {
                // The comparison is strict: an AttackRange value of exactly 600 counts as not
                // ranged, while 601 counts as ranged.
                return AttributeHelper.GetValue(AttributeTable, AttributeType.AttackRange).Value > 600;
            }
        }

        /// <summary>
        /// 当前生命 
        /// </summary>
        public int GetHP(int level)
        {
            // This passes the requested level and this species' own MaxLevel to HPCurve, so the
            // same curve is read against each species' level cap.
            return HPCurve.GetCurveValue(level, MaxLevel);
        }

        /// <summary>
        /// 当前物理 
        /// </summary>
        public int GetPhysicalDamage(int level)
        {
            // This follows the same pattern as GetHP but uses the physical damage curve.
            return PhysicalDamageCurve.GetCurveValue(level, MaxLevel);
        }

        /// <summary>
        /// 当前魔法 
        /// </summary>
        public int GetSpellDamage(int level)
        {
            // This follows the same pattern as GetHP but uses the spell damage curve.
            return SpellDamageCurve.GetCurveValue(level, MaxLevel);
        }
    }
}
