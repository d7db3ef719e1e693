/*
 * Defines a skill record and the per-level entities it owns, each of which can travel as a
 * protobuf message or be flattened to delimited text. SkillSource holds comma-separated ID strings
 * (Trigger, Filter, Effect) that are parsed on first request and then cached, plus a list of
 * SkillLevel rows. Each SkillLevel joins its fields with '^' and its trigger, filter and effect
 * lists with '|' through SerializationHelper. Each of those entries joins its own fields with '@',
 * so the three separators nest without clashing. Translated text is read and written through
 * TranslationHelper under short keys passed together with this record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DrasaNia.Framework;

namespace CYMEZO.Game {

	/// <summary>
	/// The binary form is keyed by the ProtoMember numbers, not by property order, so existing
	/// numbers must stay fixed for stored messages to read back into the same properties.
	/// </summary>
	[ProtoBuf.ProtoContract]
	public class SkillSource : ILanguage, ISource {

        /// <summary>
        /// These hold the parsed forms of Trigger, Filter and Effect, built on the first call to
        /// the matching Get...List method. None has a ProtoMember, so they never go into a message
        /// and start null on every new instance.
        /// </summary>
        private List<int> _triggerList;
        private List<int> _filterList;
        private List<int> _effectList;

        /// <summary>
        /// Collections start empty and ExpCurve is created up front, so a new skill holds no null
        /// members.
        /// </summary>
        public SkillSource() {
            this.TextList = new List<TagText>();
            this.AuraValues = new List<string>();
            this.SkillLevelList = new List<SkillLevel>();
            this.ExpCurve = new CurveValue();
        }

        [ProtoBuf.ProtoMember(1)]
        [SourceField(Title="技能编号")]
        public int SkillID { get; set; }

        [SourceField(Title="物品名称")]
        [ProtoBuf.ProtoMember(2)]
        public string Name { get; set; }

        [ProtoBuf.ProtoMember(3)]
        [SourceField(Title="文字列表", SerializeType=SerializeType.ISourceEntityList, Type=typeof(TagText))]
        public List<TagText> TextList { get; set; }

        [SourceField(Title="类型")]
        [ProtoBuf.ProtoMember(4)]
        public SkillType Type { get; set; }

        [SourceField(Title="总等级")]
        [ProtoBuf.ProtoMember(5)]
        public int TotalLevel { get; set; }

        [SourceField(Title="生效模式")]
        [ProtoBuf.ProtoMember(6)]
        public AffectStrategyMode AffectStrategy { get; set; }

        [SourceField(Title="触发")]
        [ProtoBuf.ProtoMember(7)]
        public string Trigger { get; set; }

        [ProtoBuf.ProtoMember(8)]
        [SourceField(Title="单位过滤")]
        public string Filter { get; set; }

        [SourceField(Title="效果")]
        [ProtoBuf.ProtoMember(9)]
        public string Effect { get; set; }

        [SourceField(Title="光环属性")]
        [ProtoBuf.ProtoMember(10)]
        public List<string> AuraValues { get; set; }

        [ProtoBuf.ProtoMember(11)]
        [SourceField(Title="技能等级列表", SerializeType=SerializeType.ISourceEntityList, Type=typeof(SkillLevel))]
        public List<SkillLevel> SkillLevelList { get; set; }

        [ProtoBuf.ProtoMember(12)]
        [SourceField(Title="触发音效")]
        public string TriggerSound { get; set; }

        [ProtoBuf.ProtoMember(13)]
        [SourceField(Title="触发绑定")]
        public bool TriggerAttach { get; set; }

        [SourceField(Title="生效绑定")]
        [ProtoBuf.ProtoMember(14)]
        public bool AffectAttach { get; set; }

        [SourceField(Title="冷却时间")]
        [ProtoBuf.ProtoMember(15)]
        public int Cooldown { get; set; }

        [SourceField(Title="技能经验曲线", SerializeType=SerializeType.ISourceEntity, Type=typeof(CurveValue))]
        [ProtoBuf.ProtoMember(16)]
        public CurveValue ExpCurve { get; set; }

        #region ISource

        public int SourceID {
            get {
                return this.SkillID;
            }
            set {
                this.SkillID = value;
            }
        }

        public string SourceName {
            get {
                return this.Name;
            }
        }

        /// <summary>
        /// SourceStatus carries a SourceField but no ProtoMember, so it is left out of the binary
        /// message; SourceVersion below has neither.
        /// </summary>
        [SourceField(Order=0, Title="发布状态")]
        public SourceStatus SourceStatus { get; set; }

        public int SourceVersion { get; set; }

        public void Initialize() {
        }

        #endregion

        #region ILanguage

        /// <summary>
        /// There is no stored description. The getter and setter go straight to TranslationHelper
        /// under the key "D" for this record.
        /// </summary>
        public string Description {
            get {
                return TranslationHelper.LoadText(this, "D");
            }
            set {
                TranslationHelper.SaveText(this, "D", value);
            }
        }

        #endregion

        /// <summary>
        /// Per-level tips use the key "S_" followed by the level, so level 3 reads "S_3". SetTip
        /// builds the same key, which keeps the two in step.
        /// </summary>
        public string GetTip(int level) {
            return TranslationHelper.LoadText(this, string.Format("S_{0}", level));
        }

        public void SetTip(int level, string text) {
            TranslationHelper.SaveText(this, string.Format("S_{0}", level), text);
        }

        /// <summary>
        /// A skill counts as an aura whenever AuraValues holds at least one entry.
        /// </summary>
        public bool IsAura {
            get {
                return this.AuraValues.Count > 0;
            }
        }

        /// <summary>
        /// Parses Trigger once, so "101,102" gives [101, 102]. Convert.ToInt32 throws
        /// FormatException on any non-numeric entry. The result is cached, so assigning Trigger
        /// later does not change what this returns, and every caller gets the same list instance.
        /// </summary>
        public List<int> GetTriggerList() {
            if (this._triggerList == null) {
                this._triggerList = StringHelper.SplitTrim(this.Trigger, ",").Select((t)=>Convert.ToInt32(t)).ToList();
            }
            return this._triggerList;
        }

        /// <summary>
        /// Uses the same parse-once-and-cache rule as GetTriggerList, applied to Filter.
        /// </summary>
        public List<int> GetFilterList() {
            if (this._filterList == null) {
                this._filterList = StringHelper.SplitTrim(this.Filter, ",").Select((t)=>Convert.ToInt32(t)).ToList();
            }
            return this._filterList;
        }

        /// <summary>
        /// Uses the same parse-once-and-cache rule, applied to Effect.
        /// </summary>
        public List<int> GetEffectList() {
            if (this._effectList == null) {
                this._effectList = StringHelper.SplitTrim(this.Effect, ",").Select((t)=>Convert.ToInt32(t)).ToList();
            }
            return this._effectList;
        }
    }

    [ProtoBuf.ProtoContract]
    public class SkillLevel : ISourceEntity {

        /// <summary>
        /// Tip is a plain public field with no ProtoMember, and Serialize does not write it, so a
        /// value set here is kept in neither the binary form nor the text form.
        /// </summary>
        public string Tip;

        /// <summary>
        /// These cache the comma splits of TriggerEfx and AffectedEfx, filled on the first call to
        /// the matching getter.
        /// </summary>
        private string[] _triggerEfxList;
        private string[] _affectedEfxList;

        public SkillLevel() {
            this.TriggerList = new List<SkillTrigger>();
            this.FilterList = new List<SkillFilter>();
            this.EffectList = new List<SkillEffect>();
        }

        [ProtoBuf.ProtoMember(1)]
        public int Level { get; set; }

        [ProtoBuf.ProtoMember(2)]
        public string TriggerEfx { get; set; }

        [ProtoBuf.ProtoMember(3)]
        public string AffectedEfx { get; set; }

        [ProtoBuf.ProtoMember(4)]
        public List<SkillTrigger> TriggerList { get; set; }

        [ProtoBuf.ProtoMember(5)]
        public List<SkillFilter> FilterList { get; set; }

        [ProtoBuf.ProtoMember(6)]
        public List<SkillEffect> EffectList { get; set; }

        [ProtoBuf.ProtoMember(7)]
        public int HitChance { get; set; }

        /// <summary>
        /// Writes seven '^'-separated fields in a fixed order that Deserialize reads back by
        /// position: Level^TriggerEfx^AffectedEfx^triggers^filters^effects^HitChance. With Level 2,
        /// TriggerEfx "a,b", an empty AffectedEfx and HitChance 80, the text starts "2^a,b^^" and
        /// ends "^80". A '^' inside any text field would shift every later field on reading.
        /// </summary>
        public string Serialize() {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(this.Level).Append("^");
            stringBuilder.Append(this.TriggerEfx).Append("^");
            stringBuilder.Append(this.AffectedEfx).Append("^");
            stringBuilder.Append(SerializationHelper.SerializeEntity<SkillTrigger>(this.TriggerList, "|")).Append("^");
            stringBuilder.Append(SerializationHelper.SerializeEntity<SkillFilter>(this.FilterList, "|")).Append("^");
            stringBuilder.Append(SerializationHelper.SerializeEntity<SkillEffect>(this.EffectList, "|")).Append("^");
            stringBuilder.Append(this.HitChance);
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Splits with a plain Split instead of SplitTrim, so fields keep any surrounding spaces,
        /// and null data throws NullReferenceException. Each field is read by index with the
        /// fallback passed in, and each list is rebuilt by SerializationHelper from its '|'-joined
        /// text. The cached efx arrays are not reset, so a getter called before this keeps
        /// returning the old split.
        /// </summary>
        public void Deserialize(string data) {
            string[] datas = data.Split('^');
            this.Level = LinqHelper.GetInt(datas, 0, 0);
            this.TriggerEfx = LinqHelper.GetString(datas, 1, string.Empty);
            this.AffectedEfx = LinqHelper.GetString(datas, 2, string.Empty);
            this.TriggerList = SerializationHelper.DeserializeEntity<SkillTrigger>(LinqHelper.GetString(datas, 3, string.Empty), "|");
            this.FilterList = SerializationHelper.DeserializeEntity<SkillFilter>(LinqHelper.GetString(datas, 4, string.Empty), "|");
            this.EffectList = SerializationHelper.DeserializeEntity<SkillEffect>(LinqHelper.GetString(datas, 5, string.Empty), "|");
            this.HitChance = LinqHelper.GetInt(datas, 6, 0);
        }

        /// <summary>
        /// Splits TriggerEfx on ',' once and caches the result. It returns null while TriggerEfx is
        /// null, unlike the GetValueList methods, which return an empty array. "a,,b" gives three
        /// entries, the middle one empty.
        /// </summary>
        public string[] GetTriggerEfxList() {
            if (this._triggerEfxList == null && this.TriggerEfx != null) {
                this._triggerEfxList = this.TriggerEfx.Split(',');
            }
            return this._triggerEfxList;
        }

        /// <summary>
        /// Follows the same caching and null rule as GetTriggerEfxList, for AffectedEfx.
        /// </summary>
        public string[] GetAffectedEfxList() {
            if (this._affectedEfxList == null && this.AffectedEfx != null) {
                this._affectedEfxList = this.AffectedEfx.Split(',');
            }
            return this._affectedEfxList;
        }
    }

    /// <summary>
    /// A trigger entry is an Index plus its parameters kept as one comma-separated string, written
    /// as "Index@Values", for example "4@1,30".
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class SkillTrigger : ISourceEntity {

        private string[] _valueList;

        public SkillTrigger() {
        }

        [ProtoBuf.ProtoMember(1)]
        public int Index { get; set; }

        [ProtoBuf.ProtoMember(2)]
        public string Values { get; set; }

        public string Serialize() {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(this.Index).Append("@");
            stringBuilder.Append(this.Values);
            return stringBuilder.ToString();
        }

        public void Deserialize(string data) {
            // Reads the parts by position after splitting on '@'. A missing Values part falls back
            // to the empty string passed in.
            string[] datas = StringHelper.SplitTrim(data, "@");
            this.Index = LinqHelper.GetInt(datas, 0, 0);
            this.Values = LinqHelper.GetString(datas, 1, string.Empty);
        }

        /// <summary>
        /// Splits Values on ',' once and caches the array. While Values is null, a new empty array
        /// is returned on each call and nothing is cached, so a later non-null Values is still
        /// picked up. Once the array is cached, changing Values has no effect.
        /// </summary>
        public string[] GetValueList() {
            if (this._valueList == null && this.Values != null) {
                this._valueList = this.Values.Split(',');
            }
            return this._valueList ?? new string[0];
        }
    }

    /// <summary>
    /// Uses the same layout and parsing as SkillTrigger: "Index@Values" with comma-separated
    /// parameters.
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class SkillFilter : ISourceEntity {

        private string[] _valueList;

        public SkillFilter() {
        }

        [ProtoBuf.ProtoMember(1)]
        public int Index { get; set; }

        [ProtoBuf.ProtoMember(2)]
        public string Values { get; set; }

        public string Serialize() {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(this.Index).Append("@");
            stringBuilder.Append(this.Values);
            return stringBuilder.ToString();
        }

        public void Deserialize(string data) {
            string[] datas = StringHelper.SplitTrim(data, "@");
            this.Index = LinqHelper.GetInt(datas, 0, 0);
            this.Values = LinqHelper.GetString(datas, 1, string.Empty);
        }

        public string[] GetValueList() {
            if (this._valueList == null && this.Values != null) {
                this._valueList = this.Values.Split(',');
            }
            return this._valueList ?? new string[0];
        }
    }

    /// <summary>
    /// Effect entries add two floats, Last and Freq, between Index and Values, giving the text form
    /// "Index@Last@Freq@Values".
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class SkillEffect : ISourceEntity {

        private string[] _valueList;

        public SkillEffect() {
        }

        [ProtoBuf.ProtoMember(1)]
        public int Index { get; set; }

        [ProtoBuf.ProtoMember(2)]
        public float Last { get; set; }

        [ProtoBuf.ProtoMember(3)]
        public float Freq { get; set; }

        [ProtoBuf.ProtoMember(4)]
        public string Values { get; set; }

        public string Serialize() {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(this.Index).Append("@");
            stringBuilder.Append(this.Last).Append("@");
            stringBuilder.Append(this.Freq).Append("@");
            stringBuilder.Append(this.Values);
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Reads the four '@' parts by position; a missing Last or Freq becomes 0.
        /// </summary>
        public void Deserialize(string data) {
            string[] datas = StringHelper.SplitTrim(data, "@");
            this.Index = LinqHelper.GetInt(datas, 0, 0);
            this.Last = LinqHelper.GetFloat(datas, 1, 0f);
            this.Freq = LinqHelper.GetFloat(datas, 2, 0f);
            this.Values = LinqHelper.GetString(datas, 3, string.Empty);
        }

        /// <summary>
        /// Follows the same lazy split and empty-array rule as SkillTrigger.GetValueList.
        /// </summary>
        public string[] GetValueList() {
            if (this._valueList == null && this.Values != null) {
                this._valueList = this.Values.Split(',');
            }
            return this._valueList ?? new string[0];
        }
    }

}
