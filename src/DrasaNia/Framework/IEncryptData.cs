/*
 * Data that carries its own encryption key as a settable string.
 */
namespace DrasaNia.Framework
{
	public interface IEncryptData
	{
		string EncryptKey{ get; set;}
	}
}
