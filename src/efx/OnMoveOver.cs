/*
 * Parameterless callback for when a move is over.
 */
using UnityEngine;

namespace efx{
	public delegate void OnMoveOver();
}
