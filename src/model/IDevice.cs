/*
 * Input device abstraction for touch, click, press and release states, plus scaling reported as an
 * int state and a float size.
 */
using UnityEngine;

namespace model{
	public interface IDevice{
		bool isTouched();
		Vector2 getTouchPosition();
		bool isUnTouched();
		bool isClick();
		bool isDown();
		bool isReleased();
		
		int isScaled();
		float scaleSize();
	}
}
