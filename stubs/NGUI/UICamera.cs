// NGUI replacement (stand-in for the NGUI 3.7 asset-store plugin): UICamera, the event source.
// There is no screen to ray-cast; UICamera.Tap(go) is the touch that lands on go, delivered as
// NGUI delivers one: OnPress(true), OnPress(false), then OnClick, sent to the object.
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
    /// A tap on go. Nothing arrives when go is inactive, when its collider is disabled (NGUI's
    /// ray misses it), or when every enabled UICamera has both mouse and touch input off. With no
    /// UICamera in the scene the tap stands in for one. Each event is sent only while go is still
    /// active; OnClick is skipped if a handler cleared the touch's clickNotification.
    /// </summary>
    public static void Tap(GameObject go)
    {
        if (!NGUITools.GetActive(go)) return;
        Collider col = NGUITools.Own<Collider>(go);
        if (col != null && !col.enabled) return;
        list.RemoveAll(c => c == null);
        if (list.Count > 0 && !list.Exists(c => c.useMouse || c.useTouch)) return;

        MouseOrTouch before = currentTouch;
        MouseOrTouch touch = new MouseOrTouch { current = go, pressed = go };
        try
        {
            currentTouch = touch;
            Notify(go, "OnPress", true);
            currentTouch = touch;
            Notify(go, "OnPress", false);
            currentTouch = touch;
            if (touch.clickNotification != ClickNotification.None) Notify(go, "OnClick", null);
        }
        finally { currentTouch = before; }
    }

    /// <summary>Sends funcName to go if it is active.</summary>
    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (NGUITools.GetActive(go)) NGUITools.Send(go, funcName, obj);
    }
}
