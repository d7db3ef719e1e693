/*
 * Keys for passport fields, from IPAddress (0) to PlatformToken (4).
 */
namespace DrasaNia.Framework
{
	public enum PassportVar
	{
		IPAddress   = 0, 
		Nickname    = 1,
		QQUserData  = 2, 
		Platform    = 3,
		PlatformToken = 4, 
	}
	 
}
