/*
 * Holds an inspector-assigned array of GameObject references for other scripts.
 */
using UnityEngine;

namespace ui
{
	public class UIRefrenceID : MonoBehaviour
	{
		public GameObject[] objs;

	}
}
