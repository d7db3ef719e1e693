using System;
using System.Collections.Generic;
using UnityEngine;

namespace OBRONEX.IntroSystem
{
    /// <summary>
    /// Tutorial progress: the configured steps (id and the screen event that opens each), the
    /// gamer's record of passed steps and the main step reached. UpdateIntro opens the next step
    /// when the given event is its trigger and its conditions hold; the step's data is faked and
    /// its actions play one after another, each telling OnActionFinished when it is over.
    /// </summary>
    public class IntroductionManager
    {
        private readonly AssetBundle bundle;
        private readonly SortedDictionary<int, string> steps = new SortedDictionary<int, string>();
        private readonly Dictionary<int, List<ICondition>> conditions = new Dictionary<int, List<ICondition>>();
        private readonly Dictionary<int, List<IDataFaker>> fakers = new Dictionary<int, List<IDataFaker>>();
        private readonly Dictionary<int, List<IAction>> actions = new Dictionary<int, List<IAction>>();
        private Queue<IAction> running = new Queue<IAction>();
        private IAction current;
        private int runningStep;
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

        public AssetBundle Bundle
        {
            get { return bundle; }
        }

        /// <summary>
        /// A step: the screen event that opens it, the conditions that must also hold, the data it
        /// fakes while it runs and the actions it plays in order.
        /// </summary>
        public void AddStep(int id, string trigger, List<ICondition> stepConditions, List<IDataFaker> stepFakers, List<IAction> stepActions)
        {
            steps[id] = trigger;
            conditions[id] = stepConditions;
            fakers[id] = stepFakers;
            actions[id] = stepActions;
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
            if (action != current)
                return;
            if (touchLocked && touchEnable != null)
            {
                touchLocked = false;
                touchEnable();
            }
            RunNext();
        }

        /// <summary>True while a step's actions are playing.</summary>
        public bool IsRunning
        {
            get { return current != null; }
        }

        private void RunNext()
        {
            if (running.Count == 0)
            {
                current = null;
                if (touchLocked && touchEnable != null)
                {
                    touchLocked = false;
                    touchEnable();
                }
                fakers[runningStep].ForEach(f => f.RestoreData());
                conditions[runningStep].ForEach(c => c.onConditionOver());
                return;
            }
            current = running.Dequeue();
            current.act();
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
                if (step.Value != uiid || current != null || !conditions[step.Key].TrueForAll(c => c.match(step.Key, uiid)))
                    return false;
                mainStep = step.Key;
                record.stepsPassed.Add(step.Key);
                foreach (Action<int> commit in commitSteps)
                    commit(step.Key);
                if (introSaver != null)
                    introSaver(record);
                runningStep = step.Key;
                fakers[step.Key].ForEach(f => f.FakeData());
                running = new Queue<IAction>(actions[step.Key]);
                if (touchDisable != null)
                {
                    touchLocked = true;
                    touchDisable();
                }
                RunNext();
                return true;
            }
            return false;
        }
    }
}
