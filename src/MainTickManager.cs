/*
 * Sends a keep-alive tick to the server every 30 seconds of game time, checked once per frame.
 */
using UnityEngine;

public class MainTickManager : MonoBehaviour {
	private static readonly float TICK_TIME = 30;
	private float lastTime = 0;

	void Update () {
		if(Time.time - lastTime >= TICK_TIME){
			lastTime = Time.time;
			COTK.Controllers.DataSender.Tick();
		}
	}
}
