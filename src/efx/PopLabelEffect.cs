/*
 * A text that pops up over the screen and rises while it fades, then goes away: ATTR_RISE for
 * gained resources, STATUS for status words over a unit, NUM for damage numbers (the fastest).
 * The label is a new UILabel under parent at pos, drawn at the recorder's depth on the given
 * layer; with a follow target it keeps its offset to that target. UpdatePos advances it by the
 * time since it was made (its own mover calls it every frame, owners may call it too); at the end
 * the label is destroyed, overred turns true and onOver runs.
 */
using System;
using UnityEngine;

namespace efx
{
    public class PopLabelEffect
    {
        public enum POP_STYLE { ATTR_RISE, STATUS, NUM }

        public const float LIFETIME = 1.2f;
        public const float RISE = 80f;

        private class Mover : MonoBehaviour
        {
            public PopLabelEffect effect;

            void Update()
            {
                if (effect != null)
                {
                    effect.UpdatePos();
                }
            }
        }

        public bool overred = false;

        private GameObject labelObj;
        private UILabel label;
        private Vector3 startPos;
        private float startTime;
        private float lifetime;
        private Action onOver;
        private Transform follow;
        private Vector3 followOffset;

        public PopLabelEffect(POP_STYLE style, string content, Transform parent, Vector3 pos, DepthRecorder depth,
            Action onOver, Color color, int layer, Transform follow)
        {
            this.onOver = onOver;
            this.follow = follow;
            lifetime = style == POP_STYLE.NUM ? LIFETIME / 2 : LIFETIME;
            labelObj = new GameObject("PopLabel");
            labelObj.layer = layer;
            labelObj.transform.parent = parent;
            labelObj.transform.localPosition = pos;
            labelObj.transform.localScale = Vector3.one;
            label = labelObj.AddComponent<UILabel>();
            label.text = content;
            label.color = color;
            label.depth = depth != null ? depth.depth : 0;
            startPos = pos;
            if (follow != null)
            {
                followOffset = pos - follow.localPosition;
            }
            startTime = Time.time;
            labelObj.AddComponent<Mover>().effect = this;
        }

        public void UpdatePos()
        {
            if (overred)
            {
                return;
            }
            float t = (Time.time - startTime) / lifetime;
            if (t >= 1f || labelObj == null)
            {
                DestroyLabel();
                if (onOver != null)
                {
                    onOver();
                }
                return;
            }
            Vector3 basePos = follow != null ? follow.localPosition + followOffset : startPos;
            labelObj.transform.localPosition = basePos + new Vector3(0, RISE * t, 0);
            label.alpha = 1f - t;
        }

        public void DestroyLabel()
        {
            overred = true;
            if (labelObj != null)
            {
                UnityEngine.Object.Destroy(labelObj);
                labelObj = null;
            }
        }
    }
}
