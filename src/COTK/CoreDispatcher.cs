/*
 * Handles core session messages from the server: character creation, login, relogin, logout,
 * reconnection, payment completion and errors. Each handler reads its values by position from the
 * message's Str, Int and Dat collections. It then updates LocalCache, drives GameClient, or
 * broadcasts a NotifyType through ClientNotifier so UI listeners can react. Error maps each
 * server-reported GameExceptionType to a localized dialog or a recovery step, and falls back to a
 * generic error-code dialog for any unlisted code.
 */
using System;
using COTK.Plugin;
using CYMEZO.Client;
using CYMEZO.Game;
using CYMEZO.Utils;
using DrasaNia.Framework;
using model;
using UnityEngine;
using COTK;

namespace COTK
{
public static class CoreDispatcher
{
	/// <summary>
	/// Reads the passport, username and type strings from Str slots 0, 1 and 2, and forwards them
	/// in that same order as a GamerCreate event, so listeners must read the arguments by position.
	/// </summary>
	public static void Create( Message msg )
	{
		string passportStr = CollectionHelper.Get<string>( msg.Str, 0 );
		string username = CollectionHelper.Get<string>( msg.Str, 1 );
		string ctype = CollectionHelper.Get<string>( msg.Str, 2);

		if(string.IsNullOrEmpty(ctype))
		{
		}

		GameEvent evt = new GameEvent();
		evt.addArgs(passportStr);
		evt.addArgs(username);
		evt.addArgs(ctype);

        ClientNotifier.Instance().NotifyAll(NotifyType.GamerCreate, evt);

    }
	
	/// <summary>
	/// Reads the passport from Str slot 0 and creates the switcher prefab while the client is
	/// paused, resuming the client afterwards.
	/// </summary>
	public static void Login( Message msg )
	{
		Debug.Log("login suc");

		string passportStr = CollectionHelper.Get<string>( msg.Str, 0 );

		// Pause and the Resume at the end bracket the prefab creation; any early exit added
		// between them would leave the client paused.
		GameClient.Instance().Pause();

		// Spawns the switcher prefab at (0, 900, 0) with no rotation.
		Transform ts = ((GameObject)GameObject.Instantiate(UnityEngine.Resources.Load("prefabs/switcher"), new Vector3(0, 900, 0), Quaternion.identity)).transform;
		
		
		if(passportStr != string.Empty)
		{
		}



		GameClient.Instance().Resume();
	}

	/// <summary>
	/// Broadcasts Relogin with no event arguments; listeners decide how to restart the session.
	/// </summary>
	public static void Relogin( Message msg )
	{
		ClientNotifier.Instance().NotifyAll(NotifyType.Relogin, null);
	}

	public static void Logout( Message msg )
	{
		// The connection is closed before Logout is broadcast, so listeners already see a
		// disconnected client.
		GameClient.Instance().Disconnect();
		Debug.Log("Logout");


        ClientNotifier.Instance().NotifyAll(NotifyType.Logout, null);
	}

    /// <summary>
    /// Expects the reconnect key in Str slot 0, today's online time in Int slot 0 and the server's
    /// current time in Dat slot 0.
    /// </summary>
    public static void SetReconnectKey(Message msg)
	{
		string key = CollectionHelper.Get<string>(msg.Str, 0);
		int onlineTime = CollectionHelper.Get<int>(msg.Int, 0);
		DateTime time = CollectionHelper.Get<DateTime>(msg.Dat, 0);

        // The key and online time are stored only when a gamer is cached; the clock offset below
        // is updated either way.
        if (LocalCache.Gamer != null)
        {
            LocalCache.Gamer.Passport.RandomID = key;

            LocalCache.Gamer.TodayOnlineTime = onlineTime;
        }

        // Offset is server time minus local time, e.g. server 12:00:05 against local 12:00:00
        // gives +5 seconds.
        LocalCache.Server.ServerTimeDiff = time - DateTime.Now;

		// Caches are written before Reconnect and the Reconnected broadcast, so both already see
		// the new key and clock offset.
		GameClient.Instance().Reconnect();

        ClientNotifier.Instance().NotifyAll(NotifyType.Reconneted, null);
    }

	/// <summary>
	/// Reads the order id from Str slot 0, and the status and price from Int slots 0 and 1, then
	/// hands them to the PayHandler on the main camera.
	/// </summary>
	public static void PayComplete(Message msg)
	{

		string unpaidOrderId = CollectionHelper.Get<string>(msg.Str, 0);
		int status = CollectionHelper.Get<int>(msg.Int, 0);
		int price = CollectionHelper.Get<int>(msg.Int, 1);

		Debug.Log(unpaidOrderId);
		
		// Stops the connecting indicator before the payment UI opens.
		WaitingManager.getInstance().StopConnecting();
		
		// The status is passed as its decimal string, e.g. 2 becomes "2"; the call needs a
		// PayHandler component on Camera.main.
		Camera.main.GetComponent<PayHandler>().callPay(1,price, unpaidOrderId, "http://192.168.1.103:8989", status.ToString());
		
	}

	/// <summary>
	/// The error code comes from Int slot 0 and is cast to GameExceptionType; Str slot 0 carries an
	/// extra value that some branches parse.
	/// </summary>
	public static void Error( Message msg )
	{
		GameExceptionType ex = ( GameExceptionType ) CollectionHelper.Get<int>( msg.Int, 0 );
		string msg10 = CollectionHelper.Get<string>( msg.Str, 0 );
        // Runs before any branch, so the waiting indicator closes even for None and for branches
        // that show no dialog.
        WaitingManager.getInstance().StopConnecting();
		
		if(ex == GameExceptionType.None)
		{
			return;
		}
		else if(ex == GameExceptionType.InvalidPassport)
		{
			// Signs out of the SDK first, then restarts the login flow, and returns without
			// showing a dialog.
			SDK.Logout();
			
			GameIniter.Login();
			return;
		}
        else if (ex == GameExceptionType.GuildBossCannotChallenge)
        {
            MessageBoxManager.getInstance().Choose(global::model.TxtConstants.TXT_ATTENTION, LanguageCache.Get("TXT_GUILDBOSS_ERROR_CANNTBECHALLENGE"), global::model.TxtConstants.TXT_CONFIRM, string.Empty, null, null, null, 1);
        }
        else if (ex == GameExceptionType.GuildBossChallengeInCooldown)
        {
            MessageBoxManager.getInstance().Choose(global::model.TxtConstants.TXT_ATTENTION, LanguageCache.Get("TXT_GUILDBOSS_ERROR_INCD"), global::model.TxtConstants.TXT_CONFIRM, string.Empty, null, null, null, 1);
        }
        else if (ex == GameExceptionType.GuildBossIsLocked)
        {
            MessageBoxManager.getInstance().Choose(global::model.TxtConstants.TXT_ATTENTION, LanguageCache.Get("TXT_GUILDBOSS_ERROR_LOCKED"), global::model.TxtConstants.TXT_CONFIRM, string.Empty, null, null, null, 1);
        }
        else if (ex == GameExceptionType.GuildBossHasNoChallenger)
        {
            MessageBoxManager.getInstance().Choose(global::model.TxtConstants.TXT_ATTENTION, LanguageCache.Get("TXT_GUILDBOSS_ERROR_NOCHALLENGER"), global::model.TxtConstants.TXT_CONFIRM, string.Empty, null, null, null, 1);
        }
        else if (ex == GameExceptionType.GuildBossIsNotDead)
        {
            MessageBoxManager.getInstance().Choose(global::model.TxtConstants.TXT_ATTENTION, LanguageCache.Get("TXT_GUILDBOSS_ERROR_NOTDEAD"), global::model.TxtConstants.TXT_CONFIRM, string.Empty, null, null, null, 1);
        }
        else if (ex == GameExceptionType.GuildBossIsDead)
        {
            MessageBoxManager.getInstance().Choose(global::model.TxtConstants.TXT_ATTENTION, LanguageCache.Get("TXT_GUILDBOSS_ERROR_DEAD"), global::model.TxtConstants.TXT_CONFIRM, string.Empty, null, null, null, 1);
        }
        else if (ex == GameExceptionType.GuildGamerHasNoPermission)
        {
            MessageBoxManager.getInstance().Choose(global::model.TxtConstants.TXT_ATTENTION, LanguageCache.Get("TXT_GUILD_ERROR_OPFORBIDEN"), global::model.TxtConstants.TXT_CONFIRM, string.Empty, null, null, null, 1);
        }
        else if (ex == GameExceptionType.GuildNoLikeMoney)
        {
            MessageBoxManager.getInstance().Choose(global::model.TxtConstants.TXT_ATTENTION, LanguageCache.Get("TXT_GUILD_ERROR_NOWORSHIPREWARD"), global::model.TxtConstants.TXT_CONFIRM, string.Empty, null, null, null, 1);
        }
        else if (ex == GameExceptionType.GuildTargetInLikeList)
        {
            MessageBoxManager.getInstance().Choose(global::model.TxtConstants.TXT_ATTENTION, LanguageCache.Get("TXT_GUILD_ERROR_ALREADYWORSHIP"), global::model.TxtConstants.TXT_CONFIRM, string.Empty, null, null, null, 1);
        }
        else if (ex == GameExceptionType.CannotLikeYourSelf)
        {
            MessageBoxManager.getInstance().Choose(global::model.TxtConstants.TXT_ATTENTION, LanguageCache.Get("TXT_GUILD_ERROR_SELFWORSHIP"), global::model.TxtConstants.TXT_CONFIRM, string.Empty, null, null, null, 1);
        }
        else if (ex == GameExceptionType.GuildGamerLevelIsTooLow)
        {
            MessageBoxManager.getInstance().Choose(global::model.TxtConstants.TXT_ATTENTION, LanguageCache.Get("TXT_GUILD_ERROR_LOWLEVEL"), global::model.TxtConstants.TXT_CONFIRM, string.Empty, null, null, null, 1);
        }
        else if (ex == GameExceptionType.GuildLikeTimesIsMax)
        {
            MessageBoxManager.getInstance().Choose(global::model.TxtConstants.TXT_ATTENTION, LanguageCache.Get("TXT_GUILD_ERROR_LIKETIMEMAX"), global::model.TxtConstants.TXT_CONFIRM, string.Empty, null, null, null, 1);
        }
        else if (ex == GameExceptionType.GuildIsNotExits)
        {
            MessageBoxManager.getInstance().Choose(global::model.TxtConstants.TXT_ATTENTION, LanguageCache.Get("TXT_GUILD_ERROR_GUILDNOTEXIST"), global::model.TxtConstants.TXT_CONFIRM, string.Empty, null, null, null, 1);
        }
        else if (ex == GameExceptionType.GamerIsInGuild)
        {
            MessageBoxManager.getInstance().Choose(global::model.TxtConstants.TXT_ATTENTION, LanguageCache.Get("TXT_GUILD_ERROR_ALREADYINGUILD"), global::model.TxtConstants.TXT_CONFIRM, string.Empty, null, null, null, 1);
        }
        else if (ex == GameExceptionType.GuildAlreadyHasGamerApply)
        {
            MessageBoxManager.getInstance().Choose(global::model.TxtConstants.TXT_ATTENTION, LanguageCache.Get("TXT_GUILD_ERROR_ALREADYREQUEST"), global::model.TxtConstants.TXT_CONFIRM, string.Empty, null, null, null, 1);
        }
        else if (ex == GameExceptionType.GamerNotInGuild)
        {
            MessageBoxManager.getInstance().Choose(global::model.TxtConstants.TXT_ATTENTION, LanguageCache.Get("TXT_GUILD_ERROR_NOTINGUILD"), global::model.TxtConstants.TXT_CONFIRM, string.Empty, null, null, null, 1);
        }
        else if (ex == GameExceptionType.GuildGamerIsLeader)
        {
            MessageBoxManager.getInstance().Choose(global::model.TxtConstants.TXT_ATTENTION, LanguageCache.Get("TXT_GUILD_ERROR_LEADERCANNTQUIT"), global::model.TxtConstants.TXT_CONFIRM, string.Empty, null, null, null, 1);
        }
        else if (ex == GameExceptionType.GuildGamerApplyExpired)
        {
            MessageBoxManager.getInstance().Choose(global::model.TxtConstants.TXT_ATTENTION, LanguageCache.Get("TXT_GUILD_ERROR_REQUESTNOTEXIST"), global::model.TxtConstants.TXT_CONFIRM, string.Empty, null, null, null, 1);
        }
        else if (ex == GameExceptionType.GuildGamerNumberMax)
        {
            MessageBoxManager.getInstance().Choose(global::model.TxtConstants.TXT_ATTENTION, LanguageCache.Get("TXT_GUILD_ERROR_MEMBERMAX"), global::model.TxtConstants.TXT_CONFIRM, string.Empty, null, null, null, 1);
        }
        else if (ex == GameExceptionType.GuildNameInvalid)
        {
            MessageBoxManager.getInstance().Choose(global::model.TxtConstants.TXT_ATTENTION, LanguageCache.Get("TXT_GUILD_ERROR_NAMESENSITIVE"), global::model.TxtConstants.TXT_CONFIRM, string.Empty, null, null, null, 1);
        }
        else if (ex == GameExceptionType.GuildNameHasExits)
        {
            MessageBoxManager.getInstance().Choose(global::model.TxtConstants.TXT_ATTENTION, LanguageCache.Get("TXT_GUILD_ERROR_NAMESAME"), global::model.TxtConstants.TXT_CONFIRM, string.Empty, null, null, null, 1);
        }
        else if (ex == GameExceptionType.GuildRequestNumberMax)
        {
            MessageBoxManager.getInstance().Choose(global::model.TxtConstants.TXT_ATTENTION, LanguageCache.Get("TXT_GUILD_ERROR_REQUESTMAX"), global::model.TxtConstants.TXT_CONFIRM, string.Empty, null, null, null, 1);
        }
        else if (ex == GameExceptionType.GuildQuitTimeIsTooShort)
        {
            MessageBoxManager.getInstance().Choose(global::model.TxtConstants.TXT_ATTENTION, LanguageCache.Get("TXT_GUILD_ERROR_LIMITTIME"), global::model.TxtConstants.TXT_CONFIRM, string.Empty, null, null, null, 1);
        }
        else if (ex == GameExceptionType.GuildHasNoTargetGamer)
        {
            MessageBoxManager.getInstance().Choose(global::model.TxtConstants.TXT_ATTENTION, LanguageCache.Get("TXT_GUILD_ERROR_TARGETNOTEXIST"), global::model.TxtConstants.TXT_CONFIRM, string.Empty, null, null, null, 1);
        }
        else if (ex == GameExceptionType.ServerOffline)
        {
            // The dialog's confirm callback quits the application, so this error ends the session
            // once acknowledged.
            MessageBoxManager.getInstance().Choose(global::model.TxtConstants.TXT_ATTENTION, global::model.TxtConstants.TXT_SERVERINVALID, global::model.TxtConstants.TXT_CONFIRM, string.Empty, delegate(object[] args)
            {
                Application.Quit();
            }, null, null,1);

        }
        else if (ex == GameExceptionType.CreateGamerGamerNameExists)
        {
            MessageBoxManager.getInstance().Choose(global::model.TxtConstants.TXT_ATTENTION, LanguageCache.Get("TXT_ERROR_NAMESAME"),
                global::model.TxtConstants.TXT_CONFIRM, string.Empty, null, null, null, 1);
        }
        else if (ex == GameExceptionType.CreateGamerInvalidGamerNameLength)
        {
            MessageBoxManager.getInstance().Choose(global::model.TxtConstants.TXT_ATTENTION, LanguageCache.Get("TXT_ERROR_NAMELENGTH"),
                global::model.TxtConstants.TXT_CONFIRM, string.Empty, null, null, null, 1);
        }
        else if (ex == GameExceptionType.CreateGamerSensityName)
        {
            MessageBoxManager.getInstance().Choose(global::model.TxtConstants.TXT_ATTENTION, LanguageCache.Get("TXT_ERROR_NAMESENSITIVEH"),
                global::model.TxtConstants.TXT_CONFIRM, string.Empty, null, null, null, 1);
        }
        else if (ex == GameExceptionType.ServerNotEnableRegister)
        {
			MessageBoxManager.getInstance().Choose(global::model.TxtConstants.TXT_ATTENTION, global::model.TxtConstants.TXT_CANNOTREGIST,global::model.TxtConstants.TXT_CONFIRM, string.Empty, null, null, null, 1);
        }
        else if (ex == GameExceptionType.QuestHasAlreadyCompleted)
        {
            // Str slot 0 holds the quest source id here; Convert.ToInt32 throws FormatException
            // for non-numeric text and returns 0 for null.
            int id = Convert.ToInt32( msg10 );

            // Removes every cached quest with that source id, so duplicate entries are all
            // dropped.
            LocalCache.Gamer.QuestList.RemoveAll(q => q.SourceID == id);
        }
        else if (ex == GameExceptionType.GamerCDKeyHasUsed)
        {
            MessageBoxManager.getInstance().Choose(global::model.TxtConstants.TXT_ATTENTION, LanguageCache.Get("TXT_CDKEYUSED"),
                global::model.TxtConstants.TXT_CONFIRM, string.Empty, null, null, null, 1);
        }
        else if (ex == GameExceptionType.GamerCDKeyIsInvalid)
        {
            MessageBoxManager.getInstance().Choose(global::model.TxtConstants.TXT_ATTENTION, LanguageCache.Get("TXT_CDKEYINVALID"),
                global::model.TxtConstants.TXT_CONFIRM, string.Empty, null, null, null, 1);
        }
        else if (ex == GameExceptionType.RewardTotalNumberMax)
        {
			MessageBoxManager.getInstance().Choose(global::model.TxtConstants.TXT_ATTENTION, LanguageCache.Get("TXT_REWARDTOTALMAX"),
                global::model.TxtConstants.TXT_CONFIRM, string.Empty, null, null, null, 1);
                
        }
        else if (ex == GameExceptionType.GamerOnlineRewardIsNotReady)
        {
            // Str slot 0 holds a time value here, parsed the same way as the quest id above.
            int time = Convert.ToInt32(msg10);           
           
            GameEvent evt = new GameEvent();
            // Sends the difference from the cached next-reward time, e.g. NextOnlineRewardTime 600
            // and a parsed 450 send 150.
            evt.addArgs( LocalCache.Gamer.NextOnlineRewardTime - time );
            ClientNotifier.Instance().NotifyAll(NotifyType.RefreshOnlineRewardTime, evt);
        }
        else if (ex == GameExceptionType.QuestIsNotFound ||
            ex == GameExceptionType.Unknown ||
            ex == GameExceptionType.HeroIsFull)
        {

            // These three codes share a data-out-of-sync dialog whose confirm callback signs out
            // of the SDK.
            MessageBoxManager.getInstance().Choose(global::model.TxtConstants.TXT_ERROR, global::model.TxtConstants.TXT_DATAUNSYNC,
                global::model.TxtConstants.TXT_CONFIRM, string.Empty, delegate(object[] args) { SDK.Logout(); }, null, null, 1);
        }
        else if(ex == GameExceptionType.GamerSignAlready)
		{

		}
        else if(ex == GameExceptionType.PassportRegisterSuccess)
        {
            // Passes a null message, so RegistSuccess must not read from its argument on this
            // path.
            GamerDispatcher.RegistSuccess(null);
        }
        else if (ex == GameExceptionType.PassportRegisterError)
        {
            MessageBoxManager.getInstance().Choose(global::model.TxtConstants.TXT_ERROR, global::model.TxtConstants.TXT_REG_DUPLICATEUSERNAME,
                global::model.TxtConstants.TXT_CONFIRM, string.Empty, null, null, null, 1);
        }
        else if (ex == GameExceptionType.ChatInvalidTarget)
        {
            MessageBoxManager.getInstance().Choose(global::model.TxtConstants.TXT_ATTENTION, LanguageCache.Get("TXT_ERROR_INBLACKLIST"),
                global::model.TxtConstants.TXT_CONFIRM, string.Empty, null, null, null, 1);
        }
        else if (ex == GameExceptionType.TargetIsNotOnline)
        {
            MessageBoxManager.getInstance().Choose(global::model.TxtConstants.TXT_ATTENTION, global::model.TxtConstants.TXT_CHAT_WARINING_OFFLINE,
                global::model.TxtConstants.TXT_CONFIRM, string.Empty, null, null, null, 1);
		}
        else
        {

            

            // Every code not matched above reaches this branch.
            Debug.LogError("Server Error: " + ex.ToString() + " " + msg10);

			string cont = string.Empty;
			
			// Shows the code in lowercase hexadecimal, e.g. 255 becomes "ff".
			cont = Convert.ToString((int)ex, 16);
			
			// The text key is "Exception_" plus the enum name; for a value not defined in the
			// enum, ToString yields the number, e.g. "Exception_999".
			string heh = LanguageCache.Get("Exception_" + ex.ToString());
			
			// The dialog body is the error-code label, the hex code, a newline and then the
			// localized text.
			MessageBoxManager.getInstance().Choose(global::model.TxtConstants.TXT_ERROR,
			                                             	global::model.TxtConstants.TXT_ERRORCODE + cont + "\n" + heh,
			                                             	global::model.TxtConstants.TXT_CONFIRM, string.Empty, null, null, null, 1);
            
        }
    }

	public static void InvalidPassport( Message msg )
	{
        // Handles the same way as Relogin: logs the error and broadcasts Relogin with no
        // arguments.
        Debug.LogError("Invalid Passport");

        ClientNotifier.Instance().NotifyAll(NotifyType.Relogin, null);
    }

	public static void SetChargeAPI(Message msg)
	{
	}
}
}
