/*
 * Drives a leaderboard popup with six tabs, each backed by its own list. open stores the click
 * callback, the arena list and the starting tab, then asks UIManager to build the prefab;
 * onInstantiated wires the menu's tab, row and close events and calls showList. For server-backed
 * tabs, showList binds this panel to ClientNotifier, shows the waiting indicator and sends a
 * query; the matching Observer method unbinds, copies the cached list and calls initList. The
 * arena tab goes straight to initList with the list given to open. initList picks a row builder,
 * feeds the rows to the RecycleList and fills the player's own row through initSelfData, and a
 * clicked row becomes a payload for the stored callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using model;
using DrasaNia.Framework;
using utils;
using ui;
using CYMEZO.Game;
using System.Linq;

namespace view.ui
{
    public class PopArenaRankListPanel : PopManager
    {
        /// <summary>
        /// Prefab name handed to UIManager.openUI in open.
        /// </summary>
        protected const string UI_PREFAB = "PopArenaRankList";
        /// <summary>
        /// ITEM_* values are indices into the objs array of each row's UIRefrence. Rows are
        /// recycled across tabs, so every row builder writes every slot, setting unused labels to
        /// an empty string so no text from another tab is left behind.
        /// </summary>
        private static readonly int ITEM_NAME = 1;
        private static readonly int ITEM_RANK = 2;
        private static readonly int ITEM_BG = 3;
        private static readonly int ITEM_LABEL = 4;
        private static readonly int ITEM_POWERLABEL = 5;
        private static readonly int ITEM_POS = 6;
        private static readonly int ITEM_IMGRANK = 7;
        private static readonly int ITEM_DESC = 0;
        private static readonly int ITEM_LIMITGACHALABEL = 8;

        /// <summary>
        /// TAB_* values are compared with the integer parsed from a tab click and with the third
        /// element of the open argument, so they must equal the indices the menu and the caller
        /// send.
        /// </summary>
        private static readonly int TAB_POWER = 1;
        private static readonly int TAB_LEVEL = 0;
        private static readonly int TAB_RANK = 2;
        private static readonly int TAB_CHARGE = 3;
        private static readonly int TAB_LIMITGACHA = 4;
        private static readonly int TAB_CONSUME = 5;
        /// <summary>
        /// Starting tab. open may replace it before the window is built, and onTabClick changes it
        /// afterwards.
        /// </summary>
        private int currentTabIndex = TAB_RANK; //默认竞技场

        protected RecycleList itemList;
        protected PopArenaRankMenu menu;
        protected UnityEngine.GameObject window;
        /// <summary>
        /// Set in open; onItemClick passes it a three-element list describing the clicked row.
        /// </summary>
        protected OnEvent itemCallBack;
        /// <summary>
        /// Arena entries supplied through open. The arena tab never queries the server; it only
        /// filters and shows this list, so it relies on open having set it.
        /// </summary>
        private List<ArenaGamerDisplay> history;
        /// <summary>
        /// One list per tab. The observer methods replace the ladder lists with the lists in
        /// LocalCache, and initList then replaces them with filtered copies.
        /// </summary>
        List<StrengthLadder> strengthList = new List<StrengthLadder>();
        List<LevelLadder> levelList = new List<LevelLadder>();
        /// <summary>
        /// On the charge and consume tabs, initList overwrites levelList with that tab's filtered
        /// entries, because onItemClick looks up those tabs' rows in levelList.
        /// </summary>
        List<LevelLadder> chargeList = new List<LevelLadder>();
        List<LevelLadder> consumeList = new List<LevelLadder>();
        List<SpecialActivityRankData> limitGachaList = new List<SpecialActivityRankData>();

        /// <summary>
        /// Row background per rank: indices 1 to 3 serve ranks 1 to 3, and index 0 serves every
        /// other rank.
        /// </summary>
        string[] bgName = new string[] { "k0", "k1", "k2", "k3" };
        /// <summary>
        /// Every portrait GameObject placed into a row, each added only once.
        /// </summary>
        List<GameObject> cachedHead = new List<GameObject>();

        /// <summary>
        /// Nothing to do here; the window is set up in onInstantiated.
        /// </summary>
        private void onOpenCompleted(UnityEngine.GameObject go)
        {
        }

        /// <summary>
        /// UIManager calls this once the prefab exists. Every later call depends on menu and
        /// itemList found here.
        /// </summary>
        private void onInstantiated(UnityEngine.GameObject window)
        {
            this.window = window;
            if (this.window != null)
            {
                // menu is dereferenced right after this without a check, so the prefab must carry
                // a PopArenaRankMenu and a RecycleList among its children.
                menu = this.window.GetComponent<PopArenaRankMenu>();
                itemList = this.window.GetComponentInChildren<RecycleList>();
                menu.registRankItemClick(new OnEvent(onItemClick));
                menu.registCloseClick(new OnEvent(close));

                menu.registTabClick(new OnEvent(onTabClick));

                // Fills the player's own row with an empty rank before any data arrives; initList
                // writes the real rank once the list for the tab is ready.
                initSelfData(currentTabIndex, string.Empty);
                showList(currentTabIndex);
            }
        }

        /// <summary>
        /// Rebuilds the visible list for currentTabIndex from data already held. The list is hidden
        /// first and shown again by every branch except the case where no special activity is
        /// found, where it stays hidden.
        /// </summary>
        private void initList()
        {
            if (menu != null)
            {
                itemList.gameObject.SetActive(false);
                if (currentTabIndex == TAB_RANK)
                {
                    // Entries with rank 0 or below are dropped, and the filtered list replaces
                    // history, so onItemClick can find only ranked entries.
                    history = history.FindAll(h => h.Rank > 0).ToList();
                    itemList.gameObject.SetActive(true);

                    itemList.setTransformFunction(new CacheSelector(transToGameobject));

                    string rank = model.TxtConstants.TXT_RANK_NOTINCLUDE;
                    // The rank starts as ArenaRank when positive, otherwise as the not-included
                    // text. An entry for the player in history overrides it below.
                    List<ArenaGamerDisplay> listToOut = history;
                    if (LocalCache.Gamer.ArenaRank > 0)//如果自己有排名  
                    {
                        rank = LocalCache.Gamer.ArenaRank + string.Empty;
                    }
                    else//自己无排名  
                    {
                        rank = model.TxtConstants.TXT_RANK_NOTINCLUDE;
                    }
                    if (history.Count > 0)
                    {
                        // When the last entry is the player, it is cut from the rows and shown
                        // only in the own row. For example, twenty entries ranked 1 to 19 plus the
                        // player at 57 display 19 rows and rank 57. If the player appears
                        // elsewhere, that entry stays among the rows.
                        ArenaGamerDisplay selfData = history[history.Count - 1];
                        if (selfData.GamerID == LocalCache.Gamer.GamerID)//如果最后一条是自己  
                        {
                            listToOut = history.Take(history.Count - 1).ToList();
                            // The name is written into the history object itself, so the local
                            // name is also what onItemClick later passes on.
                            selfData.Name = LocalCache.Gamer.Name;
                            rank = selfData.Rank + string.Empty;
                        }
                        else//如果最后一条不是自己 
                        {
                            selfData = history.Find(a => a.GamerID == LocalCache.Gamer.GamerID);
                            if (selfData != null)
                            {
                                selfData.Name = LocalCache.Gamer.Name;
                                rank = selfData.Rank + string.Empty;
                            }
                        }
                    }
                    itemList.setContent<ArenaGamerDisplay>(listToOut);
                    initSelfData(currentTabIndex, rank);
                }
                else if (currentTabIndex == TAB_POWER)
                {
                    // Same pattern as the arena tab. The player's entry is matched by Key against
                    // GamerID and stays among the rows.
                    strengthList = strengthList.FindAll(h => h.Rank > 0).ToList();
                    itemList.gameObject.SetActive(true);

                    itemList.setTransformFunction(new CacheSelector(transToPowerGameobject));
                    string rank = model.TxtConstants.TXT_RANK_NOTINCLUDE;
                    List<StrengthLadder> toOut = strengthList;
                    if (strengthList.Count > 0)
                    {
                        StrengthLadder selfData = strengthList.Find(s => s.Key == LocalCache.Gamer.GamerID);
                        if (selfData != null)
                        {
                            selfData.Display.GamerName = LocalCache.Gamer.Name;
                            rank = selfData.Rank + string.Empty;
                        }
                    }
                    itemList.setContent<StrengthLadder>(toOut);
                    initSelfData(currentTabIndex, rank);
                }
                else if (currentTabIndex == TAB_CHARGE)
                {
                    // The filtered charge entries go into levelList for onItemClick's lookup,
                    // and the rows shown are taken from that filtered list.
                    levelList = chargeList.FindAll(h => h.Rank > 0).ToList();
                    itemList.gameObject.SetActive(true);

                    itemList.setTransformFunction(new CacheSelector(transToLevelGameobject));
                    string rank = model.TxtConstants.TXT_RANK_NOTINCLUDE;
                    List<LevelLadder> toOut = levelList;
                    if (chargeList.Count > 0)
                    {
                        LevelLadder selfData = chargeList.Find(s => s.Key == LocalCache.Gamer.GamerID);
                        if (selfData != null)
                        {
                            selfData.Display.GamerName = LocalCache.Gamer.Name;
                            rank = selfData.Rank + string.Empty;
                        }
                    }
                    itemList.setContent<LevelLadder>(toOut);
                    initSelfData(currentTabIndex, rank);
                }
                else if (currentTabIndex == TAB_CONSUME)
                {
                    // As with the charge tab, levelList receives the filtered consume entries for
                    // onItemClick, and the rows come from that filtered list.
                    levelList = consumeList.FindAll(h => h.Rank > 0).ToList();
                    itemList.gameObject.SetActive(true);

                    itemList.setTransformFunction(new CacheSelector(transToLevelGameobject));
                    string rank = model.TxtConstants.TXT_RANK_NOTINCLUDE;
                    List<LevelLadder> toOut = levelList;
                    if (consumeList.Count > 0)
                    {
                        LevelLadder selfData = consumeList.Find(s => s.Key == LocalCache.Gamer.GamerID);
                        if (selfData != null)
                        {
                            selfData.Display.GamerName = LocalCache.Gamer.Name;
                            rank = selfData.Rank + string.Empty;
                        }
                    }
                    itemList.setContent<LevelLadder>(toOut);
                    initSelfData(currentTabIndex, rank);
                }
                else if (currentTabIndex == TAB_LIMITGACHA)
                {
                    // The ranking is read from LocalCache.SpecialActivityList, which the
                    // QuerySpecialActivity reply fills before updateSpReward calls this. The same
                    // activity ID is used when the query is sent.
                    int aID = GamerHelper.getSPLimitGachaID();
                    SpecialActivity sa = LocalCache.SpecialActivityList.Find(s => s.SpecialActivityID == aID);
                    if (sa == null)
                    {
                        itemList.setContent<SpecialActivityRankData>(
                            new List<SpecialActivityRankData>());
                        initSelfData(currentTabIndex, model.TxtConstants.TXT_RANK_NOTINCLUDE);
                    }
                    else
                    {
                        List<SpecialActivityRanking> rankingList = sa.RankingList.ToList();

                        // Ranks are positions after the sort by CompareValue, starting at 1 and
                        // rising by 1 per entry. Equal values still get distinct ranks, so three
                        // entries become ranks 1, 2 and 3 in sorted order.
                        rankingList.Sort(new COTK.Utils.SortComparator<SpecialActivityRanking, int>(q => q.CompareValue, true));

                        // Cleared first so a repeated reply does not append a second copy of the
                        // ranking.
                        limitGachaList.Clear();
                        int ranking = 1;
                        foreach (SpecialActivityRanking rank in rankingList)
                        {
                            SpecialActivityRankData data = new SpecialActivityRankData(rank, ranking);
                            limitGachaList.Add(data);
                            ranking++;
                        }
                        itemList.gameObject.SetActive(true);
                        itemList.setTransformFunction(new CacheSelector(
                            transToLimitGachaGameobject));
                        string sRank = model.TxtConstants.TXT_RANK_NOTINCLUDE;
                        if (limitGachaList.Count > 0)
                        {
                            // The player is matched by SpRanking.UniqueID. Has is checked before
                            // Find, so selfData is not null inside this block.
                            if (CollectionHelper.Has(limitGachaList, 
                                s => s.SpRanking.UniqueID == LocalCache.Gamer.GamerID))
                            {
                                SpecialActivityRankData selfData = limitGachaList.Find(
                                    s => s.SpRanking.UniqueID == LocalCache.Gamer.GamerID);
                                selfData.SpRanking.Name = LocalCache.Gamer.Name;
                                sRank = selfData.Rank + string.Empty;
                            }
                        }
                        itemList.setContent<SpecialActivityRankData>(limitGachaList);
                        initSelfData(currentTabIndex, sRank);
                    }
                }
                else
                {
                    // Level tab, also reached by any index without its own branch.
                    levelList = levelList.FindAll(h => h.Rank > 0).ToList();
                    itemList.gameObject.SetActive(true);

                    itemList.setTransformFunction(new CacheSelector(transToLevelGameobject));
                    string rank = model.TxtConstants.TXT_RANK_NOTINCLUDE;
                    List<LevelLadder> toOut = levelList;
                    if (levelList.Count > 0)
                    {
                        LevelLadder selfData = levelList.Find(s => s.Key == LocalCache.Gamer.GamerID);
                        if (selfData != null)
                        {
                            selfData.Display.GamerName = LocalCache.Gamer.Name;
                            rank = selfData.Rank + string.Empty;
                        }
                    }
                    itemList.setContent<LevelLadder>(toOut);
                    initSelfData(currentTabIndex, rank);
                }
            }
        }

        /// <summary>
        /// Sets the name and rank on the player's own row, then one of three label sets. The number
        /// is always passed to setSelfLevel: formation power on the power tab, activity score on
        /// the limited recruiting tab, and player level on all others.
        /// </summary>
        private void initSelfData(int index, string rank)
        {
            if (menu != null)
            {
                menu.setSelfName(LocalCache.Gamer.Name);
                menu.setSelfRank(rank);

                if (index == TAB_POWER)
                {
                    menu.setSelfPowerLabel(TxtConstants.TXT_FORMATIONPOWER);

                    menu.setSelfLabel(string.Empty);
                    // Power is computed locally from the player's own heroes, not read from the
                    // ladder entry, so it can differ from the value shown in the player's row.
                    List<model.hero.HeroContainer> battleHeroset = 
                        HeroHelper.GetHeroList(LocalCache.Gamer, 1);
                    int power = Calculator.calculatorFormationPower(battleHeroset);
                    menu.setSelfLevel(power + string.Empty);
                    menu.setSelfLimitGachaLabel(string.Empty);
                }
                else if (index == TAB_LIMITGACHA)
                {
                    menu.setSelfLabel(string.Empty);
                    menu.setSelfPowerLabel(string.Empty);

                    menu.setSelfLimitGachaLabel(TxtConstants.TXT_ACTIVELIMITGACHASCORE);
                    int score = GamerHelper.getLimitGachaSPActivityScore();
                    menu.setSelfLevel(score + string.Empty);
                }
                else
                {
                    // Arena, level, charge and consume tabs all show the player's level here.
                    menu.setSelfLabel(TxtConstants.TXT_LEVELNAME);
                    menu.setSelfPowerLabel(string.Empty);
                    menu.setSelfLimitGachaLabel(string.Empty);

                    menu.setSelfLevel(LocalCache.Gamer.Level + string.Empty);
                }
            }
        }

        /// <summary>
        /// Row builder handed to RecycleList as a CacheSelector. It always takes from cache 0 and
        /// reports cacheIdx 0. It returns null when obj is not a StrengthLadder or the queue is
        /// empty; otherwise it fills and returns a dequeued row.
        /// </summary>
        protected UnityEngine.GameObject transToPowerGameobject(object obj,
            Queue<UnityEngine.GameObject>[] caches, out int cacheIdx)
        {
            cacheIdx = 0;
            if (obj is StrengthLadder)
            {
                cacheIdx = 0;
                Queue<UnityEngine.GameObject> cache = caches[0];
                if (cache.Count > 0)
                {
                    UnityEngine.GameObject uiItem = cache.Dequeue();
                    StrengthLadder data = (StrengthLadder)obj;
                    // The row's click argument is Key as a string. onItemClick matches it back
                    // against Key in strengthList, and the limited recruiting builder is the only
                    // one that disables it.
                    uiItem.GetComponent<UIButtonMessageWithArg>().args = data.Key + string.Empty;
                    uiItem.GetComponent<UIButtonMessageWithArg>().enabled = true;
                    UIRefrence refrence = uiItem.GetComponent<UIRefrence>();

                    refrence.objs[ITEM_NAME].GetComponent<UILabel>().text = data.Display.GamerName;

                    // Ranks 1 to 3 get a badge. Rank 2 uses background bgName[2] and badge sprite
                    // "r2", with the rank text empty. Rank 7 shows the text "7" on bgName[0] with
                    // the badge hidden. Recycled rows keep their old state, so both branches set
                    // the background, the text and the badge.
                    if (data.Rank <= 3 && data.Rank > 0)
                    {
                        refrence.objs[ITEM_BG].GetComponent<UISprite>().spriteName = bgName[data.Rank];
                        refrence.objs[ITEM_RANK].GetComponent<UILabel>().text = string.Empty;
                        refrence.objs[ITEM_IMGRANK].SetActive(true);
                        refrence.objs[ITEM_IMGRANK].GetComponent<UISprite>().spriteName = "r" + data.Rank;
                    }
                    else
                    {
                        refrence.objs[ITEM_IMGRANK].SetActive(false);
                        refrence.objs[ITEM_RANK].GetComponent<UILabel>().text = data.Rank + string.Empty;
                        refrence.objs[ITEM_BG].GetComponent<UISprite>().spriteName = bgName[0];
                    }
                    
                    refrence.objs[ITEM_LABEL].GetComponent<UILabel>().text = string.Empty;
                    refrence.objs[ITEM_POWERLABEL].GetComponent<UILabel>().text = model.TxtConstants.TXT_FORMATIONPOWER;
                    refrence.objs[ITEM_LIMITGACHALABEL].GetComponent<UILabel>().text = string.Empty;

                    {
                        // CompareValue passes through an int cast before it is shown.
                        int value = (int)(data.CompareValue);
                        refrence.objs[ITEM_DESC].GetComponent<UILabel>().text = value + string.Empty;
                    }

                    HeroDisplaySimple dt = null;
                    model.hero.HeroContainer hcontainer = null;
                    // The portrait is the first listed hero. When the list is empty, hero ID 1 is
                    // used so the row still gets a portrait.
                    if (data.Display.HeroList.Count > 0)
                    {
                        dt = data.Display.HeroList[0];
                        hcontainer = HeroUtils.convertToHeroContainer(dt.HeroID, 0, 0, null, 0);
                    }
                    else
                    {
                        hcontainer = HeroUtils.convertToHeroContainer(1, 0, 0, null, 0);
                    }

                    HeroHeadComponent hComp = null;
                    refrence.objs[ITEM_POS].transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
                    List<HeroHeadComponent.HeroHeadPart> parts =
                        new List<HeroHeadComponent.HeroHeadPart>();
                    parts.Add(HeroHeadComponent.HeroHeadPart.commonBG);
                    // A recycled row already holds its portrait as the first child of ITEM_POS.
                    // That portrait is reused and re-pointed rather than taking another from
                    // ComponentCache, so a row never stacks two portraits.
                    if (refrence.objs[ITEM_POS].transform.childCount > 0)
                    {
                        Transform child = refrence.objs[ITEM_POS].transform.GetChild(0);
                        hComp = child.GetComponent<HeroHeadComponent>();
                        hComp.setHeadWithArgs(hcontainer, parts);
                    }
                    else
                    {
                        // A fresh portrait is reset to the slot's origin at unit scale, so only
                        // the 0.7 scale of ITEM_POS above sizes it.
                        hComp = global::ui.ComponentCache.GetInstance().Take<HeroHeadComponent>(refrence.objs[ITEM_POS], string.Empty);
                        hComp.transform.localPosition = Vector3.zero;
                        hComp.transform.localScale = Vector3.one;
                        hComp.setHeadWithArgs(hcontainer, parts);
                    }

                    // The Contains check keeps each portrait listed once, even though one row is
                    // refilled many times while scrolling.
                    if (!cachedHead.Contains(hComp.gameObject))
                    {
                        cachedHead.Add(hComp.gameObject);
                    }
                    return uiItem;
                }
            }
            return null;
        }

        /// <summary>
        /// Same steps as transToPowerGameobject, but for LevelLadder rows; the level, charge and
        /// consume tabs all use this builder.
        /// </summary>
        protected UnityEngine.GameObject transToLevelGameobject(object obj,
            Queue<UnityEngine.GameObject>[] caches, out int cacheIdx)
        {
            cacheIdx = 0;
            if (obj is LevelLadder)
            {
                cacheIdx = 0;
                Queue<UnityEngine.GameObject> cache = caches[0];
                if (cache.Count > 0)
                {
                    UnityEngine.GameObject uiItem = cache.Dequeue();
                    LevelLadder data = (LevelLadder)obj;
                    uiItem.GetComponent<UIButtonMessageWithArg>().args = data.Key + string.Empty;
                    uiItem.GetComponent<UIButtonMessageWithArg>().enabled = true;
                    UIRefrence refrence = uiItem.GetComponent<UIRefrence>();

                    refrence.objs[ITEM_NAME].GetComponent<UILabel>().text = data.Display.GamerName;

                    if (data.Rank == 1 || data.Rank == 2 || data.Rank == 3)
                    {
                        refrence.objs[ITEM_BG].GetComponent<UISprite>().spriteName = bgName[(int)(data.Rank)];
                        refrence.objs[ITEM_RANK].GetComponent<UILabel>().text = string.Empty;
                        refrence.objs[ITEM_IMGRANK].SetActive(true);
                        refrence.objs[ITEM_IMGRANK].GetComponent<UISprite>().spriteName = "r" + data.Rank;  
                    }
                    else
                    {
                        refrence.objs[ITEM_IMGRANK].SetActive(false);
                        refrence.objs[ITEM_RANK].GetComponent<UILabel>().text = data.Rank + string.Empty;
                        refrence.objs[ITEM_BG].GetComponent<UISprite>().spriteName = bgName[0];

                    }

                    refrence.objs[ITEM_LABEL].GetComponent<UILabel>().text = model.TxtConstants.TXT_LEVELNAME;
                    refrence.objs[ITEM_POWERLABEL].GetComponent<UILabel>().text = string.Empty;
                    refrence.objs[ITEM_LIMITGACHALABEL].GetComponent<UILabel>().text = string.Empty;

                    // Only the level tab shows CompareValue. Charge and consume rows show
                    // Display.Level in ITEM_DESC instead.
                    if (currentTabIndex == TAB_LEVEL)
                    {
                        refrence.objs[ITEM_DESC].GetComponent<UILabel>().text = ((int)data.CompareValue) + string.Empty;
                    }
                    else
                    {
                        refrence.objs[ITEM_DESC].GetComponent<UILabel>().text = data.Display.Level + string.Empty;
                    }

                    HeroDisplaySimple dt = null;
                    model.hero.HeroContainer hcontainer = null;
                    if (data.Display.HeroList.Count > 0)
                    {
                        dt = data.Display.HeroList[0];
                        hcontainer = HeroUtils.convertToHeroContainer(dt.HeroID, 0, 0, null, 0);
                    }
                    else
                    {
                        hcontainer = HeroUtils.convertToHeroContainer(1, 0, 0, null, 0);
                    }

                    HeroHeadComponent hComp = null;
                    refrence.objs[ITEM_POS].transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
                    List<HeroHeadComponent.HeroHeadPart> parts =
                        new List<HeroHeadComponent.HeroHeadPart>();
                    parts.Add(HeroHeadComponent.HeroHeadPart.commonBG);
                    if (refrence.objs[ITEM_POS].transform.childCount > 0)
                    {
                        Transform child = refrence.objs[ITEM_POS].transform.GetChild(0);
                        hComp = child.GetComponent<HeroHeadComponent>();
                        hComp.setHeadWithArgs(hcontainer, parts);
                    }
                    else
                    {
                        hComp = global::ui.ComponentCache.GetInstance().Take<HeroHeadComponent>(refrence.objs[ITEM_POS], string.Empty);
                        hComp.transform.localPosition = Vector3.zero;
                        hComp.transform.localScale = Vector3.one;
                        hComp.setHeadWithArgs(hcontainer, parts);
                    }

                    if (!cachedHead.Contains(hComp.gameObject))
                    {
                        cachedHead.Add(hComp.gameObject);
                    }
                    return uiItem;
                }
            }
            return null;
        }

        /// <summary>
        /// Arena row builder. The row is keyed by GamerID, and ITEM_DESC shows the entry's Level.
        /// </summary>
        protected UnityEngine.GameObject transToGameobject(object obj, Queue<UnityEngine.GameObject>[] caches, out int cacheIdx)
        {
            cacheIdx = 0;
            if (obj is ArenaGamerDisplay)
            {
                cacheIdx = 0;
                Queue<UnityEngine.GameObject> cache = caches[0];
                if (cache.Count > 0)
                {
                    UnityEngine.GameObject uiItem = cache.Dequeue();
                    ArenaGamerDisplay data = (ArenaGamerDisplay)obj;
                    uiItem.GetComponent<UIButtonMessageWithArg>().args = data.GamerID + string.Empty;
                    uiItem.GetComponent<UIButtonMessageWithArg>().enabled = true;
                    UIRefrence refrence = uiItem.GetComponent<UIRefrence>();

                    refrence.objs[ITEM_NAME].GetComponent<UILabel>().text = data.Name;

                    if (data.Rank == 1 || data.Rank == 2 || data.Rank == 3)
                    {
                        refrence.objs[ITEM_BG].GetComponent<UISprite>().spriteName = bgName[(int)(data.Rank)];
                        refrence.objs[ITEM_RANK].GetComponent<UILabel>().text = string.Empty;
                        refrence.objs[ITEM_IMGRANK].SetActive(true);
                        refrence.objs[ITEM_IMGRANK].GetComponent<UISprite>().spriteName =
                            "r" + data.Rank;
                    }
                    else
                    {
                        refrence.objs[ITEM_IMGRANK].SetActive(false);
                        refrence.objs[ITEM_RANK].GetComponent<UILabel>().text = data.Rank + string.Empty;
                        refrence.objs[ITEM_BG].GetComponent<UISprite>().spriteName = bgName[0];
                    }

                    refrence.objs[ITEM_LABEL].GetComponent<UILabel>().text = model.TxtConstants.TXT_LEVELNAME;
                    refrence.objs[ITEM_POWERLABEL].GetComponent<UILabel>().text = string.Empty;
                    refrence.objs[ITEM_LIMITGACHALABEL].GetComponent<UILabel>().text = string.Empty;
                    refrence.objs[ITEM_DESC].GetComponent<UILabel>().text = data.Level + string.Empty;

                    // The portrait is the leader taken from BattleHeroList, not the first listed
                    // hero as on the ladder tabs.
                    model.hero.HeroContainer container = HeroHelper.GetHeroListLeaderByBattleInfo(data.BattleHeroList);

                    HeroHeadComponent hComp = null;
                    refrence.objs[ITEM_POS].transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
                    List<HeroHeadComponent.HeroHeadPart> parts =
                        new List<HeroHeadComponent.HeroHeadPart>();
                    parts.Add(HeroHeadComponent.HeroHeadPart.commonBG);
                    if (refrence.objs[ITEM_POS].transform.childCount > 0)
                    {
                        Transform child = refrence.objs[ITEM_POS].transform.GetChild(0);
                        hComp = child.GetComponent<HeroHeadComponent>();
                        hComp.setHeadWithArgs(container, parts);
                    }
                    else
                    {
                        hComp = global::ui.ComponentCache.GetInstance().Take<HeroHeadComponent>(refrence.objs[ITEM_POS], string.Empty);
                        hComp.transform.localPosition = Vector3.zero;
                        hComp.transform.localScale = Vector3.one;
                        hComp.setHeadWithArgs(container, parts);
                    }

                    if (!cachedHead.Contains(hComp.gameObject))
                    {
                        cachedHead.Add(hComp.gameObject);
                    }

                    return uiItem;
                }
            }
            return null;
        }

        /// <summary>
        /// 限时招募排位action
        /// </summary>
        protected UnityEngine.GameObject transToLimitGachaGameobject(object obj,
            Queue<UnityEngine.GameObject>[] caches, out int cacheIdx)
        {
            // Follows the same cache rules as the other builders, for SpecialActivityRankData
            // rows.
            cacheIdx = 0;
            if (obj is SpecialActivityRankData)
            {
                cacheIdx = 0;
                Queue<UnityEngine.GameObject> cache = caches[0];
                if (cache.Count > 0)
                {
                    UnityEngine.GameObject uiItem = cache.Dequeue();
                    SpecialActivityRankData data = (SpecialActivityRankData)obj;
                    // With the button disabled, these rows send no click. The other builders set
                    // enabled back to true when they reuse the row.
                    uiItem.GetComponent<UIButtonMessageWithArg>().enabled = false;
                    UIRefrence refrence = uiItem.GetComponent<UIRefrence>();

                    refrence.objs[ITEM_NAME].GetComponent<UILabel>().text = data.SpRanking.Name;

                    // Rank here is the position assigned in initList, so it is always 1 or more.
                    if (data.Rank <= 3 && data.Rank > 0)
                    {
                        refrence.objs[ITEM_BG].GetComponent<UISprite>().spriteName = bgName[data.Rank];
                        refrence.objs[ITEM_RANK].GetComponent<UILabel>().text = string.Empty;
                        refrence.objs[ITEM_IMGRANK].SetActive(true);
                        refrence.objs[ITEM_IMGRANK].GetComponent<UISprite>().spriteName = "r" + data.Rank;
                    }
                    else
                    {
                        refrence.objs[ITEM_IMGRANK].SetActive(false);
                        refrence.objs[ITEM_RANK].GetComponent<UILabel>().text = data.Rank + string.Empty;
                        refrence.objs[ITEM_BG].GetComponent<UISprite>().spriteName = bgName[0];
                    }

                    refrence.objs[ITEM_LABEL].GetComponent<UILabel>().text = string.Empty;
                    refrence.objs[ITEM_POWERLABEL].GetComponent<UILabel>().text = string.Empty;
                    refrence.objs[ITEM_LIMITGACHALABEL].GetComponent<UILabel>().text = model.TxtConstants.TXT_ACTIVELIMITGACHASCORE;
                    {
                        int value = data.SpRanking.CompareValue;
                        refrence.objs[ITEM_DESC].GetComponent<UILabel>().text = value + string.Empty;
                    }
                    // Scaling the slot to zero hides any portrait a row recycled from another tab
                    // still holds. The other builders restore the 0.7 scale.
                    refrence.objs[ITEM_POS].transform.localScale = Vector3.zero;
                    return uiItem;
                }
            }
            return null;
        }

        /// <summary>
        /// The argument is the tab index as a string; int.Parse throws on text that is not a
        /// number. Clicking the current tab again returns without querying again.
        /// </summary>
        private void onTabClick(object arg)
        {
            if (arg == null)
            {
                return;
            }

            int temIndex = int.Parse((string)arg);
            if (temIndex == currentTabIndex)
            {
                return;
            }

            currentTabIndex = temIndex;
            showList(currentTabIndex);
        }

        /// <summary>
        /// Highlights the tab first, then either sends a query whose reply ends in initList, or
        /// builds the list at once.
        /// </summary>
        private void showList(int index)
        {
            menu.showTab(index);

            if (index == TAB_POWER)
            {
                // Binding before sending makes sure the reply reaches this panel's Observer
                // method. Each Observer unbinds, so the panel listens only while a reply is
                // pending.
                COTK.ClientNotifier.Instance().Bind(this);
                WaitingManager.getInstance().StartConnecting();
                COTK.Controllers.DataSender.QueryLadder(LadderType.Strength);
            }
            else if (index == TAB_LEVEL)
            {
                COTK.ClientNotifier.Instance().Bind(this);
                WaitingManager.getInstance().StartConnecting();
                COTK.Controllers.DataSender.QueryLadder(LadderType.Level);
            }
            else if (index == TAB_CHARGE)
            {
                COTK.ClientNotifier.Instance().Bind(this);
                WaitingManager.getInstance().StartConnecting();
                COTK.Controllers.DataSender.QueryLadder(LadderType.ChargeRMB);
            }
            else if (index == TAB_CONSUME)
            {
                COTK.ClientNotifier.Instance().Bind(this);
                WaitingManager.getInstance().StartConnecting();
                COTK.Controllers.DataSender.QueryLadder(LadderType.ConsumeRMB);
            }
            else if (index == TAB_LIMITGACHA)
            {
                COTK.ClientNotifier.Instance().Bind(this);
                WaitingManager.getInstance().StartConnecting();
                {
                    // The same ID is used by initList to find the activity once the reply arrives.
                    int aID = GamerHelper.getSPLimitGachaID();
                    COTK.Controllers.DataSender.QuerySpecialActivity(aID);
                }
            }
            else
            {
                // The arena tab, and any index without a branch above, uses data already in
                // memory.
                initList();
            }
        }

        /// <summary>
        /// Unlike the ladder replies, this copies nothing; initList reads the activity straight
        /// from LocalCache.SpecialActivityList.
        /// </summary>
        [COTK.Observer(COTK.NotifyType.SpecialActivityUpdate)]
        public void updateSpReward(model.GameEvent evt)
        {
            COTK.ClientNotifier.Instance().Unbind(this);
            WaitingManager.getInstance().StopConnecting();

            initList();
        }

        [COTK.Observer(COTK.NotifyType.LadderUpdate_Charge)]
        public void QueryChargeDone(model.GameEvent evt)
        {
            COTK.ClientNotifier.Instance().Unbind(this);
            WaitingManager.getInstance().StopConnecting();

            // The reply replaces the tab's list with the one in LocalCache; initList then swaps in
            // a filtered copy.
            chargeList = LocalCache.ChargeLadderList;
            initList();
        }

        [COTK.Observer(COTK.NotifyType.LadderUpdate_Consume)]
        public void QueryConsumeDone(model.GameEvent evt)
        {
            COTK.ClientNotifier.Instance().Unbind(this);
            WaitingManager.getInstance().StopConnecting();

            consumeList = LocalCache.ConsumeLadderList;
            initList();
        }

        [COTK.Observer(COTK.NotifyType.LadderUpdate_Level)]
        public void QueryLevelDone(model.GameEvent evt)
        {
            COTK.ClientNotifier.Instance().Unbind(this);
            WaitingManager.getInstance().StopConnecting();

            levelList = LocalCache.LevelLadderList;
            initList();
        }

        [COTK.Observer(COTK.NotifyType.LadderUpdate_Strength)]
        public void QueryPowerDone(model.GameEvent evt)
        {
            COTK.ClientNotifier.Instance().Unbind(this);
            WaitingManager.getInstance().StopConnecting();

            strengthList = LocalCache.StrengthLadderList;
            initList();
        }

        /// <summary>
        /// The argument is the args string set by the row builder. All tabs produce the same
        /// payload of display data, value text and detail type, with type 1 for power, 0 for level,
        /// charge and consume, and 2 for arena. The value text stays "-" unless a tab supplies one.
        /// </summary>
        private void onItemClick(object arg)
        {
            string gid = (string)arg;
            if(gid.Equals(string.Empty))
            {
                return;
            }
            ArenaGamerDisplay uiData = new ArenaGamerDisplay();
            string value = "-";

            int popArenatype = 2;
            if (currentTabIndex == TAB_POWER)
            {
                // Rows were keyed with Key plus an empty string, so the same conversion is used
                // for matching.
                StrengthLadder power = strengthList.Find(s => (s.Key + string.Empty).Equals(gid));
                uiData.Name = power.Display.GamerName;
                uiData.Rank = power.Rank;
                uiData.Level = power.Level;
                List<BattleHeroInfo> bhList = new List<BattleHeroInfo>();
                // Each ladder hero becomes a BattleHeroInfo: MobID comes from the HeroSource for
                // the hero ID, level and rank are copied, and the skill list is empty.
                foreach (HeroDisplaySimple hero in power.Display.HeroList)
                {
                    BattleHeroInfo bh = new BattleHeroInfo();
                    HeroSource source = HeroHelper.GetHeroByHeroID(hero.HeroID);
                    bh.MobID = source.MobID;
                    bh.Level = hero.Level;
                    bh.SkillList = new List<MobSkill>();
                    bh.Rank = hero.Rank;
                    bhList.Add(bh);
                }
                uiData.BattleHeroList = bhList;
                value = power.CompareValue + string.Empty;
                popArenatype = 1;
            }
            else if (currentTabIndex == TAB_LEVEL
                     || currentTabIndex == TAB_CHARGE
                     || currentTabIndex == TAB_CONSUME)
            {
                LevelLadder power = levelList.Find(s => (s.Key + string.Empty).Equals(gid));
                uiData.Name = power.Display.GamerName;
                uiData.Rank = power.Rank;
                // The level tab treats CompareValue as the level. Charge and consume take
                // Display.Level, matching what their rows display.
                if (currentTabIndex == TAB_CHARGE || currentTabIndex == TAB_CONSUME)
                {
                    uiData.Level = power.Display.Level;
                }
                else
                {
                    uiData.Level = (int)(power.CompareValue);
                }
                List<BattleHeroInfo> bhList = new List<BattleHeroInfo>();
                foreach (HeroDisplaySimple hero in power.Display.HeroList)
                {
                    BattleHeroInfo bh = new BattleHeroInfo();
                    HeroSource source = HeroHelper.GetHeroByHeroID(hero.HeroID);
                    bh.MobID = source.MobID;
                    bh.Level = hero.Level;
                    bh.SkillList = new List<MobSkill>();
                    bh.Rank = hero.Rank;
                    bhList.Add(bh);
                }
                uiData.BattleHeroList = bhList;
                popArenatype = 0;
                // Fighting replaces "-" only when positive, so zero or less still shows "-".
                if (power.Fighting > 0)
                {
                    value = power.Fighting + string.Empty;
                }
            }
            else//竞技场   
            {
                // The arena entry is taken from the filtered history, and its Fighting becomes the
                // value text.
                uiData = history.Find(ag => (ag.GamerID + string.Empty).Equals(gid));
                List<model.hero.HeroContainer> heroContainer = HeroHelper.GetHeroListByBattleInfo(uiData.BattleHeroList);
                value = uiData.Fighting + string.Empty;
                popArenatype = 2;
            }

            // The payload order is display data, value text, then type; the receiver reads it by
            // position.
            if (itemCallBack != null)
            {
                List<System.Object> list = new List<System.Object>();
                list.Add(uiData);
                list.Add(value);
                list.Add(popArenatype);
                itemCallBack(list);
            }
        }


        /// <summary>
        /// A non-null arg must be a List&lt;object&gt; with at least three elements: the callback,
        /// the arena list and the tab index as a boxed int. A null element keeps the current value.
        /// The window is then built under anchor, and onInstantiated continues the setup.
        /// </summary>
        public override void open(object arg)
        {
            if (arg != null)
            {
                List<object> tem = (List<object>)arg;
                if (tem[0] != null)
                {
                    itemCallBack = (OnEvent)tem[0];
                }
                if (tem[1] != null)
                {
                    history = (List<ArenaGamerDisplay>)tem[1];
                }
                if (tem[2] != null)
                {
                    currentTabIndex = (int)tem[2];
                }
            }
            UIManager.getInstance().openUI(UI_PREFAB, new OnOpenComplete(onOpenCompleted), new OnInstantiateOver(onInstantiated), this.anchor);
        }

        /// <summary>
        /// Closes the menu if the window was built, then destroys this panel's own GameObject.
        /// </summary>
        public override void destory(object arg)
        {
            if (menu != null)
            {
                menu.close();
            }
            UnityEngine.Object.Destroy(this.gameObject);
        }
    }
}
