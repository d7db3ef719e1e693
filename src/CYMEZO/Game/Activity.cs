/*
 * A server-wide activity held in ServerData.ActivityList and handed to IActivityEffect; the client
 * reads none of its members.
 */
using ProtoBuf;

namespace CYMEZO.Game
{
    [ProtoContract]
    public class Activity
    {
    }
}
