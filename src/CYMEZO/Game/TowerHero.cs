/*
 * Protobuf pair of a hero Guid and its remaining HP in the tower.
 */
using System;
using ProtoBuf;

namespace CYMEZO.Game
{
    [ProtoContract]
    public class TowerHero
    {
        [ProtoMember(1)]
        public Guid HeroID;
        [ProtoMember(2)]
        public Int32 HP;
    }
}
