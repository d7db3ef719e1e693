using COTK.Game;
using CYMEZO.Managers;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// First-commit code run on the engine and NGUI stand-ins: CameraManager locks UI input on the
    /// scene's UICamera (found by its tag) while intro steps and battles run. Engine tests share the
    /// "Engine" collection, as the engine is one per process.
    /// </summary>
    [Collection("Engine")]
    public class EngineTests
    {
        /// <summary>Counts the clicks a button's UIButtonMessage sends to it.</summary>
        public class ClickCounter : MonoBehaviour
        {
            public int clicks;

            void OnButton() { clicks++; }
        }

        private UICamera uiCamera;
        private ClickCounter counter;

        /// <summary>A scene with the tagged UI camera and one button, and the input lock released.</summary>
        private CameraManager Scene()
        {
            Host.Reset();
            GameObject cam = new GameObject("Camera");
            cam.tag = TagConstants.UICAM_TAG;
            uiCamera = cam.AddComponent<UICamera>();
            GameObject button = new GameObject("Button");
            counter = button.AddComponent<ClickCounter>();
            UIButtonMessage message = button.AddComponent<UIButtonMessage>();
            message.functionName = "OnButton";
            Host.Frame();

            CameraManager manager = CameraManager.GetInstance();
            while (manager.GetCameraPauseCount() > 0) manager.PopTouchDisable();
            return manager;
        }

        private int Tap()
        {
            int before = counter.clicks;
            UICamera.Tap(counter.gameObject);
            return counter.clicks - before;
        }

        [Fact]
        public void PushTurnsTheSceneCameraInputOffAndPopTurnsItBackOn()
        {
            CameraManager manager = Scene();
            Assert.Equal(1, Tap());

            manager.PushTouchDisable();
            Assert.False(uiCamera.useMouse);
            Assert.False(uiCamera.useTouch);
            Assert.Equal(0, Tap());

            manager.PopTouchDisable();
            Assert.True(uiCamera.useMouse);
            Assert.True(uiCamera.useTouch);
            Assert.Equal(1, Tap());
        }

        [Fact]
        public void NestedPushesKeepInputOffUntilTheLastPop()
        {
            CameraManager manager = Scene();
            manager.PushTouchDisable();
            manager.PushTouchDisable();

            manager.PopTouchDisable();
            Assert.Equal(1, manager.GetCameraPauseCount());
            Assert.Equal(0, Tap());

            manager.PopTouchDisable();
            Assert.Equal(0, manager.GetCameraPauseCount());
            Assert.Equal(1, Tap());
        }

        [Fact]
        public void AnExtraPopIsNotBankedAgainstLaterPushes()
        {
            CameraManager manager = Scene();
            manager.PopTouchDisable();
            Assert.Equal(0, manager.GetCameraPauseCount());

            manager.PushTouchDisable();
            manager.PushTouchDisable();
            manager.PopTouchDisable();
            Assert.Equal(0, Tap());
            manager.PopTouchDisable();
        }

        [Fact]
        public void APushInASceneWithoutTheTaggedCameraOnlyCounts()
        {
            CameraManager manager = Scene();
            Host.Reset();
            Host.Frame();

            manager.PushTouchDisable();
            Assert.Equal(1, manager.GetCameraPauseCount());
            manager.PopTouchDisable();
            Assert.Equal(0, manager.GetCameraPauseCount());
        }
    }
}
