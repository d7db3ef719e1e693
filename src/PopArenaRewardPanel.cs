/*
 * Shows a chest effect that shakes until it is clicked, then swaps in the matching open effect and
 * closes the popup once that effect is gone. open takes an effect index and an optional callback,
 * and initData spawns the shake effect. onRewardClick replaces it with the open effect. Update
 * then polls every frame until the open effect object has been destroyed, calls the callback and
 * closes.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopArenaRewardPanel : PopManager
{
	protected const string UI_PREFAB = "PopArenaRewardMenu";
	protected PopArenaRewardMenu menu;
	protected GameObject window;
	protected bool needRefresh;
	protected bool MenuLoaded;
	
	private int EfxIndex;
	/// <summary>
	/// Both arrays are indexed by EfxIndex, so it must be 0 to 5; the same index picks a shake
	/// effect and its open counterpart.
	/// </summary>
	private string[] BaoXiangOpenEfx = new string[] { "FX/baoxiang0open", "FX/baoxiang1open", "FX/baoxiang2open", "FX/baoxiang3open", "FX/baoxiang4open", "FX/baoxiang5open" };
	private string[] BaoXiangShakeEfx = new string[] { "FX/baoxiang0shake", "FX/baoxiang1shake", "FX/baoxiang2shake", "FX/baoxiang3shake", "FX/baoxiang4shake", "FX/baoxiang5shake" };
	protected GameObject efx;
	private OnEvent onBack;
	private bool isOpen = false;

	public PopArenaRewardPanel ()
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
			// A non-null arg must hold at least two entries: the effect index and an OnEvent to
			// call after the chest has opened.
			List<object> args = (List<object>)arg;
			if (args [0] != null) {
				this.EfxIndex = (int)args [0];
			}
			if (args [1] != null) {
				this.onBack = (OnEvent)args [1];
			}
		}
		ui.UIManager.getInstance ().openUI (new string[1] { UI_PREFAB }, new ui.OnOpenComplete (this.onOpenCompleted), new ui.OnInstantiateOver[1] { new ui.OnInstantiateOver (this.onInstantiated) }, this.anchor, true);
	}

	private void onOpenCompleted (GameObject go)
	{

	}

	private void Update ()
	{
		if (this.MenuLoaded && isOpen) {
			// Unity's overloaded equality reports a destroyed object as null, so this fires once
			// the open effect is destroyed; isOpen is then cleared so later frames skip this
			// branch.
			if (this.efx == null) {
				if (this.onBack != null) {
					this.onBack (null);
				}
				isOpen = false;
				this.close (null);
			}
		}
	}

	private void onInstantiated (GameObject window)
	{
		this.window = window;
		if (this.window != null) {
			this.menu = this.window.GetComponent<PopArenaRewardMenu> ();
			this.menu.registRewardClick (new OnEvent (this.onRewardClick));
			this.MenuLoaded = true;
			this.needRefresh = true;

			this.initData ();
		}
	}

	private void initData ()
	{
		if (this.menu != null) {
			this.menu.pos.collider.enabled = true;
			this.efx = (GameObject)GameObject.Instantiate (Resources.Load (BaoXiangShakeEfx [EfxIndex]));
			this.efx.transform.parent = this.menu.pos.transform;
			this.efx.transform.position = this.menu.pos.transform.position;
			this.efx.transform.localPosition = Vector3.zero;
			this.efx.transform.localScale = new Vector3 (1, 1, 1);
		}
	}

	private void onRewardClick (object arg)
	{
		if (this.efx != null) {
			GameObject.Destroy (this.efx);
		}

		this.efx = (GameObject)GameObject.Instantiate (Resources.Load (BaoXiangOpenEfx [EfxIndex]));
		this.efx.transform.parent = this.menu.pos.transform;
		this.efx.transform.position = this.menu.pos.transform.position;
		this.efx.transform.localPosition = Vector3.zero;
		this.efx.transform.localScale = new Vector3 (1, 1, 1);
		// Turns off the collider that initData turned on; isOpen then lets Update start watching
		// for the open effect to end.
		this.menu.pos.collider.enabled = false;
		isOpen = true;
	}
}
