/*
 * Defines a tower theme record: an ID, a name, a text list, the battle it starts and its entry
 * rules, all carried by protobuf member number. SourceID maps onto ThemeID and SourceName onto
 * Name. The description is stored through TranslationHelper under the key "D" rather than in a
 * field.
 */
using System;
using System.Collections.Generic;
using DrasaNia.Framework;

namespace CYMEZO.Game {
	/// <summary>
	/// 千层塔主题来源
	/// </summary>
    [ProtoBuf.ProtoContract]
	public class TowerThemeSource : ILanguage, ISource {

		/// <summary>
		/// Text and rule lists start empty, so a new theme holds no null collections.
		/// </summary>
		public TowerThemeSource() {
            this.TextList = new List<TagText>();
            this.RuleList = new List<CampaignRule>();
		}

        [ProtoBuf.ProtoMember(1)]
        [SourceField(Title="主题编号")]
        public int ThemeID { get; set; }

        [ProtoBuf.ProtoMember(2)]
        [SourceField(Title="主题名称")]
        public string Name { get; set; }

        [ProtoBuf.ProtoMember(3)]
        [SourceField(Title="文字列表", SerializeType=SerializeType.ISourceEntityList, Type=typeof(TagText))]
        public List<TagText> TextList { get; set; }

        [SourceField(Title="战斗ID")]
        [ProtoBuf.ProtoMember(4)]
        public int BattleID { get; set; }

        [ProtoBuf.ProtoMember(5)]
        [SourceField(Title="进入条件", SerializeType=SerializeType.ISourceEntityList, Type=typeof(CampaignRule))]
        public List<CampaignRule> RuleList { get; set; }

        #region ISource

        public int SourceID {
            get {
                return this.ThemeID;
            }
            set {
                this.ThemeID = value;
            }
        }

        public string SourceName {
            get {
                return this.Name;
            }
        }

        /// <summary>
        /// SourceStatus and SourceVersion carry no ProtoMember, so binary messages do not include
        /// them.
        /// </summary>
        [SourceField(Order=0, Title="发布状态")]
        public SourceStatus SourceStatus { get; set; }

        public int SourceVersion { get; set; }

        public void Initialize() {
        }

        #endregion

        #region ILanguage

        public string Description {
            get {
                return TranslationHelper.LoadText(this, "D");
            }
            set {
                TranslationHelper.SaveText(this, "D", value);
            }
        }

        #endregion
    }

}
