/*
 * Builds a tutorial manager from an XML config. Each step element becomes one step, whose child
 * elements are sorted by tag name into three lists: conditions, data fakers and actions. Within
 * each list the children keep their document order. The manager runs steps in ascending id order,
 * whatever their order in the XML.
 */
using System.Collections.Generic;
using System.Xml;
using COTK.Controllers.IntroImpl;
using COTK.IntroImpl;
using UnityEngine;

namespace OBRONEX.IntroSystem
{
    public static class IntroductionManagerFactory
    {
        /// <summary>
        /// Builds the tutorial manager from the introconfig XML: each step element has an id and a
        /// trigger, and holds its conditions, data fakers and actions in order; the bundle holds
        /// the step data the fakers load.
        /// </summary>
        public static IntroductionManager CreateIntroductionManager(XmlDocument config, AssetBundle bundle)
        {
            IntroductionManager manager = new IntroductionManager(bundle);
            // Only direct step children of the root element are read.
            foreach (XmlElement step in config.DocumentElement.SelectNodes("step"))
            {
                List<ICondition> conditions = new List<ICondition>();
                List<IDataFaker> fakers = new List<IDataFaker>();
                List<IAction> actions = new List<IAction>();
                // Child elements are read in document order. A name that no case matches is
                // skipped without an error.
                foreach (XmlElement part in step.SelectNodes("*"))
                {
                    switch (part.Name)
                    {
                        // GetAttribute gives an empty string for a missing attribute, so int.Parse
                        // throws and the whole build fails.
                        case "boss": conditions.Add(new BossCondition(int.Parse(part.GetAttribute("battle")))); break;
                        case "canHeroEvolve": conditions.Add(new CanHeroEvolveCondition(part.GetAttribute("hero"))); break;
                        case "addHero": fakers.Add(new AddHeroFaker(bundle, part.GetAttribute("path"))); break;
                        case "battle": fakers.Add(new BattleDataFaker(bundle, part.GetAttribute("name"))); break;
                        case "dialog":
                            List<DialogTask> tasks = new List<DialogTask>();
                            // Each line child becomes one dialog task holding its inner text; for
                            // example, two lines give a task list of two.
                            foreach (XmlElement line in part.SelectNodes("line"))
                                tasks.Add(new DialogTask { text = line.InnerText });
                            // The dialog and click actions receive the manager under construction.
                            actions.Add(new DialogAction(tasks, manager));
                            break;
                        case "click": actions.Add(new GuideClickAction(part.GetAttribute("target"), manager)); break;
                        case "cancelMask": actions.Add(new CancelMaskAction()); break;
                        // For example, line="1" and pos="2" give ClearFormationAction(1, 2).
                        case "clearFormation": actions.Add(new ClearFormationAction(int.Parse(part.GetAttribute("line")), int.Parse(part.GetAttribute("pos")))); break;
                        case "clearLastPos": actions.Add(new ClearLastPosAction()); break;
                        // Only the exact text "true" pauses. Any other value, and a missing
                        // attribute, gives false.
                        case "battlePause": actions.Add(new BattlePauseOrRestore(part.GetAttribute("pause") == "true")); break;
                    }
                }
                // A repeated id replaces the earlier step. A missing trigger is stored as an empty
                // string.
                manager.AddStep(int.Parse(step.GetAttribute("id")), step.GetAttribute("trigger"), conditions, fakers, actions);
            }
            return manager;
        }
    }
}
