/*
 * One language as the client downloads it (protobuf): the global UI texts by tag, and per source
 * table name (typeof(T).Name, e.g. "HeroSource") the tagged texts of that table's records.
 */
using System.Collections.Generic;
using DrasaNia.Framework;
using ProtoBuf;

namespace CYMEZO.Game
{
    [ProtoContract]
    public class LanguagePack
    {
        public LanguagePack()
        {
            GlobalTextList = new List<TagText>();
            SourceTranslationTable = new Dictionary<string, List<TagText>>();
        }

        [ProtoMember(1)]
        public List<TagText> GlobalTextList { get; set; }

        [ProtoMember(2)]
        public Dictionary<string, List<TagText>> SourceTranslationTable { get; set; }
    }
}
