/*
 * Arena rival holder and the arena screen's close callback, imported by HeroArenaPanel (which
 * declares a field of each and leaves them unset).
 */
namespace data
{
	public class ArenaRivalData
	{
	}

	public delegate void onArenaCallback(object arg);
}
