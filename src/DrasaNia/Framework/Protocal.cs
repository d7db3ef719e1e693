/*
 * Message types with a protocol meaning of their own: RES_COST marks the deposit message whose
 * amounts are paid (subtracted) rather than gained.
 */
using CYMEZO.Game;

namespace DrasaNia.Framework
{
	public static class Protocal
	{
		public const int RES_COST = (int)GameLogType.DepositPay;
	}
}
