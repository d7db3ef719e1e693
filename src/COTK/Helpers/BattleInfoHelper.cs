/*
 * Converts a server BattleInfo into the BattleData a battle scene plays, branching on the battle
 * type. Campaign, Legend and GuildBoss build one BattleMap per source wave from the BattleSource
 * spawn table: fixed spawns are placed first, then random picks come from a shared pool. Loot and
 * rewards are attached next, plus, for GuildBoss, the boss HP and the cheer and counter buffs.
 * Arena takes both sides straight from the group list and shuffles the defenders. Tower scales
 * attacker levels, applies stored tower hero state, and lays every defender wave on one map
 * through InitTowerMap, with a floor boss carrying the tower buffs.
 */
using UnityEngine;
using System.Collections;
using COTK.Models;
using CYMEZO.Game;
using System;
using model.hero;
using System.Linq;

using model;
using DrasaNia.Framework;
using DrasaNia;
using System.Collections.Generic;

namespace COTK.Helpers
{
    public static class BattleInfoHelper
    {
		/// <summary>
		/// Prefix joined to BattleSource.SceneName in every mode to form sceneName.
		/// </summary>
		private static readonly string MAP = "map";

        /// <summary>
        /// Fury limit and gain speed come from the shared fury config in all modes; only the
        /// starting fury differs: the PVE value, the PVP value, or the tower's stored energy. A
        /// type outside these branches returns with only the common fields set.
        /// </summary>
        public static COTK.Models.BattleData TransformTo(this CYMEZO.Game.BattleInfo info)
        {
            BattleType type = info.Type;
            BattleData btlData = new BattleData();
            btlData.MaxFury = GameManager.getInstance().getConfig().GetFuryConfig().MaxFury;
            btlData.FuryIncreSpeed = GameManager.getInstance().getConfig().GetFuryConfig().FuryIncre;
            btlData.playerID = LocalCache.Gamer.GamerID;
            btlData.battleID = info.BattleID;
            btlData.battleResult.BattleID = info.UniqueID;
            // Campaign, Legend and GuildBoss share the per-wave map building below; their
            // differences hang on repeated type checks.
            if (type == BattleType.Campaign || type == BattleType.Legend || type == BattleType.GuildBoss)
            {
                btlData.DailyReviveTimes = info.Var.DailyReviveTimes;
                btlData.InitFury = GameManager.getInstance().getConfig().GetFuryConfig().InitPVEFury;         
                // 转换战报数据
                CampaignHistory history = null;
                if (type == BattleType.Campaign)
                {
                    history = CampaignHelper.GetCampaignHistory(LocalCache.Gamer, info.BattleID);
                    // Auto battle is allowed only for a campaign stage already cleared with 3
                    // stars; history stays null for Legend and GuildBoss.
                    if (history.StarLevel == 3)
                    {
                        btlData.autoEnable = true;
                    }
                    else
                    {
                        btlData.autoEnable = false;
                    }
                }
                if (type == BattleType.Campaign)
                {
                    btlData.battleType = BattleMode.BATTLE_PVE;
                }
                else if (type == BattleType.Legend)
                {
                    btlData.battleType = BattleMode.BATTLE_LEGEND;
                }
                else if (type == BattleType.GuildBoss)
                {
                    btlData.battleType = BattleMode.BATTLE_BOSS;
                    // GuildBoss overrides the revive count set above with 0 and always allows auto
                    // battle.
                    btlData.DailyReviveTimes = 0;
                    btlData.autoEnable = true;
                }
                BattleSource source = SourceCache<BattleSource>.GetSource(info.BattleID);
                btlData.sceneName = MAP + source.SceneName;
                List<BattleMap> battleMaps = new List<BattleMap>();
                int sceneIndex = 0;
                List<UnitData> units = new List<UnitData>();
                List<BattleSpawn> spawnPool = new List<BattleSpawn>();
                // Spawns with Group -1 belong to no wave; they form the pool that the random picks
                // draw from.
                source.SpawnList.ForEach(u => { if (u.Group == -1) spawnPool.Add(u); });
                // Each wave gets its own map, and sceneIndex counts the waves so that each fixed
                // unit records which map it sits on.
                foreach (BattleWave wave in source.WaveList)
                {
                    BattleMap map = new BattleMap(BattleConstants.MAP_WIDTH, BattleConstants.MAP_HEIGHT);
                    battleMaps.Add(map);
                    int bossx = 0; int bossy = 0;
                    source.SpawnList.ForEach(u =>
                    {
                        // Only spawns of this wave's group with a non-negative X are fixed
                        // placements; a negative X keeps a spawn off the map.
                        if (u.Group == wave.Group && u.X >= 0)
                        {
                            UnitData d = SpawnHelper.GetUnitData(u);
                            HeroSource heroSource = HeroHelper.GetHeroByMobID(d.ID);
                            // HeroWikiList gets each enemy hero ID once, however many units share
                            // it.
                            if (!btlData.battleResult.HeroWikiList.Contains(heroSource.HeroID))
                            {
                                btlData.battleResult.HeroWikiList.Add(heroSource.HeroID);
                            }
                            // If several BOSS units appear across the waves, the last one visited
                            // stays as finalBoss.
                            if (d.unitType == COTK.Models.Enumerations.BattleUnitType.BOSS)
                            {
                                btlData.finalBoss = d;
                            }
                            d.side = GameSide.defencer;
                            // Spawn X counts from the right edge: X 0 lands in column MAP_WIDTH -
                            // 1, and X 2 lands in MAP_WIDTH - 3. The row is LINECOUNT times the
                            // lane index, plus 1.
                            bossx = BattleConstants.MAP_WIDTH - 1 - u.X;
                            bossy = BattleConstants.LINECOUNT * u.LaneIndex + 1;
                            // setUnitData keeps the first unit written to a cell, so a later spawn
                            // aimed at the same cell is not placed, yet it is still added to
                            // units.
                            map.setUnitData(bossx, bossy, d);
                            units.Add(d);
                            d.SceneID = sceneIndex;
                        }
                    });
                    // RandomNumber picks are drawn with replacement from the pool; none are drawn
                    // when the pool is empty.
                    int randNumber = wave.RandomNumber;
                    while (randNumber > 0)
                    {
                        randNumber--;
                        if (spawnPool.Count > 0)
                        {
                            int randomIndex = UnityEngine.Random.Range(0, spawnPool.Count) % spawnPool.Count;
                            BattleSpawn spawn = spawnPool[randomIndex];
                            // The level is written onto the shared pool entry itself, so that
                            // entry keeps this wave's RandomLevel until a later draw overwrites
                            // it.
                            spawn.Level = wave.RandomLevel;
                            UnitData d = SpawnHelper.GetUnitData(spawn);
                            int maxIndex = 100;   //maxIndex : 防止死循环
                            // Up to 100 random cells in the rightmost six columns and three lane
                            // rows are tried; if all of them are taken, the unit is dropped.
                            // Random units never enter units, so they get no loot and no SceneID.
                            while (maxIndex > 0)
                            {
                                maxIndex--;
                                int x = BattleConstants.MAP_WIDTH - 1 - UnityEngine.Random.Range(0, 6);
                                int y = BattleConstants.LINECOUNT * UnityEngine.Random.Range(0, 3) + 1;
                                if (map.getUnitData(x, y) == null)
                                {
                                    map.setUnitData(x, y, d);
                                    break;
                                }
                            }
                        }
                    }
                    sceneIndex++;
                }
                // v is appended to resourceLoot for all three modes; only Campaign fills it, as an
                // Exp reward.
                GameValue v = new GameValue();
                if (type == BattleType.Campaign)
                {
                    CampaignSource campaignSource = SourceCache<CampaignSource>.GetSource(info.Var.CampaignID);
                    btlData.CampaignID = info.Var.CampaignID;
                    // DropList loot is spread over the fixed spawns only, guided by the campaign
                    // source.
                    BattleUnitHelpers.AssignLoot(units, info.DropList, campaignSource);
                    v.Type = GameValueType.Exp;
                    v.Value = CYMEZO.Game.Calculation.Instance().GetCampaignRewardExp(campaignSource);

                }
                else if (type == BattleType.Legend)
                {
                    LegendCampaignSource campaignSource = SourceCache<LegendCampaignSource>.GetSource(info.Var.LegendCampaignID);
                    // Legend stores the BattleID as CampaignID, not the LegendCampaignID it looked
                    // up.
                    btlData.CampaignID = info.BattleID;
                    // 不发下exp
                }
                btlData.battleMaps = battleMaps.ToArray();
                btlData.loots = info.DropList;
                btlData.resourceLoot = info.ValueList;
                // Attackers with 0 HP are left out because ignoreDead is true, and HeroCount
                // counts what remains.
                btlData.attackerWaveList = info.GroupList.GetWaveList(GameSide.attacker, true);
                btlData.resourceLoot.Add(v);
                btlData.HeroCount = btlData.attackerWaveList.getTotalCount();  // 计算总共挑战的数量
                btlData.history = history;
                // Legend, which never loads a history, gets a fresh one with TotalTimes 1.
                if (type == BattleType.Legend && history == null)
                {
                    btlData.history = new CampaignHistory();
                    btlData.history.TotalTimes = 1;
                }
                if (type == BattleType.GuildBoss)
                {
                    if (btlData.finalBoss != null)
                    {
                        // The boss's initHP comes from info.Var.CurrentHP.
                        btlData.finalBoss.initHP = info.Var.CurrentHP;
                    }
                    GuildBossSource bossSource = SourceCache<GuildBossSource>.GetSource(info.Var.BossID);
                    // Cheer buffs become level-0 skills on the final boss, and only when cheering
                    // is enabled and a boss was found.
                    if (info.Var.GuildBossEnableCheer && btlData.finalBoss != null)
                    {
                        List<MobSkill> cheerSkLst = new List<MobSkill>();
                        foreach (int r in bossSource.CheerBuffList)
                        {
                            MobSkill msk = new MobSkill();
                            msk.SkillID = r;
                            msk.Level = 0;
                            cheerSkLst.Add(msk);
                        }
                        btlData.finalBoss.skills.AddRange(cheerSkLst);
                    }
                    
                    // Each attacker whose MobSource name matches a counter-hero entry gets every
                    // counter buff as a level-0 skill; a name listed twice adds the buffs twice.
                    foreach (string counterHero in bossSource.CounterHeroList)
                    {
                        foreach (UnitData unit in btlData.attackerWaveList.GetAllUnitData())
                        {
                            MobSource mobSource = SourceCache<MobSource>.GetSource(unit.ID);
                            if (mobSource.Name.Equals(counterHero))
                            {
                                List<MobSkill> counterSkLst = new List<MobSkill>();
                                foreach (int r in bossSource.CounterBuffList)
                                {
                                    MobSkill msk = new MobSkill();
                                    msk.SkillID = r;
                                    msk.Level = 0;
                                    counterSkLst.Add(msk);
                                }
                                unit.skills.AddRange(counterSkLst);
                            }
                        }
                    }
                }
            }
            else if (type == BattleType.Arena)
            {
                btlData.InitFury = GameManager.getInstance().getConfig().GetFuryConfig().InitPVPFury;
                btlData.battleType = type.GetBattleMode();
                BattleSource battleSource = SourceCache<BattleSource>.GetSource(info.BattleID);
                btlData.sceneName = MAP + battleSource.SceneName;
                // Arena drops dead attackers but reads defenders with ignoreDead false, wraps them
                // in a single WaveList and shuffles them with Randomize.
                btlData.attackerWaveList = info.GroupList.GetWaveList(GameSide.attacker, true);
                btlData.defencerWaveList = new WaveList[] { info.GroupList.GetWaveList(GameSide.defencer, false) };
                if (type == BattleType.Arena)
                {
                    foreach (var bwl in btlData.defencerWaveList)
                    {
                        bwl.Randomize();
                    }
                }
            }
            else if (type == BattleType.Tower)
            {
                // currentfloor is one above the stored CurrentFloor and feeds the level
                // adjustment; InitTowerMap looks up the boss by the stored value.
                int currentfloor = LocalCache.Gamer.TowerData.CurrentFloor + 1;
                btlData.InitFury = LocalCache.Gamer.TowerData.Energy;
                btlData.battleType = type.GetBattleMode();
                Debug.Log("battle id : " + info.BattleID);
                BattleSource battleSource = SourceCache<BattleSource>.GetSource(info.BattleID);
                // dHeros holds at most five heroes, in the order GetHerosByPower returns them;
                // only their levels are used below.
                IEnumerable<model.hero.HeroContainer> heros = HeroHelper.GetHerosByPower(LocalCache.Gamer, false);
                List<model.hero.HeroContainer> dHeros = new List<model.hero.HeroContainer>();
                foreach (model.hero.HeroContainer hero in heros)
                {
                    dHeros.Add(hero);
                    if (dHeros.Count() >= 5)
                    {
                        break;
                    }
                }
                btlData.sceneName = MAP + battleSource.SceneName;
                FormationHero leader = null;
                try
                {
                    leader = LocalCache.Gamer.FormationGroupList.Find(u => u.FormationID == LocalCache.Gamer.CurrentFormationID).HeroList.Find(h => h.IsLeader);
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
                // In Tower the attackers are read with ignoreDead false, and the defenders, which
                // fill the tower map, with ignoreDead true.
                btlData.attackerWaveList = info.GroupList.GetWaveList(GameSide.attacker, false);
                WaveList aWaveList = info.GroupList.GetWaveList(GameSide.defencer, true);
                btlData.towerHeroes = info.Var.TowerHeroList;
                //图鉴需要
                btlData.enemyHeroes = info.GroupList.GetBattleHeroes(GameSide.defencer);

                int[] lvls = dHeros.Select(u => u.Hero.Level).ToArray();
                int[] opLvls = aWaveList.GetAllUnitData().Select(u => u.level).ToArray();
                // The adjustment worked out from the player's heroes, the defender levels and the
                // floor is added to every attacker unit's level.
                int adjustLvl = LevelAdjustHelper.AdjustLevel(lvls, opLvls, currentfloor);
                UnitData[] allUnitData = btlData.attackerWaveList.GetAllUnitData();
                for (int i = 0; i < allUnitData.Count(); i++)
                {
                    allUnitData[i].level += adjustLvl;
                }
                UnitData[] allUnitDatas = btlData.attackerWaveList.GetAllUnitData();
                if (btlData.towerHeroes != null && allUnitDatas != null)
                {
                    // Stored tower hero state is applied to the attacker units against the gamer's
                    // hero list; this is skipped when either side is null.
                    TowerHeroHelper.AssignToUnitDatas(btlData.towerHeroes, LocalCache.Gamer.HeroList, allUnitDatas);
                }
                BattleMap map = new BattleMap(BattleConstants.MAP_WIDTH, BattleConstants.MAP_HEIGHT);
                // Each tower buff ID becomes a level-0 skill that InitTowerMap grants to the floor
                // boss.
                List<int> buffLst = LocalCache.Gamer.TowerData.Data.BuffList;
                List<MobSkill> additionalSkill = new List<MobSkill>();
                foreach (int a in buffLst)
                {
                    MobSkill buffSk = new MobSkill();
                    buffSk.SkillID = a;
                    buffSk.Level = 0;
                    additionalSkill.Add(buffSk);
                }
                InitTowerMap(aWaveList, map, btlData, battleSource, additionalSkill);
                // Tower fights on a single map that holds every defender wave.
                btlData.battleMaps = new BattleMap[] { map };
            }
            return btlData;
        }

        /// <summary>
        /// Places each defender wave in its own column and a floor boss at the middle of the right
        /// edge. Waves are walked from last to first. Results go only into map and battleData.
        /// </summary>
        private static void InitTowerMap(WaveList defencerWaveList, BattleMap map, BattleData battleData, BattleSource btlSource, List<MobSkill> additionalSkill)
        {
            int count = defencerWaveList.getWaveCount();
            int totalLevel = 0;
            int unitCount = 0;
            for (int i = count - 1; i >= 0; i--)
            {
                UnitData[] wave = defencerWaveList.getWave(i);
                // Columns step 1.5 per wave from width - 6, and Mathf.RoundToInt sends halves to
                // the even neighbour: with width 12, waves 0, 1 and 2 land in columns 6, 8 and 9.
                int curCol = Mathf.RoundToInt(map.width - 6 + i * 1.5f);
                if (wave != null)
                {
                    for (int j = 0; j < wave.Length; j++)
                    {
                        if (wave[j] != null)
                        {
                            wave[j].unitType = COTK.Models.Enumerations.BattleUnitType.STATIC_UNIT;
                            // Defenders become STATIC_UNIT, and slot j goes to row j*3+1, so slots
                            // 0, 1 and 2 use rows 1, 4 and 7.
                            map.setUnitData(curCol, j * 3 + 1, wave[j]);
                            totalLevel += wave[j].level;
                            unitCount++;
                        }
                    }
                }
            }
            // 最终boss
            int averageLevel = totalLevel;
            // The sum is divided by the unit count: 6 units whose levels total 54 give 9. With no
            // units the level stays 0.
            if (unitCount > 0)
            {
                averageLevel = totalLevel / unitCount;
            }
            // The boss spawn is the first whose Group equals the stored CurrentFloor; without a
            // match the boss is a new UnitData(1).
            BattleSpawn bossSpawn = btlSource.SpawnList.FirstOrDefault(spw => spw.Group == LocalCache.Gamer.TowerData.CurrentFloor);
            UnitData boss = new UnitData(1);
            if (bossSpawn != null)
            {
                boss = SpawnHelper.GetUnitData(bossSpawn);
            }
            // The boss is placed, levelled, recorded and given the buffs only if the middle cell
            // of the last column is still empty; otherwise none of this happens.
            if (map.getUnitData(map.width - 1, map.height / 2) == null)
            {
                boss.side = GameSide.defencer;
                boss.unitType = COTK.Models.Enumerations.BattleUnitType.BOSS;
                map.setUnitData(map.width - 1, map.height / 2, boss);
                boss.level = averageLevel;
                if (battleData != null)
                {
                    battleData.finalBoss = boss;
                }
                if (additionalSkill != null)
                {
                    additionalSkill.ForEach(skl => { Debug.Log(skl.SkillID + ":" + skl.Data.Description ); });
                    boss.skills.AddRange(additionalSkill);
                }
            }
            
        }

        /// <summary>
        /// Each of these lookups returns the first skill whose Data.Type matches, or null when none
        /// does; every skill's Data must be non-null.
        /// </summary>
        public static MobSkill GetNormalSkill(this List<MobSkill> skills)
        {
            return skills.FirstOrDefault(u => u.Data.Type == SkillType.Normal);
        }

        public static MobSkill GetPassiveSkill(this List<MobSkill> skills)
        {
            return skills.FirstOrDefault(u => u.Data.Type == SkillType.Passive);
        }

        public static MobSkill GetLeaderSkill(this List<MobSkill> skills)
        {
            return skills.FirstOrDefault(u => u.Data.Type == SkillType.Leader);
        }
        
    }
}
