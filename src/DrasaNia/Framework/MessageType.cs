/*
 * Message direction: Request (1) or Response (2), with UnKnown (0) as the default.
 */
namespace DrasaNia.Framework
{
	public enum MessageType
	{ 
		UnKnown = 0,
		Request = 1,
		Response = 2, 
	} 
}
