// NGUI replacement (stand-in for the NGUI 3.7 asset-store plugin): NGUITools, NGUIText and the
// small helpers the other NGUI stand-in files share.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
    /// <summary>Instantiates the prefab under the parent with a reset local transform.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab) as GameObject;
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    /// <summary>
    /// NGUI re-links widgets to their panel here. Nothing is drawn in the stand-in, so widgets
    /// keep no panel link and there is nothing to refresh.
    /// </summary>
    public static void MarkParentAsChanged(GameObject go) { }

    /// <summary>The first T on the object or on one of its parents.</summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            T comp = Own<T>(t.gameObject);
            if (comp != null) return comp;
        }
        return null;
    }

    /// <summary>Detaches a GameObject at once (so child counts drop now) and destroys it.</summary>
    public static void Destroy(Object obj)
    {
        if (obj == null) return;
        GameObject go = obj as GameObject;
        if (go != null) go.transform.parent = null;
        Object.Destroy(obj);
    }

    public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }

    public static bool GetActive(Behaviour mb) { return mb != null && mb.enabled && mb.gameObject.activeInHierarchy; }

    /// <summary>
    /// The T already on the object, or null. (GetComponent on a blank placeholder adds an engine or
    /// NGUI part; the lookups NGUI makes for optional components must not.)
    /// </summary>
    internal static T Own<T>(GameObject go) where T : Component
    {
        T[] found = go.GetComponents<T>();
        return found != null && found.Length > 0 ? found[0] : null;
    }

    internal static float Clamp01(float v) { return v < 0f ? 0f : (v > 1f ? 1f : v); }

    internal static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }

    internal static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * Clamp01(t); }

    /// <summary>NGUIMath.SpringLerp: the share of the way a spring of this strength covers in deltaTime.</summary>
    internal static float SpringLerp(float strength, float deltaTime)
    {
        if (deltaTime > 1f) deltaTime = 1f;
        int ms = (int)System.MathF.Round(deltaTime * 1000f);
        float step = 0.001f * strength, cumulative = 0f;
        for (int i = 0; i < ms; ++i) cumulative = Lerp(cumulative, 1f, step);
        return cumulative;
    }

    /// <summary>Sends a message like NGUI's notifications: receivers are optional.</summary>
    internal static void Send(GameObject go, string funcName, object arg)
    {
        go.SendMessage(funcName, arg, SendMessageOptions.DontRequireReceiver);
    }
}

public static class NGUIText
{
    public enum Alignment { Automatic, Left, Center, Right, Justified }
}
