/*
 * The servers the client talks to, in one console program on 127.0.0.1: the content (update)
 * server and the game server. Usage: GameServer [--content-port N] [--game-port N]
 * (defaults 8080 and 9000; 0 picks a free port). The chosen ports are printed.
 */
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int contentPort = 8080;
            int gamePort = 9000;
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--content-port")
                {
                    contentPort = int.Parse(args[++i]);
                }
                else if (args[i] == "--game-port")
                {
                    gamePort = int.Parse(args[++i]);
                }
            }
            GameServerHost game = GameServerHost.Start(gamePort);
            Console.WriteLine("game server 127.0.0.1:" + game.Port);
            ContentServer content = new ContentServer(SourcePacker.AssetsPath, contentPort) { GamePort = game.Port };
            content.Start();
            Console.WriteLine("content server http://127.0.0.1:" + content.Port + "/");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
