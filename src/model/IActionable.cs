/*
 * Entity with an update step and a set of behaviors that can be added or removed.
 */
using UnityEngine;
using COTK.Controllers;

namespace model{
	public interface IActionable{
		void update();
		void addBehavior(IBehavior behavior);
		void removeBehavior(IBehavior behavior);
	}
}
