/*
 * Sets the label, or this object's own UILabel, to the localized title_zh text once, at start.
 */
using UnityEngine;

public class UILabelLocallization : MonoBehaviour {
	public string title_zh;
	public UILabel label;
	
	// Use this for initialization
	void Start () {
		if (label == null) {
			label = GetComponent<UILabel>();
		}
		
		if (label == null) {
			return;
		}
		
		label.text = LanguageCache.Get(title_zh);
	}
}
