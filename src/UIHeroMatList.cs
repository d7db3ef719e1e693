/*
 * Material list screen that passes close, sort and confirm events on to handlers a controller
 * registers, one handler per event, with a later registration replacing an earlier one. Every
 * handler receives null. Close goes through onButtonCancel and the others through onButtonClick.
 */
using UnityEngine;

public class UIHeroMatList : UIComponent {
    protected OnEvent buttonConfirmClick = null;
    protected OnEvent buttonSortClick = null;
    protected OnEvent buttonCloseClick = null;
    public GameObject confirmBtn;

    public void registerCloseClick(OnEvent buttonCloseClick) {
        this.buttonCloseClick = buttonCloseClick;
    }

    public void registerSortClick(OnEvent buttonSortClick) {
        this.buttonSortClick = buttonSortClick;
    }

    public void registerConfirmClick(OnEvent buttonConfirmClick) {
        this.buttonConfirmClick = buttonConfirmClick;
    }

    /// <summary>
    /// With no handler registered, a click still calls UIButtonTools and logs.
    /// </summary>
    protected void onCloseClick(object arg) {
        UIButtonTools.onButtonCancel();
        if (buttonCloseClick != null) {
            buttonCloseClick(null);
        }
        Debug.Log("onCloseClick");
    }
    protected void onSortClick(object arg) {
        UIButtonTools.onButtonClick();
        if (buttonSortClick != null) {
            buttonSortClick(null);
        }
        Debug.Log("onSortClick");
    }
    protected void onConfirmClick(object arg) {
        UIButtonTools.onButtonClick();
        if (buttonConfirmClick != null) {
            buttonConfirmClick(null);
        }
        Debug.Log("onConfirmClick");
    }
}
