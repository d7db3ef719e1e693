/*
 * Protobuf record for one side of a battle: group number, player name, the formation in use and
 * its heroes.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace CYMEZO.Game
{
    [ProtoContract]
    public class BattleGroupInfo
    {
        [ProtoMember(1)]
        public Int32 Group;
        [ProtoMember(2)]
        public String GamerName;
        [ProtoMember(3)]
        public Int32 UsingFormationID;
        [ProtoMember(4)]
        public List<BattleHeroInfo> HeroInfoList = new List<BattleHeroInfo>();
    }
}
