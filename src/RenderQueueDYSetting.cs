/*
 * Keeps a particle or renderer drawn above its NGUI parent by copying that widget's draw-call
 * render queue onto its own material, checked twice a second. A positive RenderQueueValue replaces
 * the lookup; otherwise getParentRenderQueue is polled, and a change applies the queue again.
 * RenderQueueOffset is added in both cases.
 */
using UnityEngine;

public class RenderQueueDYSetting : MonoBehaviour {
	public int RenderQueueValue;
	public int RenderQueueOffset;
	private bool isSet = false;
	private int trq = -1;
	private float lastTime;
 
	void Update() {
		if (Time.time - lastTime > 0.5f) {
			lastTime = Time.time;
			// 1. try search for updated parent render queue
			if (RenderQueueValue > 0) { // ...in case the value is directly set, do nothing
			}else {
				int _currentRenderQueue = getParentRenderQueue();
				// A changed parent queue clears isSet, so the material is updated again. When
				// RenderQueueValue is set, isSet is never cleared, so later edits to either field
				// are not applied.
				if (trq != _currentRenderQueue) { // ... in case the parent renderqueue not set
					trq = _currentRenderQueue;
					isSet = false;
				}
			}
		
			// 2. set render queue
			if (isSet) {
				return;
			} else {
				Material m = null;
				if (transform.particleSystem != null) {
					m = transform.particleSystem.renderer.material;
				} else { //if is UITexture
					m = transform.renderer.material; 
				}
				if (m != null) {
					// Neither branch runs when trq is 0, so isSet stays false and the material is
					// tried again on the next tick.
					if (RenderQueueValue > 0) { // ...in case the value is directly set, do
						m.renderQueue = RenderQueueValue + RenderQueueOffset;
						isSet = true;
					} else if (trq > 0) {
						// E.g. a parent draw call at 3000 with offset 2 gives 3003, just after the
						// widget.
						isSet = true;
						// NOTE: drawcall.renderqueue has not been updated yet
					m.renderQueue = trq + 1 + RenderQueueOffset;
					} else if (trq < 0) {
						isSet = true; // special case 2: when parent widget is waiting for draw call in the next frame
					}
				}
			} 
		}
	}
	
	/**
	 * Initial Design: Search for the first parent UIWidget and get its drawcall render queue
	 */
	private int getParentRenderQueue() {
		// Starts at this object and stops at the first UIWidget found. It returns that widget's
		// draw-call queue, 0 if the widget has no draw call yet, or -1 when no object in the chain
		// has a UIWidget.
		for(Transform parent = this.transform; parent != null; parent = parent.parent) { // search for the first parent panel
			UIWidget widget = parent.GetComponent<UIWidget>();
			if (widget != null && widget.drawCall != null) {
				// NOTE: there is one special case:
				// When a widget is just add into panel, the Main panel's renderqueue will return 0
				// While a DrawCall is being generated, it will get the director widget to SortWidgets and return proper renderqueue value
				return widget.drawCall.renderQueue;
			} else if (widget != null && widget.drawCall == null) {
				return 0;
			}
		}
		return -1; 
	}
}
