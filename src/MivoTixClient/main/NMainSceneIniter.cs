/*
 * The main (village) scene's name as the tutorial triggers know it.
 */
namespace MivoTixClient.main
{
    public class NMainSceneIniter
    {
        public const string MAIN_SCENE = COTK.IntroImpl.IntroductionConstants.MAIN_SCENE;
    }
}
