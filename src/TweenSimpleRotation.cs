/// <summary>
/// 自定义变量的补间 绕指定轴旋转
/// 通过每帧更改localRotation
/// </summary>

using UnityEngine;

[AddComponentMenu("NGUI/Tween/Tween SimpleRotation")]
public class TweenSimpleRotation : UITweener
{
    /// <summary>
    /// Only the difference to − from is used. The tween sets localRotation outright to factor × (to
    /// − from) degrees about codi. Example: from 30 to 90 at factor 0.5 gives 30°, replacing any
    /// earlier rotation.
    /// </summary>
    public float from;
    public float to;

    /// <summary>
    /// Axis to rotate about.
    /// </summary>
    public Vector3 codi;

    Transform mTrans;

    public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

    [System.Obsolete("Use 'value' instead")]
    public Quaternion rotation { get { return this.value; } set { this.value = value; } }

    /// <summary>
    /// Tween's current value.
    /// </summary>

    public Quaternion value { get { return cachedTransform.localRotation; } set { cachedTransform.localRotation = value; } }

    /// <summary>
    /// Tween the value.
    /// </summary>

    protected override void OnUpdate(float factor, bool isFinished) { value = Quaternion.AngleAxis(factor * (to - from), codi); }
    
    /// <summary>
    /// These context-menu entries are empty, so from and to are only set by hand.
    /// </summary>
    [ContextMenu("Set 'From' to current value")]
    public override void SetStartToCurrentValue() { }
    [ContextMenu("Set 'To' to current value")]
    public override void SetEndToCurrentValue() { }
    [ContextMenu("Assume value of 'From'")]
    void SetCurrentValueToStart() { }
    [ContextMenu("Assume value of 'To'")]
    void SetCurrentValueToEnd() { }
}
