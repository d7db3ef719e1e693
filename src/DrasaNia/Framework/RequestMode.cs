/*
 * Request method codes where GET is 0 and POST 1, unlike MethodType, where they are 1 and 2.
 */
namespace DrasaNia.Framework
{
	public enum RequestMode
	{
		GET = 0,
		POST = 1,
	}
}
