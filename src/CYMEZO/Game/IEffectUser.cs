/*
 * Holds an effect ID, the effect's string parameters and a read-only effect source.
 */
using System.Collections.Generic; 

namespace CYMEZO.Game
{
	public interface IEffectUser
	{ 
		int EffectID { get; set; }
		List<string> EffectValues { get; set;}
		EffectSource Data { get; } 
	}
}
