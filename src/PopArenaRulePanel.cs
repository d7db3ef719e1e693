/*
 * Shows a rules popup. The title and text come from a RuleTxt passed to open and are written into
 * the menu once its prefab has been instantiated.
 */
using System;
using UnityEngine;

public struct RuleTxt {

	public string title;
	public string desc;

	public RuleTxt (string title, string desc)
	{
		this.title = title;
		// Turns each literal backslash-n pair into a real line break, so text stored as "a\nb"
		// shows on two lines; a null desc throws here.
		this.desc = desc.Replace ("\\n", "\n");
	}
}

public class PopArenaRulePanel : PopManager
{
	protected const string UI_PREFAB = "PopArenaRuleMenu";
	protected PopArenaRuleMenu menu;
	protected HeroHeadPrefab heroList;
	protected GameObject window;
	protected bool needRefresh;
	protected bool MenuLoaded;

	private RuleTxt txt;

	public PopArenaRulePanel ()
	{
	}

	public override void destory (object arg)
	{
		if (this.menu != null) {
			this.menu.close ();
		}
		GameObject.Destroy (base.gameObject);
	}

	public override void open (object arg)
	{
		if (arg != null) {
			// arg must be a boxed RuleTxt; with no arg, title and desc stay null.
			this.txt = (RuleTxt)arg;
		}
		ui.UIManager.getInstance ().openUI (new string[] { UI_PREFAB }, new ui.OnOpenComplete (this.onOpenCompleted), new ui.OnInstantiateOver[] {
			new ui.OnInstantiateOver(this.onInstantiated),
		}, this.anchor, true);
	}

	private void onOpenCompleted (GameObject go)
	{

	}

	private void onInstantiated (GameObject window)
	{
		this.window = window;
		if (this.window != null) {
			this.menu = this.window.GetComponent<PopArenaRuleMenu> ();
			this.menu.registCloseClick (new OnEvent (this.close));
			this.MenuLoaded = true;
			this.needRefresh = true;

			this.menu.setName (this.txt.title);
			this.menu.setDesc (this.txt.desc);
		} 
	}
}
