/*
 * Direction of a loading transition: OPEN (0) or CLOSE (1).
 */
using UnityEngine;

namespace efx{
	public enum LoadingType{
		OPEN,
		CLOSE
	}
	
}
