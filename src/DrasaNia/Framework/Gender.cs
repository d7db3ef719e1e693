/*
 * Gender choice numbered 0 to 2, with Unknown as the zero default.
 */
namespace DrasaNia.Framework
{
	public enum Gender {
		Unknown,
		Male,
		Female
	}	
}
