/*
 * Shows the localized desc_zh text as a tip when clicked, while the component is enabled.
 */
using UnityEngine;

public class UIButtonHintControl : MonoBehaviour {
	public string desc_zh;

	void OnClick() {
		if (enabled) {
			show();
		}
	}
	
	
	private void show() {
		TipsManager.GetInstance().ShowTips(LanguageCache.Get(desc_zh));
	}
}
