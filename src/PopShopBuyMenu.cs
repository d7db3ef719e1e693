/*
 * Shop purchase pop-up. Setters fill the item's name, description, count and cost labels, and
 * setIcon places a caller-built icon under IconPos. Opening pushes root onto UIPopManager; closing
 * pops it and destroys the icon. Confirm and close are ignored unless the pop-up is open. Confirm
 * passes its argument through, while close passes null.
 */
using UnityEngine;
using UI;
using ui;

public class PopShopBuyMenu : UIComponent
{
    protected OnEvent buttonConfirmClick;
    protected OnEvent buttonCloseClick;

    public UIPanel root;
    public UILabel LabelIconName;
    public UILabel LabelIconDesc;
    public UILabel LabelIconNum;
    public UILabel LabelCost;
    public UISprite SpriteIcon;
    public GameObject NumObj;
    public GameObject IconPos;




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
        if (IconPos.transform.childCount > 0)
        {
            // Destroy is deferred to frame end, so childCount holds during the loop and every
            // child is destroyed. DetachChildren then empties IconPos right away.
            for (int i = 0; i < IconPos.transform.childCount; i++)
                Object.Destroy( IconPos.transform.GetChild(i).gameObject);
        }
        IconPos.transform.DetachChildren();
        base.onCloseComplete();
    }
    public void registerConfirmClick(OnEvent buttonConfirmClick)
    {
        this.buttonConfirmClick = buttonConfirmClick;
    }
    public void registerCloseClick(OnEvent buttonCloseClick)
    {
        this.buttonCloseClick = buttonCloseClick;
    }

    protected void onConfirmClick(object arg)
    {
        if (!isOpenedUI())
        {
            return;
        }
        UIButtonTools.onButtonClick();
        if (buttonConfirmClick != null)
        {
            buttonConfirmClick(arg);
        }
        Debug.Log("onConfirmClick");
    }
    protected void onCloseClick(object arg)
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

    public void setIconName(string name)
    {
        LabelIconName.text = name;
    }

    public void setIconDesc(string desc)
    {
        LabelIconDesc.text = desc;
    }

    public void setIconNum(string num)
    {
        LabelIconNum.text = num;
    }

    public void setCost(string cost)
    {
       LabelCost.text = cost;
    }

    /// <summary>
    /// Clears IconPos the same way close does. A null icon just leaves IconPos empty. Otherwise the
    /// icon is reparented at the origin with unit scale, and the next setIcon or close destroys it.
    /// </summary>
    public void setIcon(GameObject icon)
    {
        if (IconPos.transform.childCount > 0)
        {
            for (int i = 0; i < IconPos.transform.childCount; i++)
                Object.Destroy(IconPos.transform.GetChild(i).gameObject);
        }
        IconPos.transform.DetachChildren();
        if (icon != null)
        {
            icon.transform.parent = this.IconPos.transform;
            icon.transform.localPosition = Vector3.zero;
            icon.transform.localScale = new Vector3(1f, 1f, 1f);
        }
    }
}
