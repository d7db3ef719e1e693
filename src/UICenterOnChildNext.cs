/*
 * Snaps an NGUI scroll view so that one direct child of this object sits at the panel centre.
 * After a drag ends, Recenter finds the child nearest to the centre, shifted by momentum, and may
 * step one child further. A long horizontal drag steps one child, and a one-shot isCenterNext/dir
 * request also steps one child. CenterOn then springs the panel by the offset between that child
 * and the centre. Other methods let callers centre a child by index, either springing or almost
 * instantly, and read back which child is centred.
 */
using UnityEngine;

/// <summary>
/// Attaching this script to a child of a UIDraggablePanel will make the panel automatically
/// center on it after the user stops dragging, effectively "snapping" onto the child.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Center On Child Next")]
public class UICenterOnChildNext : MonoBehaviour
{
    public GameObject target;

    public string functionName;

    public bool includeChildren;

    Vector3 mLastPos;

    /// <summary>
    /// Spring strength used to center on the object.
    /// </summary>
    public float springStrength = 8f;

    /// <summary>
    /// One-shot step request applied at the next Recenter. dir 2 moves to the previous child and
    /// dir 1 to the next. Any other value clears the centred object without moving. Both fields are
    /// reset after use.
    /// </summary>
    public bool isCenterNext;
    public int dir;

    bool isMoved;
    /// <summary>
    /// Horizontal drag distance that moves to a neighbouring child. OnValidate keeps it
    /// non-negative, and 0 turns the feature off.
    /// </summary>
    public float nextPageThreshold;

    /// <summary>
    /// Passed to each SpringPanel this component starts.
    /// </summary>
    public SpringPanel.OnFinished onFinished;

    UIScrollView mScrollView;
    GameObject mCenteredObject;

    public GameObject centeredObject { get { return mCenteredObject; } }

    void OnEnable() { Recenter(); }
    void OnDragFinished() { if (enabled) Recenter(); }
    void OnValidate() { nextPageThreshold = Mathf.Abs(nextPageThreshold); }
    
    /// <summary>
    /// Finds the scroll view on first use and routes drag-finished events from it and its scroll
    /// bars here. Those handlers are assigned, not added, so they replace any earlier ones.
    /// </summary>
    public void Recenter()
    {
        if (mScrollView == null)
        {
            mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);

            if (mScrollView == null)
            {
                Debug.LogWarning(GetType() + " requires " + typeof(UIScrollView) + " on a parent object in order to work", this);
                enabled = false;
                return;
            }
            else
            {
                mScrollView.onDragFinished = OnDragFinished;
            }

            if (mScrollView.horizontalScrollBar != null)
            {
                mScrollView.horizontalScrollBar.onDragFinished = OnDragFinished;
            }

            if (mScrollView.verticalScrollBar != null)
            {
                mScrollView.verticalScrollBar.onDragFinished = OnDragFinished;
            }
        }

        if (mScrollView.panel == null) return;

        // Calculate the panel's center in world coordinates
        Vector3[] corners = mScrollView.panel.worldCorners;
        // Corners 0 and 2 are opposite corners of the panel, so their midpoint is the centre.
        Vector3 panelCenter = (corners[2] + corners[0]) * 0.5f;

        // Offset this value by the momentum
        Vector3 pickingPoint = panelCenter - mScrollView.currentMomentum * (mScrollView.momentumAmount * 0.1f);
        // Momentum is zeroed so the scroll view stops coasting once the snap target is chosen.
        mScrollView.currentMomentum = Vector3.zero;

        // Find the child closest to the picking point (panel's center + momentum)
        float min = float.MaxValue;
        Transform closest = null;
        Transform trans = transform;

        // Check all children and find the closest one
        int childCount = 0;
        for (int i = 0, imax = trans.childCount; i < imax; ++i)
        {
            Transform t = trans.GetChild(i);

            // Checks every direct child, active or not. Ties keep the earlier child.
            float sqrDist = Vector3.SqrMagnitude(t.position - pickingPoint);

            if (sqrDist < min)
            {
                min = sqrDist;
                closest = t;
                // Despite its name, childCount holds the index of the nearest child.
                childCount = i;
            }

        }

        bool isHasBeyondThreshold = false;
        if (nextPageThreshold > 0)
        {
            // Paging applies only when the nearest child is still the one already centred, meaning
            // the drag did not move past it. Example: with threshold 50, a rightward drag of 80
            // while child 3 stays nearest centres child 2. At the first or last child the target
            // stays put.
            if (UICamera.currentTouch != null && mCenteredObject != null && mCenteredObject.transform == trans.GetChild(childCount))
            {
                Vector2 totalDelta = UICamera.currentTouch.totalDelta;
                if (totalDelta.x > nextPageThreshold)
                {
                    isHasBeyondThreshold = true;
                    if (childCount > 0)
                    {
                        closest = trans.GetChild(childCount - 1);
                    }
                }
                else if (totalDelta.x < -nextPageThreshold)
                {
                    isHasBeyondThreshold = true;
                    if (childCount < trans.childCount - 1)
                    {
                        closest = trans.GetChild(childCount + 1);
                    }
                }
            }
        }

        if (!isHasBeyondThreshold)
        {
            // Skipped when a threshold page-step already happened; the request then stays pending.
            if (isCenterNext)
            {
                if (dir == 2)
                {
                    if (childCount - 1 >= 0)
                        closest = trans.GetChild(childCount - 1);
                }
                else if (dir == 1)
                {
                    if (childCount + 1 < trans.childCount)
                        closest = trans.GetChild(childCount + 1);
                }
                else
                {
                    closest = null;
                }

                dir = 0;
                isCenterNext = false;
            }
        }
        // Center the object
        CenterOn(closest, panelCenter);
    }

    /// <summary>
    /// Returns the child nearest to the momentum-shifted centre without moving the panel. Like
    /// Recenter, it zeroes the scroll view's momentum. Returns null when the panel is missing.
    /// </summary>
    public Transform getCenterGameObject()
    {
        if (mScrollView == null)
        {
            mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
        }
        if (mScrollView.panel == null) return null;

        // Calculate the panel's center in world coordinates
        Vector3[] corners = mScrollView.panel.worldCorners;
        Vector3 panelCenter = (corners[2] + corners[0]) * 0.5f;

        // Offset this value by the momentum
        Vector3 pickingPoint = panelCenter - mScrollView.currentMomentum * (mScrollView.momentumAmount * 0.1f);
        mScrollView.currentMomentum = Vector3.zero;

        // Find the child closest to the picking point (panel's center + momentum)
        float min = float.MaxValue;
        Transform closest = null;
        Transform trans = transform;

        // Check all children and find the closest one
        int childCount = 0;
        for (int i = 0, imax = trans.childCount; i < imax; ++i)
        {
            Transform t = trans.GetChild(i);

            float sqrDist = Vector3.SqrMagnitude(t.position - pickingPoint);

            if (sqrDist < min)
            {
                min = sqrDist;
                closest = t;
                childCount = i;
            }
        }

        return closest;
    }

    /// <summary>
    /// Springs the panel so that target lands at panelCenter, and records target as centred.
    /// Example: a child 120 units right of centre moves the panel 120 units left, provided
    /// horizontal scrolling is allowed. A null or inactive target clears the centred object
    /// instead.
    /// </summary>
    void CenterOn(Transform target, Vector3 panelCenter)
    {
        if (target != null && target.gameObject.active && mScrollView != null && mScrollView.panel != null)
        {
            Transform panelTrans = mScrollView.panel.cachedTransform;
            mCenteredObject = target.gameObject;

            // Figure out the difference between the chosen child and the panel's center in local coordinates
            Vector3 cp = panelTrans.InverseTransformPoint(target.position);
            Vector3 cc = panelTrans.InverseTransformPoint(panelCenter);
            Vector3 offset = cp - cc;

            // Offset shouldn't occur if blocked
            if (!mScrollView.canMoveHorizontally) offset.x = 0f;
            if (!mScrollView.canMoveVertically) offset.y = 0f;
            offset.z = 0f;

            // Spring the panel to this calculated position
            SpringPanel.Begin(mScrollView.panel.cachedGameObject,
                panelTrans.localPosition - offset, springStrength).onFinished = onFinished;
        }
        else
        {
            mCenteredObject = null;
        } 
    }

    /// <summary>
    /// Same as CenterOn, but with a spring strength of 10000, so the panel reaches the child almost
    /// at once.
    /// </summary>
    public void CenterOnImm(Transform target)
    {
        if (mScrollView != null && mScrollView.panel != null)
        {
            Vector3[] corners = mScrollView.panel.worldCorners;
            Vector3 panelCenter = (corners[2] + corners[0]) * 0.5f;

            if (target != null && target.gameObject.active && mScrollView != null && mScrollView.panel != null)
            {
                Transform panelTrans = mScrollView.panel.cachedTransform;
                mCenteredObject = target.gameObject;

                // Figure out the difference between the chosen child and the panel's center in local coordinates
                Vector3 cp = panelTrans.InverseTransformPoint(target.position);
                Vector3 cc = panelTrans.InverseTransformPoint(panelCenter);
                Vector3 offset = cp - cc;

                // Offset shouldn't occur if blocked
                if (!mScrollView.canMoveHorizontally) offset.x = 0f;
                if (!mScrollView.canMoveVertically) offset.y = 0f;
                offset.z = 0f;

                // Spring the panel to this calculated position
                SpringPanel.Begin(mScrollView.panel.cachedGameObject,
                    panelTrans.localPosition - offset, 10000f).onFinished = onFinished;
            }
            else
            {
                mCenteredObject = null;
            }
        }
    }


    /// <summary>
    /// Does nothing until the scroll view has been found, which Recenter does on enable.
    /// </summary>
    public void CenterOn(Transform target)
    {
        if (mScrollView != null && mScrollView.panel != null)
        {
            Vector3[] corners = mScrollView.panel.worldCorners;
            Vector3 panelCenter = (corners[2] + corners[0]) * 0.5f;



            CenterOn(target, panelCenter);
        }
    }

    /// <summary>
    /// Returns 0 both when the first child is centred and when nothing is centred.
    /// </summary>
    public int getCenterIndex()
    {
        if (mCenteredObject != null)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform trans = transform.GetChild(i);
                if (trans == mCenteredObject.transform)
                {
                    return i;
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// An index at or beyond the child count is ignored.
    /// </summary>
    public void CenterObjectByIndex(int index)
    {
        if (index >= transform.childCount)
        {
            return;
        }
        Transform trans = transform.GetChild(index);
        CenterOn(trans);
        
    }

    public void CenterObjectByIndexImm(int index)
    {
        if (index >= transform.childCount)
        {
            return;
        }
        Transform trans = transform.GetChild(index);
        CenterOnImm(trans);
    }

}
