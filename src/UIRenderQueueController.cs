/*
 * Applies renderQueue to the attached renderer's material every frame, in edit mode as well. Start
 * runs the same logic so the value holds before the first frame, and runOnlyOnce stops further
 * updates during play.
 */
using UnityEngine;
 
[ExecuteInEditMode]
public class UIRenderQueueController : MonoBehaviour {
    public bool runOnlyOnce;
    public int renderQueue = 3000;

    void Start(){
        Update();
    }

    void Update () {
        //If there's a renderer component...
        if(renderer != null
            && renderer.sharedMaterial != null) {
                //Set its render queue priority:
                if(Application.isPlaying)
                    renderer.material.renderQueue = renderQueue;
                else
                    renderer.sharedMaterial.renderQueue = renderQueue;
                 
        }
 
        if(runOnlyOnce
            && Application.isPlaying) {
                // Only turns itself off while playing, so in the editor the value keeps being
                // reapplied.
                this.enabled = false;
            }
    }
}
