/*
 * Parameterless callback for when a splash effect is over.
 */
using UnityEngine;

namespace efx{
	public delegate void OnSplashedOver();
}
