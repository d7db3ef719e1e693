/*
 * Callback for when an animation state is over, given that state.
 */
using UnityEngine;

namespace animation{
	public delegate void OnStateOver(BaseAnimationState state);
}
