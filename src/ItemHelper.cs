/*
 * Static helpers that read the player's inventory (LocalCache.Gamer / LocalGamer.ItemList) and the
 * static item and reward definitions in SourceCache to answer client-side questions. Hero
 * extensions pick equipment definitions out of a hero's RankEquipList by rank and slot. The
 * analyse helpers fold raw ID or item lists into one Item per ID with summed counts. The reward
 * and drop filters split server results into item-kind and hero-kind lists. The forge and merge
 * checks compare recipe requirements (ForgeReagentList) against counts held in the inventory. All
 * state is read-only here except the Item objects the helpers create.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYMEZO.Game;
using DrasaNia.Framework;
using model.hero;

// 本类专用于放一些基于客户端model层的通用静态函数，用于处理类型统一的操作
public static class ItemHelper
{
    //根据装备列表取得rank装备数组

    #region
    
    public static List<ItemSource> GetEquipList(this Hero hero, int rank)
    {
        // Keeps the order of RankEquipList and returns an empty list when no entry has this rank.
        return hero.Data.RankEquipList.Where((re) => re.Rank == rank).Select((re) => re.Data).ToList();
    }

    public static ItemSource GetEquip(this Hero hero, int rank, ItemEquipSlotType slotType)
    {
        // List.Find returns null when nothing matches, so the hero must have an entry for this
        // rank and slot before .Data is read.
        return hero.Data.RankEquipList.Find((re) => re.Rank == rank && re.Data.SlotType == slotType).Data;
    }
    #endregion

    //判断attr是不是需要转化为万分比数值
    public static bool isEquipPropPecentValue(AttributeType attrType)
    {
        switch (attrType)
        {
            // Only these five attributes return true; every other AttributeType falls through to
            // false.
            case AttributeType.HitChance:
            case AttributeType.DodgeChance:
            case AttributeType.CriticalChance:
            case AttributeType.CriticalDamage:
            case AttributeType.ResillienceChance:
                return true;
            default:
                return false;
        }
    }

    #region 因为莫名的原因 导致ItemData的rank数值是错误的 所以现在根据Hero的rank数据来取正确的装备rank
    //通过Hero计算Item的rank，这个Item必须是这个英雄的装备(否则返回0)
    public static int GetRankByHero(Hero hero, Item item)
    {
        // Takes the first entry with a matching ItemID, so if one item appears at several ranks
        // the earliest entry in the list decides the rank.
        RankEquip re = hero.Data.RankEquipList.Find((a) =>
        {
            return a.ItemID == item.ItemID;
        });
        return re != null ? re.Rank : 0;
    }

    #endregion

    #region 根据识别的物品ID变成客户端Item的数据
    public static Item createItem(int itemID, int num = 1)
    {
        // Builds a bare Item with only ID and count set; CheckForgeEquipment uses it to probe a
        // reagent's own recipe.
        return new Item
               {
                   ItemID = itemID
                 , Number = num
               };
    }

    // 用来分析从服务器端点击时返回的物品数组，统计每种物品的数量，并返回物品组成的Item列表
    public static List<Item> analyseItems(List<int> itemIDs)
    {
        // Output keeps the order in which each ID first appears, and each lookup scans the list
        // built so far. For example, [5, 5, 7] gives {5 ×2, 7 ×1}.
        List<Item> items = new List<Item>();
        foreach (int itemID in itemIDs)
        {
            Item exitItem = items.Find((i) =>
            {
                return i.ItemID == itemID;
            });
            if (exitItem != null)
            {
                // A repeated ID adds one to the existing entry instead of adding a second one.
                exitItem.Number += 1;
            }
            else
            {
                Item item = new Item();
                item.ItemID = itemID;
                item.Number = 1;
                items.Add(item);
            }
        }
        return items;
    }
    #endregion

    #region 根据识别掉落物品ID变成客户端ID
    public static List<Item> analyseRewardItems(List<ItemReward> itemIDs)
    {
        // Same folding as analyseItems, but adds each reward's Number. For example, rewards (3,
        // 10) and (3, 5) become one Item with ID 3 and count 15.
        List<Item> items = new List<Item>();
        foreach (var itemID in itemIDs)
        {
            Item exitItem = items.Find((i) =>
            {
                return i.ItemID == itemID.ItemID;
            });
            if (exitItem != null)
            {
                exitItem.Number += itemID.Number;
            }
            else
            {
                // New Item objects are created, so the incoming ItemReward list is left unchanged.
                Item item = new Item();
                item.ItemID = itemID.ItemID;
                item.Number = itemID.Number;
                items.Add(item);
            }
        }

        return items;
    }
    #endregion

    public static Item Clone(this Item item)
    {
        return new Item()
               {
                   ItemID = item.ItemID
                 , Number = item.Number
               };
    }

    #region 根据识别的物品数组变成客户端Item的数据
    public static List<Item> analyseItems(List<Item> oldItems)
    {
        // Copies into fresh Item objects so that summing counts never changes the caller's items.
        // For example, two stacks of ID 8 with counts 2 and 4 become one Item with count 6.
        List<Item> items = new List<Item>();
        foreach (Item mitem in oldItems)
        {
            Item exitItem = items.Find((i) =>
            {
                return i.ItemID == mitem.ItemID;
            });
            if (exitItem != null)
            {
                exitItem.Number += mitem.Number;
            }
            else
            {
                Item item = new Item();
                item.ItemID = mitem.ItemID;
                item.Number = mitem.Number;
                items.Add(item);
            }
        }
        return items;
    }
    #endregion

    public static int getReagentItemsNum(this LocalGamer gamer, ItemSource source, int reagentID)
    {
        // Adds up every recipe line for this reagent, so a reagent listed twice in one recipe
        // counts twice. The result is 0 when the recipe does not use it. The gamer argument is not
        // read.
        List<Reagent> list = source.ForgeReagentList.FindAll((s) => s.ItemID == reagentID);
        int num = 0;
        foreach (Reagent reagent in list)
        {
            num += reagent.Number;
        }

        return num;
    }

    public static int getItemsNum(this LocalGamer gamer, int itemID)
    {
        // Sums all stacks with this ID, since the inventory may hold the same ID in several
        // entries. Returns 0 when none are held; CheckForgeEquipment relies on this total.
        List<Item> list = gamer.ItemList.FindAll((it) => it.ItemID == itemID);
        int num         = 0;
        foreach (Item item in list)
        {
            num += item.Number;
        }

        return num;
    }

    public static Item getItem(this LocalGamer gamer, int itemID)
    {
        // Returns only the first matching stack, or null when the player holds none.
        Item item = gamer.ItemList.Find((it) => it.ItemID == itemID);
        return item;
    }

    //从掉落物品中取出装备类(包括scrap),道具类,token类
    public static List<ItemReward> getItemRewards(this List<ItemReward> itemRewards)
    {
        // Keeps equipment, equip and scroll fragments, scrolls, reagents and tokens. Because &&
        // binds tighter than ||, the ItemID > 0 guard covers only the IsEquip term.
        List<ItemReward> rewards = itemRewards.FindAll(it => it.ItemID > 0 &&
                                                             SourceCache<ItemSource>.GetSource(it.ItemID).IsEquip ||
                                                              (SourceCache<ItemSource>.GetSource(it.ItemID).Type ==
                                                              ItemType.EquipFragment ||
                                                              SourceCache<ItemSource>.GetSource(it.ItemID).Type ==
                                                              ItemType.ScrollFragment ||
                                                              SourceCache<ItemSource>.GetSource(it.ItemID).Type ==
                                                              ItemType.Scroll ||
                                                              SourceCache<ItemSource>.GetSource(it.ItemID).Type ==
                                                              ItemType.Reagent)
                                                              || SourceCache<ItemSource>.GetSource(it.ItemID).Type ==
                                                              ItemType.Token);
        // The second pass drops entries whose ID is not positive and any definition marked as a
        // hero.
        rewards = rewards.FindAll(it => it.ItemID > 0 && !SourceCache<ItemSource>.GetSource(it.ItemID).IsHero);
        return rewards;
    }

    public static List<ItemDrop> getItemDrops(this List<ItemDrop> itemDrops)
    {
        // Applies the same two-pass filter as getItemRewards, but to ItemDrop entries.
        List<ItemDrop> drops = itemDrops.FindAll(it => it.ItemID > 0 &&
                                                       SourceCache<ItemSource>.GetSource(it.ItemID).IsEquip ||
                                                        (SourceCache<ItemSource>.GetSource(it.ItemID).Type ==
                                                        ItemType.EquipFragment ||
                                                        SourceCache<ItemSource>.GetSource(it.ItemID).Type ==
                                                        ItemType.ScrollFragment ||
                                                        SourceCache<ItemSource>.GetSource(it.ItemID).Type ==
                                                        ItemType.Scroll ||
                                                        SourceCache<ItemSource>.GetSource(it.ItemID).Type ==
                                                        ItemType.Reagent)
                                                        || SourceCache<ItemSource>.GetSource(it.ItemID).Type ==
                                                        ItemType.Token);
        drops = drops.FindAll(it => it.ItemID > 0 && !SourceCache<ItemSource>.GetSource(it.ItemID).IsHero);
        return drops;
    }

    public static List<ItemReward> getHeroRewards(this List<ItemReward> itemRewards)
    {
        // Keeps whole heroes, and hero fragments that point to a hero through a positive HeroID.
        List<ItemReward> rewards = itemRewards.FindAll(it => it.ItemID > 0 &&
                                                             SourceCache<ItemSource>.GetSource(it.ItemID).IsHero ||
                                                              (SourceCache<ItemSource>.GetSource(it.ItemID).HeroID >
                                                               0
                                                               && SourceCache<ItemSource>.GetSource(it.ItemID).Type ==
                                                               ItemType.HeroFragment));
        return rewards;
    }

    public static List<ItemDrop> getHeroDrops(this List<ItemDrop> itemDrops)
    {
        // Applies the same hero test as getHeroRewards, but to ItemDrop entries.
        List<ItemDrop> drops = itemDrops.FindAll(it => it.ItemID > 0 &&
                                                       SourceCache<ItemSource>.GetSource(it.ItemID).IsHero ||
                                                        (SourceCache<ItemSource>.GetSource(it.ItemID).HeroID > 0
                                                         && SourceCache<ItemSource>.GetSource(it.ItemID).Type ==
                                                         ItemType.HeroFragment));
        return drops;
    }

    public static int getItemRewardRealID(this ItemReward itemReward)
    {
        ItemSource source = SourceCache<ItemSource>.GetSource(itemReward.ItemID);
        // Heroes and hero fragments map to the hero's ID, so a fragment with HeroID 12 returns 12.
        // Any other reward returns its definition's ItemID.
        if (source.IsHero || (source.HeroID > 0 && source.Type == ItemType.HeroFragment))
        {
            return source.HeroID;
        }

        return source.ItemID;
    }

    public static ItemSource getItemSource(int itemID)
    {
        // Thin wrapper over SourceCache so callers can look up a definition without naming the
        // generic cache.
        ItemSource source = SourceCache<ItemSource>.GetSource(itemID);

        return source;
    }

    public static bool IsHeroType(this Item item)
    {
        if (item.ItemID > 0)
        {
            // Unlike getHeroRewards, this does not require HeroID > 0 for fragments.
            if (item.Data.IsHero || item.Data.Type == ItemType.HeroFragment)
            {
                return true;
            }
        }

        return false;
    }

    public static bool IsItemType(this Item item)
    {
        if (item.ItemID > 0)
        {
            // Uses the same kind set as the first pass of getItemRewards, but does not also reject
            // definitions marked IsHero.
            if (item.Data.IsEquip || item.Data.Type == ItemType.EquipFragment || item.Data.Type == ItemType.Scroll
                || item.Data.Type == ItemType.ScrollFragment || item.Data.Type == ItemType.Reagent ||
                item.Data.Type == ItemType.Token)
            {
                return true;
            }
        }

        return false;
    }

    public static RewardSource getRewardSource(RewardType type, int compareValue)
    {
        // Copies every reward definition into a list and returns the first one matching both type
        // and compare value, or null.
        List<RewardSource> list = SourceCache<RewardSource>.GetSourceList().ToList();
        RewardSource source = list.Find((r) => r.CompareValue == compareValue && r.Type == type);
        return source;
    }

    //判断item能否锻造
    public static bool CheckForgeEquipment(Item item)
    {
        // Checks the recipe tree breadth-first: usingRecord keeps, per reagent ID, how much all
        // visited recipes have already claimed from the inventory, so a shared reagent is not
        // counted twice.
        bool forgerable = false;
        var myQueue = new Queue<Item>();
        Dictionary<int, int> usingRecord = new Dictionary<int, int>();
        if (item == null)
        {
            // A null item counts as not forgeable.
            return forgerable;
        }

        myQueue.Enqueue(item);
        while (myQueue.Count != 0)
        {
            var forgingItem = myQueue.Dequeue();
            var reagents    = forgingItem.Data.ForgeReagentList;
            if (reagents.Count == 0)
            {
                // Reaching an item with no recipe means a needed material is neither held in
                // enough quantity nor forgeable, so the whole check fails at once.
                return false;
            }

            foreach (Reagent reagent in reagents)
            {
                var reagentID  = reagent.ItemID;
                var hasReagent = getItemsNum(LocalCache.Gamer, reagentID);
                var usedReagent = 0;
                if (usingRecord.ContainsKey(reagentID))
                {
                    usedReagent = usingRecord[reagentID];
                }

                // For example, with 3 of reagent 10 held, a first need of 2 records 2. A second
                // need of 2 then fails because 3 < 2 + 2, so the remaining 1 is claimed and one
                // unit of reagent 10 is queued so its own recipe is checked.
                if (hasReagent < usedReagent + reagent.Number)
                {
                    // One probe is queued per missing unit, and each probe checks the reagent's
                    // recipe once; the remaining stock is claimed.
                    for (var missing = usedReagent + reagent.Number - hasReagent; missing > 0; missing--)
                    {
                        myQueue.Enqueue(createItem(reagentID));
                    }

                    usingRecord[reagentID] = hasReagent;
                }
                else
                {
                    if (!usingRecord.ContainsKey(reagentID))
                    {
                        usingRecord.Add(reagentID, 0);
                    }

                    // Claims the amount when the inventory covers it, so later recipe lines
                    // see the reduced stock.
                    usingRecord[reagentID] = usedReagent + reagent.Number;
                }
            }
        }

        // The queue emptied without meeting a recipe-less item, so every requirement was covered
        // by stock or by a recipe.
        return true;
    }

    public static bool IsEquipFragment(this ItemSource item)
    {
        // Scroll fragments count as equipment fragments here as well.
        if (item.Type == ItemType.EquipFragment || item.Type == ItemType.ScrollFragment)
        {
            return true;
        }

        return false;
    }

    public static Item getGachaCoupon(this LocalGamer gamer)
    {
        // Returns the held item with ID 563, or null if the player has none.
        Item item = gamer.ItemList.Find((it) => it.ItemID == 563);
        return item;
    }

    public static Item getGachaTenCoupon(this LocalGamer gamer)
    {
        // Returns the held item with ID 599, or null if the player has none.
        Item item = gamer.ItemList.Find((it) => it.ItemID == 599);
        return item;
    }

    public static bool isGachaCoupon(int itemID)
    {
        // Treats exactly the two IDs fetched by getGachaCoupon and getGachaTenCoupon as gacha
        // coupons.
        if (itemID == 563 || itemID == 599)
        {
            return true;
        }

        return false;
    }

    public static Item getRushCoupon(this LocalGamer gamer)
    {
        // Returns the held item with ID 551, or null if the player has none.
        Item item = gamer.ItemList.Find((it) => it.ItemID == 551);
        return item;
    }

    public static Item getCapacityCoupon(this LocalGamer gamer)
    {
        // Returns the held item with ID 562, or null if the player has none.
        Item item = gamer.ItemList.Find((it) => it.ItemID == 562);
        return item;
    }

    public static Item getRevivalCoupon(this LocalGamer gamer)
    {
        // Returns the held item with ID 561, or null if the player has none.
        Item item = gamer.ItemList.Find((it) => it.ItemID == 561);
        return item;
    }

    //可合成碎片数量
    public static int getCanMergeChips(this Item item)
    {
        // Returns 1 or 0 rather than a count; items that are not fragments always return 0.
        if (IsEquipFragment(item.Data))
        {
            // Scans every definition and takes the first whose recipe lists this fragment as the
            // merge target. Its recipe line gives the number needed.
            ItemSource equipChips =
                SourceCache<ItemSource>.GetSourceList().ToList()
                                       .Find((it) =>
                                             {
                                                 return it.ForgeReagentList.Find((re) => { return re.ItemID == item.ItemID; }) != null;
                                             });
            int number = 0;
            if (equipChips != null)
            {
                Reagent reagent = equipChips.ForgeReagentList.Find((r) => { return r.ItemID == item.ItemID; });
                if (reagent != null)
                {
                    number = reagent.Number;
                }
            }

            // For example, if the recipe needs 10 and the stack holds 12, the result is 1. A
            // missing recipe leaves number at 0, which gives 0.
            if (number > 0 && item.Number >= number)
            {
                return 1;
            }
        }

        return 0;
    }

    public static int getCanMergeHeroChips(this HeroContainer hero)
    {
        // Returns 1 only for a hero-fragment container whose held count has reached the required
        // total.
        if (hero.type == ContainerType.HERO_FRAGMENT)
            if (hero.FragmentCount >= hero.FragmentTotal)
                return 1;

        return 0;
    }

    public static int getCanMergeHeroChipsTotal()
    {
        int result = 0;
        // Definitions are null-checked here, so items without a definition are skipped.
        List<Item> fullHeroChips = LocalCache.Gamer.ItemList.FindAll(h => h.Data != null && (h.Data.Type == ItemType.HeroFragment));
        foreach (Item src in fullHeroChips)
        {
            if (src.Data.HeroID > 0)
            {
                int number = src.Number;
                int neededNumber = 0;
                List<ItemSource> itemSourceList = SourceCache<ItemSource>.GetSourceList().ToList();
                // The merge target is the first definition for the same hero that is not itself a
                // fragment; its recipe line for this fragment gives the count needed.
                ItemSource itemSource = itemSourceList.Find((it) => it.HeroID == src.Data.HeroID && !(it.Type == ItemType.HeroFragment));
                if(itemSource != null && itemSource.ForgeReagentList != null)
                {
                    Reagent reagent = itemSource.ForgeReagentList.Find((it) => it.ItemID == src.Data.ItemID);
                    if (reagent != null)
                    {
                        neededNumber = (reagent).Number;
                        if(number >= neededNumber) //可合成已完成
                        {
                            // Each fragment stack that meets its requirement adds one, so the
                            // result counts mergeable heroes, not fragments.
                            result++;
                        }
                    }
                }
            }
        }
        return result;
    }
    #region   碎片、道具合成相关
    /// <summary>
    /// 根据heroID获取物品ID
    /// </summary>
    /// <param name="heroID"></param>
    /// <returns></returns>
    public static int getItemIDByHeroID(int heroID)
    {
        int itemID = 0;
        // A definition with Type None and this HeroID is taken as the hero itself; 0 is returned
        // when none exists.
        ItemSource itemSource = SourceCache<ItemSource>.GetSourceList().ToList().Find((it) => it.HeroID == heroID && it.Type == ItemType.None);
        if(itemSource != null)
        {
            return itemSource.ItemID;
        }

        return itemID;
    }

    /// <summary>
    /// 检测该英雄碎片是否可合成
    /// </summary>
    /// <param name="heroID"></param>
    /// <returns></returns>
    public static bool checkHeroChipsCanMergeByHero(int heroID)
    {
        // Looks up the hero's own definition the same way getItemIDByHeroID does; a hero with no
        // recipe can never merge.
        ItemSource itemSource = SourceCache<ItemSource>.GetSourceList().ToList().Find((it) => it.HeroID == heroID && it.Type == ItemType.None);
        bool result = false;
        if (itemSource != null && itemSource.ForgeReagentList.Count > 0)
        {
            // Finds the first held fragment stack for this hero and the fragment's definition.
            // Both must exist before the recipe can be compared.
            Item fullHeroChips = LocalCache.Gamer.ItemList.Find(h => h.Data.Type == ItemType.HeroFragment && h.Data.HeroID == heroID);
            ItemSource heroChips = SourceCache<ItemSource>.GetSourceList().ToList().Find((it) => it.HeroID == heroID && it.Type == ItemType.HeroFragment);
            if (fullHeroChips != null && heroChips != null)
            {
                Reagent reagent = itemSource.ForgeReagentList.Find((it) => it.ItemID == heroChips.ItemID);
                if (reagent != null)
                {
                    // For example, holding 30 fragments against a recipe need of 30 returns true;
                    // holding 29 leaves the result false.
                    if (fullHeroChips.Number >= reagent.Number)
                    {
                        result = true;
                    }
                }
            }
        }

        return result;
    }

    #endregion
}
