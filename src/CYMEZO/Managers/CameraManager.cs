/*
 * Singleton reference count for locking UI input. Each PushTouchDisable turns off mouse and touch
 * on the tagged UICamera and raises the count. PopTouchDisable lowers the count and turns input
 * back on only when the count reaches zero. Every push must be paired with a pop, or input stays
 * off.
 */
using UnityEngine;
using COTK.Game;
using COTK.Managers;
using DrasaNia.Framework;

namespace CYMEZO.Managers
{
    public class CameraManager {

        private int count = 0;
        private UICamera uiCamera;

        private CameraManager() {}

        private static CameraManager INSTANCE = null;

        public static CameraManager GetInstance(){
            if (INSTANCE == null) {
                INSTANCE = new CameraManager();
            }
            return INSTANCE;
        }

        public int GetCameraPauseCount() {
            return count;
        }

        private UICamera GetUICamera() {
            if (uiCamera == null)
            {
                // The camera is found by tag on first use and then cached.
                GameObject uiCamObject = GameObject.FindWithTag(TagConstants.UICAM_TAG);
                if (uiCamObject != null)
                {
                    uiCamera = uiCamObject.GetComponent<UICamera>();
                }
            }

            return uiCamera;
        }

        public void PushTouchDisable() {
            UICamera uiCam = GetUICamera();
            if (uiCam != null) {
                uiCam.useMouse = false;
                uiCam.useTouch = false;
            }
            // The count rises even when no camera is found, so a later pop still balances it.
            count++;
        }

        public void PopTouchDisable() {
            count--;
            // The count is clamped at zero so extra pops cannot go negative. Two pushes followed
            // by one pop leave the count at 1 and input still off.
            if (count <= 0)
            {
                count = 0;
                UICamera uiCam = GetUICamera();
                if (uiCam != null)
                {
                    uiCam.useMouse = true;
                    uiCam.useTouch = true;
                }
            }
        }
    }
}
