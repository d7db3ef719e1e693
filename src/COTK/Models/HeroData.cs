/*
 * A serialized list of heroes (the tutorial's hero set, read by AddHeroFaker).
 */
using System.Collections.Generic;
using CYMEZO.Game;
using ProtoBuf;

namespace COTK.Models
{
    [ProtoContract]
    public class HeroData
    {
        [ProtoMember(1)]
        public List<Hero> heroes = new List<Hero>();
    }
}
