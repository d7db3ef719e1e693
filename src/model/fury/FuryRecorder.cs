/*
 * One side's fury: it starts at the battle's initial fury, grows and is spent, and stays between 0
 * and the maximum.
 */
using UnityEngine;

namespace model.fury
{
    public class FuryRecorder
    {
        private int currentFury;
        private readonly int maxFury;

        public FuryRecorder(int initFury, int maxFury)
        {
            this.maxFury = maxFury;
            currentFury = Mathf.Clamp(initFury, 0, maxFury);
        }

        /// <summary>
        /// A negative amount spends fury.
        /// </summary>
        public void addFury(int amount)
        {
            currentFury = Mathf.Clamp(currentFury + amount, 0, maxFury);
        }

        public int getCurrentFury()
        {
            return currentFury;
        }

        public int getMaxFury()
        {
            return maxFury;
        }
    }

    /// <summary>
    /// Chooses which unit's skill the skill bar focuses on.
    /// </summary>
    public interface ISkillSelector
    {
        bool IsEnable();
        COTK.Models.HeroUnitModel getCurrentModel();
    }
}
