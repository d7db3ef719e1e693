/*
 * Entry weighted by an integer Chance for random selection.
 */
namespace DrasaNia.Framework
{
	public interface IRandom
	{ 
		int Chance{ get; set; }
	}
}
