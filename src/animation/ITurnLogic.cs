/*
 * Logic run on a turn, given the turn number.
 */
using UnityEngine;

namespace animation{
	public interface ITurnLogic{
		void onTurn(int turn);
	}
}
