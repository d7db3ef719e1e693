/*
 * The battle scene's running effects: each is advanced once a frame (EffetsUpdater) until it
 * reports it is over. TimedEffect is the common shape: a delay, then a run of a given length
 * driven by Time.time.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace efx
{
    public interface IEffect
    {
        /// <summary>
        /// One frame; false once the effect is over.
        /// </summary>
        bool update();
    }

    public class EfxManager
    {
        private readonly List<IEffect> effects = new List<IEffect>();

        public void addEffect(IEffect effect)
        {
            effects.Add(effect);
        }

        public int GetEffectCount<T>() where T : IEffect
        {
            return effects.OfType<T>().Count();
        }

        public void clear()
        {
            effects.Clear();
        }

        public void update()
        {
            foreach (IEffect e in effects.ToArray())
            {
                if (!e.update())
                    effects.Remove(e);
            }
        }
    }

    public abstract class TimedEffect : IEffect
    {
        protected readonly float startTime;
        protected readonly float delay;
        protected readonly float duration;
        private bool started;

        protected TimedEffect(float delay, float duration)
        {
            startTime = Time.time;
            this.delay = delay;
            this.duration = duration;
        }

        public bool update()
        {
            float t = Time.time - startTime - delay;
            if (t < 0)
                return true;
            if (!started)
            {
                started = true;
                onStart();
            }
            float p = duration > 0 ? Mathf.Clamp(t / duration, 0f, 1f) : 1f;
            onProgress(p);
            if (p >= 1f)
            {
                onOver();
                return false;
            }
            return true;
        }

        protected virtual void onStart() { }
        protected virtual void onProgress(float p) { }
        protected virtual void onOver() { }
    }

    /// <summary>
    /// An aura spreading from a unit: after delay seconds its callback runs once.
    /// </summary>
    public class AuraSpreadEffect : TimedEffect
    {
        private readonly Transform source;
        private readonly System.Action onSpread;

        public AuraSpreadEffect(Transform source, System.Action onSpread, float delay)
            : base(delay, 0f)
        {
            this.source = source;
            this.onSpread = onSpread;
        }

        protected override void onOver()
        {
            if (onSpread != null)
                onSpread();
        }
    }

    /// <summary>
    /// Shows a side's flag and moves it to target over duration seconds; at the end it hangs
    /// under the slot.
    /// </summary>
    public class PullupEffect : TimedEffect
    {
        private readonly Transform flag;
        private readonly Vector3 from;
        private readonly Vector3 target;
        private readonly GameObject slot;
        public readonly bool attacker;

        public PullupEffect(Transform flag, Vector3 target, GameObject slot, bool attacker, float duration)
            : base(0f, duration)
        {
            this.flag = flag;
            this.from = flag.position;
            this.target = target;
            this.slot = slot;
            this.attacker = attacker;
        }

        protected override void onStart()
        {
            flag.gameObject.SetActive(true);
        }

        protected override void onProgress(float p)
        {
            flag.position = from + (target - from) * p;
        }

        protected override void onOver()
        {
            if (slot != null)
                flag.parent = slot.transform;
        }
    }

    /// <summary>
    /// A number in a colour (with its sign when showSign) rising from target + shift and fading
    /// over duration seconds, drawn at scale; then it is removed.
    /// </summary>
    public class ColorContentRiseEffect : TimedEffect
    {
        public const float RISE = 1f;
        private readonly GameObject labelObj;
        private readonly UILabel label;
        private readonly Vector3 startPos;
        private readonly bool destroyTarget;
        private readonly Transform target;

        public ColorContentRiseEffect(Transform target, int content, Color color, Vector3 shift, bool showSign,
            float scale, float duration, bool destroyTarget)
            : base(0f, duration)
        {
            this.target = target;
            this.destroyTarget = destroyTarget;
            labelObj = new GameObject("RiseContent");
            labelObj.transform.parent = target;
            startPos = shift;
            labelObj.transform.localPosition = shift;
            labelObj.transform.localScale = Vector3.one * scale;
            label = labelObj.AddComponent<UILabel>();
            label.text = showSign && content > 0 ? "+" + content : content.ToString();
            label.color = color;
        }

        protected override void onProgress(float p)
        {
            labelObj.transform.localPosition = startPos + new Vector3(0, RISE * p, 0);
            label.alpha = 1f - p;
        }

        protected override void onOver()
        {
            Object.Destroy(labelObj);
            if (destroyTarget && target != null)
                Object.Destroy(target.gameObject);
        }
    }
}
