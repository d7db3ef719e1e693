/*
 * Parameterless callback for when a break effect is over.
 */
using UnityEngine;

namespace efx{
	public delegate void BreakOverCallback();
}
