/*
 * One side's units in waves: each wave is one slot per line (null where the line is empty) and
 * comes with a delay (BattleUnitGroupHelper gives column * 30). formationID is the formation the
 * side uses. As a protobuf record the waves are kept as their filled slots (wave, line, unit).
 */
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;

namespace COTK.Models
{
    [ProtoContract]
    public class WaveList
    {
        [ProtoMember(1)] public int formationID;
        [ProtoMember(2)] private int lineCount;
        private readonly List<UnitData[]> waves = new List<UnitData[]>();
        [ProtoMember(3)] private List<int> delays = new List<int>();
        [ProtoMember(4)] private List<WaveSlot> slots = new List<WaveSlot>();

        private WaveList()
        {
        }

        public WaveList(int lineCount)
        {
            this.lineCount = lineCount;
        }

        [ProtoBeforeSerialization]
        private void ToSlots()
        {
            slots = new List<WaveSlot>();
            for (int w = 0; w < waves.Count; w++)
                for (int line = 0; waves[w] != null && line < waves[w].Length; line++)
                    if (waves[w][line] != null)
                        slots.Add(new WaveSlot { wave = w, line = line, unit = waves[w][line] });
        }

        [ProtoAfterDeserialization]
        private void FromSlots()
        {
            waves.Clear();
            foreach (int delay in delays)
                waves.Add(new UnitData[lineCount]);
            foreach (WaveSlot slot in slots)
                waves[slot.wave][slot.line] = slot.unit;
        }

        [ProtoContract]
        private class WaveSlot
        {
            [ProtoMember(1)] public int wave;
            [ProtoMember(2)] public int line;
            [ProtoMember(3)] public UnitData unit;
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
