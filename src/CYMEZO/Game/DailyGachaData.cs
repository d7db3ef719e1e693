/*
 * Protobuf daily gacha record for one player and special activity, with reward items and get and
 * create times.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace CYMEZO.Game
{
    [ProtoContract]
    public class DailyGachaData
    {
        
        [ProtoMember(1)]
        public Guid GamerID;
        [ProtoMember(2)]     
        public Int32 SpecialActivityID;
        [ProtoMember(3)]
        public List<Item> RewardList = new List<Item>();
        [ProtoMember(4)]
        public DateTime GetTime;
        [ProtoMember(5)]
        public DateTime CreateTime;

        public Boolean HasRewarded
        {
            // Returns true when RewardList is empty, including on a new instance.
            get { return this.RewardList.Count == 0; }
        }
    }
}
