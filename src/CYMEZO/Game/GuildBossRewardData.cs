/*
 * Describes one reward tier of a guild boss: a reward level plus a general drop group ID and a
 * special drop group ID. It is stored with protobuf-net tags 1 to 3, and its text form separates
 * the values with "$".
 */
using ProtoBuf;
using System.Linq;
using System.Text;
using DrasaNia.Framework;

namespace CYMEZO.Game
{
    [ProtoContract]
    public class GuildBossRewardData : ISourceEntity
    {
        [ProtoMember(1)]
        public int RewardLevel { get; set; }
        [ProtoMember(2)]
        public int GeneralItemDropGroupID { get; set; }
        [ProtoMember(3)]
        public int SpecialItemDropGroupID { get; set; }

        /// <summary>
        /// Writes the values in a fixed order: level, general group, special group. For example, 3,
        /// 101 and 102 become "3$101$102", and Deserialize reads them back in that order.
        /// </summary>
        public string Serialize()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(this.RewardLevel).Append("$");
            sb.Append(this.GeneralItemDropGroupID).Append("$");
            sb.Append(this.SpecialItemDropGroupID);
            return sb.ToString();
        }

        public void Deserialize(string data)
        {
            // Any field missing from the text reads as 0, so "3$101" gives a special group ID of
            // 0.
            string[] fields = StringHelper.SplitTrim(data, "$");
            this.RewardLevel = fields.GetInt(0, 0);
            this.GeneralItemDropGroupID = fields.GetInt(1, 0);
            this.SpecialItemDropGroupID = fields.GetInt(2, 0);
        }
    }
}
