/*
 * Callback for entering an animation state, given that state.
 */
using UnityEngine;

namespace animation{
	public delegate void OnStateEnter(BaseAnimationState state);
}
