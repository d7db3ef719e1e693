using System.Collections.Generic;
using ProtoBuf;

namespace OBRONEX.IntroSystem
{
    /// <summary>
    /// A gamer's tutorial record: the steps already passed.
    /// </summary>
    [ProtoContract]
    public class IntroAssistant
    {
        [ProtoMember(1)]
        public List<int> stepsPassed = new List<int>();
    }
}
