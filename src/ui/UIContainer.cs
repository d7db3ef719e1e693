/*
 * Marker drag-and-drop container components that each hold one integer index.
 */
using UnityEngine;

namespace ui
{
    public class UIDragDropContainer : MonoBehaviour
    {
        public int index;
    }

    public class UIFormationDragDropContainer : UIDragDropContainer
    {
    }
}
