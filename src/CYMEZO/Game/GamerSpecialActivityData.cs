/*
 * Protobuf special activity progress implementing IProgressUser with ProgressType.SpecialActivity,
 * built the same way as GamerQuestData.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace CYMEZO.Game
{
    [ProtoContract]
    public class GamerSpecialActivityData:IProgressUser<SpecialActivityProgress>
    {
        [ProtoMember(1)]
        public List<SpecialActivityProgress> ProgressList { get; set; }
        

        /// <summary>
        /// Both lists are created here. ProgressTrackList has no ProtoMember, so it is never
        /// serialized and stays empty after deserialization.
        /// </summary>
        public GamerSpecialActivityData()
        {
            this.ProgressList = new List<SpecialActivityProgress>();
            this.ProgressTrackList = new List<ProgressTrack>();
        }

        #region IProgressUser 成员

        public ProgressType ProgressType
        {
            get { return ProgressType.SpecialActivity; }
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
