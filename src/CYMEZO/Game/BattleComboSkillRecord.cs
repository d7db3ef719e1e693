/*
 * Protobuf record counting how many times one combo skill was used.
 */
using System;
using ProtoBuf;

namespace CYMEZO.Game
{
    [ProtoContract]
    public class BattleComboSkillRecord
    {
        [ProtoMember(1)]
        public Int32 ComboSkillID;
        [ProtoMember(2)]
        public Int32 ComboSkillTimes;
    }
}
