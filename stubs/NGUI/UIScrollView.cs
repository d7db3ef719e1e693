// NGUI replacement (stand-in for the NGUI 3.7 asset-store plugin): the scroll view, which moves
// its panel's transform and shifts the clip offset the other way, and SpringPanel, which eases a
// panel to a target position over frames.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted, Custom }

    public delegate void OnDragNotification();

    public Movement movement = Movement.Horizontal;
    public Vector2 customMovement = new Vector2(1f, 0f);
    public float momentumAmount = 35f;
    public Vector3 currentMomentum = Vector3.zero;
    public UIProgressBar horizontalScrollBar;
    public UIProgressBar verticalScrollBar;
    public OnDragNotification onDragFinished;
    /// <summary>Local addition to NGUI: called whenever the scroll view has moved.</summary>
    public OnDragNotification OnMove;

    UIPanel mPanel;
    Vector3? mStart;

    public UIPanel panel
    {
        get
        {
            if (mPanel == null) mPanel = NGUITools.Own<UIPanel>(gameObject);
            return mPanel;
        }
    }

    public bool canMoveHorizontally
    {
        get { return movement == Movement.Horizontal || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.x != 0f); }
    }

    public bool canMoveVertically
    {
        get { return movement == Movement.Vertical || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.y != 0f); }
    }

    protected virtual void Awake() { Remember(); }

    void Remember()
    {
        if (mStart == null) mStart = transform.localPosition;
    }

    /// <summary>Moves the content by relative (local units); the clip region stays where it was on screen.</summary>
    public virtual void MoveRelative(Vector3 relative)
    {
        Remember();
        transform.localPosition = transform.localPosition + relative;
        UIPanel p = panel;
        if (p != null)
        {
            Vector2 co = p.clipOffset;
            co.x -= relative.x;
            co.y -= relative.y;
            p.clipOffset = co;
        }
        if (OnMove != null) OnMove();
    }

    /// <summary>
    /// Back to the top-left of the content: the position the scroll view had when it woke
    /// (content bounds are not measured in the stand-in), with its momentum stopped.
    /// </summary>
    public void ResetPosition()
    {
        Remember();
        currentMomentum = Vector3.zero;
        SpringPanel sp = NGUITools.Own<SpringPanel>(gameObject);
        if (sp != null) sp.enabled = false;
        MoveRelative(mStart.Value - transform.localPosition);
    }
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}

public class SpringPanel : MonoBehaviour
{
    public static SpringPanel current;

    public delegate void OnFinished();

    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    public OnFinished onFinished;

    protected virtual void Update()
    {
        float share = NGUITools.SpringLerp(strength, Time.deltaTime);
        Vector3 before = transform.localPosition;
        Vector3 after = NGUITools.Lerp(before, target, share);
        bool done = Vector3.SqrMagnitude(after - target) < 0.01f;
        if (done) { after = target; enabled = false; }

        UIScrollView sv = NGUITools.Own<UIScrollView>(gameObject);
        if (sv != null) sv.MoveRelative(after - before);
        else
        {
            transform.localPosition = after;
            UIPanel p = NGUITools.Own<UIPanel>(gameObject);
            if (p != null)
            {
                Vector2 co = p.clipOffset;
                co.x -= after.x - before.x;
                co.y -= after.y - before.y;
                p.clipOffset = co;
            }
        }
        if (done && onFinished != null)
        {
            current = this;
            onFinished();
            current = null;
        }
    }

    /// <summary>Starts easing the panel on go to pos (local position) at the given strength; onFinished is cleared.</summary>
    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = NGUITools.Own<SpringPanel>(go);
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        sp.enabled = true;
        return sp;
    }
}
