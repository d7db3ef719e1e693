/*
 * The battle about to be fought, built from a BattleInfo (BattleInfoHelper.TransformTo) and kept
 * in LocalCache.battleData while the battle scene runs: which battle and campaign it is, the
 * gamer, fury, revive counters, loot, the campaign history it updates, the heroes it involves,
 * and the result filled while it is fought, plus the battle's mode, the two sides' waves, one map per
 * defender wave (one for the tower) and the final boss (a guild boss with its whole HP).
 */
using System;
using System.Collections.Generic;
using CYMEZO.Game;
using ProtoBuf;

namespace COTK.Models
{
    [ProtoContract]
    public class BattleData
    {
        [ProtoMember(1)] public int battleID;
        [ProtoMember(2)] public int CampaignID;
        [ProtoMember(3)] public Guid playerID;
        [ProtoMember(4)] public bool IsTutorial;
        [ProtoMember(5)] public bool autoEnable;
        [ProtoMember(6)] public string sceneName;

        [ProtoMember(7)] public int HeroCount;
        [ProtoMember(8)] public int InitFury;
        [ProtoMember(9)] public int MaxFury;
        [ProtoMember(10)] public float FuryIncreSpeed;

        [ProtoMember(11)] public BattleMode battleType;
        [ProtoMember(12)] public WaveList attackerWaveList;
        [ProtoMember(13)] public WaveList[] defencerWaveList;
        [ProtoMember(14)] public BattleMap[] battleMaps;
        [ProtoMember(15)] public UnitData finalBoss;

        [ProtoMember(16)] public int DailyReviveTimes;
        [ProtoMember(17)] public int rmbReviveTimes;
        [ProtoMember(18)] public int couponReviveTimes;

        [ProtoMember(19)] public CampaignHistory history;
        [ProtoMember(20)] public List<Item> loots = new List<Item>();
        [ProtoMember(21)] public List<GameValue> resourceLoot = new List<GameValue>();
        [ProtoMember(22)] public List<BattleHeroInfo> enemyHeroes = new List<BattleHeroInfo>();
        [ProtoMember(23)] public List<TowerHero> towerHeroes = new List<TowerHero>();
        [ProtoMember(24)] public BattleResult battleResult = new BattleResult();
        /// <summary>
        /// A guild boss's whole HP at its level (its HP curve), the scale of finalBoss.initHP.
        /// </summary>
        [ProtoMember(25)] public int bossTotalHP;
    }
}
