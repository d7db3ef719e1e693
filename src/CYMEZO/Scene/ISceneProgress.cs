/*
 * Scene loading progress: current and total steps plus started and done flags.
 */
namespace CYMEZO.Scene
{
	public interface ISceneProgress
	{
		int currentProgress();
		int totalProgress();
		bool isDone();
		bool isStart();
	}

}
