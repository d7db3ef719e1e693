/*
 * Method choice numbered implicitly, so NONE is 0, GET 1 and POST 2.
 */
namespace DrasaNia.Framework
{
	public enum MethodType
	{
		// No Method
		NONE,

		// Http Methods
		GET,
		POST,
	}
}
