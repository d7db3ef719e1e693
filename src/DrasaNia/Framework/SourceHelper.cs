/*
 * A cached source row is valid while it exists and carries the version of the table now
 * installed; after a reload the holders fetch their row again.
 */
namespace DrasaNia.Framework
{
	public static class SourceHelper
	{
		public static bool ValidateSource<T>(this T src) where T : ISource
		{
			return src != null && src.SourceVersion == SourceCache<T>.Version;
		}
	}
}
