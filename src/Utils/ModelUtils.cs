/*
 * Helpers that prepare a model's objects for the screens: their layer and render queue.
 */
using UnityEngine;

namespace utils
{
    public static class SetLayers
    {
        /// <summary>
        /// The object and everything under it go to layer.
        /// </summary>
        public static void setLayer(Transform t, int layer)
        {
            if (t == null)
                return;
            t.gameObject.layer = layer;
            for (int i = 0; i < t.childCount; i++)
                setLayer(t.GetChild(i), layer);
        }
    }

    public static class RenderQueuePromoter
    {
        /// <summary>
        /// Every renderer's materials under t draw in queue, each level down step later.
        /// </summary>
        public static void SetRendererQueue(Transform t, int queue, int step)
        {
            if (t == null)
                return;
            Renderer r = t.GetComponent<Renderer>();
            if (r != null && r.sharedMaterial != null)
                r.sharedMaterial.renderQueue = queue;
            for (int i = 0; i < t.childCount; i++)
                SetRendererQueue(t.GetChild(i), queue + step, step);
        }
    }
}
