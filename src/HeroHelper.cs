/*
 * Holds static helpers and extension methods over the player's owned heroes and the cached catalog
 * sources for heroes, items, campaigns and shops. Formation methods find a group's FormationGroup
 * and map its FormationHero entries back to owned HeroContainers through Hero.UniqueID. Sorting
 * routines first cache power and sell price on each container, then order the list with the nested
 * comparer, which applies fixed tie-breaks. Source lookups build lists of drop campaigns or
 * labelled redirections, and the Goto methods turn a chosen entry into a RedirectionManager call
 * or a tip when the campaign is locked. Several methods read LocalCache.Gamer directly instead of
 * the gamer they are given.
 */
using System;
using System.Collections.Generic;
using CYMEZO.Game;
using DrasaNia.Framework;
using UnityEngine;
using model.hero;
using COTK.Controllers.Helpers;
using System.Linq;
using utils;
using model;
using ui;


/// <summary>
/// Stateless except for what callers pass in and the shared LocalCache and SourceCache, so every
/// method can be called in any order.
/// </summary>
public static class HeroHelper
{

    
    
    
    /// <summary>
    /// Prefers the mob's MaxLevel when the hero has a Mob and falls back to the catalog data's
    /// NormalMaxLevel otherwise.
    /// </summary>
    public static int GetRealMaxLevel(Hero hero)
    {
        if (hero != null && hero.Mob != null)
        {
            return hero.Mob.MaxLevel;
        }
        return hero.Data.NormalMaxLevel;
    }

    
    /// <summary>
    /// Capacity depends only on the player's level, so it can grow as the player levels up.
    /// </summary>
    public static int GetFormationCapacity(this LocalGamer gamer)
    {
        return Calculation.Instance().GetFormationHeroMaxNumber(gamer.Level);
    }

    /// <summary>
    /// Price scales linearly with level: a Data.Price of 50 at level 4 sells for 200.
    /// </summary>
    public static int GetSellPrice(this Hero hero)
    {
        return hero.Data.Price * hero.Level;
    }

    /// <summary>
    /// Looks up the group's leader slot and resolves it to the owned hero with the same UniqueID;
    /// the result can be null if that ID is no longer owned.
    /// </summary>
    public static HeroContainer GetHeroListLeader(this LocalGamer gamer,int group = 1)
    {
        FormationGroup formation = gamer.FormationGroupList.Find(fg=>fg.Group == group);
        if (formation != null)
        {
            List<FormationHero> fheroList = formation.HeroList;
            FormationHero heroLeader = fheroList.Find(f => f.IsLeader);
            if (heroLeader != null)
            {
                return gamer.HeroList.Find(h=>h.Hero.UniqueID == heroLeader.HeroUniqueID);
            }
        }
        // Used when the group has no formation or no entry flagged IsLeader, so callers always get
        // a container built from hero ID 1 in those cases.
        return HeroUtils.convertToHeroContainer(1);
    }

    public static List<HeroContainer> GetHeroList(this LocalGamer gamer, int group = 1)
    {
        FormationGroup formation = gamer.FormationGroupList.Find(fg => fg.Group == group);
        if (formation != null)
        {
            // Keeps formation order, one element per FormationHero; an entry whose UniqueID
            // matches no owned hero yields a null element rather than being dropped.
            return formation.HeroList.Select(fh=>gamer.HeroList.Find(h => h.Hero.UniqueID == fh.HeroUniqueID)).ToList();    
        }
        return new List<HeroContainer>();
    }

    public static List<HeroContainer> GetRestHeroList(this LocalGamer gamer)
    {
        // A hero counts as resting only if no formation group at all lists it; with no groups,
        // TrueForAll is vacuously true and every owned hero is returned.
        return gamer.HeroList.FindAll(h =>
        {
            return gamer.FormationGroupList.TrueForAll(
                fg => !fg.HeroList.Has(fh => fh.HeroUniqueID == h.Hero.UniqueID));
        }
        );
    }
    
    /// <summary>
    /// Creates the group on first use, so callers need not set up groups beforehand.
    /// </summary>
    public static void FormationAddHero(this LocalGamer gamer, int lineIndex, int column, HeroContainer hero, bool leader,int formationID,int group = 1)
    {
        FormationGroup formation = gamer.FormationGroupList.Find(fg => fg.Group == group);
        if (formation == null)
        {
            formation = new FormationGroup();
            formation.Group = group;
            gamer.FormationGroupList.Add(formation);
        }
        // Appends without checking whether the cell or hero is already present; FormationGetHero
        // returns the first entry that matches a cell.
        formation.HeroList.Add(new FormationHero
        {
            LineIndex = lineIndex,
            Column = column,
            HeroUniqueID = hero.Hero.UniqueID,
            IsLeader = leader,
        });
        // Overwritten on every add, so the last call decides the group's formation ID.
        formation.FormationID = formationID;
    }

    public static int GetFormationID(this LocalGamer gamer, int group = 1)
    {
        FormationGroup formation = gamer.FormationGroupList.Find(fg => fg.Group == group);
        // Group with no formation reports formation ID 1.
        return formation != null?formation.FormationID:1;
    }

    public static List<FormationHero> GetFormationHeroList(this LocalGamer gamer,int group = 1)
    {
        FormationGroup formation = gamer.FormationGroupList.Find(fg => fg.Group == group);
        // Returns the live list when the group exists, so edits change the formation; the empty
        // fallback is detached and edits to it are lost.
        return formation != null ?formation.HeroList:new List<FormationHero>();
    }
    
    public static HeroContainer GetHero(FormationHero fHero)
    {
        // Resolves against LocalCache.Gamer rather than a passed-in gamer.
        return LocalCache.Gamer.HeroList.Find(h => h.Hero.UniqueID == fHero.HeroUniqueID);
    }

    public static HeroContainer GetHeroByName(String name)
    {
        // Matches on the exact display name and returns a new container for the catalog hero, not
        // one the player owns.
        var hero = SourceCache<HeroSource>.GetSourceList().ToList().Find(h => h.Name.Equals(name));
        if (hero == null)
        {
            return null;
        }
        return HeroUtils.convertToHeroContainer(hero.HeroID);
    }
    
    public static HeroContainer FormationGetHero(this LocalGamer gamer,int lineIndex, int column, int group = 1)
    {
        FormationGroup formation = gamer.FormationGroupList.Find(fg => fg.Group == group);
        if (formation == null)
        {
            return null;
        }
        // Null when the group is missing, the cell is empty, or the entry's UniqueID no longer
        // matches an owned hero.
        FormationHero fHero = formation.HeroList.Find(fh => fh.LineIndex == lineIndex && fh.Column == column);
        return fHero == null?null:gamer.HeroList.Find(h => h.Hero.UniqueID == fHero.HeroUniqueID);
    }
    
    
    public static void FormationRemoveHero(this LocalGamer gamer,HeroContainer hero, int group = 1)
    {
        Debug.Log((hero == null) + "-"+(hero.Hero == null));
        FormationGroup formation = gamer.FormationGroupList.Find(fg => fg.Group == group);
        if (formation != null)
        {
            // Removes every entry for this hero in the one group, so duplicates added by
            // FormationAddHero are cleared together; other groups keep it.
            formation.HeroList.RemoveAll(h => h.HeroUniqueID == hero.Hero.UniqueID);   
        }
        
    }
    public static void FormationRemoveAllHeroes(this LocalGamer gamer, int group = 1)
    {
        FormationGroup formation = gamer.FormationGroupList.Find(fg => fg.Group == group);
        if (formation != null)
        {
            // Swaps in a new list instead of clearing, so a list obtained earlier from
            // GetFormationHeroList still holds the old entries.
            formation.HeroList = new List<FormationHero>();
        }
    }


    public static List<HeroContainer> GetHeroByMergeType(this LocalGamer gamer, HeroType type)
    {
        return gamer.HeroList.FindAll(h => h.Hero.Data.Type == type);
    }

    public static List<HeroContainer> GetHeroCanEvo(this LocalGamer gamer)
    {
        return gamer.HeroList.FindAll(h => h.Hero.CanEvolve); 
    }

    public static int GetHerosNum(this LocalGamer gamer, ItemSource itemsource)//find the whole number of the special hero
    {
        // Fragments are counted as item stacks on LocalCache.Gamer; any other item type counts
        // owned hero copies with the item's HeroID on the given gamer.
        if(itemsource.Type==ItemType.HeroFragment)
        {
            return ItemHelper.getItemsNum(LocalCache.Gamer, itemsource.ItemID);
        }
        List<HeroContainer> herocontainers = gamer.HeroList.FindAll(h => h.Hero.Data.HeroID == itemsource.HeroID);
        return herocontainers.Count;
    }

    public static HeroContainer GetHero(this LocalGamer gamer, Guid uniqueID)
    {	 
       return gamer.HeroList.Find(h => h.Hero.UniqueID == uniqueID); 
   }

    public static HeroSource GetHeroByMobID(int mobID)
    {
        IEnumerable<HeroSource> heroList = SourceCache<HeroSource>.GetSourceList();
        // Never returns null: an unknown MobID yields a default HeroSource, whose fields keep
        // their default values.
        return heroList.FirstOrDefault(h=>h.MobID == mobID)??new HeroSource();
    }
    
    public static HeroSource GetHeroByHeroID(int heroID)
    {
        IEnumerable<HeroSource> heroList = SourceCache<HeroSource>.GetSourceList();
        return heroList.FirstOrDefault(h=>h.HeroID == heroID)??new HeroSource();
    }

    /// <summary>
    /// Ascending by power, which is recomputed on every comparison rather than cached.
    /// </summary>
    public static int CompareHerocontainer(HeroContainer h1, HeroContainer h2)    
    {
        int power1 = Calculation.Instance().CalculateHeroPower(h1.Hero);
        int power2 = Calculation.Instance().CalculateHeroPower(h2.Hero);
        return (power1 > power2) ? 1 : (power1 == power2 ? 0 : -1);
    }
    
    /// <summary>
    /// Mirror of the ascending comparer: the stronger hero sorts first.
    /// </summary>
    public static int CompareHerocontainerDescending(HeroContainer h1, HeroContainer h2)    
    {
        int power1 = Calculation.Instance().CalculateHeroPower(h1.Hero);
        int power2 = Calculation.Instance().CalculateHeroPower(h2.Hero);
        return (power1 > power2) ? -1 : (power1 == power2 ? 0 : 1);
    }

    public static int CompareHeroPowerDescending(HeroPowerUnit h1, HeroPowerUnit h2)
    {
        int power1 = h1.power;
        int power2 = h2.power;
        return (power1 > power2) ? -1 : (power1 == power2 ? 0 : 1);
    }

    /// <summary>
    /// Lists only HeroType.Hero entries, strongest first, keeping one container per hero name;
    /// needAlive also drops heroes whose current HP is 0.
    /// </summary>
    public static List<HeroContainer> GetHerosByPower(this LocalGamer gamer, bool needAlive = false)
    {
        List<HeroPowerUnit> lpu = new List<HeroPowerUnit>();
        
        List<HeroContainer> heroListTemp = gamer.HeroList.FindAll(h => h.Hero.Data.Type == HeroType.Hero).ToList();
        
        foreach (HeroContainer hc in heroListTemp)
        {
            Guid idx = hc.Hero.UniqueID;
            // Power is computed once per hero here so the sort compares cached numbers.
            int power = Calculation.Instance().CalculateHeroPower(hc.Hero);
            HeroPowerUnit hpu = new HeroPowerUnit(idx, power);
            if (needAlive && hc.getCurrentHp() == 0) continue;
            lpu.Add(hpu);
        }
        Comparison<HeroPowerUnit> comp = CompareHeroPowerDescending;
        lpu.Sort(comp);
        List<HeroContainer> heroList = new List<HeroContainer>();
        int num = 0;
        foreach(HeroPowerUnit hpu in lpu)
        {
            // Resolved through LocalCache.Gamer by UniqueID, not through the gamer argument.
            HeroContainer hero = LocalCache.Gamer.GetHero(hpu.idx);
            // Because the list is already sorted by power, the first copy of a name is the
            // strongest: copies named alike at 500 and 300 keep only the 500.
            if (heroList.Find(h => h.Hero.Data.Name.Equals(hero.Hero.Data.Name)) != null)
            {
                continue;
            }
            heroList.Add(hero);
            num++;
        }
        return heroList;
    }
    
    public static List<HeroContainer> GetHerosByItem(this LocalGamer gamer, Item item)
    {
        var allHeroList = SourceCache<HeroSource>.GetSourceList().ToList();

        // Catalog scan for heroes whose rank equipment list names this item ID at least once.
        List<HeroSource> heroList = allHeroList.FindAll(h => h.RankEquipList.FindAll(hr=>hr.ItemID == item.ItemID).Count > 0);
        List<HeroContainer> returnList = new List<HeroContainer>();
       
        foreach(HeroSource hs in heroList)
        {
            // Only catalog entries with a DexIndex of 0 or more are included; each is returned as
            // a fresh container, not an owned hero.
            if (hs.DexIndex > -1)
            {
                HeroContainer hc = HeroUtils.convertToHeroContainer(hs.HeroID);
                returnList.Add(hc);
            }

        }
        return returnList;
    }

    public static List<HeroContainer> ToContainerList(this List<Hero> heroList)
    {
        // Passes the existing Hero instance along with its HeroID into the container conversion.
        return heroList.Select(h=>HeroUtils.convertToHeroContainer(h.HeroID,0,0,h)).ToList();
    }

    public static void AddHero(this LocalGamer gamer, Hero hero)
    {
        gamer.HeroList.Add(new HeroContainer(hero));
    }
    
    /// <summary>
    /// Sorts the given list in place and returns the same reference; default is descending.
    /// </summary>
    public static List<HeroContainer> SortList(HeroSortType type, List<HeroContainer> heroList, bool descending = true)
    {
        Func<HeroContainer, int> fn = null; 
        foreach(HeroContainer h in heroList)
        {
            // Caches power and sell price on every container first, so the POWER and SELL_PRICE
            // keys read stored values instead of recomputing per comparison.
            h.HeroPower = Calculation.Instance().CalculateHeroPower(h.Hero);
            h.SellPrice = HeroHelper.GetSellPrice(h.Hero);
            
        }
        switch (type)
        {
            case HeroSortType.STARLEVEL:
                fn = h => h.Hero.Data.StarLevel;
                break;
            case HeroSortType.TYPE:
                fn = h => (int) h.Hero.Mob.PrimeType;
                break;
            case HeroSortType.POWER:
                fn = h => h.HeroPower;
                break;
            case HeroSortType.HP:
                fn = h => h.Hero.GetAttributeValue(AttributeType.MaxHitPoint);
                break;
            case HeroSortType.COUNTRY:
                fn = h => (int)h.Hero.Data.FactionType;
                break;
            case HeroSortType.TIME:
                fn = h => h.Hero.Order;
                break;
            case HeroSortType.RANK:
                fn = h => h.Hero.Rank;
                break;
            case HeroSortType.DEX_ID:
                fn = h => h.Hero.Data.DexIndex;
                break;
            case HeroSortType.SELL_PRICE:
                fn = h => h.SellPrice;
                break;
            // Unknown sort types leave the order unchanged, though the cached power and price were
            // still refreshed above.
            default:
                return heroList;
        }
        heroList.Sort(new HeroContainerComp(fn,descending));
        return heroList;
    }
   
    /// <summary>
    /// Same keys as SortList but applied to the gamer's own HeroList, with an extra HERO_TYPE key
    /// and hero level as the fallback key instead of leaving the list unsorted.
    /// </summary>
    public static void SortHeroList(this LocalGamer gamer, HeroSortType type, bool isDescending = true)
    {
        Func<HeroContainer, int> fn = null;
        foreach(HeroContainer h in gamer.HeroList)
        {
            h.HeroPower = Calculation.Instance().CalculateHeroPower(h.Hero);
            h.SellPrice = HeroHelper.GetSellPrice(h.Hero);
            
        }
        switch (type)
        {
            case HeroSortType.STARLEVEL:
                fn = h => h.Hero.Data.StarLevel;
                break;
            case HeroSortType.TYPE:
                fn = h => (int) h.Hero.Mob.PrimeType;
                break;
            case HeroSortType.TIME:
                fn = h => h.Hero.Order;
                break;
            case HeroSortType.POWER:
                fn = h => h.HeroPower;
                break;
            case HeroSortType.HP:
                fn = h => h.Hero.GetAttributeValue(AttributeType.MaxHitPoint);
                break;
            case HeroSortType.COUNTRY:
                fn = h => (int)h.Hero.Data.FactionType;
                break;
            case HeroSortType.RANK:
                fn = h => h.Hero.Rank;
                break;
            case HeroSortType.DEX_ID:
                fn = h => h.Hero.Data.DexIndex;
                break;
            case HeroSortType.SELL_PRICE:
                fn = h => h.SellPrice;
                break;
            case HeroSortType.HERO_TYPE:
                fn = h => (int)h.Hero.Data.Type;
                break;
            default:
                fn = h => h.Hero.Level;
                break;
        }
        gamer.HeroList.Sort(new HeroContainerComp(fn,isDescending));
    }


    /// <summary>
    /// Orders containers by an int key, then breaks ties by star level, level and HeroID;
    /// descending negates the whole result, tie-breaks included.
    /// </summary>
    private class HeroContainerComp : IComparer<HeroContainer>
    {
        /// <summary>
        /// Key selector that supplies the primary sort value for each container.
        /// </summary>
        Func<HeroContainer, int> filter;
        private bool descending;

        public HeroContainerComp(Func<HeroContainer, int> func,bool descending=false)
        {
            filter = func;
            this.descending = descending;
        }

        public int Compare(HeroContainer x, HeroContainer y)
        {
            int result = 0;
            // Tie on the key: equal star levels and levels fall to HeroID; unequal levels with
            // equal star levels compare by level; otherwise star level decides. For keys 5/5,
            // levels 10/12, stars 3/4, star level decides: ascending puts the 3-star first.
            if (filter(x).CompareTo(filter(y)) == 0)
            {
                if (x.Hero.Level.CompareTo(y.Hero.Level) == 0 && x.Hero.Data.StarLevel.CompareTo(y.Hero.Data.StarLevel) == 0)
                {
                    result = x.Hero.Data.HeroID.CompareTo(y.Hero.Data.HeroID);
                }
                else if(x.Hero.Data.StarLevel.CompareTo(y.Hero.Data.StarLevel) == 0)
                {
                    result = x.Hero.Level.CompareTo(y.Hero.Level);
                }
                else
                {
                    result = x.Hero.Data.StarLevel.CompareTo(y.Hero.Data.StarLevel);
                }
            }
            else
            {
                // The key is evaluated again here, so selectors must give the same value on
                // repeated calls for the ordering to stay consistent.
                result = filter(x).CompareTo(filter(y));
            }
            
            return descending? -result:result;
        }
    }

    /// <summary>
    /// Rebuilds detached Hero objects from battle info: MobID maps to HeroID through the catalog,
    /// and level, rank, skills and equipment are copied, with the lists duplicated by ToList.
    /// </summary>
    public static List<HeroContainer> GetHeroListByBattleInfo(List<BattleHeroInfo> infoList)
    {
        List<HeroContainer> hero = new List<HeroContainer>();
        for (int i = 0; i < infoList.Count; i++)
        {
            var info = infoList[i];
            HeroSource heroSrc = HeroHelper.GetHeroByMobID(info.MobID);
            Hero heroTmp = new Hero();
            heroTmp.HeroID = heroSrc.HeroID;
            heroTmp.SkillList = info.SkillList.ToList();
            heroTmp.Level = info.Level;
            heroTmp.Rank = info.Rank;
            heroTmp.EquipList = info.EquipList.ToList();
            HeroContainer heroTemp = new HeroContainer(heroTmp);
            hero.Add(heroTemp);
        }
        return hero;
    }
    
    /// <summary>
    /// Leader is the entry flagged IsLeader, else the first entry, else a container for hero ID 1
    /// when the list is empty; only HeroID, skills and level are set, so rank and equipment stay at
    /// defaults.
    /// </summary>
    public static HeroContainer GetHeroListLeaderByBattleInfo(List<BattleHeroInfo> infoList)
    {
        List<HeroContainer> hero = new List<HeroContainer>();
        BattleHeroInfo heroInfo = infoList.Find(h => h.IsLeader);
        HeroContainer returnHero = HeroUtils.convertToHeroContainer(1);
        if (heroInfo != null)
        {
            var heroSrc = HeroHelper.GetHeroByMobID(heroInfo.MobID);
            returnHero = new HeroContainer(new Hero{HeroID = heroSrc.HeroID,SkillList = heroInfo.SkillList.ToList(),Level = heroInfo.Level});
            return returnHero;
        }

        if (infoList.Count > 0)
        {
            var heroSrc = HeroHelper.GetHeroByMobID(infoList[0].MobID);
            returnHero = new HeroContainer(new Hero { HeroID = heroSrc.HeroID, SkillList = infoList[0].SkillList.ToList(),Level = infoList[0].Level});
        }
        return returnHero;
    }

    public static int getTotalLevelExp(Hero hero)
    {
        // Experience for the hero's current level on its own curve, with 100 passed as the final
        // argument.
        int exp = Calculation.Instance().GetLevelExp(hero.Level, ExpType.Curve, hero.Data.ExpCurve, 100);
        return exp;
    }
    
    public static Hero GetHeroClone(this Hero hero)
    {
        // Returns whatever SerializationHelper.DeepClone produces for the hero.
        Hero newHero = SerializationHelper.DeepClone<Hero>(hero);
        return newHero;
    }

    public static int GetHeroRankAttribute(List<AttributeValue> attrList, AttributeType type)
    {
        // First attribute of the requested type wins; a missing type reads as 0.
        AttributeValue val = attrList.Find(a => a.Type == type);
        if (val != null)
        {
            return val.Value;
        }
        return 0;
    }

    /// <summary>
    /// Follows EvolveID links until one is 0 or less and returns that final form's star level, e.g.
    /// 2-star A evolving to 3-star B with EvolveID 0 gives 3. The chain must end for the loop to
    /// stop.
    /// </summary>
    public static int GetHeroTotalStar(HeroSource heroSrc)
    {
        HeroSource hsCur = heroSrc;
        while (hsCur.EvolveID > 0)
        {
            hsCur = SourceCache<HeroSource>.GetSource(hsCur.EvolveID);
        }
        return hsCur.StarLevel;
    }

    public static MobSource GetMobSourceByHeroSource(HeroSource heroSrc)
    {
        var mobList = SourceCache<MobSource>.GetSourceList().ToList();
        // Linear scan of all mob sources; null when no mob has the hero's MobID.
        var mobSrc = mobList.Find(m => m.MobID == heroSrc.MobID);
        return mobSrc;
    }

    /// <summary>
    /// Checks each evolved form in turn, never the starting hero itself, and returns the star level
    /// of the first form whose mob has a skill of the given type; 0 if none does.
    /// </summary>
    public static int GetHeroSkillSourceUnlock(HeroSource heroSrc, SkillType type)
    {
        HeroSource hsCur = heroSrc;
        while (hsCur.EvolveID > 0)
        {
            hsCur = SourceCache<HeroSource>.GetSource(hsCur.EvolveID);
            var skillList = GetMobSourceByHeroSource(hsCur).SkillList;
            var skill = skillList.Find(s => s.Data.Type == type);
            if (skill != null)
            {
                return hsCur.StarLevel;
            }
        }
        return 0;
    }



    /// <summary>
    /// Suggests up to five resting heroes to feed into the given hero, largest merge experience
    /// first, stopping once their total exceeds what the hero still needs to reach its max level.
    /// </summary>
    public static List<HeroContainer> GetAutoHeroFeedList(Hero hero)
    {
        List<HeroContainer> heroList = new List<HeroContainer>();
        heroList = LocalCache.Gamer.GetRestHeroList().ToList();
        
        // Candidates are Exp-type entries, or Hero-type entries other than the target whose fully
        // evolved star level is below 3; the target is excluded by reference.
        heroList = heroList.FindAll(h =>
            (GetHeroTotalStar(h.Hero.Data) <3 && h.Hero.Data.Type == HeroType.Hero&&h.Hero != hero)|| h.Hero.Data.Type == HeroType.Exp).ToList();
        
        Func<HeroContainer, int> fn = h=>Calculation.Instance().GerHeroMergeExp(h.Hero);
        heroList.Sort(new HeroContainerComp(fn, true));
        heroList = heroList.Take(5).ToList();
        int maxExp = Calculation.Instance().GetLevelExp(hero.MaxLevel, ExpType.Curve, hero.Data.ExpCurve, hero.MaxLevel);
        int curExp = Calculation.Instance().GetLevelExp(hero.Level, ExpType.Curve, hero.Data.ExpCurve, hero.MaxLevel);
        // Remaining experience is the curve value at MaxLevel minus the value at the current
        // level, both computed with the hero's MaxLevel as the last argument.
        int needExp = maxExp - curExp;
        List<HeroContainer> returnList = new List<HeroContainer>();
        int sum = 0;
        // With needExp 1000 and sorted gains 600, 500, 200: 600 is added (sum 600), then 500 (sum
        // 1100 > 1000) and the loop stops, returning two heroes. A sum exactly equal to needExp
        // keeps adding.
        foreach (HeroContainer hc in heroList)
        {
            sum = sum + Calculation.Instance().GerHeroMergeExp(hc.Hero);
            returnList.Add(hc);
            if (sum > needExp)
            {
                break;
            }
        }
        return returnList; 
    }

    public static Dictionary<string,string> GetHeroFromStringList(int heroID)
    {
        HeroSource heroSrc = SourceCache<HeroSource>.GetSource(heroID);
        String str = string.Empty;
        // Display labels for the hero's own FromList, built by GetStringListFromByFromList.
        Dictionary<string, string> postfixDict = GetStringListFromByFromList(heroSrc.FromList);
        int i = 0;
        return postfixDict;
    }
    
    /// <summary>
    /// Collects each campaign at most once if any of its hero drops is a Hero-type item for this
    /// hero ID.
    /// </summary>
    public static List<CampaignSource> GetHeroFromCampaignList(int heroID)
    {
        List<CampaignSource> campList = new List<CampaignSource>();
        string str = string.Empty;
        foreach (var campaign in SourceCache<CampaignSource>.GetSourceList())
        {
            foreach (ItemDrop iDrop in campaign.HeroDropList)
            {
                ItemSource itmSrc = SourceCache<ItemSource>.GetSource(iDrop.ItemID);
                if (itmSrc.HeroID == heroID && itmSrc.Type == ItemType.Hero
                    && campList.Find(c=>c.CampaignID == campaign.CampaignID) == null)
                {
                    campList.Add(campaign);
                }
            } 
        }
        // Fallback when no campaign drops the hero: if some catalog hero evolves into it, a
        // synthetic entry is added with ID -3, placeholder prefix "0-0-0", that predecessor's ID
        // as CategoryID, and text naming its star level and name.
        if(campList.Count == 0)
        {
            HeroSource myHero = SourceCache<HeroSource>.GetSourceList().ToList().Find(h => h.EvolveID == heroID);
            if (myHero != null)
            {
                CampaignSource campSrc = new CampaignSource();
                campSrc.Description = String.Format(model.TxtConstants.TXT_FROMHERO_EVO,myHero.StarLevel,myHero.Name);
                campSrc.CampaignID = -3;
                campSrc.Prefix = "0-0-0";
                campSrc.CategoryID = myHero.HeroID;
                campList.Add(campSrc);
            }
        }
        return campList;
    }

    /// <summary>
    /// Turns redirections into numbered labels; keys are "1", "2", ... counting only the two
    /// handled types, since the appended str is always empty, and other types are skipped.
    /// </summary>
    public static Dictionary<string,string> GetStringListFromByFromList(List<Redirection> fromList)
    {
        int i = 0;
        string str = string.Empty;
        Dictionary<string, string> postfixDict = new Dictionary<string, string>();
        foreach (Redirection dir in fromList)
        {
            if(dir.Type == RedirectionType.TimeLimitCampaign)
            {  
                i++;
                // Time-limited IDs are read as campaign ID and language key separated by '|': the
                // label is the campaign name, a newline, then the translated key in parentheses.
                string[] param = dir.ID.Split('|');
                int campID = int.Parse(param[0]);
                CampaignSource campSrc = SourceCache<CampaignSource>.GetSource(campID);
                
                string postFix = campSrc.Name + "\n" + "(" + LanguageCache.Get(param[1]) + ")";
                postfixDict.Add(i+str, postFix);
            }
            else if (dir.Type == RedirectionType.Campaign)
            {
                i++;
                // Campaign IDs carry a dashed path after '|'; for a path "p-q-r" the label joins
                // the translation of "p-q" and of "p-q-r" with a middle dot. The path needs at
                // least two dash parts.
                string[] param = dir.ID.Split('|');
                string[] idx = param[1].Split('-');
                string str1 = LanguageCache.Get(idx[0]+"-"+idx[1]);
                string str2 = LanguageCache.Get(param[1]);
                postfixDict.Add(i + str, str1 + "·" + str2);
            }
        }
        return postfixDict;
    }

    public static Dictionary<string,string> GetHeroFragementFromByFromList(int heroID)
    {
        HeroSource heroSrc = SourceCache<HeroSource>.GetSource(heroID);
        
        // First catalog item that is this hero's fragment; its FromList supplies the labels.
        ItemSource src = SourceCache<ItemSource>.GetSourceList().ToList().Find(i=>i.HeroID == heroID && i.Type == ItemType.HeroFragment);
        String str = string.Empty;
        Dictionary<string, string> postfixDict = GetStringListFromByFromList(src.FromList);
        return postfixDict;
    }

    /// <summary>
    /// Lists campaigns dropping the hero's fragment item, each once; when none do, falls back to
    /// one shop entry.
    /// </summary>
    public static List<CampaignSource> GetHeroFragementFromStringList(int heroID)
    {
        HeroSource heroSrc = SourceCache<HeroSource>.GetSource(heroID);
        ItemSource src = SourceCache<ItemSource>.GetSourceList().ToList().Find(i=>i.HeroID == heroID && i.Type == ItemType.HeroFragment);
        String str = string.Empty;
        Dictionary<string, string> postfixDict = new Dictionary<string, string>();

        int i = 0;
        List<CampaignSource> campList = new List<CampaignSource>();
        foreach (var campaign in SourceCache<CampaignSource>.GetSourceList())
        {
            foreach (ItemDrop iDrop in campaign.HeroDropList)
            {
                ItemSource itmSrc = SourceCache<ItemSource>.GetSource(iDrop.ItemID);
                if (itmSrc.ItemID == src.ItemID
                    && campList.Find(c=>c.CampaignID == campaign.CampaignID) == null)
                {
                    campList.Add(campaign);
                }
            } 
        }

        // Shop source 4 is checked first and gives an entry with ID -1; shop 5 is consulted only
        // if shop 4 did not match and gives ID -2. Negative IDs make GotoCampaignByCampaignSource
        // ignore these entries.
        if (campList.Count == 0)
        {
            ShopSource shopSrc = SourceCache<ShopSource>.GetSource(4);
            if (shopSrc.SaleList.Has(s=>s.ItemID == src.ItemID))
            {
                CampaignSource campSrc = new CampaignSource();
                campSrc.Description = model.TxtConstants.TXT_FROMHERO_ARENASHOP;
                campSrc.CampaignID = -1;
                campSrc.Prefix = "0-0-0";
                campList.Add(campSrc);
            }
        }
        
        if (campList.Count == 0)
        {
            ShopSource shopSrc = SourceCache<ShopSource>.GetSource(5);
            if (shopSrc.SaleList.Has(s=>s.ItemID == src.ItemID))
            {
                CampaignSource campSrc = new CampaignSource();
                campSrc.Description = model.TxtConstants.TXT_FROMHERO_TOWERSHOP;
                campSrc.CampaignID = -2;
                campSrc.Prefix = "0-0-0";
                campList.Add(campSrc);
            }
        }
        return campList;
    }

    public static void GotoCampaignByHeroFromList(int heroID,int index, UnityEngine.GameObject windowsBG)
    {
        HeroSource heroSrc = SourceCache<HeroSource>.GetSource(heroID);
        // index is a zero-based position in the hero's whole FromList.
        Redirection srcDir = heroSrc.FromList[index];
        GotoCampaignByFromList(srcDir, windowsBG);
    }

    /// <summary>
    /// Campaign redirections are re-targeted from their dashed path; time-limited ones go through
    /// an accessibility check and show a tip when locked. Other redirection types do nothing.
    /// </summary>
    public static void GotoCampaignByFromList(Redirection srcDir, UnityEngine.GameObject windowsBG)
    {
        if (srcDir.Type == RedirectionType.Campaign)
        {
            string[] param = srcDir.ID.Split('|');
            // The path needs at least three dash parts: for "x|main-2-5" the type is "main" and
            // the new ID is "2-5"; the type "activity" instead opens the time-limited screen with
            // an empty ID.
            string[] idx = param[1].Split('-');
            string strType = idx[0];
            string newID = idx[1] + "-" + idx[2];
            Redirection dir = new Redirection();
            if (strType.Equals("activity"))
            {
                dir.Type = RedirectionType.TimeLimitCampaign;
                dir.ID = string.Empty;
            }
            else
            {
                dir.Type = RedirectionType.Campaign;
                dir.ID = newID;
            }
            RedirectionManager.UIRedirection(dir, windowsBG);
        }
        else if(srcDir.Type == RedirectionType.TimeLimitCampaign)
        {
            string[] param = srcDir.ID.Split('|');
            int campID = int.Parse(param[0]);
            CampaignSource campSrc = SourceCache<CampaignSource>.GetSource(campID);
            bool isAccessable = ActivityCampaignHelper.IsAccessible(campID);
            if (isAccessable)
            {
                Redirection dir = new Redirection();
                // An accessible campaign of Normal type opens the ordinary campaign screen; any
                // other type opens the time-limited screen, both keyed by the campaign's Prefix.
                if (campSrc.Type == CampaignType.Normal)
                {
                    dir.Type = RedirectionType.Campaign;
                    dir.ID = campSrc.Prefix;
                }
                else
                {
                    dir.Type = RedirectionType.TimeLimitCampaign;
                    dir.ID = campSrc.Prefix;
                }
                RedirectionManager.UIRedirection(dir, windowsBG);
            }
            else
            {
               hintLimitCampaignNotOpen(campSrc);
            }
        }
    }

    /// <summary>
    /// Picks the tip for a locked campaign: time-limited ones show the required player level if it
    /// is not yet reached, else a text keyed from the first two Prefix parts; other types show a
    /// generic message.
    /// </summary>
    public static void hintLimitCampaignNotOpen(CampaignSource fromSource)
    {
        if (fromSource.Type == CampaignType.TimeLimit)
        {
            if (fromSource.RequireLevel > LocalCache.Gamer.Level)
            {
                string levelNotOpenTip = String.Format(model.TxtConstants.TXT_GAMERLEVELUNLOCK, fromSource.RequireLevel);
                TipsManager.GetInstance().ShowTips(levelNotOpenTip);
            }
            else
            {
                string[] caTName = fromSource.Prefix.Split('-');
                // For Prefix "a-b-c" the language key is "activity-a-b-d"; the Prefix needs at
                // least two dash parts.
                String levelNotOpen = LanguageCache.Get("activity-" + caTName[0] + "-" + caTName[1] + "-d");
                TipsManager.GetInstance().ShowTips(levelNotOpen);  
            }
        }
        else
        {
            TipsManager.GetInstance().ShowTips(TxtConstants.TXT_LEVELNOTOPEN);   
        }
    }

    public static void GotoCampaignByHeroFragementFromList(int heroID,int index, UnityEngine.GameObject windowsBG)
    {
        HeroSource heroSrc = SourceCache<HeroSource>.GetSource(heroID);
        // Like GotoCampaignByHeroFromList, but indexes the FromList of the hero's fragment item.
        ItemSource src = SourceCache<ItemSource>.GetSourceList().ToList().Find(i=>i.HeroID == heroID && i.Type == ItemType.HeroFragment);
        Redirection srcDir = src.FromList[index];
        GotoCampaignByFromList(srcDir, windowsBG);
    }
    


    /// <summary>
    /// Entries with a negative CampaignID are the synthetic evolve and shop entries and never
    /// navigate; types other than Normal, TimeLimit and Elite also do nothing.
    /// </summary>
    public static void GotoCampaignByCampaignSource(CampaignSource fromSource, UnityEngine.GameObject windowsBG)
    {
        if (fromSource.CampaignID < 0)
        {
            return;
        }
        
        if (fromSource.Type == CampaignType.Normal)
        {
            RedirectionManager.UIRedirection(new Redirection
                {
                    Type = RedirectionType.Campaign,
                    ID = fromSource.Prefix
                }
                , windowsBG);
        }
        else if (fromSource.Type == CampaignType.TimeLimit)
        {
            // Only time-limited campaigns are checked for accessibility; Normal and Elite ones
            // redirect without checking.
            bool isAccessable = ActivityCampaignHelper.IsAccessible(fromSource.CampaignID);
            if (isAccessable)
            {
                RedirectionManager.UIRedirection(new Redirection
                    {
                        Type = RedirectionType.TimeLimitCampaign,
                        ID = fromSource.Prefix
                    }
                    , windowsBG);
            }
            else
            {
                hintLimitCampaignNotOpen(fromSource);
            }
        }
        else if (fromSource.Type == CampaignType.Elite)
        {
            Redirection dir = new Redirection();
            dir.Type = RedirectionType.EliteCampaign;
            string[] idx = fromSource.Prefix.Split('-');
            dir.ID = fromSource.Prefix;
            RedirectionManager.UIRedirection(dir, windowsBG);
        }
    }

    public static MobSkill GetHeroSkillByType(this Hero hero, SkillType type)
    {
        // Returns the first skill whose catalog SkillSource has the requested type, or null if the
        // hero has none.
        List<MobSkill> skillList = hero.GetSkillList();
        MobSkill returnSkill = null;
        foreach (MobSkill mSkill in skillList)
        {
            var skillSrc = SourceCache<SkillSource>.GetSource(mSkill.SkillID);
            if (skillSrc.Type == type)
            {
                returnSkill = mSkill;
                break;
            }
        }
        return returnSkill;
    }

    /// <summary>
    /// Up to five resting heroes usable as skill feed, in rest-list order without sorting.
    /// </summary>
    public static List<HeroContainer> GetAutoHeroSkillFeedList(Hero hero, MobSkill skill)
    {
        List<HeroContainer> heroList = LocalCache.Gamer.GetRestHeroList().ToList();
        // Accepts either Skill-type entries or Hero-type entries whose skill of the same type has
        // the identical SkillID; the && binds tighter than ||, and the outer parentheses apply the
        // not-the-target check to both branches.
        heroList = heroList.FindAll(h =>
            (GetHeroSkillByType(h.Hero, skill.Data.Type) != null &&
            GetHeroSkillByType(h.Hero, skill.Data.Type).SkillID == skill.SkillID
            && h.Hero.Data.Type == HeroType.Hero
            || h.Hero.Data.Type == HeroType.Skill) && h.Hero != hero).Take(5).ToList();

        return heroList;
    }

    public static bool IsShortEvolveShow(this LocalGamer gamer, HeroContainer hero)
    {
        // Requires VIP level 7 or more, then compares the hero's star level with the limit for the
        // highest VIP level, not the player's own.
        if (gamer.VIPLevel >= 7)
        {
            if (hero.Hero.Data.StarLevel > Calculation.Instance().GetMaxEvolveRMBHeroStarLevel(GlobalVar.MaxVIPLevel))
            {
                return false;
            }
            return true;

        }
        return false;
    }
    public static bool CheckShortEvolveRMBCanUse(this LocalGamer gamer, HeroContainer hero)
    {
        // Checks against the limit for the current VIP level of LocalCache.Gamer, not the gamer
        // argument; a star level equal to the limit passes.
        if (hero.Hero.Data.StarLevel > Calculation.Instance().GetMaxEvolveRMBHeroStarLevel(LocalCache.Gamer.VIPLevel))
        {
            return false;
        }
        
        return true;
    }

    public static GameObject getHeroObjectByReward(ItemReward itemReward, GameObject root)
    {
        // Takes a pooled head component under root, shows only its background and rarity for the
        // reward's resolved ID, clears the label and disables the collider so the icon ignores
        // clicks.
        GameObject go = ComponentCache.GetInstance().Take<HeroHeadComponent>(root,string.Empty).gameObject;
        HeroHeadComponent comp = go.GetComponent<HeroHeadComponent>();
        HeroContainer hc = HeroUtils.convertToHeroContainer(ItemHelper.getItemRewardRealID(itemReward),0,0,null,itemReward.ItemID);
        List<HeroHeadComponent.HeroHeadPart> part = new List<HeroHeadComponent.HeroHeadPart>();
        part.Add(HeroHeadComponent.HeroHeadPart.Background);
        part.Add(HeroHeadComponent.HeroHeadPart.rarity);
        comp.setHeadWithArgs(hc, part);
        comp.setLabel(string.Empty,Color.white);
        comp.collider.enabled = false;
        return go;
    }
    public static GameObject getItemObjectByReward(ItemReward itemReward, GameObject root)
    {
        GameObject go = ComponentCache.GetInstance().Take<EquipItemComponent>(root,string.Empty).gameObject;
        EquipItemComponent comp = go.GetComponent<EquipItemComponent>();
        // Builds a one-count item from the reward's resolved ID for display; the label and
        // collider are cleared as for heroes.
        Item item = ItemHelper.createItem(ItemHelper.getItemRewardRealID(itemReward), 1);
        comp.setEquipItem(item,1);
        comp.setLabel(string.Empty,Color.white);
        comp.collider.enabled = false;
        return go;
    }

    /// <summary>
    /// arg must be a string whose first dash part picks the screen ("a" ordinary, "e" elite,
    /// anything else time-limited) and whose remaining parts are rejoined with '-' as the ID, so
    /// "e-3-5" opens the elite screen with ID "3-5".
    /// </summary>
    public static void GotoCampaignFromEquipFromList(object arg, GameObject windowsBG)
    {
        string s = (string) arg;
        string[] param = s.Split('-');
        Redirection dir = new Redirection();
        if (param[0].Equals("a"))
        {
            dir.Type = RedirectionType.Campaign;
            dir.ID = param[1];
            for (int i = 2; i < param.Length; i++)
            {
                dir.ID = dir.ID + "-" + param[i];
            }
        }
        else if (param[0].Equals("e"))
        {
            dir.Type = RedirectionType.EliteCampaign;
            dir.ID = param[1];
            for (int i = 2; i < param.Length; i++)
            {
                dir.ID = dir.ID + "-" + param[i];
            }
        }
        else
        {
            dir.Type = RedirectionType.TimeLimitCampaign;
            dir.ID = param[1];
            for (int i = 2; i < param.Length; i++)
            {
                dir.ID = dir.ID + "-" + param[i];
            }
            
            
            CampaignSource campSrc = CampaignHelper.GetCampaignSourceByPrefix(dir.ID,CampaignType.TimeLimit);
            // A time-limited path that resolves to no campaign, or to one not accessible, shows a
            // yes/no box and returns without redirecting.
            if (campSrc == null || (campSrc != null && !ActivityCampaignHelper.IsAccessible(campSrc.CampaignID)))
            {
                MessageBoxManager.getInstance().Choose(TxtConstants.TXT_ATTENTION,
                    TxtConstants.TXT_BATTLELISTNOTEXIST,
                    TxtConstants.TXT_YES, TxtConstants.TXT_NO, null, null, null, 1);
                return;
            }
        }
        RedirectionManager.UIRedirection(dir, windowsBG);
    }

    /// <summary>
    /// Returns a new empty list whatever formation is passed.
    /// </summary>
    public static List<String> GetChainNameList(List<FormationHero> formationHeroList)
    {
        List<string> strList = new List<string>();
        return strList;
        
    }

}
