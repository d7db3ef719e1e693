/*
 * Objectives of quests and special activities. An Objective is the static goal in a source table:
 * what triggers it (Type, with a Code naming its target), how much is needed (MaxStatus) and
 * which reward group it belongs to (Group); its Text is loaded through TranslationHelper. Text
 * form "Type^Code^MaxStatus^Group". A ProgressObjective is a gamer's progress on one objective,
 * matched by Code. ObjectiveHelper tells whether every objective of a progress is reached.
 */
using System.Text;
using DrasaNia.Framework;
using ProtoBuf;

namespace CYMEZO.Game
{
    [ProtoContract]
    public class Objective : ISourceEntity
    {
        [ProtoMember(1)]
        public ObjectiveTriggerType Type { get; set; }

        [ProtoMember(2)]
        public string Code { get; set; }

        [ProtoMember(3)]
        public int MaxStatus { get; set; }

        [ProtoMember(4)]
        public int Group { get; set; }

        public string Text { get; set; }

        public string Serialize()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append((int)Type).Append("^");
            builder.Append(Code).Append("^");
            builder.Append(MaxStatus).Append("^");
            builder.Append(Group);
            return builder.ToString();
        }

        public void Deserialize(string data)
        {
            string[] paramArray = StringHelper.SplitTrim(data, "^");
            Type = (ObjectiveTriggerType)paramArray.GetInt(0, 0);
            Code = paramArray.GetString(1, string.Empty);
            MaxStatus = paramArray.GetInt(2, 0);
            Group = paramArray.GetInt(3, 0);
        }
    }

    [ProtoContract]
    public class ProgressObjective
    {
        [ProtoMember(1)]
        public string Code { get; set; }

        [ProtoMember(2)]
        public int Status { get; set; }

        [ProtoMember(3)]
        public int MaxStatus { get; set; }
    }

    /// <summary>
    /// Server-side tracking entry of a progress user; the client keeps the list but reads nothing
    /// from it.
    /// </summary>
    public class ProgressTrack
    {
    }

    public static class ObjectiveHelper
    {
        /// <summary>
        /// True when every objective has reached its MaxStatus; a progress without objectives
        /// counts as completed.
        /// </summary>
        public static bool HasCompleted(IProgress progress)
        {
            return progress.ObjectiveList.TrueForAll(o => o.Status >= o.MaxStatus);
        }
    }
}
