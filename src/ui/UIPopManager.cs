/*
 * Keeps the views' root panels in the order they were opened and gives each one a draw depth
 * above the one below it, so the newest window is drawn on top. Views push their root panel when
 * they open and pop it when they close; setPanelWindowsTop raises a panel over the current top
 * without adding it to the stack. Each window gets DEPTH_STEP depths, which leaves room for the
 * sub panels views place at root.depth + 1, 2, 3.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ui
{
    public class UIPopManager
    {
        public const int BASE_DEPTH = 10;
        public const int DEPTH_STEP = 10;

        private static UIPopManager instence;

        private List<UIPanel> windows = new List<UIPanel>();

        public static UIPopManager getInstence()
        {
            if (instence == null)
            {
                instence = new UIPopManager();
            }
            return instence;
        }

        private int topDepth()
        {
            // Panels destroyed without being popped (a scene change) are dropped first.
            windows.RemoveAll(p => p == null);
            if (windows.Count == 0)
            {
                return BASE_DEPTH;
            }
            return windows[windows.Count - 1].depth;
        }

        public void pushWindows(UIPanel panel)
        {
            if (panel == null)
            {
                return;
            }
            windows.Remove(panel);
            panel.depth = topDepth() + DEPTH_STEP;
            windows.Add(panel);
        }

        public void popWindows(UIPanel panel)
        {
            windows.Remove(panel);
        }

        public void setPanelWindowsTop(UIPanel panel)
        {
            if (panel == null)
            {
                return;
            }
            panel.depth = topDepth() + DEPTH_STEP;
        }
    }
}
