/*
 * The battle being fought, as GameManager.battleManager: its environment (pause and the battle's
 * random source), the units in play, the loot picked up so far, the map (scene) in play and each
 * side's fury. It places the units of the battle data, runs the fight each frame, reports the
 * result (DataSender.InformResult) and, once the server took it, returns to the village. The
 * ARENA scene's BattleScene object starts and ticks it.
 */
using System.Collections.Generic;
using System.Linq;
using COTK.Models;
using CYMEZO.Game;
using model;
using model.fury;
using COTK.Controllers;
using COTK.Controllers.LineBattle;
using COTK.Helpers;
using CYMEZO.Scene;
using DrasaNia.Framework;
using model.skill;
using OBRONEX.BattleModel;
using UnityEngine;
using utils;

namespace COTK.GM
{
    /// <summary>
    /// The battle scene's environment object: whether the battle is paused, and the battle's own
    /// random source (seeded by SetSeed, else from the clock). It is the ARENA scene's battle
    /// root: it builds the battle of LocalCache.battleData when the scene starts (result dialogs
    /// from prefabs under center, the HUD: arena's buttons and labels, skillBar's heads and fury)
    /// and runs it each frame unless paused.
    /// </summary>
    public class BattleEnvironment : MonoBehaviour
    {
        public UIPrefabs prefabs;
        public UIAnchor center;
        public UIArena arena;
        public SkillBar skillBar;
        private System.Random random = new System.Random();
        private bool paused;

        private BattleManager manager;

        /// <summary>
        /// The fight begins once the hero icons (IconUtil, which the HUD's heads and boss bar draw
        /// from) are loaded for this scene.
        /// </summary>
        void Start()
        {
            IconUtil.getInstance().clearCache();
            IconUtil.getInstance().PrepareAssets(() =>
            {
                if (this == null)
                    return;  // the scene went before the icons came
                manager = new BattleManager(LocalCache.battleData, this);
                GameManager.getInstance().battleManager = manager;
                manager.Begin(transform, prefabs, center);
            });
        }

        void Update()
        {
            if (manager != null && !paused)
                manager.Update();
        }

        /// <summary>
        /// A battle whose scene is gone hears no more replies and is no longer the one in play.
        /// </summary>
        void OnDestroy()
        {
            if (manager != null)
                ClientNotifier.Instance().Unbind<BattleManager>(manager);
            if (manager != null && GameManager.getInstance().battleManager == manager)
                GameManager.getInstance().battleManager = null;
        }

        public void SetSeed(int seed)
        {
            random = new System.Random(seed);
        }

        public bool IsPaused()
        {
            return paused;
        }

        public void Pause()
        {
            paused = true;
        }

        public void Restore()
        {
            paused = false;
        }

        /// <summary>
        /// Next number of the battle's random source, in [0, 1).
        /// </summary>
        public float RandNextDouble()
        {
            return (float)random.NextDouble();
        }
    }

    public class BattleManager
    {
        public BattleEnvironment battleEnvironment;
        public List<Item> currentLoots = new List<Item>();
        public int CurrentScene;
        public readonly List<HeroUnitModel> battleUnits = new List<HeroUnitModel>();
        private readonly Dictionary<GameSide, FuryRecorder> furyRecorders = new Dictionary<GameSide, FuryRecorder>();
        private readonly Dictionary<HeroUnitModel, float> nextAttackTime = new Dictionary<HeroUnitModel, float>();
        private readonly BattleData data;
        private BattleResultUIManager resultUI;
        private bool over;
        private GameEvent levelUp;
        private UIArena arena;
        private SkillBar skillBar;
        private HeroUnitModel[] heroes;
        private bool auto;
        private bool waveCleared;
        private float clock;
        private float waveEnd;
        private float furyGain;

        /// <summary>
        /// Fury for both sides starts at the battle's initial fury.
        /// </summary>
        public BattleManager(BattleData data, BattleEnvironment environment)
        {
            this.data = data;
            battleEnvironment = environment;
            furyRecorders[GameSide.attacker] = new FuryRecorder(data.InitFury, data.MaxFury);
            furyRecorders[GameSide.defencer] = new FuryRecorder(data.InitFury, data.MaxFury);
        }

        public IEnumerable<HeroUnitModel> GetActiveBattleUnit()
        {
            return battleUnits.Where(u => u.isActive());
        }

        public FuryRecorder GetFuryRecorder(GameSide side)
        {
            FuryRecorder recorder;
            return furyRecorders.TryGetValue(side, out recorder) ? recorder : null;
        }

        /// <summary>
        /// Keeps the battle on the device until its result is taken (a restart resumes it), and
        /// places the attackers and the first defender scene under root; result dialogs open
        /// from prefabs under center.
        /// </summary>
        public void Begin(Transform root, UIPrefabs prefabs, UIAnchor center)
        {
            data.Save();
            resultUI = new BattleResultUIManager(prefabs, center);
            ClientNotifier.Instance().Bind<BattleManager>(this);
            if (data.attackerWaveList != null)
                foreach (UnitData unit in data.attackerWaveList.GetAllUnitData())
                    AddUnit(unit, GameSide.attacker, root);
            ShowHUD();
            LoadScene(0, root);
        }

        /// <summary>
        /// The HUD joined to the fight: a head per attacker (a lit head's tap casts its skill) over
        /// the attackers' fury, and UIArena's pause, auto (locked on in arena fights, as UIArena
        /// shows it), give up and next wave buttons, its money and box labels.
        /// </summary>
        private void ShowHUD()
        {
            arena = battleEnvironment.arena;
            skillBar = battleEnvironment.skillBar;
            heroes = battleUnits.Where(u => u.getGameSide() == GameSide.attacker).ToArray();
            auto = data.battleType == BattleMode.BATTLE_PVP;
            skillBar.furyRecorder = GetFuryRecorder(GameSide.attacker);
            skillBar.SetResponse(OnHeadClick);
            skillBar.SetBattleUnit(heroes);
            arena.SetStopCallBack(StopOrStart);
            // UIArena calls the auto callback when auto is turned off, the no-auto one when it is turned on.
            arena.SetAutoCallBack(() => auto = false);
            arena.SetNoAutoCallBack(() => auto = true);
            arena.SetYieldCallBack(Lose);
            arena.SetNextCallBack(Next);
            arena.SetMoneyLabel(0);
            arena.SetBoxLabel(0);
        }

        private void StopOrStart()
        {
            if (battleEnvironment.IsPaused())
                battleEnvironment.Restore();
            else
                battleEnvironment.Pause();
            skillBar.SetEnable(!battleEnvironment.IsPaused());
        }

        /// <summary>
        /// A cleared wave's next one comes in.
        /// </summary>
        private void Next()
        {
            if (!waveCleared)
                return;
            waveCleared = false;
            arena.SetNextTriVisible(false);
            LoadScene(CurrentScene + 1, battleEnvironment.transform);
        }

        /// <summary>
        /// Given up or out of time: the fight ends as lost.
        /// </summary>
        private void Lose()
        {
            if (over)
                return;
            over = true;
            Report(false);
        }

        private void OnHeadClick(int index)
        {
            HeroUnitModel hero = heroes[index];
            if (!over && !battleEnvironment.IsPaused() && hero.isActive() && CanCast(hero))
                Attack(hero, true);
        }

        private bool CanCast(HeroUnitModel unit)
        {
            Skill skill = unit.getMainSkill();
            return skill != null && skill.canAffect() && unit.GetRestCDTime() == 0
                && GetFuryRecorder(unit.getGameSide()).getCurrentFury() >= skill.getCost();
        }

        private int SceneCount
        {
            get { return data.battleMaps != null ? data.battleMaps.Length : data.defencerWaveList != null ? data.defencerWaveList.Length : 0; }
        }

        private IEnumerable<UnitData> SceneUnits(int scene)
        {
            if (data.battleMaps != null)
                return data.battleMaps[scene].mapUnits.OrderBy(p => p.Key).Select(p => p.Value);
            return data.defencerWaveList[scene].GetAllUnitData();
        }

        /// <summary>
        /// The scene's defenders come in, the round label counts it, a boss shows its bar, and the
        /// wave's time (BattleSource's wave Time, seconds; none when 0) starts.
        /// </summary>
        private void LoadScene(int scene, Transform root)
        {
            CurrentScene = scene;
            if (scene < SceneCount)
                foreach (UnitData unit in SceneUnits(scene))
                    AddUnit(unit, GameSide.defencer, root);
            arena.SetRoundLabel(scene + 1, SceneCount);
            HeroUnitModel boss = GetActiveBattleUnit().FirstOrDefault(u => u.getGameSide() == GameSide.defencer && u.Data.unitType == Enumerations.BattleUnitType.BOSS);
            if (boss != null)
                arena.ShowBossHPBar(boss);
            BattleSource source = SourceCache<BattleSource>.GetSource(data.battleID);
            int time = source != null && scene < source.WaveList.Count ? source.WaveList[scene].Time : 0;
            waveEnd = time > 0 ? clock + time : 0;
        }

        /// <summary>
        /// A unit of the unit data's mob at its level: full HP (or its initHP), its skills and loot.
        /// A guild boss's whole HP is the boss's own (bossTotalHP, its HP curve), the scale of its initHP.
        /// </summary>
        private void AddUnit(UnitData unit, GameSide side, Transform root)
        {
            MobSource mob = unit == null ? null : SourceCache<MobSource>.GetSource(unit.ID);
            if (mob == null)
                return;
            GameObject go = new GameObject(side + "_" + battleUnits.Count + "_" + mob.Name);
            go.transform.parent = root;
            HeroUnitModel model = new HeroUnitModel(unit.ID, mob.ModelID, unit.level, unit.Rank, go.transform);
            model.Data.skills.AddRange(unit.skills);
            model.Data.loots.AddRange(unit.loots);
            model.Data.isHero = unit.isHero;
            model.Data.unitType = unit.unitType;
            model.setGameSide(side);
            model.setTotalHP(unit.unitType == Enumerations.BattleUnitType.BOSS && data.bossTotalHP > 0 ? data.bossTotalHP : mob.GetHP(unit.level));
            model.setHP(unit.initHP > 0 ? unit.initHP : model.getTotalHP());
            model.setMainSkill();
            new StaticUnitController(model);
            model.setState(BattleUnitState.READY);
            battleUnits.Add(model);
            nextAttackTime[model] = clock + Mathf.Max(0.1f, mob.CastDuration);
        }

        /// <summary>
        /// One frame of the fight, on its own clock (stopped while paused): both sides gain fury,
        /// each active unit acts (defenders cast their skills by themselves, attackers with auto
        /// on), the wave's time runs; a side left without active units ends the scene (the next
        /// defender scene comes in at Next, or at once with auto on) or the battle.
        /// </summary>
        public void Update()
        {
            if (over || waveCleared)
                return;
            clock += Time.deltaTime;
            furyGain += data.FuryIncreSpeed * Time.deltaTime;
            if (furyGain >= 1)
            {
                foreach (FuryRecorder recorder in furyRecorders.Values)
                    recorder.addFury((int)furyGain);
                furyGain -= (int)furyGain;
                skillBar.OnFuryChanged();
            }
            foreach (HeroUnitModel unit in GetActiveBattleUnit().ToList())
            {
                unit.getController().act();
                if (unit.isActive() && clock >= nextAttackTime[unit])
                    Attack(unit, (auto || unit.getGameSide() == GameSide.defencer) && CanCast(unit));
            }
            if (!GetActiveBattleUnit().Any(u => u.getGameSide() == GameSide.attacker))
                Finish(false);
            else if (!GetActiveBattleUnit().Any(u => u.getGameSide() == GameSide.defencer))
            {
                if (CurrentScene + 1 < SceneCount)
                {
                    waveCleared = true;
                    arena.SetNextTriVisible(true);
                    if (auto)
                        Next();
                }
                else
                {
                    arena.SetMoneyLabel(data.GetMoney());
                    Finish(true);
                }
            }
            else if (waveEnd > 0)
            {
                arena.SetTimeLabel(((int)System.Math.Ceiling(Mathf.Max(0, waveEnd - clock))).ToString());
                if (clock >= waveEnd)
                {
                    over = true;
                    arena.ShowTimeUp(() => { over = false; Lose(); });
                }
            }
        }

        /// <summary>
        /// The unit hits the first active enemy in its lane order: casting its Normal skill (its
        /// fury cost spent, its cooldown started; the skill's effect value is the percent of the
        /// attack; a hero's skill name shown), else a plain attack. Hit and dodge, critical chance and damage come from the mobs' attribute tables
        /// (out of 10000); the target's physical or spell defense is taken off.
        /// </summary>
        private void Attack(HeroUnitModel unit, bool cast)
        {
            HeroUnitModel target = GetActiveBattleUnit().FirstOrDefault(u => u.getGameSide() != unit.getGameSide());
            if (target == null)
                return;
            MobSource mob = SourceCache<MobSource>.GetSource(unit.getID());
            MobSource targetMob = SourceCache<MobSource>.GetSource(target.getID());
            nextAttackTime[unit] = clock + Mathf.Max(0.1f, mob.CastDuration);
            Skill skill = unit.getMainSkill();
            int percent = 100;
            if (cast)
            {
                GetFuryRecorder(unit.getGameSide()).addFury(-skill.getCost());
                skillBar.OnFuryChanged();
                if (unit.getGameSide() == GameSide.attacker)
                    arena.ShowSkillName(skill.mobSkill.Name);
                SkillLevel level = skill.mobSkill.Data.SkillLevelList.Find(l => l.Level == skill.mobSkill.Level) ?? skill.mobSkill.Data.SkillLevelList.FirstOrDefault();
                SkillEffect effect = level == null ? null : level.EffectList.FirstOrDefault();
                if (effect != null)
                    int.TryParse(effect.GetValueList().FirstOrDefault(), out percent);
                unit.setState(BattleUnitState.SKILL);
            }
            int hit = Value(mob, AttributeType.HitChance) - Value(targetMob, AttributeType.DodgeChance);
            if (battleEnvironment.RandNextDouble() * 10000 >= hit)
                return;
            bool spell = mob.PrimeType == PrimeType.Intelligence;
            int attack = spell ? mob.GetSpellDamage(unit.Data.level) : mob.GetPhysicalDamage(unit.Data.level);
            attack = unit.character.GetAttribute((spell ? AttributeType.SpellAttack : AttributeType.PhysicalAttack).GetAttributeIndex(), attack);
            int damage = attack * percent / 100;
            if (battleEnvironment.RandNextDouble() * 10000 < Value(mob, AttributeType.CriticalChance))
                damage = damage * Value(mob, AttributeType.CriticalDamage) / 10000;
            damage = Mathf.Max(1, damage - Value(targetMob, spell ? AttributeType.SpellDefense : AttributeType.PhysicalDefense));
            target.onDamage(new Damage(spell ? DamageType.SPELL : DamageType.PHYSICAL, damage), unit);
            if (target.getHP() <= 0)
                Kill(target);
            else
                target.setState(BattleUnitState.BEATTACK);
        }

        private static int Value(MobSource mob, AttributeType type)
        {
            return AttributeHelper.GetValue(mob.AttributeTable, type).Value;
        }

        private void Kill(HeroUnitModel unit)
        {
            unit.setHP(0);
            unit.setState(BattleUnitState.DIE);
            unit.getRoot().gameObject.SetActive(false);
            currentLoots.AddRange(unit.Data.loots);
            foreach (Item loot in unit.Data.loots)
                arena.AddBox();
        }

        /// <summary>
        /// Stars: three with no hero lost, one less for each hero lost, at least one.
        /// </summary>
        public int GetStars()
        {
            int lost = battleUnits.Count(u => u.getGameSide() == GameSide.attacker && !u.isActive());
            return Mathf.Max(1, 3 - lost);
        }

        /// <summary>
        /// A win is reported at once; a lost campaign or legend battle first offers the revives
        /// that are left.
        /// </summary>
        private void Finish(bool win)
        {
            over = true;
            if (win || (data.battleType != BattleMode.BATTLE_PVE && data.battleType != BattleMode.BATTLE_LEGEND))
                Report(win);
            else
                resultUI.OpenReviveDialog(() => Revive(false), () => Revive(true), () => Report(false));
        }

        /// <summary>
        /// Every fallen attacker stands again at full HP; a paid revive needs the gems for it.
        /// </summary>
        private void Revive(bool paid)
        {
            if (paid && LocalCache.Gamer.RMB < BattleConstants.REVIVE_COST * (data.rmbReviveTimes + 1))
            {
                TipsManager.GetInstance().ShowTips(LanguageCache.Get(GameValueType.RMB.ToString()) + TxtConstants.TXT_NOT_ENGOUGH_RESOURCE);
                Finish(false);
                return;
            }
            if (paid)
                data.rmbReviveTimes++;
            else
                data.couponReviveTimes++;
            foreach (HeroUnitModel unit in battleUnits.Where(u => u.getGameSide() == GameSide.attacker))
            {
                unit.getRoot().gameObject.SetActive(true);
                unit.getController().setActive(true);
                unit.setHP(unit.getTotalHP());
                unit.setState(BattleUnitState.READY);
            }
            over = false;
        }

        /// <summary>
        /// The arena rank when the result was sent; the win dialog shows the ranks gained since.
        /// </summary>
        private int arenaRankBefore;

        /// <summary>
        /// A guild boss fight reports the boss's HP left: the fight began at the server's CurrentHP
        /// (finalBoss.initHP), so it is on the server's scale. A tower fight reports the HP left of
        /// each hero of the line-up, by the unit of his mob (as TowerHeroHelper hands it back on the
        /// next floor), and the fury left.
        /// </summary>
        private void Report(bool win)
        {
            BattleResult result = data.battleResult;
            result.ResultStatus = win ? BattleResultStatus.Win : default(BattleResultStatus);
            result.StarLevel = win ? GetStars() : 0;
            result.ReviveTimes = data.couponReviveTimes;
            result.RMBReviveTimes = data.rmbReviveTimes;
            HeroUnitModel boss = battleUnits.FirstOrDefault(u => u.Data.unitType == Enumerations.BattleUnitType.BOSS);
            if (data.battleType == BattleMode.BATTLE_BOSS && boss != null)
                result.GuildBossRestHP = boss.getHP();
            if (data.battleType == BattleMode.BATTLE_TOWER)
            {
                List<HeroUnitModel> units = heroes.ToList();
                result.TowerHeroList = new List<TowerHero>();
                foreach (FormationHero slot in LocalCache.Gamer.GetFormationHeroList(LocalCache.Gamer.CurrentFormationID))
                {
                    model.hero.HeroContainer hero = LocalCache.Gamer.GetHero(slot.HeroUniqueID);
                    HeroUnitModel unit = hero == null || hero.Hero.Data == null ? null : units.Find(u => u.getID() == hero.Hero.Data.MobID);
                    if (unit == null)
                        continue;
                    units.Remove(unit);
                    result.TowerHeroList.Add(new TowerHero { HeroID = hero.Hero.UniqueID, HP = unit.getHP() });
                }
                result.Energy = GetFuryRecorder(GameSide.attacker).getCurrentFury();
            }
            arenaRankBefore = LocalCache.Gamer.ArenaRank;
            WaitingManager.getInstance().StartConnecting();
            DataSender.InformResult(result);
        }

        /// <summary>
        /// The server took the result: the mode's end dialog (arena rank and ranks gained, the boss's
        /// HP before and after out of its whole, a legend or tower win, a campaign win's stars, money,
        /// exp and loot, or a tower's loss, which has no revives), then (as a campaign or legend loss
        /// does at once) the battle goes back to the village.
        /// </summary>
        [Observer(NotifyType.BattleCommited)]
        public void OnBattleCommited(GameEvent evt)
        {
            WaitingManager.getInstance().StopConnecting();
            ClientNotifier.Instance().Unbind<BattleManager>(this);
            data.ClearArchive();
            bool win = data.battleResult.HasWin;
            if (data.battleType == BattleMode.BATTLE_PVP && win)
                resultUI.OpenJJCWinDialog(Leave, LocalCache.Gamer.ArenaRank, arenaRankBefore - LocalCache.Gamer.ArenaRank);
            else if (data.battleType == BattleMode.BATTLE_PVP)
                resultUI.OpenJJCLoseDialog(Leave, LocalCache.Gamer.ArenaRank);
            else if (data.battleType == BattleMode.BATTLE_BOSS && data.finalBoss != null)
            {
                HeroUnitModel boss = battleUnits.FirstOrDefault(u => u.Data.unitType == Enumerations.BattleUnitType.BOSS);
                int before = data.finalBoss.initHP > 0 ? data.finalBoss.initHP : (boss == null ? 0 : boss.getTotalHP());
                resultUI.OpenBOSSDialog(Leave, before, boss == null ? 0 : boss.getHP(), data.bossTotalHP, 0, 0);
            }
            else if ((data.battleType == BattleMode.BATTLE_LEGEND || data.battleType == BattleMode.BATTLE_TOWER) && win)
                resultUI.OpenLegendWinDialog(Leave);
            else if (win)
                resultUI.OpenWinDialog(Leave, null, currentLoots, data.GetMoney(), data.GetExp(), data.battleResult.StarLevel);
            else if (data.battleType == BattleMode.BATTLE_TOWER)
                resultUI.OpenFinalLoseDialog(Leave);
            else
                Leave();
        }

        /// <summary>
        /// Levels gained by the fight's exp: the village, whose level-up and unlock notices the
        /// battle scene has not, hears of them again once it is back.
        /// </summary>
        [Observer(NotifyType.GamerGainExp)]
        public void OnGamerGainExp(GameEvent evt)
        {
            if ((int)evt.getArgs()[0] > 0)
                levelUp = evt;
        }

        private void Leave()
        {
            LocalCache.battleData = null;
            GameManager.getInstance().battleManager = null;
            SceneManager.getInstence().loadScene(SceneType.FARM, () =>
            {
                if (levelUp != null)
                    ClientNotifier.Instance().NotifyAll(NotifyType.GamerGainExp, levelUp);
            });
        }
    }
}
