using CYMEZO.Game;
using CYMEZO.UIData;
using ui;
using UnityEngine;

namespace CYMEZO.Scene
{
    /// <summary>
    /// Switches scenes behind the loading overlay (the open menus and pop-ups close first, as the
    /// scene they stand in goes): a UISceneSwitcher shows progress while the
    /// level loads, and closes itself when the level is in. Entering the town then runs the
    /// town's entry sequence (FarmUIManager.initOpenData) and goes back to the screen a battle
    /// was entered from (UIDataManager's last position), if any, and then what the caller has left
    /// for the town (entered).
    /// </summary>
    public class SceneManager
    {
        private static SceneManager instance;

        public static SceneManager getInstence()
        {
            if (instance == null)
                instance = new SceneManager();
            return instance;
        }

        private UISceneSwitcher switcher;

        /// <summary>
        /// A switch that has not settled yet (its overlay still up) gives way to this one: its
        /// level is being left, so it neither waits for it nor runs its entry sequence there.
        /// </summary>
        public void loadScene(SceneType scene, System.Action entered = null)
        {
            MainUIManager.getInstence().clear();
            if (switcher != null)
            {
                switcher.enabled = false;
                switcher.destory(null);
            }
            GameObject go = new GameObject("UISceneSwitcher");
            switcher = go.AddComponent<UISceneSwitcher>();
            switcher.addProgress(new LevelLoader((int)scene));
            if (scene == SceneType.FARM)
                switcher.AddSwitchComplete(() =>
                {
                    UIDataManager.getInstance().getMainMenu().initOpenData();
                    Redirection back = UIDataManager.getInstance().getLastPos();
                    UIDataManager.getInstance().setLastPos(null);
                    RedirectionManager.UIRedirection(back);
                    if (entered != null)
                        entered();
                });
        }

        private class LevelLoader : ISceneLoader
        {
            private readonly int level;
            private bool started;

            public LevelLoader(int level)
            {
                this.level = level;
            }

            public void Start()
            {
                started = true;
                Application.LoadLevel(level);
            }

            public void Update()
            {
            }

            public int currentProgress()
            {
                return isDone() ? 1 : 0;
            }

            public int totalProgress()
            {
                return 1;
            }

            public bool isDone()
            {
                return started && Application.loadedLevel == level;
            }

            public bool isStart()
            {
                return started;
            }
        }
    }
}
