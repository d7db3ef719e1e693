/*
 * Shows a text tip on a panel that can fade out: SetText makes it visible and opaque again, Close
 * replays its tweens, and OnFadeOut hides and detaches it.
 */
using UnityEngine;

public class MessageTip : MonoBehaviour
{
	public UILabel label;
	public EventDelegate callOnClose;
	public GameObject bg;

	void Start ()
	{
	}

	void Update ()
	{
		
	}

	public void SetText (string text)
	{
		// A tip hidden by OnFadeOut is inactive, so it is turned back on before new text is shown.
		if (!gameObject.activeSelf) {
			gameObject.SetActive (true);
		}
		if (null != gameObject.GetComponent<UIPanel> ()) {
			// Resets the alpha, which an earlier fade may have left below one.
			gameObject.GetComponent<UIPanel> ().alpha = 1.0f;		
		}
		label.text = text;					
		bg.GetComponent<UIStretch> ().enabled = true;
	}

	public void Close ()
	{
		UITweener[] tweeners = gameObject.transform.GetComponents<UITweener> ();
		foreach (UITweener tweener in tweeners) {
			tweener.ResetToBeginning ();
			tweener.Play ();
		}
	}

	public void OnFadeOut ()
	{
		gameObject.SetActive (false);
		gameObject.transform.parent = null;
	}

}
