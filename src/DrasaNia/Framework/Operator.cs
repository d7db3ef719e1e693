/*
 * Comparison operators numbered from Equal (0) through LessThanOrEqual (4).
 */
namespace DrasaNia.Framework
{
	public enum Operator
	{
		Equal, 
		GreaterThan, 
		LessThan, 
		GreaterThanOrEqual,
		LessThanOrEqual,
	}
}
