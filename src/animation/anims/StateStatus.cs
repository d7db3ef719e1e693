/*
 * Animation state lifecycle: not activated, running, paused and over, numbered 0 to 3.
 */
using UnityEngine;

namespace animation.anims{
	public enum StateStatus{
		NOTACTIVATED,
		RUNNING,
		PAUSED,
		OVER
	}
}
