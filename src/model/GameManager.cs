using OBRONEX.IntroSystem;
using UnityEngine;

namespace model
{
    /// <summary>
    /// Holds the game-wide parts that outlive scenes: the configuration, the tutorial manager and
    /// the main-camera pause used by full-screen menus.
    /// </summary>
    public class GameManager
    {
        private static GameManager instance;

        private Configuration config;
        private int cameraPauses;

        public IntroductionManager introductionManager;
        public GlobalListener globalListener;

        public static GameManager getInstance()
        {
            if (instance == null)
                instance = new GameManager();
            return instance;
        }

        /// <summary>
        /// Creates the configuration once; forceReload makes a fresh one.
        /// </summary>
        public void initConfiguration(bool forceReload)
        {
            if (config == null || forceReload)
                config = new Configuration();
        }

        public Configuration getConfig()
        {
            return config;
        }

        /// <summary>
        /// Turns the main (scene) camera off while a full-screen menu covers it; pauses nest.
        /// </summary>
        public void pauseMainCamera()
        {
            cameraPauses++;
            if (Camera.main != null)
                Camera.main.enabled = false;
        }

        public void restoreMainCamera()
        {
            if (cameraPauses > 0)
                cameraPauses--;
            if (cameraPauses == 0 && Camera.main != null)
                Camera.main.enabled = true;
        }
    }
}
