/*
 * When clicked while enabled, opens the arena rule popup with the localized title_zh and desc_zh
 * texts.
 */
using UnityEngine;

public class UIButtonRuleControl : MonoBehaviour {
	public string title_zh;
	public string desc_zh;

	void OnClick() {
		if (enabled) {
			show();
		}
	}
	
	private void show() {
		RuleTxt text = new RuleTxt(LanguageCache.Get(title_zh), LanguageCache.Get(desc_zh));
		MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/" + "arenaRuleControl",
		                                             text,
		                                             false, false);
	}
}
