/*
 * Randomization mode: None (0) or RandomDay (1).
 */
namespace DrasaNia.Framework
{
	public enum RandomType
	{
		None = 0,
		RandomDay = 1, 
	}
}
