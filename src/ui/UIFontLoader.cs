/*
 * Sits on list row templates whose labels take the game's dynamic font; RecycleList calls init
 * once, before the first copy of the row is made. The NGUI stand-in draws no glyphs and has no
 * font objects, so there is no font to hand to the labels here and init changes nothing.
 */
using UnityEngine;

namespace ui
{
    public class UIFontLoader : MonoBehaviour
    {
        public void init()
        {
        }
    }
}
