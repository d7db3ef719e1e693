/*
 * Object that converts itself to a JSON-ready value, returned as object.
 */
namespace DrasaNia.Framework
{
	public interface IJSON
	{
		object ToJSON();
	}

}
