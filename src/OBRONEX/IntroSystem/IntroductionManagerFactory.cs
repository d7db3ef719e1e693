using System.Xml;
using UnityEngine;

namespace OBRONEX.IntroSystem
{
    public static class IntroductionManagerFactory
    {
        /// <summary>
        /// Builds the tutorial manager from the introconfig XML; the bundle holds the step data.
        /// </summary>
        public static IntroductionManager CreateIntroductionManager(XmlDocument config, AssetBundle bundle)
        {
            IntroductionManager manager = new IntroductionManager(bundle);
            foreach (XmlElement step in config.DocumentElement.SelectNodes("step"))
                manager.AddStep(int.Parse(step.GetAttribute("id")), step.GetAttribute("trigger"));
            return manager;
        }
    }
}
