/*
 * Entity that converts itself to and from a string through Serialize and Deserialize.
 */
namespace DrasaNia.Framework
{
	public interface ISourceEntity 
	{
		string Serialize();
		void Deserialize(string data);
	}
}
