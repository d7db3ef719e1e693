/*
 * Defines a quest as static data serialized with protobuf: its objectives, experience, currency
 * and item rewards, prerequisite and follow-up quest IDs, a page redirection, its time window, and
 * VIP requirements. The constructor makes every list and the redirection non-null. Descriptive
 * texts are not stored in plain fields. They are read and written through TranslationHelper under
 * short keys on this quest, and objective texts are keyed by their position in ObjectiveList.
 * SourceID and SourceName alias QuestID and Name, while SourceStatus and SourceVersion have no
 * ProtoMember and stay out of the protobuf payload.
 */
using DrasaNia.Framework;
using System.Collections.Generic;
using ProtoBuf;

namespace CYMEZO.Game 
{
    /// <summary>
    /// 任务
    /// </summary>
    [ProtoContract]
    public class QuestSource: IObjectiveUser, ILanguage, ISource
    { 
        /// <summary>
        /// 任务
        /// </summary>
        public QuestSource()
        {
            // The lists start empty rather than null so the objective text loops below and the
            // editors can iterate them without null checks.
            TextList = new List<TagText>();
            ObjectiveList = new List<Objective>();
            RewardList = new List<GameValue>();
            RewardItemList = new List<ItemReward>();
            RequireCompleteQuestList = new List<int>();
            NextQuestList = new List<int>();
            // Redirection is created up front so an unset jump target is an empty object rather
            // than null.
            Redirection = new Redirection();
        }

        /// <summary>
        /// 任务编号
        /// </summary>
        [SourceField(Title = "任务编号")]
        [ProtoMember(1)]
        public int QuestID { get; set; }

        /// <summary>
        /// 任务名称
        /// </summary>
        [ProtoMember(2)]
        [SourceField(Title="任务名称")]
        public string Name { get; set; }

        /// <summary>
        /// 文字列表
        /// </summary>
        [ProtoMember(3)]
        [SourceField(Title="文字列表", SerializeType = SerializeType.ISourceEntityList, Type = typeof(TagText))]
        public List<TagText> TextList { get; set; }

        /// <summary>
        /// 任务分类
        /// </summary>
        [SourceField(Title = "任务分类")]
        [ProtoMember(4)]
        public QuestType Type { get; set; }

        /// <summary>
        /// 显示顺序
        /// </summary>
        [ProtoMember(5)]
        [SourceField(Title = "显示排序")]
        public int SortOrder { get; set; }

        /// <summary>
        /// 目标列表
        /// </summary>
        [SourceField(Title = "任务目标列表", SerializeType = SerializeType.ISourceEntityList, Type = typeof(Objective))]
        [ProtoMember(6)]
        public List<Objective> ObjectiveList { get; set; } 

        /// <summary>
        /// 奖励经验
        /// </summary>
        [ProtoMember(7)]
        [SourceField(Title = "奖励经验")]
        public int RewardExp { get; set; }

        /// <summary>
        /// 奖励值列表
        /// </summary>
        [SourceField(Title = "奖励值列表", SerializeType = SerializeType.ISourceEntityList, Type = typeof(GameValue))]
        [ProtoMember(8)]
        public List<GameValue> RewardList { get; set; } 

        /// <summary>
        /// 道具列表
        /// </summary>
        [ProtoMember(9)]
        [SourceField(Title = "奖励物品列表", SerializeType = SerializeType.ISourceEntityList, Type = typeof(ItemReward))]
        public List<ItemReward> RewardItemList { get; set; }

        /// <summary>
        /// 需求任务列表
        /// </summary>
        [ProtoMember(10)]
        [SourceField(Title = "需求完成任务列表")]
        public List<int> RequireCompleteQuestList { get; set; }

        /// <summary>
        /// 后续任务
        /// </summary>
        [ProtoMember(11)]
        [SourceField(Title="后续任务列表", Note = "完成后直接解锁后续任务")]
        public List<int> NextQuestList { get; set; }

        /// <summary>
        /// 页面跳转
        /// </summary>
        [ProtoMember(12)]
        [SourceField(Title="跳转至", SerializeType = SerializeType.ISourceEntity, Type = typeof(Redirection))]
        public Redirection Redirection { get; set; }

        /// <summary>
        /// 显示时间(非活动任务适用)
        /// </summary>
        [ProtoMember(13)]
        [SourceField(Title = "显示时间")]
        public int DisplayTime { get; set; }

        /// <summary>
        /// 开始时间(活动任务适用)
        /// </summary>
        [SourceField(Title = "起始时间")]
        [ProtoMember(14)]
        public int StartTime { get; set; }

        /// <summary>
        /// 截止时间
        /// </summary>
        [SourceField(Title = "结束时间")]
        [ProtoMember(15)]
        public int EndTime { get; set; }

        /// <summary>
        /// VIP等级
        /// </summary>
        [SourceField(Title = "需求VIP等级")]
        [ProtoMember(16)]
        public int RequireVIPLevel { get; set; }

        /// <summary>
        /// 月卡
        /// </summary>
        [SourceField(Title = "需求月卡")]
        [ProtoMember(17)]
        public bool RequireMonthVIP { get; set; }

        /// <summary>
        /// 唯一代码
        /// </summary>
        [ProtoMember(18)]
        [SourceField(Title = "唯一标识",Note = "相同唯一标识的任务只会拥有一个")]
        public string UniqueID { get; set; }

        /// <summary>
        /// 服务器配置
        /// </summary>
        [SourceField(Title = "是否服务器配置")]
        [ProtoMember(19)] 
        public bool IsServerConfig { get; set;} 
        #region 实现接口

      
        /// <summary>
        /// 编号
        /// </summary>
        public int SourceID
        {
            // SourceID is an alias over QuestID, so setting it rewrites the quest number itself.
            get{ return QuestID; }
            set{ QuestID = value; }
        }

        /// <summary>
        /// 名称
        /// </summary>
        public string SourceName
        {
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
        public int SourceVersion{get;set;}

        /// <summary>
        /// 初始化
        /// </summary>
        public void Initialize()
        {
        }

        #endregion

        #region 业务

        /// <summary>
        /// 任务描述
        /// </summary>
        public string Brief
        {
            // This text is stored under the key "B" for this quest. The key strings here and in
            // AcceptText and CompleteText must stay unchanged, or texts saved earlier will no
            // longer be found.
            get { return TranslationHelper.LoadText(this, "B"); }
            set { TranslationHelper.SaveText(this, "B", value); }
        }

        /// <summary>
        /// 接受文字
        /// </summary>
        public string AcceptText
        {
            get { return TranslationHelper.LoadText(this, "AT"); }
            set { TranslationHelper.SaveText(this, "AT", value); }
        }

        /// <summary>
        /// 完成文字效果
        /// </summary>
        public string CompleteText
        {
            get { return TranslationHelper.LoadText(this, "CT"); }
            set { TranslationHelper.SaveText(this, "CT", value); }
        }
   
        /// <summary>
        /// 读取目标文字
        /// </summary>
        public void LoadObjectiveText()
        {
            for (int i = 0; i < ObjectiveList.Count; i++)
            {
                // The keys are "O" plus the index, so the first objective uses "O0". Inserting,
                // removing or reordering objectives therefore shifts which saved text each
                // objective receives.
                ObjectiveList[i].Text = TranslationHelper.LoadText(this, "O"+ i);
            }
        }

        /// <summary>
        /// 保存目标文字
        /// </summary>
        public void SaveObjectiveText()
        {
            for (int i = 0; i < ObjectiveList.Count; i++)
            {
                // This uses the same "O" plus index keys as LoadObjectiveText, so texts saved here
                // load back onto the objective at the same position.
                TranslationHelper.SaveText(this, "O" + i, ObjectiveList[i].Text);
            }
        }

        /// <summary>
        /// 是否有时间限制
        /// </summary>
        public bool HasTimeLimit
        {
            // This is true only when the window is non-empty. StartTime 100 with EndTime 200 gives
            // true, while both at the default 0, or any equal pair, gives false.
            get { return StartTime < EndTime; }
        }

        #endregion
    }
}
