/*
 * Sell screen that passes close, info, gallery, sell, sort and confirm events on to registered
 * handlers and shows a resource count. Each register method keeps a single handler, replacing the
 * previous one. Each event method calls UIButtonTools, then the handler with null, then logs;
 * close uses onButtonCancel while the rest use onButtonClick.
 */
using UnityEngine;

public class UISellHeroList : UIComponent {
    protected OnEvent buttonConfirmClick = null;
    protected OnEvent buttonCloseClick = null;
    protected OnEvent buttonSortClick = null;
    protected OnEvent buttonGalleryClick = null;
    protected OnEvent buttonSellClick = null;
    protected OnEvent buttonInfoClick = null;
    public UILabel labelRes;
    public GameObject ListPos;
    /// <summary>
    /// A handler may stay unregistered; its event then only calls UIButtonTools and logs.
    /// </summary>
    public void registerCloseClick(OnEvent buttonCloseClick) {
        this.buttonCloseClick = buttonCloseClick;
    }
    public void registerGalleryClick(OnEvent buttonGalleryClick) {
        this.buttonGalleryClick = buttonGalleryClick;
    }
    public void registerInfoClick(OnEvent buttonInfoClick) {
        this.buttonInfoClick = buttonInfoClick;
    }
    public void registerSellClick(OnEvent buttonSellClick) {
        this.buttonSellClick = buttonSellClick;
    }
    public void registerConfirmClick(OnEvent buttonConfirmClick) {
        this.buttonConfirmClick = buttonConfirmClick;
    }
    public void registerSortClick(OnEvent buttonSortClick) {
        this.buttonSortClick = buttonSortClick;
    }

    protected void onCloseClick(object arg) {
        UIButtonTools.onButtonCancel();
        if (buttonCloseClick != null) {
            buttonCloseClick(null);
        }
        Debug.Log("onClosetClick");
    }
    protected void onHeroInfoClick(object arg) {
        UIButtonTools.onButtonClick();
        if (buttonInfoClick != null) {
            buttonInfoClick(null);
        }
        Debug.Log("onHeroInfoClick");
    }
    protected void onHeroGalleryClick(object arg) {
        UIButtonTools.onButtonClick();
        if (buttonGalleryClick != null) {
            buttonGalleryClick(null);
        }
        Debug.Log("onHeroGalleryClick");
    }
    /// <summary>
    /// The argument received is not forwarded; the sell handler always gets null.
    /// </summary>
    protected void onHeroSellClick(object arg) {
        UIButtonTools.onButtonClick();
        if (buttonSellClick != null) {
            buttonSellClick(null);
        }
        Debug.Log("onHeroSellClick");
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
    /// <summary>
    /// Writes the number as decimal text, so 250 becomes "250"; labelRes must be assigned before
    /// this runs.
    /// </summary>
    public void setRes(int resNum) {
        labelRes.text = resNum + string.Empty;
    }
}
