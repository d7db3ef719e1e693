/*
 * A width by height battle map; mapUnits holds the units by cell index y * width + x
 * (BattleMapHelper reads and writes it).
 */
using System.Collections.Generic;
using ProtoBuf;

namespace COTK.Models
{
    [ProtoContract]
    public class BattleMap
    {
        [ProtoMember(1)] public int width;
        [ProtoMember(2)] public int height;
        [ProtoMember(3)] public Dictionary<int, UnitData> mapUnits = new Dictionary<int, UnitData>();

        private BattleMap()
        {
        }

        public BattleMap(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }
}
