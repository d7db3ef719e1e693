/*
 * Protobuf quest state implementing IProgressUser for the Quest progress type: serialized progress
 * entries and quest history IDs, plus an unserialized track list.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using DrasaNia.Framework;

namespace CYMEZO.Game
{
    [ProtoContract]
    public class GamerQuestData:IProgressUser<QuestProgress>
    {
        [ProtoMember(1)]
        public List<QuestProgress> ProgressList { get; set; }
        [ProtoMember(2)]
        public List<Int32> QuestHistory = new List<Int32>();
        
        /// <summary>
        /// The constructor creates both lists so neither is null. ProgressTrackList carries no
        /// ProtoMember, so it is empty after deserialization.
        /// </summary>
        public GamerQuestData()
        {
            this.ProgressList = new List<QuestProgress>();
            this.ProgressTrackList = new List<ProgressTrack>();
        }

        #region IProgressUser 成员

        public ProgressType ProgressType
        {
            get { return ProgressType.Quest; }
        }

        #endregion

        #region IProgressUser 成员


        public List<ProgressTrack> ProgressTrackList
        {
            get;
            set;
        }

        #endregion
    }
}
