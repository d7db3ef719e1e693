/*
 * Returns the rotation to use for a given turn number.
 */
using UnityEngine;

namespace efx{
	public delegate float GetRotation(int turn); 
}
