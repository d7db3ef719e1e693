/*
 * Describes one effect placed by group and order, with string parameters, and converts it to and
 * from a compact text form and an anonymous JSON object. Data resolves EffectID to an EffectSource
 * through Refresh, which also calls LoadMethod on the fetched source.
 */
using ProtoBuf;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DrasaNia;
using DrasaNia.Framework;

namespace CYMEZO.Game
{
    [ProtoContract]
    public class GameEffect : IEffectUser, IJSON, ISourceEntity
    {
        public GameEffect()
        {
            EffectValues = new List<string>();
        }

        [ProtoMember(1)]
        public int Group { get; set; }

        [ProtoMember(2)]
        public int Order { get; set; }

        [ProtoMember(3)]
        public int EffectID { get; set; }

        [ProtoMember(4)]
        public List<string> EffectValues { get; set; }

        private EffectSource _effect;
        public EffectSource Data
        {
            get
            {
                if (!SourceHelper.ValidateSource(_effect) && EffectID > 0)
                    Refresh();

                return _effect;
            }
        }

        public void Refresh()
        {
            _effect = SourceCache<EffectSource>.GetSource(EffectID);
            _effect.LoadMethod();
        }

        #region IJSON Members

        /// <summary>
        /// Writes Group, Order and EffectID separated by "^", then the values joined by "|". For
        /// example, Group 1, Order 2, EffectID 30 and values a and b give "1^2^30^a|b". Values must
        /// not contain either separator, or Deserialize splits them apart.
        /// </summary>
        public string Serialize()
        {
            StringBuilder nSB = new StringBuilder();
            nSB.Append(Group).Append("^");
            nSB.Append(Order).Append("^");
            nSB.Append(EffectID).Append("^");
            nSB.Append(string.Join("|", EffectValues.ToArray()));
            return nSB.ToString();
        }

        /// <summary>
        /// Reads the fields back by position, passing 0 and an empty string as fallbacks to GetInt
        /// and GetString. It replaces EffectValues with a new list.
        /// </summary>
        public void Deserialize(string data)
        {
            var nFields = StringHelper.SplitTrim(data, "^");
            Group = nFields.GetInt(0, 0);
            Order = nFields.GetInt(1, 0);
            EffectID = nFields.GetInt(2, 0);
            EffectValues = StringHelper.SplitTrim(nFields.GetString(3, string.Empty),"|").ToList();
        }

        public object ToJSON()
        {
            return new
            {
                G = Group,
                O = Order,
                EID = EffectID,
                EV = EffectValues
            };
        }
        #endregion

        /// <summary>
        /// Empty when Data is null. Otherwise it shows Order, a space and the effect name, so Order
        /// 2 gives "2 " followed by the name.
        /// </summary>
        public string DisplayName 
        { 
            get 
            {
                if (Data == null)
                    return string.Empty;
                return string.Format("{0} {1}",Order, Data.Name); 
            } 
        }
    }
}
