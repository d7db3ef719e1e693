/*
 * Resource kinds with fixed values, from WOOD (0) to GEM (3).
 */
using UnityEngine;

namespace model{
	public enum GameResource{
		WOOD=0,
		FOOD=1,
		GOLD=2,
		GEM=3,	
	}
}
