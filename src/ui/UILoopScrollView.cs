/*
 * Turns a scrolled grid into an endless loop: initData takes the grid's current cells, and every
 * frame a cell that has scrolled more than half the loop's length away from the panel's centre
 * is moved to the other end. clearData stops the looping.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ui
{
    public class UILoopScrollView : MonoBehaviour
    {
        private List<Transform> cells = new List<Transform>();
        private UIGrid grid;

        public void initData()
        {
            grid = GetComponent<UIGrid>();
            cells.Clear();
            foreach (Transform child in transform)
            {
                cells.Add(child);
            }
        }

        public void clearData()
        {
            cells.Clear();
        }

        void LateUpdate()
        {
            if (grid == null || cells.Count == 0)
            {
                return;
            }
            float length = grid.cellHeight * cells.Count;
            Vector3 offset = transform.localPosition;
            if (transform.parent != null)
            {
                offset += transform.parent.localPosition;
            }
            foreach (Transform cell in cells)
            {
                if (cell == null)
                {
                    continue;
                }
                float y = cell.localPosition.y + offset.y;
                if (y > length / 2)
                {
                    cell.localPosition -= new Vector3(0, length, 0);
                }
                else if (y < -length / 2)
                {
                    cell.localPosition += new Vector3(0, length, 0);
                }
            }
        }
    }
}
