/*
 * A debug helper that logs the render queue of this object's particle material at most once every
 * five seconds, in edit mode as well as in play mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ParticleRQPrinter : MonoBehaviour
{
		private static readonly float TIME_PERIOD = 5f;
		private float lastUpdateTime = 0;

		// Use this for initialization
		void Start ()
		{
		
		}
	
		// Update is called once per frame
		void Update ()
		{
				if (Time.time - lastUpdateTime > TIME_PERIOD) {
						lastUpdateTime = Time.time;
			
			
						if (this.transform.particleSystem != null && this.transform.particleSystem.renderer != null) {
								// It reads sharedMaterial, so logging never creates a per-renderer
								// copy of the material.
								Debug.Log ("particle rq:" + this.transform.particleSystem.renderer.sharedMaterial.renderQueue);
						}
				}
		}
}
