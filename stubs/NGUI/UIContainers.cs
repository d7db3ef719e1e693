// NGUI replacement (stand-in for the NGUI 3.7 asset-store plugin): layout containers (UIGrid,
// UITable), value controls (UIProgressBar, UISlider, UIInput, UIPopupList) and buttons.
using System.Collections.Generic;
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour { }

/// <summary>
/// Lays out its active children in cells, in the order of the chosen sorting, when Reposition is
/// called, at Start, or on the Update after repositionNow is set.
/// </summary>
public class UIGrid : UIWidgetContainer
{
    public enum Arrangement { Horizontal, Vertical }
    public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

    public Arrangement arrangement = Arrangement.Horizontal;
    /// <summary>
    /// Children are ordered by name unless set otherwise (the order prefabs in this project are
    /// laid out with; the stand-in has no inspector values).
    /// </summary>
    public Sorting sorting = Sorting.Alphabetic;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive = true;
    public System.Comparison<Transform> onCustomSort;

    protected bool mReposition;

    public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

    protected virtual void Start()
    {
        Reposition();
        enabled = false;
    }

    protected virtual void Update()
    {
        if (mReposition) Reposition();
        enabled = false;
    }

    public static int SortByName(Transform a, Transform b) { return string.Compare(a.name, b.name); }
    public static int SortHorizontal(Transform a, Transform b) { return a.localPosition.x.CompareTo(b.localPosition.x); }
    public static int SortVertical(Transform a, Transform b) { return b.localPosition.y.CompareTo(a.localPosition.y); }

    /// <summary>Used for Sorting.Custom when onCustomSort is not set.</summary>
    protected virtual void Sort(List<Transform> list) { }

    public List<Transform> GetChildList()
    {
        Transform myTrans = transform;
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < myTrans.childCount; ++i)
        {
            Transform t = myTrans.GetChild(i);
            if (!hideInactive || NGUITools.GetActive(t.gameObject)) list.Add(t);
        }
        if (sorting == Sorting.Alphabetic) list.Sort(SortByName);
        else if (sorting == Sorting.Horizontal) list.Sort(SortHorizontal);
        else if (sorting == Sorting.Vertical) list.Sort(SortVertical);
        else if (sorting == Sorting.Custom)
        {
            if (onCustomSort != null) list.Sort(onCustomSort);
            else Sort(list);
        }
        return list;
    }

    public virtual void Reposition()
    {
        mReposition = false;
        List<Transform> list = GetChildList();
        int x = 0, y = 0;
        foreach (Transform t in list)
        {
            t.localPosition = GetPosition(x, y, t.localPosition.z);
            if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
        }
    }

    /// <summary>Local position of the cell at place x of line y (lines are rows when Horizontal).</summary>
    protected virtual Vector3 GetPosition(int x, int y, float depth)
    {
        return arrangement == Arrangement.Horizontal
            ? new Vector3(cellWidth * x, -cellHeight * y, depth)
            : new Vector3(cellWidth * y, -cellHeight * x, depth);
    }
}

/// <summary>
/// Stacks its active children by the size of their widgets: left to right in rows of `columns`
/// (0: one column), rows going down. Each child's widgets are taken as centred on the child.
/// </summary>
public class UITable : UIWidgetContainer
{
    public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

    public int columns;
    public Sorting sorting = Sorting.Alphabetic;
    public bool hideInactive = true;
    public Vector2 padding;
    public System.Comparison<Transform> onCustomSort;

    protected bool mReposition;

    public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

    protected virtual void Start()
    {
        Reposition();
        enabled = false;
    }

    protected virtual void LateUpdate()
    {
        if (mReposition) Reposition();
        enabled = false;
    }

    public virtual void Reposition()
    {
        mReposition = false;
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform t = transform.GetChild(i);
            if (!hideInactive || NGUITools.GetActive(t.gameObject)) list.Add(t);
        }
        if (sorting == Sorting.Alphabetic) list.Sort(UIGrid.SortByName);
        else if (sorting == Sorting.Horizontal) list.Sort(UIGrid.SortHorizontal);
        else if (sorting == Sorting.Vertical) list.Sort(UIGrid.SortVertical);
        else if (sorting == Sorting.Custom && onCustomSort != null) list.Sort(onCustomSort);

        int cols = columns > 0 ? columns : 1;
        int rows = (list.Count + cols - 1) / cols;
        float[] colWidth = new float[cols], rowHeight = new float[rows];
        Vector2[] size = new Vector2[list.Count];
        for (int i = 0; i < list.Count; ++i)
        {
            foreach (UIWidget w in list[i].GetComponentsInChildren<UIWidget>())
            {
                size[i].x = System.MathF.Max(size[i].x, w.width);
                size[i].y = System.MathF.Max(size[i].y, w.height);
            }
            colWidth[i % cols] = System.MathF.Max(colWidth[i % cols], size[i].x);
            rowHeight[i / cols] = System.MathF.Max(rowHeight[i / cols], size[i].y);
        }
        float xOffset = 0f, yOffset = 0f;
        for (int i = 0; i < list.Count; ++i)
        {
            Transform t = list[i];
            t.localPosition = new Vector3(xOffset + padding.x + 0.5f * size[i].x, -(yOffset + padding.y + 0.5f * size[i].y), t.localPosition.z);
            xOffset += colWidth[i % cols] + 2f * padding.x;
            if ((i + 1) % cols == 0) { xOffset = 0f; yOffset += rowHeight[i / cols] + 2f * padding.y; }
        }
    }
}

public class UIProgressBar : UIWidgetContainer
{
    public delegate void OnDragFinished();

    public OnDragFinished onDragFinished;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    float mValue = 1f;

    /// <summary>0 to 1; a change runs onChange.</summary>
    public float value
    {
        get { return mValue; }
        set
        {
            float v = NGUITools.Clamp01(value);
            if (v == mValue) return;
            mValue = v;
            EventDelegate.Execute(onChange);
        }
    }

    /// <summary>NGUI redraws the bar's foreground for the value here; nothing is drawn in the stand-in.</summary>
    public void ForceUpdate() { }
}

public class UISlider : UIProgressBar { }

public class UIInput : MonoBehaviour
{
    public static UIInput current;

    /// <summary>Shows the value, when set (as NGUI does, the label in its children when none is set).</summary>
    public UILabel label;
    public int characterLimit;
    public List<EventDelegate> onSubmit = new List<EventDelegate>();

    string mValue = string.Empty;

    public string value
    {
        get { return mValue; }
        set
        {
            if (value == null) value = string.Empty;
            if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
            mValue = value;
            if (label == null) label = GetComponentInChildren<UILabel>();
            if (label != null) label.text = value;
        }
    }

    /// <summary>Runs onSubmit, when the input is active and enabled.</summary>
    public void Submit()
    {
        if (!NGUITools.GetActive(this) || current != null) return;
        current = this;
        try { EventDelegate.Execute(onSubmit); }
        finally { current = null; }
    }
}

public class UIPopupList : UIWidgetContainer
{
    public static UIPopupList current;

    public List<string> items = new List<string>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    string mSelectedItem;

    /// <summary>The selected item; a change runs onChange.</summary>
    public string value
    {
        get { return mSelectedItem; }
        set
        {
            if (mSelectedItem == value) return;
            mSelectedItem = value;
            if (current != null) return;
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = null; }
        }
    }
}

public class UIButtonColor : UIWidgetContainer { }

public class UIButton : UIButtonColor
{
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();

    /// <summary>A button is enabled while the script is and its collider (if it has one) is.</summary>
    public bool isEnabled
    {
        get
        {
            if (!enabled) return false;
            Collider col = NGUITools.Own<Collider>(gameObject);
            return col == null || col.enabled;
        }
        set
        {
            Collider col = NGUITools.Own<Collider>(gameObject);
            if (col != null) col.enabled = value;
            else enabled = value;
        }
    }

    protected virtual void OnClick()
    {
        if (current != null || !isEnabled) return;
        current = this;
        try { EventDelegate.Execute(onClick); }
        finally { current = null; }
    }
}

public class UIButtonScale : MonoBehaviour
{
    public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
}

/// <summary>Sends functionName to the target (this object if unset) when its trigger event arrives.</summary>
public class UIButtonMessage : MonoBehaviour
{
    public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease, OnDoubleClick }

    public GameObject target;
    public string functionName;
    public Trigger trigger = Trigger.OnClick;
    public bool includeChildren;

    protected virtual void OnPress(bool isPressed)
    {
        if (enabled && ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))) Send();
    }

    protected virtual void OnClick()
    {
        if (enabled && trigger == Trigger.OnClick) Send();
    }

    /// <summary>Calls functionName with this object as the argument on the target, and on every object under it when includeChildren is set.</summary>
    protected virtual void Send()
    {
        if (string.IsNullOrEmpty(functionName)) return;
        if (target == null) target = gameObject;
        if (includeChildren)
        {
            foreach (Transform t in target.GetComponentsInChildren<Transform>())
                NGUITools.Send(t.gameObject, functionName, gameObject);
        }
        else NGUITools.Send(target, functionName, gameObject);
    }
}
