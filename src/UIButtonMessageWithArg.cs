/*
 * Extends NGUI's button message to pass the args string as the message argument. With null or
 * empty args it falls back to the base behaviour. Otherwise it calls functionName with args on the
 * target, or on the target and every active object under it when includeChildren is set.
 */
using UnityEngine;

/// <summary>
/// Simple NGUI-based button messaging system. If you want something fancier, use UIEvenListener.cs.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Button Message Arg")]
public class UIButtonMessageWithArg : UIButtonMessage
{
    public string args = string.Empty;

    protected override void Send()
    {
        if (null == args || args.Equals(string.Empty))
        {
            base.Send();
            return;
        } 

        if (includeChildren)
        {
            // GetComponentsInChildren includes the target's own Transform, so the target receives
            // the message too.
            Transform[] ts = target.GetComponentsInChildren<Transform>();
            for (int intLoop = 0, intMax = ts.Length; intLoop < intMax; ++intLoop)
            {
                Transform t = ts[intLoop];
                t.gameObject.SendMessage(this.functionName, args, SendMessageOptions.DontRequireReceiver);
            }
        }
        else target.SendMessage(this.functionName, args);
    }
}
