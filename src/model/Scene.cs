/*
 * The scene in which MainUIManager runs the village's idle checks: the village (FARM) scene.
 */
namespace model
{
    public enum Scene
    {
        MainScene = CYMEZO.Scene.SceneType.FARM,
    }
}
