/*
 * Base class of the stacked menus that MainUIManager.pushWindows opens: the twin of PopManager for
 * the menu stack. anchor is where the menu loads its views and uiname the path it was pushed
 * with. close pops this menu (and anything above it) and reopens the menu below; closeOnly pops
 * it without reopening, for a menu that hands over to another one. isHasBG records that the
 * full-screen background was borrowed from the caller, so the menu must not close it.
 */
using UnityEngine;

namespace ui
{
    public class NUIManager : MonoBehaviour, IUIManager
    {
        public Transform anchor;

        public string uiname;

        protected bool isHasBG = false;

        public virtual void close(object arg = null)
        {
            if (this.uiname != null)
                MainUIManager.getInstence().popWindows(this.uiname, arg);
        }

        public void closeOnly(object arg = null)
        {
            if (this.uiname != null)
                MainUIManager.getInstence().popWindows(this.uiname, arg, false);
        }

        public virtual void open(object arg = null)
        {
            Debug.LogWarning("open do nothing");
        }

        public virtual void reopen(object arg = null)
        {
            Debug.LogWarning("reopen do nothing");
        }

        public virtual void destory(object arg = null)
        {
            Debug.LogWarning("destory do nothing");
        }

        public virtual void hide(object arg = null)
        {
            Debug.LogWarning("hide do nothing");
        }
    }
}
