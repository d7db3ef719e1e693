/*
 * Parameterless callback for when a flip effect is over.
 */
using UnityEngine;

namespace efx{
	public delegate void FlipOverCallback();
}
