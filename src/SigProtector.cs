/*
 * A persistent object that calls AppDelegate.StoreSignal once in Awake, survives scene loads
 * through DontDestroyOnLoad, and calls AppDelegate.RestoreSignal every five seconds of game time.
 */
using UnityEngine;

//check and restore signal stored by AppDelegate
public class SigProtector : MonoBehaviour
{
		private const float TIME_INTERVAL = 5f;
		private float lastUpdateTime = 0f;
		private bool inited = false;

		// Use this for initialization
		private void Awake ()
		{
				if (!inited) {
						inited = true;
						DontDestroyOnLoad (this.gameObject);
						AppDelegate.StoreSignal ();
				}
		}

		void Start ()
		{
		}
	
		// Update is called once per frame
		void Update ()
		{
				if (Time.time - lastUpdateTime > TIME_INTERVAL) {
						lastUpdateTime = Time.time;
						AppDelegate.RestoreSignal ();
				}
		}

}
