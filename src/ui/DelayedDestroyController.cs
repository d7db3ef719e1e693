/*
 * Destroys its effect object destroyDelay seconds after it starts, and runs the callback set by
 * SetOnDestory when the object goes.
 */
using System;
using UnityEngine;

namespace ui
{
    public class DelayedDestroyController : MonoBehaviour
    {
        public float destroyDelay = 1f;

        private Action onDestory;

        public void SetOnDestory(Action onDestory)
        {
            this.onDestory = onDestory;
        }

        void Start()
        {
            Destroy(gameObject, destroyDelay);
        }

        void OnDestroy()
        {
            if (onDestory != null)
            {
                onDestory();
            }
        }
    }
}
