// NGUI replacement (stand-in for the NGUI 3.7 asset-store plugin): EventDelegate, a method named
// on a target script and run by reflection.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class EventDelegate
{
    MonoBehaviour mTarget;
    string mMethodName;
    public bool oneShot;

    public EventDelegate() { }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        mTarget = target;
        mMethodName = methodName;
    }

    public MonoBehaviour target { get { return mTarget; } }
    public string methodName { get { return mMethodName; } }
    public bool isValid { get { return mTarget != null && !string.IsNullOrEmpty(mMethodName); } }

    /// <summary>Runs the parameterless method on the target (searched up its class chain).</summary>
    public bool Execute()
    {
        if (!isValid) return false;
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (System.Type type = mTarget.GetType(); type != null; type = type.BaseType)
        {
            foreach (MethodInfo m in type.GetMethods(flags))
            {
                // Only a method with no parameters matches, unlike NGUI's EventDelegate, which can
                // also call one that takes parameters.
                if (m.Name != mMethodName || m.GetParameters().Length != 0) continue;
                m.Invoke(m.IsStatic ? null : mTarget, null);
                return true;
            }
        }
        Debug.LogError("Could not find method '" + mMethodName + "' on " + mTarget.GetType());
        return false;
    }

    /// <summary>Runs every delegate in the list; one-shot delegates are removed after running.</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count; )
        {
            EventDelegate del = list[i];
            if (del != null) del.Execute();
            if (i >= list.Count) break;
            if (list[i] != del) continue;
            if (del != null && del.oneShot) list.RemoveAt(i);
            else ++i;
        }
    }

    public static void Add(List<EventDelegate> list, EventDelegate del) { Add(list, del, del != null && del.oneShot); }

    public static void Add(List<EventDelegate> list, EventDelegate del, bool oneShot)
    {
        if (list == null || del == null) return;
        foreach (EventDelegate d in list)
            if (d != null && d.Equals(del)) return;
        // The passed delegate itself is marked and added, whereas NGUI adds a new copy carrying
        // the one-shot flag and leaves the passed one as it was.
        del.oneShot = oneShot;
        list.Add(del);
    }

    public override bool Equals(object obj)
    {
        EventDelegate other = obj as EventDelegate;
        return other != null && ReferenceEquals(other.mTarget, mTarget) && other.mMethodName == mMethodName;
    }

    public override int GetHashCode() { return mMethodName == null ? 0 : mMethodName.GetHashCode(); }
}
