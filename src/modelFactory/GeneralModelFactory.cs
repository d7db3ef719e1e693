/*
 * Makes heroes' 3-D models: GeneralModelFactory builds the model of a HeroConfig under a parent
 * and hands it to the caller's HeroModelCreateDone.
 */
using UnityEngine;
using utils;

namespace modelFactory
{
    public delegate void HeroModelCreateDone(GameObject model);

    /// <summary>
    /// A model's configuration, by model ID.
    /// </summary>
    public class HeroConfig
    {
        private readonly int id;

        public HeroConfig(int id)
        {
            this.id = id;
        }

        public int getID()
        {
            return id;
        }
    }

    public class GeneralModelFactory
    {
        private static GeneralModelFactory instance;

        public static GeneralModelFactory getInstance()
        {
            if (instance == null)
                instance = new GeneralModelFactory();
            return instance;
        }

        /// <summary>
        /// The model object "model_ID" under parent at size, its renderers in the given queue. It
        /// loads asynchronously, as its callers expect: onDone gets it on a later frame.
        /// </summary>
        public void create3DModel(Transform parent, HeroConfig config, float size, HeroModelCreateDone onDone, int renderQueue)
        {
            GameObject model = new GameObject("model_" + (config != null ? config.getID() : 0));
            model.transform.parent = parent;
            model.transform.localPosition = Vector3.zero;
            model.transform.localScale = Vector3.one * size;
            RenderQueuePromoter.SetRendererQueue(model.transform, renderQueue, 0);
            if (onDone != null)
                model.AddComponent<ModelLoad>().onDone = onDone;
        }
    }

    /// <summary>Hands the model to its caller when it starts, a frame after it was made.</summary>
    public class ModelLoad : MonoBehaviour
    {
        public HeroModelCreateDone onDone;

        void Start()
        {
            onDone(gameObject);
            Destroy(this);
        }
    }
}
