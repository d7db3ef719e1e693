/*
 * The battle being fought, as GameManager.battleManager: its environment (pause and the battle's
 * random source), the units in play, the loot picked up so far, the map (scene) in play and each
 * side's fury.
 */
using System.Collections.Generic;
using System.Linq;
using COTK.Models;
using CYMEZO.Game;
using model;
using model.fury;
using UnityEngine;

namespace COTK.GM
{
    /// <summary>
    /// The battle scene's environment object: whether the battle is paused, and the battle's own
    /// random source (seeded by SetSeed, else from the clock).
    /// </summary>
    public class BattleEnvironment : MonoBehaviour
    {
        private System.Random random = new System.Random();
        private bool paused;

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

        /// <summary>
        /// Fury for both sides starts at the battle's initial fury.
        /// </summary>
        public BattleManager(BattleData data, BattleEnvironment environment)
        {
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
    }
}
