/*
 * Game server stand-in, login area: register, log in (role list, or Create for an account without
 * a gamer), create a gamer, continue with a gamer (GamerInfoQuery, then SetConnectionInfo with a new
 * reconnect key), reconnect with that key, log out, tick, guide step and client logs.
 * Plain logins need a registered account and its password; SDK logins (NonAuth_LoginGameSdk*) are
 * vouched for by the SDK: their account is made on first sight and the token is its password. The
 * login proof (RSA validateCode) needs the original private key, so it is accepted unchecked.
 */

namespace GameServer
{
    public static class LoginService
    {
        public static void Register(GameServerHost host)
        {
            host.Register(ServiceID.NonAuth_RegGamer, RegGamer, false);
            host.Register(ServiceID.NonAuth_LoginGame, r => Login(r, false), false);
            foreach (ServiceID sdkLogin in Enum.GetValues(typeof(ServiceID)).Cast<ServiceID>().Where(s => s.ToString().StartsWith("NonAuth_LoginGameSdk")))
            {
                host.Register(sdkLogin, r => Login(r, true), false);
            }
            host.Register(ServiceID.NonAuth_CreateGamer, CreateGamer, false);
            host.Register(ServiceID.NonAuth_LoginGameContinue, LoginContinue, false);
            host.Register(ServiceID.ReconnectGame, ReconnectGame, false);
            host.Register(ServiceID.WriteLog, WriteLog, false);
            host.Register(ServiceID.LogoutGame, LogoutGame);
            host.Register(ServiceID.Tick, Tick);
            host.Register(ServiceID.SetGuideStep, r => r.Gamer.ExtraData.LastGuideStep = r.IntArg(0));
        }

        /// <summary>Args: user name, password [, old (fast-login) user name].</summary>
        private static void RegGamer(Request r)
        {
            string username = r.Arg(0);
            if (username.Length == 0 || r.World.Accounts.ContainsKey(username))
            {
                r.Fail(GameExceptionType.PassportRegisterError);
                return;
            }
            r.World.Accounts.Add(username, new Account { Username = username, Password = r.Arg(1) });
            string oldUsername = r.Arg(2);
            if (oldUsername.Length > 0 && r.World.Accounts.Remove(oldUsername))
            {
                foreach (Gamer gamer in r.World.GamersOf(oldUsername).ToList())
                {
                    gamer.Username = username;
                }
            }
            r.Fail(GameExceptionType.PassportRegisterSuccess);
        }

        /// <summary>The account of (user name, password), made first for an SDK login; null after answering InvalidPassport.
        /// The password is the one registered or, as the client keeps it after registering, its MD5 text.</summary>
        private static Account Authorize(Request r, bool sdk)
        {
            string username = r.Arg(0);
            Account account;
            if (!r.World.Accounts.TryGetValue(username, out account) && sdk && username.Length > 0)
            {
                account = new Account { Username = username, Password = r.Arg(1) };
                r.World.Accounts.Add(username, account);
            }
            if (account == null || (account.Password != r.Arg(1) && utils.EncryptHelper.MD5Text(account.Password, true) != r.Arg(1)))
            {
                r.Fail(GameExceptionType.InvalidPassport);
                return null;
            }
            return account;
        }

        /// <summary>Args: user name, password, validateCode.</summary>
        private static void Login(Request r, bool sdk)
        {
            Account account = Authorize(r, sdk);
            if (account == null)
            {
                return;
            }
            if (!r.World.GamersOf(account.Username).Any())
            {
                Message create = new Message { Type = (int)GameLogType.Create };
                create.Str.AddRange(new[] { account.Username, account.Password, ProposeName(r.World, account.Username) });
                r.Reply(create);
                return;
            }
            SendRoles(r, account);
        }

        /// <summary>Args: user name, password, gamer name. Answers the role list with the new gamer.</summary>
        private static void CreateGamer(Request r)
        {
            Account account = Authorize(r, false);
            if (account == null)
            {
                return;
            }
            string name = r.Arg(2).Trim();
            GameExceptionType error = r.World.CheckName(name);
            if (error != GameExceptionType.Success)
            {
                r.Fail(error);
                return;
            }
            r.World.CreateGamer(account.Username, name);
            SendRoles(r, account);
        }

        /// <summary>Args: user name, password, gamer ID.</summary>
        private static void LoginContinue(Request r)
        {
            Account account = Authorize(r, false);
            if (account == null)
            {
                return;
            }
            Gamer gamer;
            if (!r.World.Gamers.TryGetValue(r.GuidArg(2), out gamer) || gamer.Username != account.Username)
            {
                r.Fail(GameExceptionType.InvalidPassport);
                return;
            }
            ActivityService.Login(r.World, gamer);
            gamer.CoreData.LastLoginTime = DateTime.Now;
            gamer.LastTickTime = DateTime.Now;
            r.Session.Gamer = gamer;
            gamer.Passport = new Passport { RandomID = NewKey() };
            PlayerService.RestoreEnergy(gamer);
            QuestService.Login(r.World, gamer);
            r.Reply(GamerInfo(gamer));
            r.Reply(ConnectionInfo(gamer));
            r.Reply(ActivityService.AnnouncementList(r.World));
        }

        /// <summary>VarTable: gamer ID, requireMsg; ObjectTable[0]: the passport holding the reconnect key.</summary>
        private static void ReconnectGame(Request r)
        {
            Gamer gamer;
            Passport passport = r.Object<Passport>(0);
            if (!r.World.Gamers.TryGetValue(r.GuidArg(0), out gamer) || gamer.Passport == null || passport == null
                || gamer.Passport.RandomID != passport.RandomID)
            {
                r.Reply(new Message { Type = (int)GameLogType.InvalidAuthority });
                return;
            }
            gamer.LastTickTime = DateTime.Now;
            r.Session.Gamer = gamer;
            gamer.Passport.RandomID = NewKey();
            r.Reply(ConnectionInfo(gamer));
        }

        private static void LogoutGame(Request r)
        {
            r.Gamer.CoreData.LastLogoutTime = DateTime.Now;
            r.Gamer.Passport = null;
            r.Session.Gamer = null;
            r.Reply(new Message { Type = (int)GameLogType.Logout });
        }

        /// <summary>Counts the seconds since the last tick (or login) as online time; pushes the energy restored since.</summary>
        private static void Tick(Request r)
        {
            Gamer gamer = r.Gamer;
            int seconds = (int)(DateTime.Now - gamer.LastTickTime).TotalSeconds;
            gamer.LastTickTime = DateTime.Now;
            gamer.CoreData.TodayOnlineTime += seconds;
            gamer.CoreData.TotalOnlineTime += seconds;
            if (PlayerService.RestoreEnergy(gamer))
            {
                r.Reply(PlayerService.EnergyRestore(gamer));
            }
        }

        /// <summary>Args: log type, unique ID.</summary>
        private static void WriteLog(Request r)
        {
            Console.Error.WriteLine("GameServer log: " + r.Arg(0) + " " + r.Arg(1));
        }

        private static void SendRoles(Request r, Account account)
        {
            List<GamerDisplay> roles = r.World.GamersOf(account.Username).Select(g => g.ToDisplay()).ToList();
            Message msg = new Message { Type = (int)GameLogType.GamerQueryRoles };
            msg.Obj.Add(SerializationHelper.Serialize(roles));
            r.Reply(msg);
        }

        /// <summary>The user name, cut to the allowed length, with a number added while it is taken.</summary>
        private static string ProposeName(GameWorld world, string username)
        {
            string name = username.Length > GameWorld.MaxNameLength - 3 ? username.Substring(0, GameWorld.MaxNameLength - 3) : username;
            name = name.PadRight(GameWorld.MinNameLength, '_');
            string candidate = name;
            for (int n = 2; world.NameTaken(candidate); n++)
            {
                candidate = name + n;
            }
            return candidate;
        }

        private static string NewKey()
        {
            return Guid.NewGuid().ToString("N");
        }

        /// <summary>SetConnectionInfo: S0 reconnect key, I0 today's online seconds, D0 server time.</summary>
        private static Message ConnectionInfo(Gamer gamer)
        {
            Message msg = new Message { Type = (int)GameLogType.SetConnectionInfo };
            msg.Str.Add(gamer.Passport.RandomID);
            msg.Int.Add(gamer.CoreData.TodayOnlineTime);
            msg.Dat.Add(DateTime.Now);
            return msg;
        }

        /// <summary>
        /// GamerInfoQuery in the layout GamerDispatcher.QueryGamerInfo reads. The Gamer record keeps no
        /// daily auto-campaign count (I6) and no guild apply count (I20): both are sent as 0.
        /// </summary>
        public static Message GamerInfo(Gamer g)
        {
            Message msg = new Message { Type = (int)GameLogType.GamerInfoQuery };
            msg.Str.AddRange(new[] { g.GamerID.ToString(), g.Name, g.CoreData.UniqueCode ?? string.Empty, GameWorld.ServerVersion });
            msg.Int.AddRange(new[]
            {
                (int)g.CoreData.Gender, g.CoreData.Level, g.CoreData.Exp, g.PvEData.Energy, g.PvEData.MaxHeroSlotNumber,
                g.PvEData.DailyBuyEnergyTimes, 0, g.ExtraData.ContinueSignDay, g.ExtraData.LastSignDay, g.ExtraData.DailyBuyMoneyTimes,
                g.ExtraData.LastGuideStep, g.CoreData.TodayOnlineTime, g.ActivityData.DailyOnlineRewardTimes, g.ActivityData.NextOnlineRewardTime,
                g.ExtraData.ModifyNameTimes, g.CoreData.TotalOnlineTime, g.ExtraData.DailySignRewardTimes, g.CoreData.ContinuousLoginDay,
                g.ExtraData.DailyChatTimes, g.PvEData.GroupID, 0
            });
            msg.Dat.Add(g.PvEData.NextEnergyRestoreTime);
            msg.Dat.Add(DateTime.Now);
            msg.Obj.Add(SerializationHelper.Serialize(g.ValueList));
            msg.Obj.Add(SerializationHelper.Serialize(g.QuestData.ProgressList));
            msg.Obj.Add(SerializationHelper.Serialize(g.QuestData.QuestHistory));
            msg.Obj.Add(SerializationHelper.Serialize(g.ItemData.ItemList));
            msg.Obj.Add(SerializationHelper.Serialize(g.PvEData.HeroList));
            msg.Obj.Add(SerializationHelper.Serialize(g.PvEData.FormationGroupList));
            msg.Obj.Add(SerializationHelper.Serialize(g.PvEData.CampaignHistoryList));
            msg.Obj.Add(SerializationHelper.Serialize(g.ExtraData.MailList));
            msg.Obj.Add(SerializationHelper.Serialize(g.VIPData));
            msg.Obj.Add(SerializationHelper.Serialize(g.Passport));
            msg.Obj.Add(SerializationHelper.Serialize(g.ActivityData.RewardList));
            msg.Obj.Add(SerializationHelper.Serialize(g.ActivityData.RewardHistoryList));
            msg.Obj.Add(SerializationHelper.Serialize(g.PvEData.LegendHistoryList));
            msg.Obj.Add(SerializationHelper.Serialize(g.SpecialActivityData));
            msg.Obj.Add(SerializationHelper.Serialize(g.TowerData));
            msg.Obj.Add(SerializationHelper.Serialize(g.GuildData));
            return msg;
        }
    }
}
