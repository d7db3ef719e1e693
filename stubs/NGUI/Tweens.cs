// NGUI replacement (stand-in for the NGUI 3.7 asset-store plugin): tweens. A tween advances each
// frame by deltaTime / duration after its delay, eases the factor by its method, applies the value
// through OnUpdate and, when a one-time tween ends, disables itself and runs onFinished.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps one shared factor, mFactor, whose direction is the sign of mAmountPerDelta: Play sets that
/// sign, Loop wraps a factor past 1 back into 0..1, PingPong reflects it at either end and flips
/// the sign, and ResetToBeginning puts it at the start of the current direction. While a finished
/// tween's onFinished delegates run, the static current names it, and a nested finish of the same
/// tween skips them. The four subclasses map the eased factor onto a from-to blend of alpha, local
/// position, local scale or Euler rotation.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
    public static UITweener current;

    public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }
    public enum Style { Once, Loop, PingPong }

    public Method method = Method.Linear;
    public Style style = Style.Once;
    public float delay;
    public float duration = 1f;
    public bool steeperCurves;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    bool mStarted;
    float mStartTime;
    float mDuration;
    float mAmountPerDelta = 1000f;
    float mFactor;

    /// <summary>Factor change per second: 1/duration, negative while playing in reverse.</summary>
    public float amountPerDelta
    {
        get
        {
            if (mDuration != duration)
            {
                mDuration = duration;
                mAmountPerDelta = System.MathF.Abs(duration > 0f ? 1f / duration : 1000f) * (mAmountPerDelta < 0f ? -1f : 1f);
            }
            return mAmountPerDelta;
        }
    }

    public float tweenFactor { get { return mFactor; } set { mFactor = NGUITools.Clamp01(value); } }

    protected virtual void Start() { Update(); }

    protected virtual void Update()
    {
        if (!mStarted)
        {
            mStarted = true;
            mStartTime = Time.time + delay;
        }
        if (Time.time < mStartTime) return;

        mFactor += amountPerDelta * Time.deltaTime;
        if (style == Style.Loop)
        {
            if (mFactor > 1f) mFactor -= System.MathF.Floor(mFactor);
        }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f)
            {
                mFactor = 1f - (mFactor - System.MathF.Floor(mFactor));
                mAmountPerDelta = -mAmountPerDelta;
            }
            else if (mFactor < 0f)
            {
                mFactor = -mFactor;
                mFactor -= System.MathF.Floor(mFactor);
                mAmountPerDelta = -mAmountPerDelta;
            }
        }

        if (style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f))
        {
            mFactor = NGUITools.Clamp01(mFactor);
            Sample(mFactor, true);
            enabled = false;
            if (current == this) return;
            UITweener before = current;
            current = this;
            if (onFinished != null)
            {
                // Delegates added while these run go to a fresh list; the persistent ones are put back after.
                List<EventDelegate> ran = onFinished;
                onFinished = new List<EventDelegate>();
                EventDelegate.Execute(ran);
                foreach (EventDelegate ed in ran)
                    if (ed != null && !ed.oneShot) EventDelegate.Add(onFinished, ed, false);
            }
            current = before;
        }
        else Sample(mFactor, false);
    }

    /// <summary>Applies the eased value for this factor (0..1).</summary>
    public void Sample(float factor, bool isFinished)
    {
        float val = NGUITools.Clamp01(factor);
        const float pi = System.MathF.PI;
        if (method == Method.EaseIn)
        {
            val = 1f - System.MathF.Sin(0.5f * pi * (1f - val));
            if (steeperCurves) val *= val;
        }
        else if (method == Method.EaseOut)
        {
            val = System.MathF.Sin(0.5f * pi * val);
            if (steeperCurves) { val = 1f - val; val = 1f - val * val; }
        }
        else if (method == Method.EaseInOut)
        {
            val = val - System.MathF.Sin(val * 2f * pi) / (2f * pi);
            if (steeperCurves)
            {
                val = val * 2f - 1f;
                float sign = val < 0f ? -1f : 1f;
                val = 1f - System.MathF.Abs(val);
                val = 1f - val * val;
                val = sign * val * 0.5f + 0.5f;
            }
        }
        else if (method == Method.BounceIn) val = Bounce(val);
        else if (method == Method.BounceOut) val = 1f - Bounce(1f - val);
        OnUpdate(val, isFinished);
    }

    static float Bounce(float val)
    {
        if (val < 0.363636f) return 7.5685f * val * val;
        if (val < 0.727272f) { val -= 0.545454f; return 7.5625f * val * val + 0.75f; }
        if (val < 0.909090f) { val -= 0.818181f; return 7.5625f * val * val + 0.9375f; }
        val -= 0.9545454f;
        return 7.5625f * val * val + 0.984375f;
    }

    /// <summary>Plays forward or in reverse from the current factor.</summary>
    public void Play(bool forward)
    {
        mAmountPerDelta = System.MathF.Abs(amountPerDelta);
        if (!forward) mAmountPerDelta = -mAmountPerDelta;
        enabled = true;
        Update();
    }

    public void Play() { Play(true); }

    public void PlayForward() { Play(true); }

    /// <summary>Back to the start of the current direction (delay counted again), value applied.</summary>
    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = amountPerDelta < 0f ? 1f : 0f;
        Sample(mFactor, false);
    }

    public void AddOnFinished(EventDelegate del) { EventDelegate.Add(onFinished, del); }

    protected abstract void OnUpdate(float factor, bool isFinished);

    public virtual void SetStartToCurrentValue() { }

    public virtual void SetEndToCurrentValue() { }
}

/// <summary>Fades the widget or panel on its object (else the first one under it).</summary>
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    UIRect mRect;

    UIRect rect
    {
        get
        {
            if (mRect == null)
            {
                mRect = NGUITools.Own<UIRect>(gameObject);
                if (mRect == null)
                {
                    UIRect[] under = GetComponentsInChildren<UIRect>();
                    if (under.Length > 0) mRect = under[0];
                }
            }
            return mRect;
        }
    }

    public float value
    {
        get { return rect != null ? rect.alpha : 1f; }
        set { if (rect != null) rect.alpha = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished) { value = NGUITools.Lerp(from, to, factor); }

    public override void SetStartToCurrentValue() { from = value; }
    public override void SetEndToCurrentValue() { to = value; }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Vector3 value { get { return transform.localPosition; } set { transform.localPosition = value; } }

    protected override void OnUpdate(float factor, bool isFinished) { value = from * (1f - factor) + to * factor; }

    public override void SetStartToCurrentValue() { from = value; }
    public override void SetEndToCurrentValue() { to = value; }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }

    protected override void OnUpdate(float factor, bool isFinished) { value = from * (1f - factor) + to * factor; }

    public override void SetStartToCurrentValue() { from = value; }
    public override void SetEndToCurrentValue() { to = value; }
}

/// <summary>Turns through the Euler angles between from and to.</summary>
public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Quaternion value { get { return transform.localRotation; } set { transform.localRotation = value; } }

    protected override void OnUpdate(float factor, bool isFinished) { value = Quaternion.Euler(from * (1f - factor) + to * factor); }

    public override void SetStartToCurrentValue() { from = value.eulerAngles; }
    public override void SetEndToCurrentValue() { to = value.eulerAngles; }
}
