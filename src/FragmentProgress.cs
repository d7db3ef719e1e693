/*
 * Fills the attached slider and an optional label with a fragment count out of a maximum.
 */
using UnityEngine;

[RequireComponent(typeof(UISlider))]
public class FragmentProgress : MonoBehaviour
{

	public UILabel fragCountLabel;

	public void SetProgress (int currentCount, int maxCount)
	{
		// The float cast avoids integer division; for example, 3 of 10 gives 0.3 rather than 0.
		gameObject.GetComponent<UISlider> ().value = currentCount / (float)(maxCount);
		SetFragCount (string.Format ("{0}/{1}", currentCount, maxCount));
	}

	private void SetFragCount (string text)
	{
		if (fragCountLabel != null) {
			fragCountLabel.text = text;
		}
	}
}
