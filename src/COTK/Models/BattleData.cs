/*
 * The battle about to be fought, built from a BattleInfo (BattleInfoHelper.TransformTo) and kept
 * in LocalCache.battleData while the battle scene runs: which battle and campaign it is, the
 * gamer, fury, revive counters, loot, the campaign history it updates, the heroes it involves,
 * and the result filled while it is fought, plus the battle's mode, the two sides' waves, one map per
 * defender wave (one for the tower) and the final boss.
 */
using System;
using System.Collections.Generic;
using CYMEZO.Game;

namespace COTK.Models
{
    public class BattleData
    {
        public int battleID;
        public int CampaignID;
        public Guid playerID;
        public bool IsTutorial;
        public bool autoEnable;
        public string sceneName;

        public int HeroCount;
        public int InitFury;
        public int MaxFury;
        public float FuryIncreSpeed;

        public BattleMode battleType;
        public WaveList attackerWaveList;
        public WaveList[] defencerWaveList;
        public BattleMap[] battleMaps;
        public UnitData finalBoss;

        public int DailyReviveTimes;
        public int rmbReviveTimes;
        public int couponReviveTimes;

        public CampaignHistory history;
        public List<Item> loots = new List<Item>();
        public List<GameValue> resourceLoot = new List<GameValue>();
        public List<BattleHeroInfo> enemyHeroes = new List<BattleHeroInfo>();
        public List<TowerHero> towerHeroes = new List<TowerHero>();
        public BattleResult battleResult = new BattleResult();
    }
}
