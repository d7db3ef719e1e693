/*
 * Contract for something that requires items, listed by integer ID.
 */
using System.Collections.Generic;

namespace CYMEZO.Game
{
	public interface IItemRequirement
	{
		List<int> RequireItemList { get; set; }
	}
}
