/*
 * Subject side of the observer pair in model: it keeps IObserver<T>s and calls their update with
 * itself and the event.
 */
namespace model
{
	public interface IObservable<T>
	{
		void addObserver(IObserver<T> observer);
		void removeObserver(IObserver<T> observer);
	}
}
