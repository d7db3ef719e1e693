/*
 * Shows a short text toast over the screen: one MessageTip instance under the UI anchor, reused
 * for every tip, that starts fading out TIP_SECONDS after its text was set.
 */
using UnityEngine;

public class TipsManager
{
    public const string TIP_PREFAB = "MessageTip";
    public const float TIP_SECONDS = 1.5f;
    protected const string ANCHOR = "Anchor center";

    private static TipsManager instance;

    private MessageTip tip;

    public static TipsManager GetInstance()
    {
        if (instance == null)
        {
            instance = new TipsManager();
        }
        return instance;
    }

    public void ShowTips(string text)
    {
        if (tip == null)
        {
            Object res = Resources.Load(TIP_PREFAB);
            if (res == null)
            {
                Debug.LogWarning("tip: " + text);
                return;
            }
            GameObject go = Object.Instantiate(res) as GameObject;
            tip = go.GetComponent<MessageTip>();
        }
        GameObject anchor = GameObject.Find(ANCHOR);
        if (anchor != null)
        {
            tip.transform.parent = anchor.transform;
            tip.transform.localPosition = new Vector3(0, 0, -4000);
            tip.transform.localScale = Vector3.one;
        }
        tip.CancelInvoke("Close");
        tip.SetText(text);
        tip.Invoke("Close", TIP_SECONDS);
    }
}
