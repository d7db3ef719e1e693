/*
 * Parameterless callback for a turn event.
 */
using UnityEngine;

namespace animation{
	public delegate void TurnHandler();
}
