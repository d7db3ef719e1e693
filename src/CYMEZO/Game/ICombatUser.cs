/*
 * Contract for a combat participant that exposes its attribute values as a settable list.
 */
using System.Collections.Generic;

namespace CYMEZO.Game
{ 
	public interface ICombatUser
	{
		List<AttributeValue> AttributeTable{ get; set;}
	}
}
