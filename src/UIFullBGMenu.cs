/// <summary>
/// Shows a full-screen background whose atlas is picked by index from atlas. Close and back presses
/// run UIButtonTools.onButtonCancel, then call the registered callbacks.
/// </summary>
public class UIFullBGMenu : UIComponent
{
	private int index;
	protected OnEvent buttonCloseClick;
	protected OnEvent buttonBackClick;
	public UIAtlas[] atlas;
	public UISprite BG;
	public override void onOpenComplete ()
	{
		// Places the finished menu far back at z 3100 before the base completes opening.
		transform.localPosition = new UnityEngine.Vector3(0,0,3100);
		base.onOpenComplete ();
	}
	public void setBGAtlas(int index)
	{
		// index must lie within atlas.
		BG.atlas = atlas[index];
	}
	public void registCloseClick(OnEvent buttonCloseClick)
	{
		this.buttonCloseClick = buttonCloseClick;
	}
	
	public void registBackClick(OnEvent buttonBackClick)
	{
		this.buttonBackClick = buttonBackClick;
	}
	
	private void onCloseClick()
	{
		UIButtonTools.onButtonCancel();
		if(buttonCloseClick!=null)
		{
			buttonCloseClick(null);
		}
		UnityEngine.Debug.Log("onCloseClick");
	}
	
	private void onBackClick()
	{
		UIButtonTools.onButtonCancel();
		if(buttonBackClick!=null)
		{
			buttonBackClick(null);
		}
		UnityEngine.Debug.Log("onBackClick");
	}
	
}
