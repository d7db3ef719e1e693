/*
 * Shows a reward notice: setRewardGet fills the label. Root is pushed onto UIPopManager once
 * opening completes and popped on close, and the close button calls the registered handler with
 * null.
 */
using UnityEngine;
using UI;
using ui;

public class PopMainGetRewardMenu : UIComponent
{

    protected OnEvent buttonCloseClick;
    public UIPanel root;
    public UILabel LabelRewardGet;
    public UISprite ResIcon;



    public override void onOpenComplete()
    {
        UIPopManager.getInstence().pushWindows(root);
       
        base.onOpenComplete();

    }

    public override void onCloseComplete()
    {
        UIPopManager.getInstence().popWindows(root);
        base.onCloseComplete();
    }
    public void registerCloseClick(OnEvent buttonCloseClick)
    {
        this.buttonCloseClick = buttonCloseClick;
    }

    /// <summary>
    /// There is no isOpenedUI check here, so the click reaches the handler whenever this method is
    /// invoked.
    /// </summary>
    private void onCloseClick(object arg)
    {
        UIButtonTools.onButtonCancel();
        if (buttonCloseClick != null)
        {
            buttonCloseClick(null);
        }
        Debug.Log("onCloseClick");
    }

    public void setRewardGet(string reward)
    {
        LabelRewardGet.text = reward;
    }
}
