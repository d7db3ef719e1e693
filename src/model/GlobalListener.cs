using UnityEngine;

namespace model
{
    /// <summary>
    /// The scene-wide input listener (touches outside the menus); MainUIManager turns it off while
    /// a pop-up is open.
    /// </summary>
    public class GlobalListener : MonoBehaviour
    {
        public void setEnable(bool enable)
        {
            enabled = enable;
        }
    }
}
