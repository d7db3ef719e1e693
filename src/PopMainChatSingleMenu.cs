/*
 * Shows one player's chat profile card. Callers fill the name, level, description and two button
 * captions through the setters, and setIcon places a pooled hero head under IconPos. Opening
 * pushes root onto UIPopManager's window stack. Closing pops it and hands every head taken from
 * ComponentCache back to the pool. A click is ignored unless the pop-up is open; otherwise it is
 * passed as null to the last handler registered for that button.
 */
using UnityEngine;
using UI;
using System.Collections.Generic;
using ui;
using model.hero;

public class PopMainChatSingleMenu : UIComponent
{

    protected OnEvent buttonCloseClick;
    protected OnEvent buttonChatClick;
    protected OnEvent buttonBlackLiskClick;
    public UIPanel root;
    public UILabel LabelName;
    public UILabel LabelLevel;
    public UILabel LabelDesc;
    public UILabel LabelLeft;
    public UILabel LabelRight;
    public GameObject IconPos;
    /// <summary>
    /// Holds the heads that setIcon took from ComponentCache. Only these go back to the pool on
    /// close, so a head must be recorded here when it is taken.
    /// </summary>
    List<GameObject> heroItemToRecycle = new List<GameObject>();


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
        // Each head's scale is reset and the head is hidden before pooling, so a later Take gets
        // it in a neutral state.
        foreach (GameObject obj in heroItemToRecycle)
        {
            obj.transform.localScale = Vector3.one;
            obj.SetActive(false);
            ui.ComponentCache.GetInstance().Pool<HeroHeadComponent>(obj);
        }
        // The pooled heads are unparented, so IconPos starts empty and the next setIcon takes a
        // fresh head rather than reusing one.
        IconPos.transform.DetachChildren();
        heroItemToRecycle.Clear();
        base.onCloseComplete();
    }

    public void registerBlackListClick(OnEvent buttonBlackLiskClick)
    {
        this.buttonBlackLiskClick = buttonBlackLiskClick;
    }
    public void registerChatClick(OnEvent buttonChatClick)
    {
        this.buttonChatClick = buttonChatClick;
    }
    public void registerCloseClick(OnEvent buttonCloseClick)
    {
        this.buttonCloseClick = buttonCloseClick;
    }

    private void onBlackListClick(object arg)
    {
        if (!isOpenedUI())
        {
            return;
        }
        UIButtonTools.onButtonClick();
        if (buttonBlackLiskClick != null)
        {
            buttonBlackLiskClick(null);
        }
        Debug.Log("onBlackListClick");
    }

    private void onChatClick(object arg)
    {
        if (!isOpenedUI())
        {
            return;
        }
        UIButtonTools.onButtonClick();
        if (buttonChatClick != null)
        {
            buttonChatClick(null);
        }
        Debug.Log("onChatClick");
    }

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

    public void setLeft(string name)
    {
        LabelLeft.text = name;
    }
    
    public void setRight(string name)
    {
        LabelRight.text = name;
    }

    public void setName(string name)
    {
        LabelName.text = name;
    }

    public void setLV(string lv)
    {
        LabelLevel.text = lv;
    }

    public void setDesc(string desc)
    {
        LabelDesc.text = desc;
    }

    public void setIcon(HeroContainer icon)
    {
        HeroHeadComponent parentheadinfo;
        // An existing first child is reused as the head. It was recorded for recycling when it was
        // first taken, so it is not added to the list again.
        if (IconPos.transform.childCount > 0)
        {
            parentheadinfo = IconPos.transform.GetChild(0).gameObject.GetComponent<HeroHeadComponent>();

        }
        else
        {
            parentheadinfo = ui.ComponentCache.GetInstance().Take<HeroHeadComponent>(IconPos, string.Empty);
            heroItemToRecycle.Add(parentheadinfo.gameObject);
        }

        // Only the common background part is asked for when drawing the head.
        List<HeroHeadComponent.HeroHeadPart> args = new List<HeroHeadComponent.HeroHeadPart>();
        args.Add(HeroHeadComponent.HeroHeadPart.commonBG);

        parentheadinfo.setHeadWithArgs(icon, args);

        // Every child under IconPos is unparented, including a reused head, and then only this
        // head is parented back. IconPos therefore holds a single head at the origin with unit
        // scale.
        IconPos.transform.DetachChildren();

        parentheadinfo.transform.parent = this.IconPos.transform;
        parentheadinfo.transform.localPosition = Vector3.zero;
        parentheadinfo.transform.localScale = new Vector3(1f, 1f, 1f);
    }

}
