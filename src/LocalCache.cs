/*
 * Static fields that hold session-wide client data: the logged-in gamer, server info, ranking
 * lists, mail, announcements, campaign entries, special activities, battle data and chat messages.
 * Every field is shared by any code that touches it, and the lists start empty rather than null.
 */
using System.Collections.Generic;
using CYMEZO.Game;


public static class LocalCache
{
    /// <summary>
    /// Stays null until assigned elsewhere; ClientModule.Update offers its timeout reconnect dialog
    /// only when this is non-null.
    /// </summary>
    public static LocalGamer Gamer;
    
    public static ServerInfo Server = new ServerInfo();

    public static List<LevelLadder> LevelLadderList = new List<LevelLadder>();

    public static List<StrengthLadder> StrengthLadderList = new List<StrengthLadder>();

    public static List<ArenaGamerDisplay> ArenaRankList = new List<ArenaGamerDisplay>();

    /// <summary>
    /// Charge and consume rankings reuse the LevelLadder element type.
    /// </summary>
    public static List<LevelLadder> ChargeLadderList = new List<LevelLadder>();

    public static List<LevelLadder> ConsumeLadderList = new List<LevelLadder>();

    public static List<SystemMail> MailList = new List<SystemMail>();

    public static List<Announcement> AnnouncementList = new List<Announcement>();

    public static List<CampaignEntry> CampaignEntryList = new List<CampaignEntry>();

    public static List<SpecialActivity> SpecialActivityList = new List<SpecialActivity>();

    public static int serverID;

    public static COTK.Models.BattleData battleData;

    /// <summary>
    /// Chat history per channel, keyed by a string channel name; whispers are kept separately
    /// below.
    /// </summary>
    public static Dictionary<string, List<ChatMessage>> ChannelMessageTable = new Dictionary<string, List<ChatMessage>>();
    public static List<ChatMessage> WhisperMessageList = new List<ChatMessage>();
}
