/*
 * Parameterless callback run after a rotation.
 */
using UnityEngine;

namespace efx{
	public delegate void AfterRotation();
}
