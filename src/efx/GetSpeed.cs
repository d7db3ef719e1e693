/*
 * Returns the speed to use for a given turn number.
 */
using UnityEngine;

namespace efx{
	public delegate float GetSpeed(int turn);
}
