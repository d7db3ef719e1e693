/*
 * The tutorial guide: plays a dialog sequence and then calls back, holds the black mask that the
 * guide lays over the screen, and highlights the one button the player must tap next, calling back
 * when it is tapped. The checkout has no guide view, so the guide keeps this state for the
 * tutorial actions that drive it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OBRONEX.IntroSystem
{
    public class UIGuideManager
    {
        public static readonly UIGuideManager INSTANCE = new UIGuideManager();

        public bool IsBlackMaskShown { get; private set; }
        public Transform HighlightedButton { get; private set; }

        /// <summary>
        /// Plays the tasks in order and then runs onOver. A task holds nothing to show in this
        /// checkout, so the sequence is over at once.
        /// </summary>
        public void PlayDialog(List<DialogTask> dialogTasks, Action onOver)
        {
            IsBlackMaskShown = true;
            if (onOver != null)
            {
                onOver();
            }
        }

        public void HideBlackMask()
        {
            IsBlackMaskShown = false;
        }

        /// <summary>
        /// Masks the screen but for the button; its next tap removes the highlight and runs onClick.
        /// </summary>
        public void SetClickButtonHighlight(Transform button, Action onClick, int style)
        {
            IsBlackMaskShown = true;
            HighlightedButton = button;
            // A blank marker under the button stands for the highlight frame the guide draws.
            GameObject frame = new GameObject("GuideHighlight");
            frame.transform.parent = button;
            GuideClickRelay relay = button.gameObject.AddComponent<GuideClickRelay>();
            relay.onClick = () =>
            {
                UnityEngine.Object.Destroy(relay);
                UnityEngine.Object.Destroy(frame);
                HighlightedButton = null;
                IsBlackMaskShown = false;
                if (onClick != null)
                {
                    onClick();
                }
            };
        }
    }

    /// <summary>Hears the highlighted button's tap for the guide.</summary>
    public class GuideClickRelay : MonoBehaviour
    {
        public Action onClick;

        void OnClick()
        {
            onClick();
        }
    }
}
