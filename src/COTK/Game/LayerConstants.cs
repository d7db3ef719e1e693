/*
 * Holds the Unity layer names UI and GuideLayer as shared read-only strings.
 */
using UnityEngine;

namespace COTK.Game
{
    public class LayerConstants
    {
        public static readonly string UILAYER = "UI";

		public static readonly string GUIDE_LAYER = "GuideLayer";
        public LayerConstants()
        {
        }
    }
}
