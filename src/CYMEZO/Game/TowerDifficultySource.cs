/*
 * Defines one difficulty setting of the tower challenge as a protobuf record: an ID, a name, a
 * required level, and three lists of integer IDs for ItemDropGroupList, TokenList and
 * TowerThemeList. SourceID reads and writes DifficultyID, and SourceName mirrors Name. The
 * description lives in TranslationHelper under "D" instead of in a field.
 */
using System;
using System.Collections.Generic;
using DrasaNia.Framework;

namespace CYMEZO.Game {
	/// <summary>
	/// 千层塔难度来源
	/// </summary>
	[ProtoBuf.ProtoContract]
	public class TowerDifficultySource : ILanguage, ISource {

        /// <summary>
        /// All lists start empty, so a difficulty with no drops or themes holds empty lists rather
        /// than null.
        /// </summary>
        public TowerDifficultySource() {
            this.TextList = new List<TagText>();
            this.ItemDropGroupList = new List<int>();
            this.TokenList = new List<int>();
            this.TowerThemeList = new List<int>();
        }

        [ProtoBuf.ProtoMember(1)]
        [SourceField(Title="难度编号")]
        public int DifficultyID { get; set; }

        [ProtoBuf.ProtoMember(2)]
        [SourceField(Title="难度名称")]
        public string Name { get; set; }

        [ProtoBuf.ProtoMember(3)]
        [SourceField(Title="文字列表", SerializeType=SerializeType.ISourceEntityList, Type=typeof(TagText))]
        public List<TagText> TextList { get; set; }

        [ProtoBuf.ProtoMember(4)]
        [SourceField(Title="需求等级")]
        public int RequireLevel { get; set; }

        [ProtoBuf.ProtoMember(5)]
        [SourceField(Title="掉落物品列表")]
        public List<int> ItemDropGroupList { get; set; }

        [ProtoBuf.ProtoMember(6)]
        [SourceField(Title="掉落金钱")]
        public List<int> TokenList { get; set; }

        [ProtoBuf.ProtoMember(7)]
        [SourceField(Title="主题列表")]
        public List<int> TowerThemeList { get; set; }

        #region ISource

        public int SourceID {
            get {
                return this.DifficultyID;
            }
            set {
                this.DifficultyID = value;
            }
        }

        public string SourceName {
            get {
                return this.Name;
            }
        }

        /// <summary>
        /// SourceStatus and SourceVersion have no ProtoMember and are not part of the binary
        /// message.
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
