/*
 * The side a unit fights on: attacker (0), defencer (1) or neutral (2).
 */
using UnityEngine;

namespace model{
	public enum GameSide{
		attacker=0,
		defencer=1,
		neutral=2
	}
	 
}
