/*
 * Records a player's draws on one gacha and loads the gacha's static data lazily. It holds daily
 * and total counts, the next free draw time, discount state and a link to a special activity.
 */
using ProtoBuf;
using System;
using DrasaNia.Framework;

namespace CYMEZO.Game
{
    [ProtoContract]
    public class Gacha
    {
        [ProtoMember(1)]
        public int GachaID;
        [ProtoMember(2)]
        public int DailyTimes;
        [ProtoMember(3)]
        public int TotalTimes;
        /// <summary>
        /// Defaults to DateTime.MaxValue, so a fresh record shows no upcoming free draw until a
        /// time is set.
        /// </summary>
        [ProtoMember(4)]
        public DateTime NextFreeTime = DateTime.MaxValue;
        [ProtoMember(5)]
        public Guid RelatedSpecialActivityUniqueID;
        [ProtoMember(6)]
        public string Vars;
        [ProtoMember(7)]
        public double Discount;
        [ProtoMember(8)]
        public int DiscountTimes;
        private GachaSource _data;
        public GachaSource Data
        {
            get
            {
                if (!SourceHelper.ValidateSource(_data) && GachaID > 0)
                    _data = SourceCache<GachaSource>.GetSource(GachaID);

                return _data;
            }
        }
    }
}
