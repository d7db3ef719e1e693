/*
 * Priority levels in declared order Immediately, Prior and Later, numbered 0 to 2.
 */
namespace DrasaNia.Framework
{
	public enum PriorityType
	{
		Immediately,
		Prior,
		Later
	}
	 
}
