/*
 * One request as a handler sees it. On authenticated requests VarTable[0] is the gamer ID and
 * ObjectTable[0] the passport, so Arg(0) is the first argument after the gamer ID; on the others
 * Arg(0) is VarTable[0].
 */
using CYMEZO.Client;

namespace GameServer
{
    public sealed class Request
    {
        private readonly int argOffset;

        internal Request(Session session, RequestData data, GameWorld world, bool authenticated)
        {
            Session = session;
            Data = data;
            World = world;
            argOffset = authenticated ? 1 : 0;
        }

        public Session Session { get; private set; }
        public RequestData Data { get; private set; }
        public GameWorld World { get; private set; }

        /// <summary>The gamer logged in on this connection (set for authenticated requests).</summary>
        public Gamer Gamer { get { return Session.Gamer; } }

        public string Arg(int i)
        {
            return Data.VarTable.Get(i + argOffset) ?? string.Empty;
        }

        public int IntArg(int i)
        {
            return int.Parse(Arg(i));
        }

        public Guid GuidArg(int i)
        {
            return Data.VarTable.GetGuid(i + argOffset);
        }

        /// <summary>The i-th object of the request (ObjectTable[i]; the passport is 0 on authenticated requests).</summary>
        public T Object<T>(int i)
        {
            return Data.ObjectTable.Get(i).Deserialize<T>();
        }

        internal bool Authenticate()
        {
            return Session.Gamer != null && Data.VarTable.GetGuid(0) == Session.Gamer.GamerID;
        }

        public void Reply(Message msg)
        {
            Session.Send(msg);
        }

        public void Fail(GameExceptionType error, string extra = "")
        {
            Message msg = new Message { Type = (int)GameLogType.Fail };
            msg.Int.Add((int)error);
            msg.Str.Add(extra);
            Reply(msg);
        }
    }
}
