/*
 * Shows the arena pop-up. open stores up to five click handlers from the caller, then asks
 * UIManager to load the menu prefab and two holders of hero-head and equipment-item prefabs, each
 * with its own callback. When the menu arrives, its buttons are wired to forwarding methods, and
 * rank, daily challenge counts and reward-time text are filled at once. Reward icons need all
 * three loads, so each callback sets a flag, and Update builds the rewards on the first frame
 * where every flag is set. hide and reopen move the menu off screen and back instead of destroying
 * it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CYMEZO.Game;
using DrasaNia.Framework;
public class PopArenaFreePanel : PopManager
{
    protected const string UI_PREFAB = "PopArenaFreeMenu";
    protected const string HEROITEM_PREFAB = "heroSmallHeadPrefab";
    protected const string EQUIPITEM_PREFAB = "equipItemMergePrefab";
    protected PopArenaFreeMenu menu;
    protected GameObject window = null;
    /// <summary>
    /// Only onInstantiated sets this, and Update clears it after initReward, so the reward slots
    /// are built once per menu load.
    /// </summary>
    private bool needRefresh = false;
    private bool MenuLoaded = false;
    private bool HeadLoaded = false;
    private bool ItemLoaded = false;
    /// <summary>
    /// These hold the prefab arrays from the loaded holders; initReward clones heroItems[0] for
    /// heroes and equipItems[1] for equipment.
    /// </summary>
    protected GameObject[] heroItems = null;
    protected GameObject[] equipItems = null;
    protected HeroHeadPrefab heroList;
    protected EquipItemPrefab equipMergeList;
    private OnEvent buttonStartClick = null;
    private OnEvent buttonRankClick = null;
    private OnEvent buttonRuleClick = null;
    private OnEvent buttonRecordClick = null;
    private OnEvent buttonShopClick = null;
    /// <summary>
    /// The menu is closed before the panel's own GameObject is destroyed; a menu that never loaded
    /// is skipped.
    /// </summary>
    public override void destory(object arg)
    {
        if (menu != null)
        {
            menu.close();
        }
        Destroy(this.gameObject);
    }
    public override void open(object arg)
    {
        if (arg != null)
        {
            // The list must have at least five entries, in the order start, rank, rule, record,
            // shop, or the indexer throws. A null entry leaves that handler unset, so its button
            // does nothing.
            List<object> argList = (List<object>)arg;
            if (argList[0] != null)
            {
                this.buttonStartClick = (OnEvent)argList[0];
            }
            if (argList[1] != null)
            {
                this.buttonRankClick = (OnEvent)argList[1];
            }

            if (argList[2] != null)
            {
                this.buttonRuleClick = (OnEvent)argList[2];
            }
            if (argList[3] != null)
            {
                this.buttonRecordClick = (OnEvent)argList[3];
            }
            if (argList[4] != null)
            {
                this.buttonShopClick = (OnEvent)argList[4];
            }
        }
        // The prefab names and the instantiate callbacks pair by position: menu with
        // onInstantiated, hero holder with onHeroItemInstantiated, equipment holder with
        // onEquipItemInstantiated.
        ui.UIManager.getInstance().openUI(new string[]
			{
				UI_PREFAB,HEROITEM_PREFAB,EQUIPITEM_PREFAB
			}, onOpenCompleted, new ui.OnInstantiateOver[]
			{
				onInstantiated,onHeroItemInstantiated,onEquipItemInstantiated
			}, anchor, true);
    }
    /// <summary>
    /// Polls every frame because the three loads finish through separate callbacks, and initReward
    /// needs the menu and both prefab arrays.
    /// </summary>
    void Update()
    {
        if (needRefresh && MenuLoaded && HeadLoaded && ItemLoaded)
        {
            initReward();
            needRefresh = false;
        }
    }
    public override void reopen(object arg)
    {
        if (menu != null)
        {
            menu.transform.localPosition = Vector3.zero;
        }
    }
    public override void hide(object arg)
    {
        if (menu != null)
        {
            // Moving the menu 3000 units up hides it but keeps its state, and reopen puts it back
            // at zero.
            menu.transform.localPosition = new Vector3(0, 3000f, 0);
        }
    }
    private void onOpenCompleted(GameObject go)
    {
    }
    private void onInstantiated(GameObject window)
    {
        this.window = window;
        if (this.window != null)
        {
            menu = this.window.GetComponent<PopArenaFreeMenu>();
            menu.transform.localPosition = Vector3.zero;
            menu.registerStartClick(onStartClick);
            menu.registRankClick(onRankClick);
            menu.registRecordClick(onRecordClick);
            menu.registRuleClick(onRuleClick);
            menu.registShopClick(onShopClick);
            MenuLoaded = true;
            // initData only needs the menu, so it runs now. The rewards wait in Update until the
            // hero and equipment holders have loaded too.
            needRefresh = true;
            initData();
        }
    }

    private void initData()
    {
        if (menu != null)
        {
            // A rank of 0 or below leaves the rank label empty.
            if (LocalCache.Gamer.ArenaRank > 0)
            {
                menu.setRank(LocalCache.Gamer.ArenaRank + string.Empty);
            }
            else
            {
                menu.setRank(string.Empty);
            }

            // Remaining free challenges are the VIP limit minus the ones used today. For example,
            // a limit of 5 with 3 used shows 2 in white, and 5 or more used shows 0 in red.
            int leftDaily = Calculation.Instance().GetArenaFreeChallengeTimes(LocalCache.Gamer.VIPLevel) - LocalCache.Gamer.ArenaDailyChallengeTime;
            if (leftDaily > 0)
            {
                menu.setDailyTimes(leftDaily + string.Empty, Color.white);
            }
            else
            {
                leftDaily = 0;
                menu.setDailyTimes(leftDaily + string.Empty, Color.red);
            }
            menu.setDailyTimesMax(Calculation.Instance().GetArenaFreeChallengeTimes(LocalCache.Gamer.VIPLevel) + string.Empty);
            // This label is a fixed string, while the description below is formatted from
            // GlobalVar.UpdateArenaTime.
            menu.setRewardTime("21:00");
            menu.rootDesc.GetComponent<UILabel>().text = string.Format(LanguageCache.Get("TXT_ARENAREWARD"), GlobalVar.UpdateArenaTime);
            int senderRestoreTime = GlobalVar.UpdateArenaTime;
            // The restore time is today's server date plus UpdateArenaTime hours. The description
            // shows if the last challenge was today or less than a day before that time, and the
            // hint shows otherwise. With 21: a last challenge at 22:00 yesterday gives 22:00
            // today, which is later than 21:00, so the description shows. A challenge two days ago
            // shows the hint.
            DateTime PvPRestoreTime = LocalCache.Server.ServerTime.Date.AddHours(senderRestoreTime);
            if (DateTimeHelper.IsToday(LocalCache.Gamer.LastChallengeTime, 0) || PvPRestoreTime.CompareTo(LocalCache.Gamer.LastChallengeTime.AddDays(1)) < 0)
            {
                menu.rootDesc.SetActive(true);
                menu.rootHint.SetActive(false);
            }
            else
            {
                menu.rootDesc.SetActive(false);
                menu.rootHint.SetActive(true);
            }
         
        }
    }
    private void initReward()
    {
        if (menu != null)
        {
            List<RewardSource> currentReward = SourceCache<RewardSource>.GetSourceList();
            // Only ArenaRank rewards are kept, sorted by CompareValue. The loop below takes the
            // first one, in that order, whose CompareValue is at least the player's rank. For
            // example, rank 7 matches 10 but not 5.
            currentReward = currentReward.FindAll(r => { return r.Type == RewardType.ArenaRank; });
            currentReward.Sort(new COTK.Utils.SortComparator<RewardSource, int>(ac => ac.CompareValue, false));

            //取到符合条件的奖励列表
            RewardSource rewardSource = null;
            foreach (RewardSource source in currentReward)
            {
                if (LocalCache.Gamer.ArenaRank > 0 && LocalCache.Gamer.ArenaRank <= source.CompareValue)
                {
                    rewardSource = source;
                    break;
                }
            }
            // Every slot is cleared first so no earlier icon or label is left over. Only the first
            // child of each icon position is destroyed, since a refill places one clone per slot.
            for (int i = 0; i < menu.ImgRewardIcon.Length; i++)
            {
                menu.ImgRewardIcon[i].GetComponent<UISprite>().spriteName = string.Empty;
                menu.LabelReward[i].GetComponent<UILabel>().text = string.Empty;
                if (menu.IconPos[i].childCount > 0)
                {
                    Transform icon = menu.IconPos[i].GetChild(0);
                    Destroy(icon.gameObject);
                }
            }
            if (rewardSource != null)
            {
                int index = 0;
                //设置显示奖励
                List<ItemReward> itemList = rewardSource.RewardItemRewardList;
                List<GameValue> valList = rewardSource.RewardValueList;
                // The slots fill in order: value rewards, then heroes, then equipment, each taking
                // the next index. Once all slots are used the method returns. With 4 slots, 3
                // values and 2 heroes, the second hero is not shown.
                if (valList.Count > 0)
                {
                    foreach (GameValue gv in valList)
                    {
                        // The sprite name is looked up in MenuData.ResName by the numeric value of
                        // the reward type.
                        menu.ImgRewardIcon[index].GetComponent<UISprite>().spriteName = MenuData.ResName[(int)gv.Type];
                        menu.LabelReward[index].GetComponent<UILabel>().text = string.Empty + gv.Value;
                        index++;
                        if (index >= menu.ImgRewardIcon.Length)
                        {
                            return;
                        }
                    }
                }
                if (itemList.Count > 0)
                {
                    GameObject newItem;
                    List<ItemReward> heroRewardList = ItemHelper.getHeroRewards(itemList);
                    foreach (ItemReward heroReward in heroRewardList)
                    {
                        // Hero rewards always show a count of 1 and are parented to the slot at
                        // local zero and unit scale.
                        newItem = Instantiate(heroItems[0]) as GameObject;
                        HeroHeadComponent head = newItem.GetComponent<HeroHeadComponent>();
                        model.hero.HeroContainer container = utils.HeroUtils.convertToHeroContainer(ItemHelper.getItemRewardRealID(heroReward), 0, 0, null, heroReward.ItemID);
                        head.setHero(container);
                        head.setLabel(string.Empty, Color.white);
                        newItem.transform.parent = menu.IconPos[index];
                        newItem.transform.localPosition = Vector3.zero;
                        newItem.transform.localScale = new Vector3(1f, 1f, 1f);
                        menu.LabelReward[index].GetComponent<UILabel>().text = string.Empty + 1;
                        index++;
                        if (index >= menu.ImgRewardIcon.Length)
                        {
                            return;
                        }
                    }
                    List<ItemReward> equipRewardList = ItemHelper.getItemRewards(itemList);
                    foreach (ItemReward equipReward in equipRewardList)
                    {
                        // Equipment clones come from the second holder entry, and their label
                        // shows the reward's Number.
                        newItem = Instantiate(equipItems[1]) as GameObject;
                        EquipItemComponent equip = newItem.GetComponent<EquipItemComponent>();
                        Item item = ItemHelper.createItem(ItemHelper.getItemRewardRealID(equipReward), 1);
                        equip.setEquipItem(item, 1);
                        equip.setLabel(string.Empty, Color.white);
                        newItem.transform.parent = menu.IconPos[index];
                        newItem.transform.localPosition = Vector3.zero;
                        newItem.transform.localScale = new Vector3(1f, 1f, 1f);
                        menu.LabelReward[index].GetComponent<UILabel>().text = string.Empty + equipReward.Number;
                        index++;
                        if (index >= menu.ImgRewardIcon.Length)
                        {
                            return;
                        }
                    }

                }
            }
         

        }

    }
    /// <summary>
    /// The flag is set only when the holder exists, so a null load keeps Update from ever building
    /// the rewards.
    /// </summary>
    private void onHeroItemInstantiated(GameObject heroItem)
    {
        if (heroItem != null)
        {
            this.heroList = heroItem.GetComponent<HeroHeadPrefab>();
            this.heroItems = heroList.atlasPrefab;
            HeadLoaded = true;
        }
    }
    private void onEquipItemInstantiated(GameObject equipItem)
    {
        if (equipItem != null)
        {
            this.equipMergeList = equipItem.GetComponent<EquipItemPrefab>();
            this.equipItems = equipMergeList.atlasPrefab;
            ItemLoaded = true;
        }
    }
    /// <summary>
    /// Each forwarder passes the menu's argument to the caller's handler. A click with no handler
    /// is ignored.
    /// </summary>
    private void onStartClick(object arg)
    {
        if (buttonStartClick != null)
        {
            buttonStartClick(arg);
        }
    }
    private void onRankClick(object arg)
    {
        if (buttonRankClick != null)
        {
            buttonRankClick(arg);
        }
    }
    private void onRuleClick(object arg)
    {
        if (buttonRuleClick != null)
        {
            buttonRuleClick(arg);
        }
    }
    private void onRecordClick(object arg)
    {
        if (buttonRecordClick != null)
        {
            buttonRecordClick(arg);
        }
    }
    private void onShopClick(object arg)
    {
        if (buttonShopClick != null)
        {
            buttonShopClick(arg);
        }
    }
}
