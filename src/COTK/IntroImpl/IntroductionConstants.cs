namespace COTK.IntroImpl
{
    /// <summary>
    /// Screen events that can open a tutorial step (the trigger names of introconfig steps).
    /// </summary>
    public static class IntroductionConstants
    {
        public const string MAIN_SCENE = "mainScene";
        public const string ON_SCENE_ENTER = "onSceneEnter";
        public const string ON_BATTLE_ENTER = "onBattleEnter";
        public const string ON_GACHARESULT = "onGachaResult";
        public const string ON_GACHASHOWOVER = "onGachaShowOver";
        public const string ON_FRAGMENTCLICK = "onFragmentClick";
        public const string ON_ONHEROPACKAGEFULL = "onHeroPackageFull";
        public const string ON_NEWRWARDMAIL = "onNewRewardMail";
    }
}
