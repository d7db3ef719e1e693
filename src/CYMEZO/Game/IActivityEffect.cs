/*
 * Contract for an effect an activity applies, given the activity and its string parameters.
 */
using System.Collections.Generic;

namespace CYMEZO.Game
{
	public interface IActivityEffect
	{

		void ApplyEffect(Activity activity, List<string> methodValues);		

	}

}
