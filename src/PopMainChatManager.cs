/*
 * Runs the chat popup, which has world, private and guild tabs. onInstantiated wires the buttons
 * and binds to ClientNotifier, then shows the world tab. Switching tabs through showList sends a
 * server query and starts the waiting indicator. The reply event stops the indicator, and if the
 * reply matches the visible tab, initList rebuilds the list. initList filters out blacklisted
 * senders and orders the messages by time, and transToGameobject fills the rows recycled by
 * RecycleList. Sending checks a cooldown, the text length and the daily free quota. Clicking a row
 * opens a popup that sets chatPlayer, the target for private chat and blacklisting.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using COTK;
using model;
using model.hero;
using CYMEZO.Game;
using CYMEZO.UIData;
using utils;
using DrasaNia.Framework;
using CYMEZO;
using COTK.Controllers;
using COTK.Utils;

public class PopMainChatManager : PopManager
{
    protected const string UI_PREFAB = "PopMainChatMenu";
    protected RecycleList itemList;
    protected PopMainChatMenu menu;
    protected GameObject window;
    protected OnEvent itemCallBack;
    /// <summary>
    /// Indices into UIRefrence.objs on each row prefab; the order must match the prefab's object
    /// list.
    /// </summary>
    private static readonly int ITEM_NAME = 0;
    private static readonly int ITEM_DESC = 1;
    private static readonly int ITEM_POS = 2;
    private static readonly int ITEM_RES = 3;
    private static readonly int ITEM_IMGRES = 4;
    private static readonly int ITEM_TIME = 5;
    private static readonly int ITEM_SEND = 6;

    /// <summary>
    /// onTabClick parses the tab button's string arg into one of these values.
    /// </summary>
    private static readonly int TAB_ALL = 0;
    private static readonly int TAB_PRIVATE = 1;
    private static readonly int TAB_GUILD = 2;

    private int currentTabIndex = TAB_ALL;
    /// <summary>
    /// Time.time of the last send request, read by the cooldown check; it starts at 0, so the first
    /// send is blocked only very early in the session.
    /// </summary>
    private float lastSendTime = 0;

    /// <summary>
    /// The player picked from a message through the row popup. It is the private-chat target, and
    /// it is also set when blacklisting.
    /// </summary>
    private ChatMessage chatPlayer = null;
    /// <summary>
    /// Hero head objects placed on rows, each recorded once.
    /// </summary>
    private List<GameObject> cachedHead = new List<GameObject>();

    private void onOpenCompleted(GameObject go)
    {

    }

    private void onInstantiated(GameObject window)
    {
        this.window = window;
        if (this.window != null)
        {
            menu = this.window.GetComponent<PopMainChatMenu>();
            itemList = this.window.GetComponentInChildren<RecycleList>();

            menu.registerItemButton(onItemClick);
            menu.registerCloseButton(close);
            menu.registerTabButton(onTabClick);
            menu.registerAllSendButton(onAllSendClick);
            menu.registerPrivateSendButton(onPrivateSendClick);
            menu.registerGuildSendButton(onGuildSendClick);

            // Bound before showList so the reply to the first world query reaches
            // QueryMessageDone.
            ClientNotifier.Instance().Bind<PopMainChatManager>(this);
            initData();
            showList(currentTabIndex);
        }
    }

    private void initData()
    {
        if (menu != null)
        {
            menu.inputAll.OnInvalid = OnInValidInput;
            menu.inputGuild.OnInvalid = OnInValidInput;
            menu.inputPrivate.OnInvalid = OnInValidInput;
            // The 100-character input limit matches the upper length bound in
            // checkChatMessegeValid; input past the limit triggers the too-long tip.
            menu.inputAll.characterLimit = 100;
            menu.inputGuild.characterLimit = 100;
            menu.inputPrivate.characterLimit = 100;
            menu.setAllCost("" + CYMEZO.Game.GlobalVar.SendMessagePrice);

            // The remaining count is the VIP maximum minus today's uses; e.g. a maximum of 5 with
            // 2 used displays "(3)".
            int maxTimes = Calculation.Instance().GetMaxDailyChatTimes(LocalCache.Gamer.VIPLevel);

            // 今日剩余聊天数量显示
            menu.setChatTimes("(" + (maxTimes - LocalCache.Gamer.DailyChatTimes) + ")");

            // 免费聊天开启或关闭
            if (LocalCache.Gamer.DailyChatTimes >= maxTimes)
            {
                // Once the free quota is used up, the priced indicator showing SendMessagePrice
                // replaces the free one; onAllSendClick applies the same threshold.
                menu.chatFree.SetActive(false);
                menu.chatCost.SetActive(true);
            }
            else
            {
                menu.chatFree.SetActive(true);
                menu.chatCost.SetActive(false);
            }
            // The private tab's name label follows chatPlayer and is blank until a target is
            // picked.
            if (chatPlayer != null)
            {
                menu.setPrivateName(chatPlayer.GamerName);
            }
            else
            {
                menu.setPrivateName(string.Empty);
            }
        }
    }
    private void OnInValidInput()
    {
        TipsManager.GetInstance().ShowTips(TxtConstants.TXT_CHAT_WARINING_LONG);
    }

    private void initList()
    {
        if (menu != null)
        {
            // The list is hidden before rebuilding, and each branch re-activates it after setting
            // the row factory.
            itemList.gameObject.SetActive(false);
            if (currentTabIndex == TAB_ALL)
            {
                itemList.gameObject.SetActive(true);
                itemList.setTransformFunction(new CacheSelector(transToGameobject));
                // The channel is copied, then messages from blacklisted senders are dropped, then
                // the rest is sorted by CreateTime with the comparator's flag set to true.
                List<ChatMessage> list = LocalCache.ChannelMessageTable[GlobalVar.ChannelWorld].ToList();
                list = list.FindAll((m) => { return !LocalCache.Gamer.BlackList.Has((b) => { return b.GamerID == m.GamerID; }); }).ToList();
                list.Sort(new SortComparator<ChatMessage, DateTime>((q) => { return q.CreateTime; }, true));
                itemList.setContent(list);
            }
            else if (currentTabIndex == TAB_PRIVATE)
            {
                itemList.gameObject.SetActive(true);
                itemList.setTransformFunction(new CacheSelector(transToGameobject));
                List<ChatMessage> list = LocalCache.WhisperMessageList.ToList();
                list = list.FindAll((m) => { return !LocalCache.Gamer.BlackList.Has((b) => { return b.GamerID == m.GamerID; }); }).ToList();
                list.Sort(new SortComparator<ChatMessage, DateTime>((q) => { return q.CreateTime; }, true));
                itemList.setContent(list);

                // Opening the private tab records the latest whisper as seen and tells the main UI
                // to update its whisper indicator.
                UIDataManager.getInstance().updateLastPrivateChat();
                //更新私聊主界面图标
                ClientNotifier.Instance().NotifyAll(NotifyType.WhisperListCheckerUpdate, null);
            }
            else if (currentTabIndex == TAB_GUILD)
            {
                itemList.gameObject.SetActive(true);
                itemList.setTransformFunction(new CacheSelector(transToGameobject));
                // The guild channel key is the ChannelGuild format filled with the guild ID; the
                // key stays empty when the player has no guild.
                string key = string.Empty;
                if (LocalCache.Gamer.GuildData.HasGuild)
                {
                    key = string.Format(GlobalVar.ChannelGuild, LocalCache.Gamer.GuildData.GuildID.ToString());
                }
                List<ChatMessage> list = LocalCache.ChannelMessageTable[key].ToList();
                list = list.FindAll((m) => { return !LocalCache.Gamer.BlackList.Has((b) => { return b.GamerID == m.GamerID; }); }).ToList();
                list.Sort(new SortComparator<ChatMessage, DateTime>((q) => { return q.CreateTime; }, true));
                itemList.setContent(list);
            }
            else
            {
                // Any other tab index shows the world channel as stored, without filtering or
                // sorting.
                itemList.gameObject.SetActive(true);
                itemList.setTransformFunction(new CacheSelector(transToGameobject));
                itemList.setContent(LocalCache.ChannelMessageTable[GlobalVar.ChannelWorld]);
            }
        }
    }

    /// <summary>
    /// Row factory for RecycleList. It takes a pooled row from caches[0], fills it from a
    /// ChatMessage and returns it. It returns null when obj is not a ChatMessage or the pool is
    /// empty, and always reports cache index 0.
    /// </summary>
    protected GameObject transToGameobject(object obj, Queue<GameObject>[] caches, out int cacheIdx)
    {
        cacheIdx = 0;
        if (obj is ChatMessage)
        {
            cacheIdx = 0;
            Queue<GameObject> cache = caches[0];
            {
                if (cache.Count > 0)
                {
                    GameObject father = cache.Dequeue();
                    ChatMessage item = (ChatMessage)obj;
                    // The row button carries the sender's GamerID as a string; onItemClick parses
                    // it back into a Guid.
                    father.GetComponent<UIButtonMessageWithArg>().args = "" + item.GamerID;
                    UIRefrence refrence = father.GetComponent<UIRefrence>();

                    // In the private tab, the player's own sent whispers show the send marker and
                    // hide the level icon and head slot.
                    if (item.IsSend && currentTabIndex == TAB_PRIVATE)
                    {
                        refrence.objs[ITEM_SEND].SetActive(true);
                        refrence.objs[ITEM_IMGRES].SetActive(false);
                        refrence.objs[ITEM_POS].SetActive(false);
                    }
                    else
                    {
                        refrence.objs[ITEM_SEND].SetActive(false);
                        refrence.objs[ITEM_IMGRES].SetActive(true);
                        refrence.objs[ITEM_POS].SetActive(true);
                    }

                    refrence.objs[ITEM_NAME].GetComponent<UILabel>().text = item.GamerName;

                    // Line breaks are stripped so every message shows on one line.
                    string content = item.Content.Replace("\n", string.Empty);
                    content = content.Replace("\r", string.Empty);

                    refrence.objs[ITEM_DESC].GetComponent<UILabel>().text = content;
                    refrence.objs[ITEM_RES].GetComponent<UILabel>().text = "" + item.Level;

                    refrence.objs[ITEM_TIME].GetComponent<UILabel>().text = item.CreateTime.ToShortTimeString();

                    //消息图标中为配合表情，存储了英雄ID
                    int heroID = 1;
                    if (item.Avatar != null && !item.Avatar.Equals(string.Empty))
                    {
                        heroID = int.Parse(item.Avatar);
                    }
                    HeroContainer heroContainer = HeroUtils.convertToHeroContainer(heroID);

                    HeroHeadComponent cpt = null;

                    // The head slot is shrunk to 0.7, so a newly taken head is reset to unit local
                    // scale at the slot's origin.
                    refrence.objs[ITEM_POS].transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);

                    List<HeroHeadComponent.HeroHeadPart> parts = new List<HeroHeadComponent.HeroHeadPart>();
                    parts.Add(HeroHeadComponent.HeroHeadPart.commonBG);
                    // A recycled row already holds a head under the slot and only gets new data; a
                    // fresh row takes one from ComponentCache.
                    if (refrence.objs[ITEM_POS].transform.childCount > 0)
                    {
                        Transform t = refrence.objs[ITEM_POS].transform.GetChild(0);
                        cpt = t.GetComponent<HeroHeadComponent>();
                        cpt.setHeadWithArgs(heroContainer, parts);
                    }
                    else
                    {
                        cpt = ComponentCache.GetInstance().Take<HeroHeadComponent>(refrence.objs[ITEM_POS]);
                        cpt.transform.localPosition = Vector3.zero;
                        cpt.transform.localScale = Vector3.one;
                        cpt.setHeadWithArgs(heroContainer, parts); ;
                    }

                    // Recycled rows return the same head repeatedly, so the Contains check keeps
                    // each head listed once.
                    if (!cachedHead.Contains(cpt.gameObject))
                    {
                        cachedHead.Add(cpt.gameObject);
                    }

                    return father;
                }
            }
        }
        return null;
    }

    private void onTabClick(object arg)
    {
        if (arg == null)
        {
            return;
        }
        // The arg must be a numeric string; clicking the tab already shown does nothing, so no
        // duplicate query is sent.
        int index = int.Parse((string)arg);
        if (index == currentTabIndex)
        {
            return;
        }
        showList(index);
    }

    private void showList(int index)
    {
        //需要先加入公会才能查看公会聊天
        if (index == TAB_GUILD && !LocalCache.Gamer.GuildData.HasGuild)
        {
            // Without a guild the tip appears and the previous tab stays visible and current.
            TipsManager.GetInstance().ShowTips(LanguageCache.Get("TXT_GUILD_ERROR_NEEDGUILD"));
            return;
        }
        else
        {
            // The tab switches at once, while the rows are rebuilt only when the reply event
            // arrives in QueryMessageDone or QueryWhisperDone.
            currentTabIndex = index;
            menu.showTab(index);
            // 请求列表数据时同时显示箭头窗口
            if (index == TAB_ALL)
            {
                WaitingManager.getInstance().StartConnecting();
                DataSender.QueryMessageList(GlobalVar.ChannelWorld);
            }
            else if (index == TAB_GUILD)
            {
                //需要先加入公会才能查看公会聊天
                if (!LocalCache.Gamer.GuildData.HasGuild)
                {
                    TipsManager.GetInstance().ShowTips(LanguageCache.Get("TXT_GUILD_ERROR_NEEDGUILD"));
                    return;
                }
                WaitingManager.getInstance().StartConnecting();
                DataSender.QueryMessageList(string.Format(GlobalVar.ChannelGuild, LocalCache.Gamer.GuildData.GuildID.ToString()));
            }
            else if (index == TAB_PRIVATE)
            {
                WaitingManager.getInstance().StartConnecting();
                DataSender.QueryWhisperList();
            }
            else
            {
                // An unknown index builds from the cache with no server query.
                initList();
            }
        }
    }

    [Observer(NotifyType.MessageListUpdate)]
    public void QueryMessageDone(GameEvent evt)
    {
        // The indicator stops for any channel's reply, even one the visible tab ignores.
        WaitingManager.getInstance().StopConnecting();
        string channel = (string)evt.getArgs()[0];
        string guildChannel = string.Empty;
        if (LocalCache.Gamer.GuildData.HasGuild)
        {
            guildChannel = string.Format(GlobalVar.ChannelGuild, LocalCache.Gamer.GuildData.GuildID.ToString());
        }
        // Rebuilds only when the reply matches the visible tab; e.g. a world reply that arrives
        // after switching to guild only stops the indicator.
        if (channel.Equals(guildChannel) && currentTabIndex == TAB_GUILD)
        {
            initList();
        }
        else if (channel.Equals(GlobalVar.ChannelWorld) && currentTabIndex == TAB_ALL)
        {
            initList();
        }
    }

    [Observer(NotifyType.WhisperListUpdate)]
    public void QueryWhisperDone(GameEvent evt)
    {
        WaitingManager.getInstance().StopConnecting();
        if (currentTabIndex == TAB_PRIVATE)
        {
            initList();
        }
    }
    [Observer(NotifyType.DailyChatTimesUpdate)]
    public void ChatTimesUpdateDone(GameEvent evt)
    {
        // Keeps the remaining-count label and the free or priced indicator current after a send.
        initData();
    }

    private bool checkChatMessegeValid(string txt)
    {
        //冷却不够则不让发送
        if (Time.time - lastSendTime < (GlobalVar.ChatMessageInterval + 1))
        {
            // The cooldown is one second longer than ChatMessageInterval; with an interval of 5,
            // sends must be at least 6 seconds apart.
            TipsManager.GetInstance().ShowTips(TxtConstants.TXT_CHAT_WARINING_FAST);
            return false;
        }
        //空白则不让发送
        int length = TextUtil.getStringLength(txt);
        // Lengths from TextUtil.getStringLength between 1 and 100 pass, so empty input is
        // rejected.
        if (length < 1 || length > 100)
        {
            TipsManager.GetInstance().ShowTips(TxtConstants.TXT_CHAT_WARINING_LONG);
            return false;
        }
        // Text starting with a slash is refused with the invalid-input tip.
        if (txt.StartsWith("/"))
        {
            TipsManager.GetInstance().ShowTips(TxtConstants.TXT_CHAT_WARINING_INVALID);
            return false;
        }
        if (txt.Contains("\n") || txt.Contains("\r"))
        {
            txt.Replace("\n", string.Empty);
            txt.Replace("\r", string.Empty);
        }
        return true;
    }

    private void onAllSendClick(object arg)
    {
        if (!checkChatMessegeValid(menu.inputAll.value))
        {
            return;
        }

        // send becomes true when free uses remain, or else when checkHaveEnoughResource confirms
        // enough premium currency for SendMessagePrice.
        bool send = false;
        int maxTimes = Calculation.Instance().GetMaxDailyChatTimes(LocalCache.Gamer.VIPLevel);

        //判断是否能免费发送
        if (LocalCache.Gamer.DailyChatTimes >= maxTimes)
        {
            //元宝不够则不让发送
            if (UIDataManager.getInstance().getMainMenu().checkHaveEnoughResource(CYMEZO.Game.GlobalVar.SendMessagePrice, CYMEZO.Game.GameValueType.RMB, true))
            {
                send = true;
            }
        }
        else
        {
            send = true;
        }

        if (send)
        {
            WaitingManager.getInstance().StartConnecting();
            // The input is cleared and the cooldown starts as soon as the request is sent, not
            // when a reply arrives.
            DataSender.SendMessage(GlobalVar.ChannelWorld, menu.inputAll.value);
            menu.inputAll.value = string.Empty;
            lastSendTime = Time.time;
        }
    }

    private void onGuildSendClick(object arg)
    {
        //需要先加入公会才能发送公会数据
        if (!LocalCache.Gamer.GuildData.HasGuild)
        {
            TipsManager.GetInstance().ShowTips(LanguageCache.Get("TXT_GUILD_ERROR_NEEDGUILD"));
            return;
        }

        if (!checkChatMessegeValid(menu.inputGuild.value))
        {
            return;
        }

        if (true)
        {
            WaitingManager.getInstance().StartConnecting();
            // Guild messages skip the daily quota and price check; only guild membership and the
            // text checks apply.
            DataSender.SendMessage(string.Format(GlobalVar.ChannelGuild, LocalCache.Gamer.GuildData.GuildID.ToString()), menu.inputGuild.value);
            menu.inputGuild.value = string.Empty;
            lastSendTime = Time.time;
        }
    }

    private void onPrivateSendClick(object arg)
    {
        // A private send needs a non-null button arg and a target chosen through onPrivateChat;
        // otherwise the lock tip shows.
        if (arg != null)
        {
            if (chatPlayer == null)
            {
                TipsManager.GetInstance().ShowTips(TxtConstants.TXT_CHAT_WARINING_LOCK);

                return;
            }

            if (!checkChatMessegeValid(menu.inputPrivate.value))
            {
                return;
            }
            Guid target = chatPlayer.GamerID;

            WaitingManager.getInstance().StartConnecting();
            DataSender.ChatToFriend(target, menu.inputPrivate.value);
            menu.inputPrivate.value = string.Empty;
            lastSendTime = Time.time;
        }
    }

    private void onItemClick(object arg)
    {
        if (arg != null)
        {
            string id = (string)arg;

            // new Guid throws on a malformed string; the arg comes from the row button set in
            // transToGameobject.
            Guid gamerID = new Guid(id);
            // Blacklisted senders and the player's own messages are refused before any lookup.
            if (LocalCache.Gamer.BlackList.Has((s) => { return s.GamerID == gamerID; }))
            {
                TipsManager.GetInstance().ShowTips(TxtConstants.TXT_CHAT_WARINING_BLACK);
                return;
            }

            if (gamerID == LocalCache.Gamer.GamerID)
            {
                TipsManager.GetInstance().ShowTips(TxtConstants.TXT_CHAT_WARINING_SELF);
                return;
            }

            // Finds the first message from that gamer in the list for the visible tab, and nothing
            // happens if none is found.
            ChatMessage item = null;
            if (currentTabIndex == TAB_PRIVATE)
            {
                item = LocalCache.WhisperMessageList.Find((c) => { return c.GamerID == gamerID; });
            }
            else if (currentTabIndex == TAB_GUILD)
            {
                string guildChannel = string.Empty;
                if (LocalCache.Gamer.GuildData.HasGuild)
                {
                    guildChannel = string.Format(GlobalVar.ChannelGuild, LocalCache.Gamer.GuildData.GuildID.ToString());
                }
                item = LocalCache.ChannelMessageTable[guildChannel].Find((c) => { return c.GamerID == gamerID; });
            }
            else
            {
                item = LocalCache.ChannelMessageTable[GlobalVar.ChannelWorld].Find((c) => { return c.GamerID == gamerID; });
            }

            if (item == null)
            {
                return;
            }

            // The popup receives the message, the chat and blacklist callbacks, then two captions;
            // both callbacks cast their arg to ChatMessage.
            List<object> list = new List<object>();
            list.Add(item);
            list.Add(new OnEvent(onPrivateChat));
            list.Add(new OnEvent(onBlackList));

            list.Add(TxtConstants.TXT_CHAT_TOCHAT);
            list.Add(TxtConstants.TXT_CHAT_TOBLACKLIST);

            MainUIManager.getInstence().createPopWindows("prefabs/menuControl/PopMainChatSingleControl", list, false, false);
        }
    }

    private void onPrivateChat(object arg)
    {
        if (arg != null)
        {
            // Choosing a target refreshes the name label, and from the world or guild tab it
            // switches to private, which sends the whisper query.
            chatPlayer = (ChatMessage)arg;
            if (chatPlayer != null)
            {
                initData();
                if (currentTabIndex == TAB_ALL || currentTabIndex == TAB_GUILD)
                {
                    currentTabIndex = TAB_PRIVATE;
                    showList(currentTabIndex);
                }
            }
        }
    }

    private void onBlackList(object arg)
    {
        if (arg != null)
        {
            // Blacklisting also makes this player the private-chat target.
            chatPlayer = (ChatMessage)arg;
            if (chatPlayer != null)
            {
                WaitingManager.getInstance().StartConnecting();
                DataSender.AddBlackList(chatPlayer.GamerID);
            }
        }
    }

    [Observer(NotifyType.BlackListUpdate)]
    public void addBlackList(GameEvent evt)
    {
        // The list is not rebuilt here, so the blocked player's rows stay until the next initList.
        WaitingManager.getInstance().StopConnecting();
        TipsManager.GetInstance().ShowTips(TxtConstants.TXT_CHAT_WARINING_BLACK);
    }

    public override void open(object arg)
    {
        UIManager.getInstance().openUI(UI_PREFAB, onOpenCompleted, onInstantiated, anchor);
    }

    public override void destory(object arg)
    {
        // Unbinding first stops reply events from reaching handlers that use menu during teardown.
        ClientNotifier.Instance().Unbind<PopMainChatManager>(this);
        if (menu != null)
        {
            menu.close();
        }
        GameObject.Destroy(gameObject);
    }
}
