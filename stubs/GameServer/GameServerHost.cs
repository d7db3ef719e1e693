/*
 * Stand-in for the game server (TCP, 127.0.0.1 only). It speaks the client's framing (GameClient):
 * each frame is a 4-byte big-endian length and a protobuf body, RequestData from the client and
 * Message to it. Each connection is a Session; its requests run one at a time under the world's
 * lock, through the handler registered for the request's ServiceID. Areas register their handlers
 * in RegisterAreas; a ServiceID without a handler is answered Fail ServiceNotSupported.
 */
using System.Net;
using System.Net.Sockets;
using System.Threading;
using CYMEZO.Client;

namespace GameServer
{
    public sealed class GameServerHost
    {
        private readonly Dictionary<ServiceID, Handler> handlers = new Dictionary<ServiceID, Handler>();
        private readonly List<Session> sessions = new List<Session>();
        private TcpListener listener;

        private GameServerHost(GameWorld world)
        {
            World = world;
            RegisterAreas();
        }

        public GameWorld World { get; private set; }

        public int Port { get; private set; }

        /// <summary>Starts a game server on 127.0.0.1 (port 0 = any free port) with its world made from assets/.</summary>
        public static GameServerHost Start(int gamePort = 0, string assetsDir = null)
        {
            GameServerHost host = new GameServerHost(new GameWorld(SourcePacker.LoadTables(assetsDir)));
            host.World.LoadGlobalMails(System.IO.Path.Combine(AppContext.BaseDirectory, "mails.txt"));
            ActivityService.LoadAnnouncements(host.World, System.IO.Path.Combine(AppContext.BaseDirectory, "announcements.txt"));
            host.listener = new TcpListener(IPAddress.Loopback, gamePort);
            host.listener.Start();
            host.Port = ((IPEndPoint)host.listener.LocalEndpoint).Port;
            Thread accept = new Thread(host.AcceptLoop) { IsBackground = true, Name = "GameServer accept" };
            accept.Start();
            return host;
        }

        public void Stop()
        {
            listener.Stop();
            DropConnections();
        }

        /// <summary>Closes every client connection (the accounts and gamers stay).</summary>
        public void DropConnections()
        {
            lock (sessions)
            {
                foreach (Session session in sessions)
                {
                    session.Close();
                }
                sessions.Clear();
            }
        }

        /// <summary>Sends a message to the connections the gamer is logged in on (a push).</summary>
        public void Push(Gamer gamer, Message msg)
        {
            Push(g => g == gamer, msg);
        }

        /// <summary>Sends a message to every connection whose gamer the filter takes.</summary>
        public void Push(Func<Gamer, bool> to, Message msg)
        {
            lock (sessions)
            {
                foreach (Session session in sessions.Where(s => s.Gamer != null && to(s.Gamer)))
                {
                    session.Send(msg);
                }
            }
        }

        public bool IsOnline(Gamer gamer)
        {
            lock (sessions)
            {
                return sessions.Any(s => s.Gamer == gamer);
            }
        }

        private void RegisterAreas()
        {
            LoginService.Register(this);
            PlayerService.Register(this);
            ShopService.Register(this);
            GachaService.Register(this);
            HeroService.Register(this);
            ItemService.Register(this);
            FormationService.Register(this);
            BattleService.Register(this);
            LegendTowerService.Register(this);
            ArenaService.Register(this);
            GuildService.Register(this);
            ChatMailService.Register(this);
            QuestService.Register(this);
            ActivityService.Register(this);
        }

        public void Register(ServiceID service, Action<Request> handler, bool authenticated = true)
        {
            handlers[service] = new Handler { Run = handler, Authenticated = authenticated };
        }

        private void AcceptLoop()
        {
            try
            {
                while (true)
                {
                    TcpClient tcp = listener.AcceptTcpClient();
                    Session session = new Session(tcp, this);
                    lock (sessions)
                    {
                        sessions.Add(session);
                    }
                    session.Start();
                }
            }
            catch (Exception)
            {
                // The listener was stopped.
            }
        }

        internal void Remove(Session session)
        {
            lock (sessions)
            {
                sessions.Remove(session);
            }
        }

        internal void Handle(Session session, RequestData data)
        {
            lock (World)
            {
                Handler handler;
                handlers.TryGetValue((ServiceID)data.Type, out handler);
                Request request = new Request(session, data, World, handler != null && handler.Authenticated);
                if (handler == null)
                {
                    request.Fail(GameExceptionType.ServiceNotSupported, ((ServiceID)data.Type).ToString());
                    return;
                }
                if (handler.Authenticated && !request.Authenticate())
                {
                    request.Reply(new Message { Type = (int)GameLogType.InvalidAuthority });
                    return;
                }
                try
                {
                    handler.Run(request);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("GameServer: " + (ServiceID)data.Type + " failed: " + e);
                    request.Fail(GameExceptionType.Unknown, e.Message);
                }
            }
        }

        private class Handler
        {
            public Action<Request> Run;
            public bool Authenticated;
        }
    }
}
