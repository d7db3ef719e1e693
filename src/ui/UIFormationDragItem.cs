/*
 * Makes a hero head in the formation table draggable between the slots (UIFormationDragDropContainer
 * siblings). ownerContainer is the slot the head belongs to and lastContainer the one it came
 * from; reposion puts the head on its owner slot. Dragging moves the head; on release it joins
 * the slot nearest to where it was dropped, and when that slot changed, the listener registered
 * with registerUpdateChange gets this item.
 */
using UnityEngine;

namespace ui
{
    public class UIFormationDragItem : MonoBehaviour
    {
        public UIFormationDragDropContainer ownerContainer;
        public UIFormationDragDropContainer lastContainer;

        private OnEvent onChange;

        public void registerUpdateChange(OnEvent onChange)
        {
            this.onChange = onChange;
        }

        public void reposion()
        {
            if (ownerContainer != null)
            {
                transform.position = ownerContainer.transform.position;
            }
        }

        void OnDrag(Vector2 delta)
        {
            transform.localPosition += new Vector3(delta.x, delta.y, 0);
        }

        void OnDragEnd()
        {
            UIFormationDragDropContainer nearest = ownerContainer;
            if (ownerContainer != null && ownerContainer.transform.parent != null)
            {
                float best = float.MaxValue;
                foreach (UIFormationDragDropContainer slot in ownerContainer.transform.parent.GetComponentsInChildren<UIFormationDragDropContainer>())
                {
                    float distance = Vector3.Distance(slot.transform.position, transform.position);
                    if (distance < best)
                    {
                        best = distance;
                        nearest = slot;
                    }
                }
            }
            lastContainer = ownerContainer;
            ownerContainer = nearest;
            reposion();
            if (lastContainer != ownerContainer && onChange != null)
            {
                onChange(this);
            }
        }
    }
}
