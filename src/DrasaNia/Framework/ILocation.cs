/*
 * A position given by integer X and Y coordinates, both settable.
 */
namespace DrasaNia.Framework
{
	public interface ILocation
	{
		int X { get; set; }
		int Y { get; set; } 
	}
}
