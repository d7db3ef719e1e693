/*
 * The servers the client talks to, in one console program on 127.0.0.1: the content (update)
 * server and the game server. Usage: GameServer [--content-port N] [--game-port N] [--start-money N]
 * [--start-gems N] [--start-energy N] [--start-heroes N] [--start-level N] [--cd-key CODE=REWARDID ...]
 * (ports default to 8080 and 9000, 0 picks a free port; a new gamer's money and gems default to 0,
 * energy to full, heroes to 3, level to 1; each CD key the operator issued gives the RewardSource
 * named, once). The chosen ports are printed.
 */
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Dictionary<string, int> options = new Dictionary<string, int>
            {
                { "--content-port", 8080 }, { "--game-port", 9000 }, { "--start-money", 0 }, { "--start-gems", 0 },
                { "--start-energy", -1 }, { "--start-heroes", 3 }, { "--start-level", 1 }
            };
            Dictionary<string, int> cdKeys = new Dictionary<string, int>();
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--cd-key")
                {
                    string[] key = args[++i].Split('=');
                    cdKeys[key[0]] = int.Parse(key[1]);
                }
                else if (options.ContainsKey(args[i]))
                {
                    options[args[i]] = int.Parse(args[++i]);
                }
            }
            SourcePacker.InstallSourceCache();   // the game's own getters that the rules use (Hero.Data, Hero.Mob) read SourceCache
            GameServerHost game = GameServerHost.Start(options["--game-port"]);
            game.World.StartMoney = options["--start-money"];
            game.World.StartGems = options["--start-gems"];
            game.World.StartEnergy = options["--start-energy"];
            game.World.StartHeroes = options["--start-heroes"];
            game.World.StartLevel = options["--start-level"];
            foreach (KeyValuePair<string, int> key in cdKeys)
            {
                game.World.CDKeys[key.Key] = key.Value;
            }
            Console.WriteLine("game server 127.0.0.1:" + game.Port);
            ContentServer content = new ContentServer(SourcePacker.AssetsPath, options["--content-port"]) { GamePort = game.Port };
            content.Start();
            Console.WriteLine("content server http://127.0.0.1:" + content.Port + "/");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
