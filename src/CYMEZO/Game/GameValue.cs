/*
 * One amount of a countable player value (currency, experience, energy, tokens): a GameValueType
 * and an integer. It travels as protobuf and as "Type^Value" text in the source tables, e.g.
 * "1^500" for 500 Money. GameValueHelper reads and changes a gamer's ValueList.
 */
using System.Collections.Generic;
using System.Text;
using DrasaNia.Framework;
using ProtoBuf;

namespace CYMEZO.Game
{
    [ProtoContract]
    public class GameValue : ISourceEntity
    {
        [ProtoMember(1)]
        public GameValueType Type { get; set; }

        [ProtoMember(2)]
        public int Value { get; set; }

        public string Serialize()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append((int)Type).Append("^");
            builder.Append(Value);
            return builder.ToString();
        }

        public void Deserialize(string data)
        {
            string[] paramArray = StringHelper.SplitTrim(data, "^");
            Type = (GameValueType)paramArray.GetInt(0, 0);
            Value = paramArray.GetInt(1, 0);
        }
    }

    public static class GameValueHelper
    {
        /// <summary>
        /// The amount of the given type, 0 when the list holds no entry for it.
        /// </summary>
        public static int Get(List<GameValue> valueList, GameValueType type)
        {
            GameValue value = valueList == null ? null : valueList.Find(v => v.Type == type);
            return value != null ? value.Value : 0;
        }

        /// <summary>
        /// Adds change (negative for a cost) to the entry of the given type, creating the entry
        /// when the list has none yet.
        /// </summary>
        public static void Change(this List<GameValue> valueList, GameValueType type, int change)
        {
            GameValue value = valueList.Find(v => v.Type == type);
            if (value == null)
            {
                value = new GameValue { Type = type };
                valueList.Add(value);
            }
            value.Value += change;
        }
    }
}
