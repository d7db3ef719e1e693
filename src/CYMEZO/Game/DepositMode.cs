/*
 * Direction of a single deposit (Deposit.Mode).
 * The code names no member; values come from the data and the server as numbers.
 */
namespace CYMEZO.Game
{
	public enum DepositMode
	{
	}
}
