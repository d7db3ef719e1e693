/*
 * Marks a button that a tutorial step can point at: guideLocations holds the names under which the
 * introduction steps look the button up (such as "forward" + redirection type, or a quest ID).
 */
using System.Collections.Generic;
using UnityEngine;

namespace OBRONEX.IntroSystem
{
    public class GuideLocator : MonoBehaviour
    {
        public List<string> guideLocations = new List<string>();
    }
}
