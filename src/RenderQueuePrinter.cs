/*
 * An edit-mode debug logger for render queues. It logs the renderer's material queue at most every
 * two seconds, but logs the particle renderer's queue on every frame, because that check sits
 * outside the time check.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RenderQueuePrinter : MonoBehaviour {
	private float lastTime;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if (transform != null 
			&& transform.renderer != null 
			&& (Time.time > lastTime + 2f)) {
			lastTime = Time.time;
			Debug.Log(transform.renderer.material.renderQueue);
		} 
		if (particleSystem != null 
			&& particleSystem.renderer != null) {
			Debug.Log (particleSystem.renderer.material.renderQueue);
		}
	}
}
