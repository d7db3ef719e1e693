using COTK.GM;
using efx;
using model.mail;
using model.skill;
using OBRONEX.IntroSystem;
using UnityEngine;

namespace model
{
    /// <summary>
    /// Holds the game-wide parts that outlive scenes: the configuration, the tutorial manager, the
    /// battle and its effect, skill and material managers, the mail box and the main-camera pause
    /// used by full-screen menus.
    /// </summary>
    public class GameManager
    {
        private static GameManager instance;

        private Configuration config;
        private int cameraPauses;
        private readonly EfxManager efxManager = new EfxManager();
        private readonly SkillManager skillManager = new SkillManager();
        private readonly MaterialManager materialManager = new MaterialManager();
        private readonly MailBox mailBox = new MailBox();

        public IntroductionManager introductionManager;
        public GlobalListener globalListener;
        /// <summary>
        /// The battle being fought (set by the battle scene).
        /// </summary>
        public BattleManager battleManager;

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

        public EfxManager getEfxManager()
        {
            return efxManager;
        }

        public SkillManager getSkillManager()
        {
            return skillManager;
        }

        public MaterialManager getMaterialManager()
        {
            return materialManager;
        }

        public MailBox getMailBox()
        {
            return mailBox;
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
