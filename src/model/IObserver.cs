/*
 * Observer that receives an event of type T together with the observable that raised it.
 */
using UnityEngine;

namespace model{
	public interface IObserver<T>{
		void update(IObservable<T> notifier, T evt);
	}
}
