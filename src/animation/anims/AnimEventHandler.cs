/*
 * Parameterless callback fired at an animation key time.
 */
using UnityEngine;

namespace animation.anims{
	public delegate void AnimEventHandler();
}
