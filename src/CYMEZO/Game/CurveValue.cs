/*
 * A value that grows with level, such as a mob's HP, a hero's or skill's cumulative experience, or
 * a guild boss's score and cost. It holds the value at level 1 (MinValue), the value at the level
 * cap (MaxValue) and the curve's Power (1 is a straight line, above 1 grows slowly at first).
 * GetCurveValue(level, maxLevel) reads the curve between level 1 and maxLevel; levels beyond the
 * cap continue the curve. Text form "MinValue^MaxValue^Power", e.g. "0^50000^2".
 */
using System;
using System.Text;
using DrasaNia.Framework;
using ProtoBuf;

namespace CYMEZO.Game
{
    [ProtoContract]
    public class CurveValue : ISourceEntity
    {
        public CurveValue()
        {
            Power = 1;
        }

        [ProtoMember(1)]
        public int MinValue { get; set; }

        [ProtoMember(2)]
        public int MaxValue { get; set; }

        [ProtoMember(3)]
        public double Power { get; set; }

        /// <summary>
        /// MinValue at level 1 (and below), MaxValue at maxLevel, rounded to the nearest integer.
        /// With 100^1000^1 and a cap of 10, level 4 gives 400.
        /// </summary>
        public int GetCurveValue(int level, int maxLevel)
        {
            if (level <= 1 || maxLevel <= 1)
            {
                return MinValue;
            }
            double rate = (double)(level - 1) / (maxLevel - 1);
            return (int)Math.Round(MinValue + (MaxValue - MinValue) * Math.Pow(rate, Power));
        }

        public string Serialize()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(MinValue).Append("^");
            builder.Append(MaxValue).Append("^");
            builder.Append(Power);
            return builder.ToString();
        }

        public void Deserialize(string data)
        {
            string[] paramArray = StringHelper.SplitTrim(data, "^");
            MinValue = paramArray.GetInt(0, 0);
            MaxValue = paramArray.GetInt(1, 0);
            Power = paramArray.GetDouble(2, 1);
        }
    }
}
