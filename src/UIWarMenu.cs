/*
 * War menu that passes close, search and event presses to handlers registered from outside and
 * shows the search cost text. Unlike the other screens, it derives directly from MonoBehaviour
 * instead of UIComponent.
 */
using UnityEngine;

public class UIWarMenu : MonoBehaviour
{
    protected OnEvent buttonCloseClick;
    protected OnEvent buttonSearchClick;
    protected OnEvent buttonEventClick;

    public void registCloseClick(OnEvent buttonCloseClick)
    {
        this.buttonCloseClick = buttonCloseClick;
    }

    public void registSearchClick(OnEvent buttonSearchClick)
    {
        this.buttonSearchClick = buttonSearchClick;
    }

    public void registEventClick(OnEvent buttonEventClick)
    {
        this.buttonEventClick = buttonEventClick;
    }
	
	/// <summary>
	/// Close calls UIButtonTools.onButtonCancel and the other two call onButtonClick; each handler
	/// gets null.
	/// </summary>
	void onCloseClick()
	{
		UIButtonTools.onButtonCancel();
		if (buttonCloseClick != null) buttonCloseClick(null);
		Debug.Log ("onCloseClick");
	}
	
	void onSearchClick()
	{
		UIButtonTools.onButtonClick();
		if (buttonSearchClick != null) buttonSearchClick(null);
		Debug.Log ("onSearchClick");
	}

	void onEventClick()
	{
        UIButtonTools.onButtonClick();
		if (buttonEventClick != null) buttonEventClick(null);
		Debug.Log ("onEventClick");
	}

    public UILabel labelSearchSpend;

    /// <summary>
    /// Writes caller-formatted text into labelSearchSpend without a null check.
    /// </summary>
    public void setSearchSpend(string searchSpend) 
	{
        labelSearchSpend.text = searchSpend;
	}

    public UISlider sliderPhy;


}
