/*
 * Tower theme picker that passes close, stop and go presses to handlers registered from outside.
 * Each press first calls into UIButtonTools, then invokes the registered handler with null and
 * logs the press.
 */
using UnityEngine;

public class UITowerThemeMenu : UIComponent
{
    //按钮事件
    protected OnEvent buttonCloseClick;
    protected OnEvent buttonStopClick;
    protected OnEvent buttonGoClick;

    /// <summary>
    /// Each regist method overwrites the one stored handler, so only the handler registered last is
    /// called.
    /// </summary>
    public void registCloseClick(OnEvent buttonCloseClick) {
        this.buttonCloseClick = buttonCloseClick;
    }

    public void registStopClick(OnEvent buttonStopClick) {
        this.buttonStopClick = buttonStopClick;
    }

    public void registGoClick(OnEvent buttonGoClick) {
        this.buttonGoClick = buttonGoClick;
    }
	
	/// <summary>
	/// Close calls UIButtonTools.onButtonCancel, while stop and go call onButtonClick; with no
	/// handler set, only that call and the log run.
	/// </summary>
	void onCloseClick (object arg)
	{
        UIButtonTools.onButtonCancel();
		if (buttonCloseClick != null) buttonCloseClick(null);
		Debug.Log ("onCloseClick");
	}

    void onStopClick (object arg)
    {
        UIButtonTools.onButtonClick();
        if (buttonStopClick != null) buttonStopClick(null);
        Debug.Log("onStopClick");
    }

    void onGoClick (object arg)
    {
        UIButtonTools.onButtonClick();
        if (buttonGoClick != null) buttonGoClick(null);
        Debug.Log("onGoClick");
    }

    protected static int LISTITEM_IMG = 0;
    protected static int LISTITEM_LABEL = 1;

    public UIGrid gridRoot;
    public UICenterOnChildNext centerRoot;
    public UIScrollView scrollView;
    public UIPanel root;

    public GameObject listItem;
    public GameObject btnGo;
    public GameObject btnStop;
    public GameObject efx;

    private int index;
}
