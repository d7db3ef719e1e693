/*
 * Nickname entry pop-up with an input field and random, confirm and close buttons. Opening pushes
 * root onto UIPopManager and closing pops it. Each click is ignored unless the pop-up is open;
 * otherwise it reaches the registered handler.
 */
using UnityEngine;
using UI;
using ui;

public class PopMainNickNameMenu : UIComponent
{

    protected OnEvent buttonCloseClick;
    protected OnEvent buttonConfirmClick;
    protected OnEvent buttonRandomClick;
    public UIPanel root;
    public UIInput InputName; 



    public override void open()
    {
        UIPopManager.getInstence().pushWindows(root);
        base.open();
    }

    public override void onOpenComplete()
    {

        base.onOpenComplete();
    }

    public override void onCloseComplete()
    {
        UIPopManager.getInstence().popWindows(root);
        base.onCloseComplete();
    }
    public void registerRandomClick(OnEvent buttonRandomClick)
    {
        this.buttonRandomClick = buttonRandomClick;
    }

    public void registerConfirmClick(OnEvent buttonConfirmClick)
    {
        this.buttonConfirmClick = buttonConfirmClick;
    }
    public void registerCloseClick(OnEvent buttonCloseClick)
    {
        this.buttonCloseClick = buttonCloseClick;
    }

    /// <summary>
    /// Handlers get null, not the typed text. InputName is public, so whoever owns the pop-up reads
    /// or sets the name there.
    /// </summary>
    private void onRandomClick(object arg)
    {
        if (!isOpenedUI())
        {
            return;
        }
        UIButtonTools.onButtonClick();
        if (buttonRandomClick != null)
        {
            buttonRandomClick(null);
        }
        Debug.Log("onRandomClick");
    }

    private void onConfirmClick(object arg)
    {
        if (!isOpenedUI())
        {
            return;
        }
        UIButtonTools.onButtonClick();
        if (buttonConfirmClick != null)
        {
            buttonConfirmClick(null);
        }
        Debug.Log("onConfirmClick");
    }

    /// <summary>
    /// Close uses cancel feedback, while random and confirm use click feedback.
    /// </summary>
    private void onCloseClick(object arg)
    {
        if (!isOpenedUI())
        {
            return;
        }
        UIButtonTools.onButtonCancel();
        if (buttonCloseClick != null)
        {
            buttonCloseClick(null);
        }
        Debug.Log("onCloseClick");
    }

    


}
