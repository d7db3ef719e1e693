/*
 * One side's units in waves: each wave is one slot per line (null where the line is empty) and
 * comes with a delay (BattleUnitGroupHelper gives column * 30). formationID is the formation the
 * side uses.
 */
using System.Collections.Generic;
using System.Linq;

namespace COTK.Models
{
    public class WaveList
    {
        public int formationID;
        private readonly int lineCount;
        private readonly List<UnitData[]> waves = new List<UnitData[]>();
        private readonly List<int> delays = new List<int>();

        public WaveList(int lineCount)
        {
            this.lineCount = lineCount;
        }

        public void addWave(UnitData[] wave, int delay)
        {
            waves.Add(wave);
            delays.Add(delay);
        }

        public UnitData[] getWave(int index)
        {
            return index >= 0 && index < waves.Count ? waves[index] : null;
        }

        public int getWaveDelay(int index)
        {
            return delays[index];
        }

        public int getWaveCount()
        {
            return waves.Count;
        }

        public int getLineCount()
        {
            return lineCount;
        }

        /// <summary>
        /// Every unit of every wave, wave by wave, empty slots left out.
        /// </summary>
        public UnitData[] GetAllUnitData()
        {
            return waves.Where(w => w != null).SelectMany(w => w).Where(u => u != null).ToArray();
        }

        public int getTotalCount()
        {
            return GetAllUnitData().Length;
        }

        /// <summary>
        /// Shuffles the units over all slots of all waves; empty slots move with them.
        /// </summary>
        public void Randomize()
        {
            List<UnitData> slots = waves.Where(w => w != null).SelectMany(w => w).ToList();
            for (int i = slots.Count - 1; i > 0; i--)
            {
                int j = UnityEngine.Random.Range(0, i + 1);
                UnitData t = slots[i];
                slots[i] = slots[j];
                slots[j] = t;
            }
            int k = 0;
            foreach (UnitData[] wave in waves)
            {
                if (wave == null) continue;
                for (int i = 0; i < wave.Length; i++)
                    wave[i] = slots[k++];
            }
        }
    }
}
