/*
 * Holds the tag string UICAM as a shared read-only field.
 */
using UnityEngine;

namespace COTK.Game
{
    public class TagConstants
    {
        public static readonly string UICAM_TAG = "UICAM";

        public TagConstants()
        {
        }
    }
}
