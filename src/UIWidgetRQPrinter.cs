/*
 * An edit-mode debug logger that prints the render queue of the draw call for this object's own
 * UIWidget every five seconds, and skips a widget that has no draw call yet.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIWidgetRQPrinter : MonoBehaviour {
	
	private static readonly float TIME_PERIOD = 5f;
	private float lastTime = 0;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if (Time.time - lastTime > TIME_PERIOD) {
			lastTime = Time.time;
					
			UIWidget  widget = transform.GetComponent<UIWidget>();
			if (widget != null && widget.drawCall != null) {
				Debug.Log (widget.drawCall.renderQueue);
			}
		}
	}
}
