/*
 * Stacked menu for the mail screen. It hands the loading of the "UIMessageMenu" prefab under the
 * anchor to ui.UIManager.openUI. The onInstantiated callback wires the close button and fills the
 * mail list, and onOpenCompleted tells the menu its list has opened. hide only closes the menu
 * view, destory also destroys this object, and reopen loads the screen again.
 */
using UnityEngine;
using model;

public class MessageUIManager : NUIManager, IObserver<GameEvent>
{
	protected const string UI_PREFAB = "UIMessageMenu";

	protected GameObject farmMenuControl;
	protected GameObject window;
	protected UIMessageMenu menu;

	public MessageUIManager ()
	{
	}

	public void update (IObservable<GameEvent> notifier, GameEvent evt)
	{

	}

	void Awake ()
	{
		if (farmMenuControl == null) {
			farmMenuControl = GameObject.Find ("villagePanel");
		}
	}

	public override void open (object arg)
	{
		ui.UIManager.getInstance ().openUI (UI_PREFAB, onOpenCompleted, onInstantiated, anchor);
	}

	public override void destory (object arg)
	{
		if (menu != null) {
			menu.close ();
		}
		Destroy (gameObject);
	}

	public override void hide (object arg)
	{
		if (menu != null) {
			menu.close ();
		}
	}

	public override void reopen (object arg)
	{
		// The menu is loaded again through open rather than shown from its previous state.
		this.open (null);
	}

	private void initData ()
	{
	}

	private void onOpenCompleted (GameObject window)
	{
		this.window = window;
		if (this.window != null) {
			menu = this.window.GetComponent<UIMessageMenu> ();
			menu.OnListOpenComplete ();
		}
	}

	private void onInstantiated (GameObject window)
	{
		this.window = window;
		if (this.window != null) {
			menu = this.window.GetComponent<UIMessageMenu> ();
			// The close button calls the inherited close of this manager.
			menu.RegistCloseClick (new OnEvent (close));
			menu.InitMailList ();
		}
	}
}
