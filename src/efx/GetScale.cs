/*
 * Returns the scale to use for a given turn number.
 */
using UnityEngine;

namespace efx{
	public delegate float GetScale(int turn); 
}
