using System;
using System.Collections.Generic;
using UnityEngine;

namespace OBRONEX.IntroSystem
{
    /// <summary>
    /// Tutorial progress: the configured steps (id and the screen event that opens each), the
    /// gamer's record of passed steps and the main step reached. UpdateIntro opens the next step
    /// when the given event is its trigger.
    /// </summary>
    public class IntroductionManager
    {
        private readonly AssetBundle bundle;
        private readonly SortedDictionary<int, string> steps = new SortedDictionary<int, string>();
        private readonly List<Action<int>> commitSteps = new List<Action<int>>();
        private Action touchDisable;
        private Action touchEnable;
        private IntroAssistant record = new IntroAssistant();
        private bool touchLocked;

        public bool IsEnable;
        public int mainStep;
        public Action<IntroAssistant> introSaver;

        public IntroductionManager(AssetBundle bundle)
        {
            this.bundle = bundle;
        }

        public void AddStep(int id, string trigger)
        {
            steps[id] = trigger;
        }

        public void SetTouchController(Action disable, Action enable)
        {
            touchDisable = disable;
            touchEnable = enable;
        }

        public void AddCommitStep(Action<int> onCommit)
        {
            commitSteps.Add(onCommit);
        }

        public void SetIntroRecord(IntroAssistant record)
        {
            this.record = record;
        }

        /// <summary>
        /// A step's action has run to its end: the touch lock of the step, if one is on, comes off.
        /// </summary>
        public void OnActionFinished(IAction action)
        {
            if (touchLocked && touchEnable != null)
            {
                touchLocked = false;
                touchEnable();
            }
        }

        /// <summary>
        /// True once the main step has reached the last configured step.
        /// </summary>
        public bool IsMainStepFinished()
        {
            foreach (int id in steps.Keys)
            {
                if (id > mainStep)
                    return false;
            }
            return true;
        }

        public bool UpdateIntro(string uiid)
        {
            if (!IsEnable)
                return false;
            foreach (KeyValuePair<int, string> step in steps)
            {
                if (step.Key <= mainStep || record.stepsPassed.Contains(step.Key))
                    continue;
                if (step.Value != uiid)
                    return false;
                mainStep = step.Key;
                record.stepsPassed.Add(step.Key);
                foreach (Action<int> commit in commitSteps)
                    commit(step.Key);
                if (introSaver != null)
                    introSaver(record);
                return true;
            }
            return false;
        }
    }
}
