/*
 * Special activity kinds: Normal (0), daily gacha (1) and continuous login (2).
 */
namespace CYMEZO.Game
{
	public enum SpecialActivityType
	{
        Normal = 0,
		DailyGacha  = 1,

		ContinuousLogin  = 2,

	}
}
