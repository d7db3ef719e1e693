/*
 * Protobuf wrapper for the player's item list, created empty.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace CYMEZO.Game
{
    [ProtoContract]
    public class GamerItemData
    {
        [ProtoMember(1)]
        public List<Item> ItemList = new List<Item>();
    }
}
