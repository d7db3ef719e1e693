/*
 * Drives the arena screen as a staged load. open gets or builds a background, the background
 * callback schedules openList, and openList opens the menu plus two hero-head templates, each
 * setting its own loaded flag. Update does nothing until all four flags are set. It then either
 * redraws everything when needRefresh is set or, about once a second, redraws the cooldown from
 * LocalCache. Button handlers open popups or bind this panel to ClientNotifier and send a
 * DataSender request, and the Observer methods unbind, stop the waiting indicator and usually set
 * needRefresh for the next Update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using ui;
using utils;
using model;
using data;
using model.hero;
using COTK;
using COTK.Controllers;
using CYMEZO.UIData;
using CYMEZO.Scene;
using DrasaNia.Framework;
using CYMEZO.Game;

namespace view.ui
{
    /// <summary>
    /// NUIManager subclass whose open, hide, reopen and destory overrides run the screen's life.
    /// Arena values are read from LocalCache.Gamer and LocalCache.Server on each redraw. The panel
    /// itself holds only UI references, load flags, popup references and the pending challenge
    /// index.
    /// </summary>
    public class HeroArenaPanel : NUIManager
    {
        /// <summary>
        /// Chest sprite names indexed by win count 0 to 5. refreshData clamps the index with
        /// Mathf.Min(5, winTimes) only on the reward branch; the other branch is reached only with
        /// winTimes below 5.
        /// </summary>
        string[] BaoXiangOpenName = { "baoxiang00a", "baoxiang01a", "baoxiang02a", "baoxiang03a", "baoxiang04a", "baoxiang05a"};
        string[] BaoXiangOpenEfx = { "FX/baoxiang1open", "FX/baoxiang1open", "FX/baoxiang2open", "FX/baoxiang3open", "FX/baoxiang4open", "FX/baoxiang5open"};
        string[] BaoXiangShakeEfx = { "FX/baoxiang1shake", "FX/baoxiang1shake", "FX/baoxiang2shake", "FX/baoxiang3shake", "FX/baoxiang4shake", "FX/baoxiang5shake"};
        /// <summary>
        /// Element 0 is drawn for losses and element 1 for wins in the two flag loops of
        /// refreshData.
        /// </summary>
        string[] FlagName = { "qizhi01", "qizhi02" };
        /// <summary>
        /// Prefab names passed to UIManager.openUI; BG_PREFAB is loaded only when open receives no
        /// background.
        /// </summary>
        protected const string UI_PREFAB = "UIArenaMenu";
        protected const string BG_PREFAB = "UIFullBG";
        protected const string HEROITEM_PREFAB = "heroSmallHeadPrefab";
        protected const string HEROBIGITEM_PREFAB = "heroHeadPrefab";

        protected UIArenaMenu menu;
        protected HeroHeadPrefab heroList;
        protected UIFullBGMenu bgmenu;
        protected GameObject window;
        protected GameObject windowBG;
        /// <summary>
        /// Templates from the small head prefab's atlasPrefab; only element 0 is cloned, once per
        /// hero in initFormation.
        /// </summary>
        protected GameObject[] heroItems;
        protected HeroHeadPrefab heroBigList;
        /// <summary>
        /// Templates from the big head prefab; only element 0 is cloned, once per shown rival in
        /// initChallengeButton.
        /// </summary>
        protected GameObject[] heroBigItems;
        protected onArenaCallback closeCallBack;
        protected ArenaRivalData activeData = null;
        /// <summary>
        /// Time.time of the last cooldown redraw, used by Update to limit that redraw to about once
        /// per second.
        /// </summary>
        protected float lastTime = 0;
        /// <summary>
        /// Set by callbacks and network observers and consumed by Update only after all parts are
        /// loaded, so a request made during loading waits rather than being dropped.
        /// </summary>
        protected bool needRefresh = false;
        /// <summary>
        /// Each flag is set by its own instantiate callback; Update needs all four before it
        /// touches menu or the head templates.
        /// </summary>
        protected bool MenuLoaded = false;
        protected bool HeadLoaded = false;
        protected bool HeadBigLoaded = false;
        protected bool BGLoaded = false;
        /// <summary>
        /// Child positions inside each rival slot's UIRefrence.objs; the slot prefab must list its
        /// children in this order.
        /// </summary>
        static readonly int RIVALITEM_BG = 0;
        static readonly int RIVALITEM_DEFEAT = 1;
        static readonly int RIVALITEM_HEAD = 2;
        static readonly int RIVALITEM_NAME = 3;
        static readonly int RIVALITEM_SELECT = 4;
        static readonly int RIVALITEM_POWER = 5;
        static readonly int RIVALITEM_RANK = 6;
        /// <summary>
        /// Slot position drawn as selected when the rival grid is rebuilt; -1 matches no slot.
        /// </summary>
        private int currentRivalIndex = -1;
        /// <summary>
        /// True at start so the first redraw also builds the player's formation heads; cleared
        /// after initFormation and set again after a formation change.
        /// </summary>
        bool needRefreshFormation = true;
        private PopArenaRulePanel popRulePanel;
        private PopArenaFreePanel popFreePanel;
        private PopArenaRivalPanel popRivalPanel;
        private PopArenaRankListPanel popRankPanel;
        private PopArenaRecordListPanel popRecordPanel;
        private PopArenaBuyTimesPanel popBuyTimesPanel;
        private PopArenaRewardPanel popRewardPanel;
        private PopRewardPanel RewardPanel;
        private HeroFormationPanel formationPanel;
        /// <summary>
        /// Set once a StartArena request is sent, so initChallengeButton stops reopening the start
        /// popup while the opponent list is still empty.
        /// </summary>
        private bool isStart = false;
        /// <summary>
        /// Position of the chosen rival in ArenaOpponentList, stored by onConfirmChallenge and sent
        /// by onConfirmChallengeDone after the formation window returns.
        /// </summary>
        private int challengeIndex;

        #region UI事件处理

        /// <summary>
        /// The four-flag gate matters because refreshData and the cooldown code dereference menu
        /// and the head templates. A pending redraw takes priority, and the cooldown timer waits
        /// for a frame with no redraw.
        /// </summary>
        void Update()
        {
            if (MenuLoaded && HeadLoaded && BGLoaded && HeadBigLoaded)
            {
                if (needRefresh)
                {
                    refreshData();
                    if (needRefreshFormation)
                    {
                        initFormation();
                        needRefreshFormation = false;
                    }
                    needRefresh = false;
                }
                else if (Time.time - lastTime > 1f)
                {
                    lastTime = Time.time;
                    // CompareTo of zero or less means the next challenge time is now or already
                    // past, so the cooldown is hidden.
                    if (LocalCache.Gamer.ArenaNextChallengeTime.CompareTo(LocalCache.Server.ServerTime) <= 0)
                    {
                        // The same fixed 50 is passed to checkHaveEnoughResource in doRefresh and
                        // doCleanCD.
                        menu.setGemNum(50 + "");
                        menu.showCD(false, true);
                    }
                    else
                    {
                        // The first showCD argument says whether the countdown shows. The second
                        // is true only at VIPLevel 3 or above.
                        if (LocalCache.Gamer.VIPLevel >= 3)
                        {
                            menu.showCD(true, true);
                        }
                        else
                        {
                            menu.showCD(true, false);
                        }
                        menu.setCDCostTxt(50 + "");
                        // Remaining wait. For example, a next challenge at 12:10:00 and a server
                        // time of 12:08:30 give a 90-second TimeSpan before formatting.
                        TimeSpan ts = LocalCache.Gamer.ArenaNextChallengeTime - LocalCache.Server.ServerTime;
                        menu.setCDTimeTxt(ts.FormatHHDDSS());
                    }
                }
            }
        }

        /// <summary>
        /// Closes every popup first, then the menu. The background is closed only when this panel
        /// created it (isHasBG false); a background passed into open is left to its owner.
        /// Afterwards it restores the main camera and bars that onBgInstantiated paused and hid,
        /// closes both head templates and destroys this GameObject.
        /// </summary>
        public override void destory(object arg)
        {
            if (RewardPanel != null) RewardPanel.close();
            if (popRewardPanel != null) popRewardPanel.close();
            if (popBuyTimesPanel != null) popBuyTimesPanel.close();
            if (popRecordPanel != null) popRecordPanel.close();
            if (popRankPanel != null) popRankPanel.close();
            if (popRivalPanel != null) popRivalPanel.close();
            if (popFreePanel != null) popFreePanel.close();
            if (popRulePanel != null) popRulePanel.close();
            if (menu != null) menu.close();
            if (!isHasBG && bgmenu != null){
                bgmenu.setBGAtlas(0);
                bgmenu.close(); 
            }
            GameManager.getInstance().restoreMainCamera();
            UIDataManager.getInstance().getMainMenu().setOtherBarVisiable(true);
            UIDataManager.getInstance().getMainMenu().setHeadBarVisiable(true);
            if (heroList != null) heroList.close();
            if (heroBigList != null) heroBigList.close();
            Destroy(gameObject);
        }

        /// <summary>
        /// Hides only the menu and two popups and switches the background atlas to 0. The other
        /// popups and the head templates stay as they are, and this component keeps updating.
        /// </summary>
        public override void hide(object arg)
        {
            if (menu != null) menu.gameObject.SetActive(false);
            if (bgmenu != null) bgmenu.setBGAtlas(0);
            if (popFreePanel != null) popFreePanel.hide(null);
            if (popRivalPanel != null) popRivalPanel.hide(null);
        }

        /// <summary>
        /// Reverses hide and hides the main menu bars again, which hide itself does not change.
        /// </summary>
        public override void reopen(object arg)
        {
            if (menu != null) menu.gameObject.SetActive(true);
            if (bgmenu != null) bgmenu.setBGAtlas(1);
            if (popFreePanel != null) popFreePanel.reopen(null);
            if (popRivalPanel != null) popRivalPanel.reopen(null);
            UIDataManager.getInstance().getMainMenu().setOtherBarVisiable(false);
            UIDataManager.getInstance().getMainMenu().setHeadBarVisiable(false);
        }
        #endregion

        /// <summary>
        /// arg, when not null, must be a List&lt;object&gt; whose element 0 is an existing
        /// background GameObject or null; any other type throws on the cast. With a background,
        /// isHasBG is set so destory leaves it open, and onBgInstantiated runs at once instead of
        /// after UIManager loads BG_PREFAB.
        /// </summary>
        public override void open(object arg)
        {
            if (arg != null)
            {
                List<object> temparg = (List<object>)arg;
                if (temparg[0] != null)
                    windowBG = (GameObject)temparg[0];
            }
            if (windowBG == null)
                UIManager.getInstance().openUI(new string[] { BG_PREFAB },
                    new OnOpenComplete(onOpenCompleted), new OnInstantiateOver[] { new OnInstantiateOver(onBgInstantiated) }, anchor);
            else
            {
                isHasBG = true;
                onBgInstantiated(windowBG);
            }
        }

        /// <summary>
        /// Opens the menu and both head prefabs in one call; the instantiate callbacks are listed
        /// in the same order as the prefab names.
        /// </summary>
        private void openList()
        {
            UIManager.getInstance().openUI(new string[] { UI_PREFAB, HEROITEM_PREFAB, HEROBIGITEM_PREFAB },
                    new OnOpenComplete(onOpenCompleted),
                    new OnInstantiateOver[] { new OnInstantiateOver(onInstantiated), new OnInstantiateOver(onHeroItemInstantiated), new OnInstantiateOver(onHeroBigItemInstantiated) }, anchor);
        }

        private void onOpenCompleted(GameObject window)
        {
        }

        /// <summary>
        /// Wires every menu button to its handler. It then keeps the window inactive until
        /// refreshData first activates it, so a half-filled menu is never shown.
        /// </summary>
        private void onInstantiated(GameObject window)
        {
            this.window = window;
            if (this.window != null)
            {
                menu = this.window.GetComponent<UIArenaMenu>();
                //添加事件处理
                menu.registCloseClick(new OnEvent(close));
                menu.registFormationClick(new OnEvent(onFormationClick));
                menu.registRuleClick(new OnEvent(onRuleClick));
                menu.registRefreshClick(new OnEvent(doRefresh));
                menu.registRivalClick(new OnEvent(onRivalItemClick));
                menu.registRankClick(new OnEvent(onRankClick));
                menu.registRecordClick(new OnEvent(onRecordClick));
                menu.registCDClick(new OnEvent(doCleanCD));
                menu.registShopClick(new OnEvent(onShopClick));

                MenuLoaded = true;

                window.SetActive(false);
                menu.setCDTimeTxt("");
                List<ArenaGamerDisplay> temp = LocalCache.Gamer.ArenaOpponentList;
                // Chest image stays empty until refreshData picks a sprite.
                menu.ImgRewardBox.spriteName = "";
                // With a cached opponent list, the next loaded Update redraws. With none,
                // QueryArena runs after a short delay, and its reply sets needRefresh through
                // QueryResult. Invoke finds the method by its name string, so renaming QueryArena
                // means changing this string too.
                if (temp.Count > 0)
                    needRefresh = true;
                else
                {
                    //after the UI form completely , will query the opponents
                    Invoke("QueryArena", 0.01f);
                }
            }
        }

        /// <summary>
        /// Keeps the prefab's atlasPrefab array as clone templates. If heroItem is null, HeadLoaded
        /// stays false and Update never passes its gate.
        /// </summary>
        private void onHeroItemInstantiated(GameObject heroItem)
        {
            if (heroItem != null)
            {
                heroList = heroItem.GetComponent<HeroHeadPrefab>();
                heroItems = heroList.atlasPrefab;
                HeadLoaded = true;
            }
        }

        /// <summary>
        /// Same as the small-head callback, but it sets HeadBigLoaded, which Update also requires.
        /// </summary>
        private void onHeroBigItemInstantiated(GameObject heroItem)
        {
            if (heroItem != null)
            {
                heroBigList = heroItem.GetComponent<HeroHeadPrefab>();
                heroBigItems = heroBigList.atlasPrefab;
                HeadBigLoaded = true;
            }
        }

        #region UI刷新

        /// <summary>
        /// Both paths of open end here. BGLoaded is set before the menu is requested, and openList
        /// is started through Invoke by name, so the menu and heads always load after the
        /// background.
        /// </summary>
        private void onBgInstantiated(GameObject windowBG)
        {
            this.windowBG = windowBG;
            if (this.windowBG != null)
            {
                UIRefrence uiRef = this.windowBG.GetComponent<UIRefrence>();
                bgmenu = this.windowBG.GetComponent<UIFullBGMenu>();
                BGLoaded = true;
                Invoke("openList", 0.01f);
                // Pauses the main camera and hides the main menu bars; destory undoes both, and
                // reopen hides the bars again.
                GameManager.getInstance().pauseMainCamera();
                UIDataManager.getInstance().getMainMenu().setOtherBarVisiable(false);
                UIDataManager.getInstance().getMainMenu().setHeadBarVisiable(false);
                bgmenu.setBGAtlas(1);
            }
        }

        /// <summary>
        /// Full redraw of power, rank, cooldown and the loss and win flags, followed by either the
        /// chest reward popup or the rival grid.
        /// </summary>
        protected void refreshData()
        {
            if (menu != null)
            {
                // The first redraw makes the window visible, since onInstantiated left it
                // inactive.
                if (!window.active)
                {
                    window.SetActive(true);
                }
                List<HeroContainer> temp = HeroHelper.GetHeroList(LocalCache.Gamer, -1);
                int power = Calculator.calculatorFormationPower(temp);
                menu.setPowerTxt(power);
                // A rank of zero or less shows an empty label.
                if (LocalCache.Gamer.ArenaRank > 0)
                    menu.setRankTxt(LocalCache.Gamer.ArenaRank + "");
                else
                    menu.setRankTxt("");
                if (LocalCache.Gamer.ArenaNextChallengeTime.CompareTo(LocalCache.Server.ServerTime) <= 0)
                {
                    menu.setGemNum(50 + "");
                    menu.showCD(false, true);
                }
                else
                {
                    if (LocalCache.Gamer.VIPLevel >= 3)
                    {
                        menu.showCD(true, true);
                    }
                    else
                    {
                        menu.showCD(true, false);
                    }
                    menu.setCDCostTxt(50 + "");
                    // The first draw shows the clock time of the next challenge. Update replaces
                    // it with the remaining time about a second later.
                    menu.setCDTimeTxt(LocalCache.Gamer.ArenaNextChallengeTime.ToShortTimeString());
                }
                // The first loseTimes slots of GridFlag show the loss flag and the rest are
                // blanked. For example, ArenaLose 2 with three slots gives flag, flag, empty.
                int loseTimes = LocalCache.Gamer.ArenaLose;
                UIRefrence uiRef = menu.GridFlag.GetComponent<UIRefrence>();
                for (int i = 0; i < uiRef.objs.Length; i++)
                {
                    Transform item = uiRef.objs[i].transform;
                    UISprite sprite = item.GetComponent<UISprite>();
                    if (i >= loseTimes)
                    {
                        sprite.spriteName = "";
                    }
                    else {
                        sprite.spriteName = FlagName[0];
                    }
                }
                // hintLose is shown only while there are no losses.
                if (loseTimes > 0)
                {
                    NGUItools.ShowGameObject(menu.hintLose, false);
                }
                else
                {
                    NGUItools.ShowGameObject(menu.hintLose, true);
                }
                // Every win slot uses FlagName[1]. The first winTimes slots are drawn in color and
                // the rest greyed, so ArenaWin 1 colors slot 0 only. hintWin is shown only at zero
                // wins.
                int winTimes = LocalCache.Gamer.ArenaWin;
                uiRef = menu.GridWinFlag.GetComponent<UIRefrence>();
                for (int i = 0; i < uiRef.objs.Length; i++)
                {
                    Transform item = uiRef.objs[i].transform;
                    UISprite sprite = item.GetComponent<UISprite>();
                    
                    if (i >= winTimes)
                    {
                        sprite.spriteName = FlagName[1];
                        NGUItools.SpriteChangeToGrey(uiRef.objs[i], false);
                    }
                    else
                    {
                        sprite.spriteName = FlagName[1];
                        NGUItools.SpriteChangeToColor(uiRef.objs[i], Color.white, false);
                    }
                }
                if (winTimes > 0)
                {
                    NGUItools.ShowGameObject(menu.hintWin,false);
                }else {
                    NGUItools.ShowGameObject(menu.hintWin, true);
                }
                // Five wins or three losses end a run. index = Min(5, winTimes), so 2 wins and 3
                // losses give 2, which picks the chest sprite and goes to the reward popup with
                // onRewardBack. The sprite is cleared right after, and the rival grid is not
                // rebuilt on this branch.
                if (winTimes >= 5 || loseTimes >= 3)
                {
                    int index = Mathf.Min(5, winTimes);
                    menu.ImgRewardBox.spriteName = BaoXiangOpenName[index];
                    //窗口设置
                    List<object> args = new List<object>();
                    args.Add(index);
                    args.Add(new OnEvent(onRewardBack));
                    popRewardPanel = (PopArenaRewardPanel)MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/arenaRewardControl", args);

                    menu.ImgRewardBox.spriteName = "";
                }else{
                    // Here winTimes is below 5, so it indexes the chest names directly and the
                    // rival grid is rebuilt.
                    menu.ImgRewardBox.spriteName = BaoXiangOpenName[winTimes];
                    refreshDetail();
                }
            }
        }

        /// <summary>
        /// Runs when the reward popup confirms. It sends the reward request with this panel bound
        /// to ClientNotifier, then restores the chest sprite that refreshData cleared.
        /// </summary>
        private void onRewardBack(object arg)
        {
            WaitingManager.getInstance().StartConnecting();
            ClientNotifier.Instance().Bind<HeroArenaPanel>(this);
            DataSender.GetArenaReward();
            int winTimes = Mathf.Min(GlobalVar.MaxArenaWinTimes, LocalCache.Gamer.ArenaWin);
            menu.ImgRewardBox.spriteName = BaoXiangOpenName[winTimes];
        }

        public void RewardDone(object arg)
        { 
            
        }

        /// <summary>
        /// Runs when the reward box opened by arenaFinish closes; the new query leads to
        /// QueryResult and a full redraw.
        /// </summary>
        private void onRewardOver(object arg)
        { 
            //刷新数据
            QueryArena();
        }

        protected void refreshDetail()
        {
            if (menu != null)
            {
                initChallengeButton();
            }
        }

        /// <summary>
        /// Rebuilds at most three rival slots from a copy of ArenaOpponentList. With no opponents
        /// and no run started, it opens the start popup instead and leaves the grid as it was.
        /// </summary>
        protected void initChallengeButton()
        {
            int index = 0;
            List<ArenaGamerDisplay> temp = LocalCache.Gamer.ArenaOpponentList.ToList<ArenaGamerDisplay>();
            if (!isStart && temp.Count <= 0)
            {
                startArena();
                return;
            }
            else
            {
                // Every slot is reset first: labels blanked, button arg set to "0" and the
                // previous head clone destroyed. This way slots without a rival show nothing.
                UIRefrence gridUIRef = menu.GridRival.GetComponent<UIRefrence>();
                //首先全部清除
                for (int i = 0; i < gridUIRef.objs.Length; i++)
                {
                    UIRefrence itemUIRef = gridUIRef.objs[i].GetComponent<UIRefrence>();
                    itemUIRef.objs[RIVALITEM_NAME].GetComponent<UILabel>().text = "";
                    itemUIRef.objs[RIVALITEM_POWER].GetComponent<UILabel>().text = "";
                    itemUIRef.objs[RIVALITEM_RANK].GetComponent<UILabel>().text = "";
                    gridUIRef.objs[i].GetComponent<UIButtonMessageWithArg>().args = "0";
                    if (itemUIRef.objs[RIVALITEM_HEAD].transform.childCount > 0)
                    {
                        // Only the first child is removed, which fits because this method adds at
                        // most one head per slot.
                        Destroy(itemUIRef.objs[RIVALITEM_HEAD].transform.GetChild(0).gameObject);
                    }
                }
                //对显示列表筛选
                temp = UIDataManager.getInstance().getRivalList(temp);
                // getRivalList filters the list first. Null entries are skipped without using a
                // slot, and the method returns as soon as three rivals are shown.
                foreach (ArenaGamerDisplay gd in temp)
                {
                    if (gd == null)
                        continue;
                    if (index >= 3) return;
                    // Avatar defaults to 1 and is parsed only when not empty; int.Parse throws on
                    // a non-numeric value.
                    int iAvatar = 1;
                    if (gd.Avatar != null && !gd.Avatar.Equals(""))
                    {
                        iAvatar = int.Parse(gd.Avatar);
                    }
                    // Each shown rival gets a fresh clone of the big head template under its HEAD
                    // child at zero offset and unit scale. The clone's collider is disabled, so
                    // the head itself takes no clicks.
                    GameObject heroItem = Instantiate(heroBigItems[0]) as GameObject;
                    UIRefrence itemUIRef = gridUIRef.objs[index].GetComponent<UIRefrence>();
                    // The slot button's arg carries the GamerID as a string; onRivalItemClick uses
                    // it to find the rival and to move the selection marker.
                    gridUIRef.objs[index].GetComponent<UIButtonMessageWithArg>().args = gd.GamerID + "";
                    if (heroItem != null)
                    {
                        HeroHeadComponent item = heroItem.GetComponent<HeroHeadComponent>();
                        HeroContainer hero = HeroHelper.GetHeroListLeaderByBattleInfo(gd.BattleHeroList);
                        item.setHeadWithArgs(hero, null);
                        heroItem.collider.enabled = false;
                        heroItem.transform.parent = itemUIRef.objs[RIVALITEM_HEAD].transform;
                        heroItem.transform.localPosition = new Vector3(0, 0, 0);
                        heroItem.transform.localScale = new Vector3(1, 1, 1);
                    }
                    itemUIRef.objs[RIVALITEM_NAME].GetComponent<UILabel>().text = gd.Name;
                    //formation
                    List<HeroContainer> temp_list = HeroHelper.GetHeroListByBattleInfo(gd.BattleHeroList);
                    int fighting = gd.Fighting;
                    itemUIRef.objs[RIVALITEM_POWER].GetComponent<UILabel>().text = fighting + "";
                    itemUIRef.objs[RIVALITEM_RANK].GetComponent<UILabel>().text = gd.Rank + "";
                    // The marker here follows currentRivalIndex, a slot position, not the GamerID
                    // that onRivalItemClick compares.
                    if (currentRivalIndex == index)
                    {
                        itemUIRef.objs[RIVALITEM_SELECT].SetActive(true);
                    }
                    else
                    {
                        itemUIRef.objs[RIVALITEM_SELECT].SetActive(false);
                    }
                    index++;
                }
            }
        }

        /// <summary>
        /// Clones the small head template once per hero returned by GetHeroList with -1 and passes
        /// the clones to menu.updateFormation.
        /// </summary>
        private void initFormation()
        {
            if (menu != null)
            {
                List<HeroContainer> temp = HeroHelper.GetHeroList(LocalCache.Gamer, -1);
                List<GameObject> respond = new List<GameObject>();
                foreach (HeroContainer hero in temp)
                {
                    GameObject heroItem = Instantiate(heroItems[0]) as GameObject;
                    HeroHeadComponent item = heroItem.GetComponent<HeroHeadComponent>();
                    item.setHero(hero);
                    respond.Add(heroItem);
                }
                menu.updateFormation(respond);
            }
        }

        #endregion

        #region 处理UI点击事件

        private void onRankClick(object arg)
        {
            UIDataManager.getInstance().getMainMenu().OnArenaRankClick(null);
        }

        private void onShopClick(object arg)
        {
            UIDataManager.getInstance().getMainMenu().onEnterArenaShop(null);
        }

        /// <summary>
        /// Passes the cached history list itself to the record popup.
        /// </summary>
        private void onRecordClick(object arg)
        {
            List<ArenaChallengeHistory> lstChallengeHistoryData = LocalCache.Gamer.ArenaChallengeHistoryList;
            List<object> args = new List<object>();
            args.Add(lstChallengeHistoryData);
            popRecordPanel = (PopArenaRecordListPanel)MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/arenaRecordControl", args);
        }

        /// <summary>
        /// Title and body come from LanguageCache keys wrapped in a RuleTxt.
        /// </summary>
        private void onRuleClick(object arg)
        {
            RuleTxt rt = new RuleTxt(LanguageCache.Get("rules-arena-title"),
                LanguageCache.Get("rules-arena-content"));
            popRulePanel = (PopArenaRulePanel)MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/arenaRuleControl", rt);
        }

        /// <summary>
        /// Pushes the formation window with five arguments: the confirm callback, this panel's
        /// background, true, -1 and a set callback. onConfirmChallenge uses the same layout with
        /// false, 1 and no set callback.
        /// </summary>
        private void onFormationClick(object arg)
        {
            object[] temp = new object[5];
            temp[0] = new OnEvent(onFormationConfirm);
            temp[1] = windowBG;
            temp[2] = true;
            temp[3] = -1;
            temp[4] = new OnEvent(onFormationSetClick);
            formationPanel = (HeroFormationPanel)MainUIManager.getInstence().pushWindows("prefabs/menuControl/formationMenuControl", temp);
        }
        /// <summary>
        /// Closes the formation window and queues a redraw that also rebuilds the formation heads.
        /// </summary>
        private void onFormationConfirm(object arg)
        {
            if (formationPanel != null)
            {
                formationPanel.close();
            }
            needRefresh = true;
            needRefreshFormation = true;
        }
        private void onFormationSetClick(object arg)
        {
            needRefresh = true;
            needRefreshFormation = true;
        }

        /// <summary>
        /// arg is the slot's GamerID string. Each slot whose arg equals it shows its select marker
        /// and every other slot hides it, even when no cached rival matches. Only a matching rival
        /// opens the rival popup, which gets the rival, onConfirmChallenge, true, the power text
        /// and 2.
        /// </summary>
        private void onRivalItemClick(object arg)
        {
            string index = (string)arg;
            List<ArenaGamerDisplay> temp_list = LocalCache.Gamer.ArenaOpponentList;
            // Matches on the GamerID text, so arg "1024" finds the rival whose GamerID is 1024.
            ArenaGamerDisplay charge = temp_list.Find(ag => (index.Equals(ag.GamerID + "")));
            UIRefrence gridUIRef = ((UIArenaMenu)menu).GridRival.GetComponent<UIRefrence>();
            for (int i = 0; i < gridUIRef.objs.Length; i++)
            {
                //首先全部清除
                UIRefrence itemUiRef = gridUIRef.objs[i].GetComponent<UIRefrence>();
                string itemIndex = gridUIRef.objs[i].GetComponent<UIButtonMessageWithArg>().args;
                if (index.Equals(itemIndex))
                {
                    itemUiRef.objs[RIVALITEM_SELECT].SetActive(true);
                }
                else
                {
                    itemUiRef.objs[RIVALITEM_SELECT].SetActive(false);
                }
            }
            if (charge == null)
                return;
            ArenaGamerDisplay temp = charge;
            List<HeroContainer> temp_herolist = HeroHelper.GetHeroListByBattleInfo(temp.BattleHeroList);
            int power = temp.Fighting;
            string powerStr = power + "";
            List<object> args = new List<object>();
            args.Add(temp);
            args.Add(new OnEvent(onConfirmChallenge));
            args.Add(true);
            args.Add(powerStr);
            args.Add(2);
            popRivalPanel = (PopArenaRivalPanel)MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/arenaRivalControl", args);
            
        }

        /// <summary>
        /// arg is the rival the popup returns, and null cancels. While the cooldown still runs, a
        /// notice is shown and no formation window opens.
        /// </summary>
        private void onConfirmChallenge(object arg)
        {
            if (arg == null)
                return;
            if (LocalCache.Gamer.ArenaNextChallengeTime.CompareTo(LocalCache.Server.ServerTime) > 0)
            {
                MessageBoxManager.getInstance().Choose(TxtConstants.TXT_ATTENTION,
                    LanguageCache.Get("TXT_ARENACDNOTENTER"), TxtConstants.TXT_YES, TxtConstants.TXT_NO, null, null, null, 1);
                return;
            }
            ArenaGamerDisplay target = (ArenaGamerDisplay)arg;
            List<ArenaGamerDisplay> lstOpponent = LocalCache.Gamer.ArenaOpponentList;
            // If target is not found, challengeIndex becomes -1 and no formation window opens.
            challengeIndex = lstOpponent.FindIndex(ag => ag == target);
            if (challengeIndex >= 0)
            {
                object[] temp = new object[5];
                temp[0] = new OnEvent(onConfirmChallengeDone);
                temp[1] = windowBG;
                temp[2] = false;
                temp[3] = 1;
                temp[4] = null;
                formationPanel = (HeroFormationPanel)MainUIManager.getInstence().pushWindows("prefabs/menuControl/formationMenuControl", temp);
            }
        }
        /// <summary>
        /// Runs when the formation window confirms. It rejects an empty formation 1, the formation
        /// the challenge window was opened with, before looking at arg. It then reads element 1 of
        /// arg as an int and sends it with the stored challengeIndex; enterResult handles the
        /// reply.
        /// </summary>
        private void onConfirmChallengeDone(object arg)
        {
            List<FormationHero> temp = HeroHelper.GetFormationHeroList(LocalCache.Gamer, 1);
            if (temp.Count <= 0)
            {
                MessageBoxManager.getInstance().Choose(TxtConstants.TXT_ATTENTION,
                    TxtConstants.TXT_FORMATION_INVALID, TxtConstants.TXT_YES, TxtConstants.TXT_NO, null, null, null, 1);
                return;
            }
            if (arg == null)
                return;
            List<object> tempArg = (List<object>)arg;
            int index = (int)tempArg[1];
            WaitingManager.getInstance().StartConnecting();
            ClientNotifier.Instance().Bind<HeroArenaPanel>(this);
            DataSender.Challenge(challengeIndex, index);
        }

        /// <summary>
        /// Checks first that the cost for the current ArenaDailyBuyTime count is affordable, and
        /// only then checks the daily limit for the VIP level. So a player who cannot pay never
        /// sees the limit notice. When both pass, it closes the start popup and sends
        /// StartArena(true).
        /// </summary>
        private void onUseBuyTimesClick(object args)
        {
            if (UIDataManager.getInstance().getMainMenu().checkHaveEnoughResource(
                Calculation.Instance().GetArenaBuyCost(LocalCache.Gamer.ArenaDailyBuyTime),
                GameValueType.RMB, true))
            {
                if (LocalCache.Gamer.ArenaDailyBuyTime >= Calculation.Instance().GetArenaDailyBuyTimes(LocalCache.Gamer.VIPLevel))
                {
                    MessageBoxManager.getInstance().Choose(TxtConstants.TXT_ATTENTION,
                        LanguageCache.Get("TXT_FULLTIMES"),
                        TxtConstants.TXT_YES, TxtConstants.TXT_NO, null, null, null, 1);
                    return;
                }
                if (popFreePanel != null)
                {
                    popFreePanel.close();
                }
                WaitingManager.getInstance().StartConnecting();
                ClientNotifier.Instance().Bind<HeroArenaPanel>(this);
                DataSender.StartArena(true);
                isStart = true;
            }
        }

        public void onUseBuyTimesDone(object args)
        { 
        
        }

        private void onVipShopClick(object arg)
        {
            UIDataManager.getInstance().getMainMenu().onVipClick(null);
        }

        /// <summary>
        /// Sends a list refresh when 50 of GameValueType.RMB is affordable. It calls ResetArenaList
        /// right after sending, before any reply arrives.
        /// </summary>
        protected void doRefresh(object args)
        {
            if (UIDataManager.getInstance().getMainMenu().checkHaveEnoughResource(50,
                GameValueType.RMB, true))
            {
                WaitingManager.getInstance().StartConnecting();
                ClientNotifier.Instance().Bind<HeroArenaPanel>(this);
                DataSender.RefreshList();
                //重置刷新次数
                UIDataManager.getInstance().ResetArenaList();
            }
        }

        /// <summary>
        /// Same affordability check with 50; cleanCDDone handles the reply.
        /// </summary>
        private void doCleanCD(object args)
        {
            if (UIDataManager.getInstance().getMainMenu().checkHaveEnoughResource(50,
                GameValueType.RMB, true))
            {
                WaitingManager.getInstance().StartConnecting();
                ClientNotifier.Instance().Bind<HeroArenaPanel>(this);
                DataSender.CleanCooldown();
            }
        }

        /// <summary>
        /// Reply to the cooldown clear. Each request binds the panel just before sending and each
        /// observer unbinds it, so the panel is bound only while a reply is pending.
        /// </summary>
        [Observer(NotifyType.ArenaCleanCooldown)]
        public void cleanCDDone(GameEvent evt)
        {
            WaitingManager.getInstance().StopConnecting();
            ClientNotifier.Instance().Unbind<HeroArenaPanel>(this);
            needRefresh = true;
        }
        #endregion


        #region 处理网络交互

        /// <summary>
        /// Also called by name through Invoke from onInstantiated; the reply arrives at
        /// QueryResult.
        /// </summary>
        private void QueryArena()
        {
            WaitingManager.getInstance().StartConnecting();
            ClientNotifier.Instance().Bind<HeroArenaPanel>(this);
            DataSender.QueryArena();
        }


        /// <summary>
        /// Free attempts come first. While ArenaDailyChallengeTime is below the VIP level's free
        /// count, for example 3 used of 5, it closes the start popup and sends StartArena(false).
        /// Otherwise it opens the buy-times popup, whose buy action leads to onUseBuyTimesClick.
        /// </summary>
        private void onStartArenaClick(object arg)
        {
            int times = Calculation.Instance().GetArenaFreeChallengeTimes(LocalCache.Gamer.VIPLevel);
            int currentTimes = LocalCache.Gamer.ArenaDailyChallengeTime;
            if (currentTimes < times)
            {
                popFreePanel.close(null);
                WaitingManager.getInstance().StartConnecting();
                ClientNotifier.Instance().Bind<HeroArenaPanel>(this);
                bool isBuy = false;
                DataSender.StartArena(isBuy);
                isStart = true;
            }
            else
            {
                List<object> args = new List<object>();
                args.Add(null);
                args.Add(new OnEvent(onVipShopClick));
                args.Add(new OnEvent(onUseBuyTimesClick));
                popBuyTimesPanel = (PopArenaBuyTimesPanel)MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/arenaBuyTimesControl", args);
            }
        }

        /// <summary>
        /// Opens the start popup with five callbacks in a fixed order: start, rank, rule, record
        /// and shop.
        /// </summary>
        private void startArena()
        {
            List<object> args = new List<object>();
            args.Add(new OnEvent(onStartArenaClick));
            args.Add(new OnEvent(onRankClick));
            args.Add(new OnEvent(onRuleClick));
            args.Add(new OnEvent(onRecordClick));
            args.Add(new OnEvent(onShopClick));
            popFreePanel = (PopArenaFreePanel)MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/arenaFreeControl", args);
        }
        /// <summary>
        /// Reply to the arena query. The redraw itself happens in the next Update once loading is
        /// complete.
        /// </summary>
        [Observer(NotifyType.ArenaRefresh)]
        public void QueryResult(GameEvent evt)
        {
            WaitingManager.getInstance().StopConnecting();
            ClientNotifier.Instance().Unbind<HeroArenaPanel>(this);
            needRefresh = true;
        }

        /// <summary>
        /// On a challenge reply, it stores an Arena redirection with an empty ID as the last
        /// position and loads the arena scene. No redraw is queued here.
        /// </summary>
        [Observer(NotifyType.ArenaChallenge)]
        public void enterResult(GameEvent evt)
        {
            WaitingManager.getInstance().StopConnecting();
            ClientNotifier.Instance().Unbind<HeroArenaPanel>(this);
            Redirection Url = new Redirection();
            Url.Type = RedirectionType.Arena;
            Url.ID = "";
            UIDataManager.getInstance().setLastPos(Url);
            SceneManager.getInstence().loadScene(SceneType.ARENA);
        }

        /// <summary>
        /// Looks up the Arena reward whose CompareValue equals the win count capped at 5, so 7 wins
        /// look up 5. It opens the reward box with that reward's value and item lists, and
        /// onRewardOver re-queries the arena when the box closes.
        /// </summary>
        [Observer(NotifyType.ArenaFinish)]
        public void arenaFinish(GameEvent evt)
        {
            WaitingManager.getInstance().StopConnecting();
            ClientNotifier.Instance().Unbind<HeroArenaPanel>(this);
            int winTimes = Mathf.Min(5, LocalCache.Gamer.ArenaWin);
            RewardSource rs = DrasaNia.Framework.SourceCache<RewardSource>.GetSourceList().FirstOrDefault(r => r.Type == RewardType.Arena
                && r.CompareValue == winTimes);
            List<object> args = new List<object>();
            args.Add(rs.RewardValueList);
            args.Add(rs.RewardItemRewardList);
            args.Add(new OnEvent(onRewardOver));
            args.Add(0);
            RewardPanel = (PopRewardPanel)MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/rewardBoxControl", args);
        }
        #endregion
    }
}
