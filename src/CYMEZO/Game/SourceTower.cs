/*
 * Defines a tower record and its per-difficulty floor rewards. TowerSource holds the battle, entry
 * rules, an extra drop group, buff IDs, an icon and a list of TowerFloorData rows; its description
 * is kept in TranslationHelper under "D". Each TowerFloorData stores its drop, token and money IDs
 * as strings and writes them with '$' between fields. It turns each string into a list of integers
 * only when the matching list property is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DrasaNia.Framework;

namespace CYMEZO.Game {
	/// <summary>
	/// 千层塔
	/// </summary>
	[ProtoBuf.ProtoContract]
	public class TowerSource : ILanguage, ISource {

        /// <summary>
        /// Collections start empty, so a new tower never holds null lists.
        /// </summary>
        public TowerSource() {
            this.TextList = new List<TagText>();
            this.RuleList = new List<CampaignRule>();
            this.TowerDataList = new List<TowerFloorData>();
            this.BuffList = new List<int>();
        }

        [ProtoBuf.ProtoMember(1)]
        [SourceField(Title="千层塔编号")]
        public int TowerID { get; set; }

        [SourceField(Title="主题名称")]
        [ProtoBuf.ProtoMember(2)]
        public string Name { get; set; }

        [SourceField(Title="文字列表", SerializeType=SerializeType.ISourceEntityList, Type=typeof(TagText))]
        [ProtoBuf.ProtoMember(3)]
        public List<TagText> TextList { get; set; }

        [SourceField(Title="战斗ID")]
        [ProtoBuf.ProtoMember(4)]
        public int BattleID { get; set; }

        [SourceField(Title="进入条件", SerializeType=SerializeType.ISourceEntityList, Type=typeof(CampaignRule))]
        [ProtoBuf.ProtoMember(5)]
        public List<CampaignRule> RuleList { get; set; }

        [SourceField(Title="额外掉落组")]
        [ProtoBuf.ProtoMember(6)]
        public int ItemDropGroupID { get; set; }

        [SourceField(Title="增益效果")]
        [ProtoBuf.ProtoMember(7)]
        public List<int> BuffList { get; set; }

        [SourceField(Title="数据", SerializeType=SerializeType.ISourceEntityList, Type=typeof(TowerFloorData))]
        [ProtoBuf.ProtoMember(8)]
        public List<TowerFloorData> TowerDataList { get; set; }

        [SourceField(Title="图片")]
        [ProtoBuf.ProtoMember(9)]
        public string Icon { get; set; }

        #region ISource

        public int SourceID {
            get {
                return this.TowerID;
            }
            set {
                this.TowerID = value;
            }
        }

        public string SourceName {
            get {
                return this.Name;
            }
        }

        /// <summary>
        /// SourceStatus and SourceVersion carry no ProtoMember, so the binary message leaves them
        /// out.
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

    [ProtoBuf.ProtoContract]
    public class TowerFloorData : ISourceEntity {

        public TowerFloorData() {
        }

        [ProtoBuf.ProtoMember(1)]
        public TowerDifficulty Difficulty { get; set; }

        [ProtoBuf.ProtoMember(2)]
        public string ItemDropGroup { get; set; }

        [ProtoBuf.ProtoMember(3)]
        public string Token { get; set; }

        [ProtoBuf.ProtoMember(4)]
        public string Money { get; set; }

        /// <summary>
        /// Fields go in the fixed order Difficulty$ItemDropGroup$Token$Money, with the enum written
        /// as its integer. Difficulty 2, ItemDropGroup "101", an empty Token and Money "500" give
        /// "2$101$$500". A '$' inside any string field would shift the later parts when read back.
        /// </summary>
        public string Serialize() {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append((int)this.Difficulty).Append("$"); //int 难度
            stringBuilder.Append(this.ItemDropGroup).Append("$"); //string 物品掉落分组
            stringBuilder.Append(this.Token).Append("$"); //string 代币掉落
            stringBuilder.Append(this.Money);//string 金钱掉落
            return stringBuilder.ToString();
        }

        /// <summary>
        /// The integer is cast straight to TowerDifficulty, so a number with no named member still
        /// loads as that raw value.
        /// </summary>
        public void Deserialize(string data) {
            string[] datas = StringHelper.SplitTrim(data, "$");
            this.Difficulty = (TowerDifficulty)LinqHelper.GetInt(datas, 0);
            this.ItemDropGroup = LinqHelper.GetString(datas, 1);
            this.Token = LinqHelper.GetString(datas, 2);
            this.Money = LinqHelper.GetString(datas, 3);
        }

        /// <summary>
        /// Each list is parsed from its string by LinqHelper.GetListInt on every read. Adding to
        /// the returned list never changes ItemDropGroup, Token or Money, so edits must go through
        /// the strings.
        /// </summary>
        public List<int> ItemDropGroupList {
            get {
                return LinqHelper.GetListInt(this.ItemDropGroup);
            }
        }

        public List<int> TokenList {
            get {
                return LinqHelper.GetListInt(this.Token);
            }
        }

        public List<int> MoneyList {
            get {
                return LinqHelper.GetListInt(this.Money);
            }
        }
    }

}
