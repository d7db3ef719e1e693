/*
 * Transaction kinds with fixed values, from ChargeRMB (1) to SetGuild (8), with Unknown at 0.
 */
namespace CYMEZO.Game
{
	public enum TransactionType
	{
        Unknown = 0,
		ChargeRMB = 1,
		AddReward = 2,
        AddFriend = 3,
        UpdateObjective = 4,
		AddMail = 5,
		RefundRMB = 6,
		LikeGamer = 7,
		SetGuild = 8,

	}

}
