/*
 * The progress system an entry belongs to: quest, achievement or special activity, with Unknown at
 * 0.
 */
namespace CYMEZO.Game
{
	public enum ProgressType
	{
        Unknown,
        Quest,
		Achievement,
		SpecialActivity,

	}


}
