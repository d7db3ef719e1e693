/*
 * Coroutine helper that waits a couple of frames, then switches a UI root off and back to its
 * earlier active state.
 */
using System.Collections;
using UnityEngine;

namespace utils
{
    /// <summary>
    /// 强制等待UI刷新完成.
    /// 
    /// 目前使用了disable + re-enable 的方式解决panel更新问题.
    /// 由于disable的过程中会引发整个ui clear的流程，保险的方式是等待一个frame.
    /// 在当前帧最后的lateupdate过程中，等待disable和re-enable完成.
    /// </summary>
    public static class ForcePanelUpdater
    {
        public static IEnumerator ForceUpdate(GameObject root, int currentFrame)
        {
            // With currentFrame 100, the loop yields during frames 100 and 101 and goes on at
            // frame 102.
            while (Time.frameCount <= currentFrame + 1)
            {
                yield return 1;
            }

            if (root != null)
            {
                // Restoring the saved state means a root that was inactive stays inactive after
                // the toggle.
                bool currentState = root.activeSelf;

                root.SetActive(false);

                root.SetActive(currentState);
            }
        }
    }
}
