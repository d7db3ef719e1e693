/*
 * A jump target: the screen to open (RedirectionType) and an ID whose form depends on it, e.g.
 * "1203|main-2-5" for a campaign or "2-5" for the campaign screen. Text form "Type^ID".
 */
using System.Text;
using DrasaNia.Framework;
using ProtoBuf;

namespace CYMEZO.Game
{
    [ProtoContract]
    public class Redirection : ISourceEntity
    {
        public Redirection()
        {
            ID = string.Empty;
        }

        [ProtoMember(1)]
        public RedirectionType Type { get; set; }

        [ProtoMember(2)]
        public string ID { get; set; }

        public string Serialize()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append((int)Type).Append("^");
            builder.Append(ID);
            return builder.ToString();
        }

        public void Deserialize(string data)
        {
            string[] paramArray = StringHelper.SplitTrim(data, "^");
            Type = (RedirectionType)paramArray.GetInt(0, 0);
            ID = paramArray.GetString(1, string.Empty);
        }
    }
}
