/*
 * Ranking board kinds with fixed values; Strength is 0x03, not 0x02.
 */
namespace CYMEZO.Game
{
	public enum LadderType
	{
		Level = 0x01, 
		Strength = 0x03, 
		ChargeRMB = 0x04,
		ConsumeRMB = 0x05
	}

}
