// NGUI replacement (stand-in for the NGUI 3.7 asset-store plugin): UICamera, the event source.
// There is no screen to ray-cast; UICamera.Tap(go) is the touch that lands on go, delivered as
// NGUI delivers one: OnPress(true), OnPress(false), then OnClick, sent to the object. Press and
// Release are its two halves, for a touch held down in between.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public enum ClickNotification { None, Always, BasedOnDelta }

    /// <summary>One mouse button or finger, as it moves between press and release.</summary>
    public class MouseOrTouch
    {
        public Vector2 pos;
        public Vector2 delta;
        public Vector2 totalDelta;
        public GameObject current;
        public GameObject pressed;
        public ClickNotification clickNotification = ClickNotification.Always;
    }

    /// <summary>The enabled UICameras.</summary>
    public static readonly List<UICamera> list = new List<UICamera>();

    /// <summary>The touch whose events are being delivered (null between events).</summary>
    public static MouseOrTouch currentTouch;

    public bool useMouse = true;
    public bool useTouch = true;

    protected virtual void OnEnable() { if (!list.Contains(this)) list.Add(this); }

    protected virtual void OnDisable() { list.Remove(this); }

    protected virtual void OnDestroy() { list.Remove(this); }

    /// <summary>
    /// A tap on go: Press then Release. Nothing arrives when go is inactive, when its collider is
    /// disabled (NGUI's ray misses it), or when every enabled UICamera has both mouse and touch input
    /// off. With no UICamera in the scene the tap stands in for one.
    /// </summary>
    public static void Tap(GameObject go)
    {
        MouseOrTouch touch = Down(go);
        if (touch != null) Up(touch, go);
    }

    // The touch held down between Press and Release.
    static MouseOrTouch mHeld;

    /// <summary>The first half of a tap: sends OnPress(true) to go; false when the touch misses it.</summary>
    public static bool Press(GameObject go)
    {
        mHeld = Down(go);
        return mHeld != null;
    }

    static MouseOrTouch Down(GameObject go)
    {
        if (!NGUITools.GetActive(go)) return null;
        Collider col = NGUITools.Own<Collider>(go);
        if (col != null && !col.enabled) return null;
        list.RemoveAll(c => c == null);
        if (list.Count > 0 && !list.Exists(c => c.useMouse || c.useTouch)) return null;
        MouseOrTouch touch = new MouseOrTouch { current = go, pressed = go };
        Deliver(touch, go, "OnPress", true);
        return touch;
    }

    /// <summary>
    /// The second half: OnPress(false) to the pressed object, then OnClick if the touch is released
    /// over it (go) and no handler cleared its clickNotification. Each event is sent only while the
    /// object is still active.
    /// </summary>
    public static void Release(GameObject go)
    {
        MouseOrTouch touch = mHeld;
        mHeld = null;
        if (touch != null) Up(touch, go);
    }

    static void Up(MouseOrTouch touch, GameObject go)
    {
        touch.current = go;
        Deliver(touch, touch.pressed, "OnPress", false);
        if (go == touch.pressed && touch.clickNotification != ClickNotification.None) Deliver(touch, go, "OnClick", null);
    }

    static void Deliver(MouseOrTouch touch, GameObject go, string funcName, object obj)
    {
        MouseOrTouch before = currentTouch;
        try
        {
            currentTouch = touch;
            Notify(go, funcName, obj);
        }
        finally { currentTouch = before; }
    }

    /// <summary>Sends funcName to go if it is active.</summary>
    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (NGUITools.GetActive(go)) NGUITools.Send(go, funcName, obj);
    }
}
