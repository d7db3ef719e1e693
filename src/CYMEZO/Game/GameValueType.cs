/*
 * Kinds of countable player value such as currencies, experience and energy; DefaultValue names
 * Unknown (0) as the default.
 */
using System.ComponentModel;

namespace CYMEZO.Game
{
	[DefaultValue(GameValueType.Unknown)]
	public enum GameValueType
	{
		Unknown,
		Money,
		RMB,
        RMBTradable,
		Exp, 
		Energy,

		PvPToken,
        Wine,
        GachaPoint,

		TowerToken,

        GachaPoint_SA,
		NULL = Unknown,
	}
}
