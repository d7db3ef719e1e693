/*
 * Events that can trigger game logic: quest acceptance and completion, and the lifecycle of
 * special activities, with None at 0.
 */
namespace CYMEZO.Game
{
	public enum GameTriggerType
	{
        None,

		AcceptQuest,
		CompleteQuest,

		SpecialActivityStart,
		SpecialActivityEnd,
		SpecialActivityTick,
		SpecialActivityRenew,
		JoinActivity,
		FinishActivity,
		SpecialActivityGamerAccept,
		SpecialActivityOpen,
	}

}
