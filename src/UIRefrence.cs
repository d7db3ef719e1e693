/*
 * Holds an inspector-assigned array of objects plus one untyped data value.
 */
using UnityEngine;

public class UIRefrence : MonoBehaviour
{
		public GameObject[] objs;
		
		public object data;
}
