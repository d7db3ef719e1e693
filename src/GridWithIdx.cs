/*
 * Stores two per-cell indices, both starting at -1.
 */
using UnityEngine;

public class GridWithIdx : MonoBehaviour {
	public int itemIdx = -1;
	public int cacheIdx = -1;

	void Start () {
	
	}
	
	void Update () {
	
	}
}
