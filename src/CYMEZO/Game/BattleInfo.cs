/*
 * Protobuf record for one battle session: its unique ID, battle definition ID and type, variant
 * parameters, game values, drops, participating groups and expiry time.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using DrasaNia.Framework;

namespace CYMEZO.Game
{
    [ProtoContract]
    public class BattleInfo
    {
        [ProtoMember(1)]
        public Guid UniqueID;
        [ProtoMember(2)]
        public Int32 BattleID;
        [ProtoMember(3)]
        public BattleType Type;
        [ProtoMember(4)]
        public BattleInfoVar Var = new BattleInfoVar();
        [ProtoMember(5)]
        public List<GameValue> ValueList = new List<GameValue>();
        [ProtoMember(6)]
        public List<Item> DropList = new List<Item>();
        [ProtoMember(7)]
        public List<BattleGroupInfo> GroupList = new List<BattleGroupInfo>();
        /// <summary>
        /// Defaults to one day after construction, in local time.
        /// </summary>
        [ProtoMember(8)]
        public DateTime ExpireTime = DateTime.Now.AddDays(1);
    }
}
