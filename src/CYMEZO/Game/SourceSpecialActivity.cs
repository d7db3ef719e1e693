/*
 * Defines a server event record, its reward groups, and a player's saved progress against it.
 * SpecialActivitySource owns goals, groups and effects; Initialize reorders the effects by Order,
 * and GetGroup picks a group by number. SpecialActivityGroup travels as protobuf or as '^'-joined
 * text and offers a shorter JSON view. SpecialActivityProgress stores only the event's SourceID
 * and resolves the full record from SourceCache when Data is read, fetching it again when the held
 * reference no longer validates.
 */
using System;

namespace CYMEZO.Game {

	[ProtoBuf.ProtoContract]
	public class SpecialActivitySource : IObjectiveUser, DrasaNia.Framework.ILanguage, DrasaNia.Framework.ISource {

        public SpecialActivitySource() {
            this.TextList = new System.Collections.Generic.List<DrasaNia.Framework.TagText>();
            this.ObjectiveList = new System.Collections.Generic.List<Objective>();
            this.GroupList = new System.Collections.Generic.List<SpecialActivityGroup>();
            this.EffectList = new System.Collections.Generic.List<GameEffect>();
        }

        [DrasaNia.Framework.SourceField(Title="服务器活动编号")]
        [ProtoBuf.ProtoMember(1)]
        public int SpecialActivityID { get; set; }

        [DrasaNia.Framework.SourceField(Title="服务器活动名称")]
        [ProtoBuf.ProtoMember(2)]
        public string Name { get; set; }

        [ProtoBuf.ProtoMember(3)]
        [DrasaNia.Framework.SourceField(Title="文字列表", SerializeType=DrasaNia.Framework.SerializeType.ISourceEntityList, Type=typeof(DrasaNia.Framework.TagText))]
        public System.Collections.Generic.List<DrasaNia.Framework.TagText> TextList { get; set; }

        [ProtoBuf.ProtoMember(4)]
        [DrasaNia.Framework.SourceField(Title="活动目标", SerializeType=DrasaNia.Framework.SerializeType.ISourceEntityList, Type=typeof(Objective))]
        public System.Collections.Generic.List<Objective> ObjectiveList { get; set; }

        [ProtoBuf.ProtoMember(5)]
        [DrasaNia.Framework.SourceField(Order=5, Title="组设置", SerializeType=DrasaNia.Framework.SerializeType.ISourceEntityList, Type=typeof(SpecialActivityGroup))]
        public System.Collections.Generic.List<SpecialActivityGroup> GroupList { get; set; }

        [DrasaNia.Framework.SourceField(Title="效果列表", SerializeType=DrasaNia.Framework.SerializeType.ISourceEntityList, Type=typeof(GameEffect))]
        [ProtoBuf.ProtoMember(6)]
        public System.Collections.Generic.List<GameEffect> EffectList { get; set; }

        [DrasaNia.Framework.SourceField(Title="是否可重复")]
        [ProtoBuf.ProtoMember(7)]
        public bool IsRepeatable { get; set; }

        [ProtoBuf.ProtoMember(8)]
        [DrasaNia.Framework.SourceField(Title="最大奖励人数")]
        public int MaxRewardNumber { get; set; }

        [ProtoBuf.ProtoMember(9)]
        [DrasaNia.Framework.SourceField(Title="是否显示")]
        public bool IsDisplay { get; set; }


		[DrasaNia.Framework.SourceField(Title="服务器活动类别")]
		[ProtoBuf.ProtoMember(10)]
		public SpecialActivityType Type { get; set; }

        public int SourceID {
            get {
                return this.SpecialActivityID;
            }
            set {
                this.SpecialActivityID = value;
            }
        }

        public string SourceName {
            get {
                return this.Name;
            }
        }

        [DrasaNia.Framework.SourceField(Order=0, Title="发布状态")]
        public DrasaNia.Framework.SourceStatus SourceStatus { get; set; }

        public int SourceVersion { get; set; }

        /// <summary>
        /// Replaces EffectList with a copy sorted by ascending Order. OrderBy is stable, so effects
        /// with equal Order keep their listed order. Until this runs, effects stay in the order
        /// they were loaded.
        /// </summary>
        public void Initialize() {
            this.EffectList = System.Linq.Enumerable.ToList<GameEffect>(System.Linq.Enumerable.OrderBy<GameEffect, int>(this.EffectList, (e)=>e.Order));
        }

        /// <summary>
        /// Returns the first group whose Group equals the argument, or null if there is none. When
        /// numbers repeat, the earlier entry wins.
        /// </summary>
        public SpecialActivityGroup GetGroup(int group) {
            return this.GroupList.Find((s)=>s.Group == group);
        }

        /// <summary>
        /// Brief and Description are not kept in fields. They go through TranslationHelper under
        /// "B" and "D".
        /// </summary>
        public string Brief {
            get {
                return CYMEZO.Game.TranslationHelper.LoadText(this, "B");
            }
            set {
                CYMEZO.Game.TranslationHelper.SaveText(this, "B", value);
            }
        }

        public string Description {
            get {
                return CYMEZO.Game.TranslationHelper.LoadText(this, "D");
            }
            set {
                CYMEZO.Game.TranslationHelper.SaveText(this, "D", value);
            }
        }
    }

    [ProtoBuf.ProtoContract]
    public class SpecialActivityGroup : DrasaNia.Framework.IJSON, DrasaNia.Framework.ISourceEntity {

        public SpecialActivityGroup() {
        }

        [ProtoBuf.ProtoMember(1)]
        public int Group { get; set; }

        [ProtoBuf.ProtoMember(2)]
        public int RewardID { get; set; }

        [ProtoBuf.ProtoMember(3)]
        public int RankSize { get; set; }

        /// <summary>
        /// The text form is "Group^RewardID^RankSize", so 2, 1001 and 10 give "2^1001^10".
        /// Deserialize reads the parts back by position, with 0 for any that is missing.
        /// </summary>
        public string Serialize() {
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            stringBuilder.Append(this.Group).Append("^");
            stringBuilder.Append(this.RewardID).Append("^");
            stringBuilder.Append(this.RankSize);
            return stringBuilder.ToString();
        }

        public void Deserialize(string data) {
            string[] args = DrasaNia.Framework.StringHelper.SplitTrim(data, "^");
            this.Group = DrasaNia.Framework.LinqHelper.GetInt(args, 0, 0);
            this.RewardID = DrasaNia.Framework.LinqHelper.GetInt(args, 1, 0);
            this.RankSize = DrasaNia.Framework.LinqHelper.GetInt(args, 2, 0);
        }

        /// <summary>
        /// The JSON view carries only Group and RewardID, under G and RID; RankSize is left out.
        /// </summary>
        public object ToJSON() {
            return new { G = this.Group, RID = this.RewardID };
        }
    }

    /// <summary>
    /// Member numbers 1–5 are not in declaration order, and the binary form follows the numbers,
    /// not the layout.
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class SpecialActivityProgress : IProgress {

        public SpecialActivityProgress() {
            this.ObjectiveList = new System.Collections.Generic.List<ProgressObjective>();
        }

        [ProtoBuf.ProtoMember(1)]
        public int SourceID { get; set; }

        /// <summary>
        /// UniqueID and Group are public fields, not properties. protobuf-net still serializes them
        /// because each carries a ProtoMember.
        /// </summary>
        [ProtoBuf.ProtoMember(3)]
        public System.Guid UniqueID;

        [ProtoBuf.ProtoMember(4)]
        public int Group;

        [ProtoBuf.ProtoMember(2)]
        public System.Collections.Generic.List<ProgressObjective> ObjectiveList { get; set; }

        [ProtoBuf.ProtoMember(5)]
        public bool IsPause { get; set; }

        /// <summary>
        /// Holds the looked-up event record. It is not a ProtoMember, so it is empty after loading
        /// and gets filled on the first read of Data.
        /// </summary>
        private SpecialActivitySource _specialActivity;
        /// <summary>
        /// Fetches again from SourceCache whenever the cached record fails ValidateSource and
        /// SourceID is positive. With a SourceID of 0 or below it returns whatever is cached, which
        /// starts as null.
        /// </summary>
        public SpecialActivitySource Data {
            get {
                if (!DrasaNia.Framework.SourceHelper.ValidateSource<SpecialActivitySource>(this._specialActivity) && this.SourceID > 0) {
                    this._specialActivity = DrasaNia.Framework.SourceCache<SpecialActivitySource>.GetSource(this.SourceID);
                }
                return this._specialActivity;
            }
        }
    }
}
