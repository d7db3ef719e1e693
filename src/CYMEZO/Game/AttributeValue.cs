/*
 * Defines one attribute value: a type, a flat integer value, a percentage value and an integer
 * flag. It travels as protobuf, as '^'-joined text and as a compact JSON object.
 */
using System;
using System.Text;
using DrasaNia.Framework;


namespace CYMEZO.Game {
	/// <summary>
	/// 属性值
	/// </summary>
	[ProtoBuf.ProtoContract]
    public class AttributeValue : IJSON, ISourceEntity {

        public AttributeValue() {
        }

        /// <summary>
        /// The percentage and flag default to 0, so new AttributeValue(t, 10) sets only the flat
        /// value.
        /// </summary>
        public AttributeValue(AttributeType attributeType, int value, double percentageValue = 0, int flag = 0) {
            this.Type = attributeType;
            this.Value = value;
            this.PercentageValue = percentageValue;
            this.Flag = flag;
        }

        [ProtoBuf.ProtoMember(1)]
        public AttributeType Type { get; set; }

        [ProtoBuf.ProtoMember(2)]
        public int Value { get; set; }           

        [ProtoBuf.ProtoMember(3)]
        public double PercentageValue { get; set; }

        [ProtoBuf.ProtoMember(4)]
        public int Flag { get; set; }

        /// <summary>
        /// This is virtual so subclasses can extend the text form. Fields go in the order
        /// Type^Value^PercentageValue^Flag, so type 3, value 50, percentage 0.1 and flag 0 give
        /// "3^50^0.1^0".
        /// </summary>
        public virtual string Serialize() {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append((int)this.Type).Append("^"); //int 属性类型
            stringBuilder.Append(this.Value).Append("^"); //int 属性值
            stringBuilder.Append(this.PercentageValue).Append("^"); //double 属性按比例加成
            stringBuilder.Append(this.Flag);//int 属性修饰值
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Reads the four parts by position. The type integer is cast without checking that it
        /// names an AttributeType member.
        /// </summary>
        public virtual void Deserialize(string data) {
            string[] datas = StringHelper.SplitTrim(data, "^");
            this.Type = (AttributeType)LinqHelper.GetInt(datas, 0);
            this.Value = LinqHelper.GetInt(datas, 1);
            this.PercentageValue = LinqHelper.GetDouble(datas, 2);
            this.Flag = LinqHelper.GetInt(datas, 3);
        }

        /// <summary>
        /// The JSON keys are T, V, P and F, with the type sent as its integer.
        /// </summary>
        public object ToJSON() {
            return new { T = (int)this.Type, V = this.Value, P = this.PercentageValue, F = this.Flag };
        }
    }


}
