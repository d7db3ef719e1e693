/*
 * Why a batch of deposits (rewards, costs) reaches a gamer; recorded with rewards and transactions.
 * The code names no member; values come from the data and the server as numbers.
 */
namespace CYMEZO.Game
{
	public enum DepositType
	{
	}
}
