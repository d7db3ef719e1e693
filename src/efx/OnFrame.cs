/*
 * Parameterless callback invoked on a frame.
 */
using UnityEngine;

namespace efx{
	public delegate void OnFrame();
}
