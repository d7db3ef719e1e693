/*
 * Holds a player's progress on one quest: the quest ID, per-objective progress and a pause flag,
 * all serialized with protobuf. The quest definition is resolved lazily from SourceCache and is
 * used to decide whether the quest is currently shown.
 */
using System;
using DrasaNia.Framework;
using System.Collections.Generic;
using ProtoBuf;

namespace CYMEZO.Game
{ 
    /// <summary>
    /// 任务进度
    /// </summary>
    [ProtoContract]
    public class QuestProgress: IProgress
    { 
        public QuestProgress()
        {
            // ObjectiveList starts empty so progress entries can be appended without a null check.
            ObjectiveList = new List<ProgressObjective>();
        }

        /// <summary>
        /// 任务编号
        /// </summary>
        [ProtoMember(1)]
        public int SourceID {get;set;}

        /// <summary>
        /// 目标列表
        /// </summary>
        [ProtoMember(2)]
        public List<ProgressObjective> ObjectiveList {get;set;}

        /// <summary>
        /// 暂停
        /// </summary>
        [ProtoMember(3)]
        public bool IsPause { get; set; }

        private QuestSource _quest;
        
        /// <summary>
        /// 静态数据
        /// </summary>
        public QuestSource Data
        {
            get
            {
                // The cache is queried again whenever the held quest fails validation and SourceID
                // is positive. Otherwise the held reference is returned, which is null at first.
                if (!SourceHelper.ValidateSource(_quest) && SourceID > 0)
                {
                    _quest = SourceCache<QuestSource>.GetSource(SourceID);
                }

                return _quest;
            }
        }

        /// <summary>
        /// 是否在显示时间内
        /// </summary>
        public bool IsDisplay
        {
            // The window runs from the quest's DisplayTime to its EndTime, not from StartTime, and
            // is checked against DateTime.Now, which is the local clock.
            get { return DateTimeHelper.IsBetween(DateTime.Now, Data.DisplayTime, Data.EndTime);}
        }
    }
}
