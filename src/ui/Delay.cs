/*
 * Holds a part of an effect back: its children stay hidden until delay seconds after it starts,
 * then they show and the callback set by SetOnStart runs.
 */
using System;
using UnityEngine;

namespace ui
{
    public class Delay : MonoBehaviour
    {
        public float delay = 0.5f;

        private Action onStart;

        public void SetOnStart(Action onStart)
        {
            this.onStart = onStart;
        }

        void Start()
        {
            foreach (Transform child in transform)
            {
                child.gameObject.SetActive(false);
            }
            Invoke("begin", delay);
        }

        private void begin()
        {
            foreach (Transform child in transform)
            {
                child.gameObject.SetActive(true);
            }
            if (onStart != null)
            {
                onStart();
            }
        }
    }
}
