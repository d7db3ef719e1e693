/*
 * The game server stand-in's state, in memory: accounts (user name -> password) and gamers
 * (CYMEZO.Game.Gamer, the game's own server-side record), and the static data they are made from.
 * A new gamer starts at level StartLevel (with that level's exp) with the Start options: StartMoney money,
 * StartGems gems (RMB),
 * StartEnergy energy (-1: full), the StartHeroes visible heroes of the lowest star level (by dex
 * order) at rank 1 with their mob's skills, and StarterItemNumber of each of the first StarterItemKinds
 * consumable items, at tutorial step StartGuideStep (0: the tutorial plays). The sources name no
 * starting values; the server's options set them.
 * Its formation group 1 (the current one) is the first formation open at level 1 with the starting
 * heroes on its slots, as many as Calculation.GetFormationHeroMaxNumber allows; the first leads.
 */

namespace GameServer
{
    public sealed class GameWorld
    {
        public const string ServerVersion = "1.0.5";
        public const int MinNameLength = 2;
        public const int MaxNameLength = 12;
        public const int StarterItemKinds = 2;
        public const int StarterItemNumber = 5;

        public readonly Dictionary<string, Account> Accounts = new Dictionary<string, Account>();
        public readonly Dictionary<Guid, Gamer> Gamers = new Dictionary<Guid, Gamer>();
        /// <summary>The CD keys issued (code -> RewardSource ID) and those exchanged already.</summary>
        public readonly Dictionary<string, int> CDKeys = new Dictionary<string, int>();
        public readonly HashSet<string> UsedCDKeys = new HashSet<string>();
        public readonly Dictionary<string, List<ChatMessage>> ChatChannels = new Dictionary<string, List<ChatMessage>>();
        public readonly Dictionary<Guid, List<ChatMessage>> Whispers = new Dictionary<Guid, List<ChatMessage>>();
        public readonly Dictionary<Guid, SystemMail> Mails = new Dictionary<Guid, SystemMail>();
        public readonly Dictionary<Guid, List<DailyGachaData>> DailyGachas = new Dictionary<Guid, List<DailyGachaData>>();
        public readonly List<Announcement> Announcements = new List<Announcement>();

        public GameWorld(SourceTables sources)
        {
            Sources = sources;
        }

        /// <summary>
        /// The operator's mails that every new gamer gets, one a line of mails.txt beside the server:
        /// title | content | gems | money | itemID:number ... (a mail with gems, money or items carries them as its attachment).
        /// </summary>
        public void LoadGlobalMails(string file)
        {
            foreach (string line in System.IO.File.ReadAllLines(file).Where(l => l.Trim().Length > 0 && !l.StartsWith("#")))
            {
                string[] parts = line.Split('|').Select(p => p.Trim()).ToArray();
                Reward reward = new Reward();
                reward.RewardValueList.Add(new GameValue { Type = GameValueType.RMB, Value = int.Parse(parts[2]) });
                reward.RewardValueList.Add(new GameValue { Type = GameValueType.Money, Value = int.Parse(parts[3]) });
                reward.RewardValueList.RemoveAll(v => v.Value == 0);
                foreach (string item in parts[4].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    reward.RewardItemList.Add(new Item(int.Parse(item.Split(':')[0]), int.Parse(item.Split(':')[1])));
                }
                bool attached = reward.RewardValueList.Count > 0 || reward.RewardItemList.Count > 0;
                SystemMail mail = new SystemMail
                {
                    MailID = Guid.NewGuid(), Title = parts[0], Content = parts[1], CreatedTime = DateTime.Now, IsGlobal = true,
                    Type = attached ? MailType.Attachment : MailType.Normal, Reward = attached ? reward : null
                };
                Mails.Add(mail.MailID, mail);
            }
        }

        public SourceTables Sources { get; private set; }

        public int StartMoney;
        public int StartGems;
        public int StartEnergy = -1;
        public int StartHeroes = 3;
        public int StartLevel = 1;
        public int StartGuideStep;

        public IEnumerable<Gamer> GamersOf(string username)
        {
            return Gamers.Values.Where(g => g.Username == username);
        }

        /// <summary>Success, or why a gamer may not take the name (its length, or another gamer has it).</summary>
        public GameExceptionType CheckName(string name)
        {
            return name.Length < MinNameLength || name.Length > MaxNameLength ? GameExceptionType.CreateGamerInvalidGamerNameLength
                : NameTaken(name) ? GameExceptionType.CreateGamerGamerNameExists : GameExceptionType.Success;
        }

        public bool NameTaken(string name)
        {
            return Gamers.Values.Any(g => string.Equals(g.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public Gamer CreateGamer(string username, string name)
        {
            Gamer gamer = new Gamer { GamerID = Guid.NewGuid(), Name = name, Username = username };
            gamer.CoreData.Level = StartLevel;
            gamer.CoreData.Exp = Calculation.Instance().GetLevelExp(StartLevel, ExpType.Gamer);
            gamer.ExtraData.LastGuideStep = StartGuideStep;
            gamer.CoreData.CreatedTime = DateTime.Now;
            gamer.CoreData.UniqueCode = (100000 + Gamers.Count + 1).ToString();
            gamer.PvEData.Energy = StartEnergy < 0 ? Calculation.Instance().GetMaxEnergy(StartLevel) : StartEnergy;
            gamer.ValueList.Change(GameValueType.Money, StartMoney);
            gamer.ValueList.Change(GameValueType.RMB, StartGems);  // the stand-in keeps money and gems in ValueList only, as the client reads them
            gamer.PvEData.NextEnergyRestoreTime = DateTime.Now.AddSeconds(GlobalVar.EnergyRestoreDuration);
            IEnumerable<HeroSource> starters = Sources.List<HeroSource>()
                .Where(h => !h.IsHidden && h.Type == HeroType.Hero)
                .OrderBy(h => h.StarLevel).ThenBy(h => h.DexIndex).Take(StartHeroes);
            foreach (HeroSource source in starters)
            {
                HeroService.NewHero(this, gamer, source.HeroID);
            }
            FormationSource formation = Sources.List<FormationSource>().Where(f => f.RequireLevel <= 1).OrderBy(f => f.FormationID).FirstOrDefault();
            if (formation != null)
            {
                List<Hero> heroes = gamer.PvEData.HeroList;
                FormationGroup group = new FormationGroup { Group = 1, FormationID = formation.FormationID };
                for (int i = 0; i < Math.Min(Math.Min(heroes.Count, formation.SlotList.Count), Calculation.Instance().GetFormationHeroMaxNumber(1)); i++)
                {
                    group.HeroList.Add(new FormationHero(formation.SlotList[i]) { HeroUniqueID = heroes[i].UniqueID, IsLeader = i == 0 });
                }
                gamer.PvEData.FormationGroupList.Add(group);
            }
            gamer.PvEData.GroupID = 1;
            foreach (ItemSource source in Sources.List<ItemSource>().Where(i => i.IsConsumable).OrderBy(i => i.ItemID).Take(StarterItemKinds))
            {
                ItemService.Give(this, gamer, source, StarterItemNumber);
            }
            foreach (SystemMail mail in Mails.Values.Where(m => m.IsGlobal))
            {
                gamer.ExtraData.MailList.AddMailRecord(mail);
            }
            Gamers.Add(gamer.GamerID, gamer);
            return gamer;
        }
    }

    public sealed class Account
    {
        public string Username;
        public string Password;
    }
}
