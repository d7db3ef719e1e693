/*
 * Serialization formats: plain, a single ISourceEntity, an entity list or bytes, numbered 0 to 3.
 */
namespace DrasaNia.Framework
{
	public enum SerializeType
	{
		Normal =0 ,
		ISourceEntity = 1,
		ISourceEntityList = 2,
		ISourceBytes = 3
	}

}
