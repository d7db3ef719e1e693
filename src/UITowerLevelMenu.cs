/*
 * Tower level screen that shows hint text, a hint name, the remaining resets and the difficulty.
 * It forwards the close, rule, reset, shop, level, box and hint press and release events to
 * callbacks a controller registers. Level and box clicks pass their argument through, so the
 * controller can tell which entry was hit. Close, reset and shop send null, and rule forwards its
 * argument without a sound. Hint press and release go to separate callbacks, which gives the
 * controller both ends of a hold.
 */
using System;
using UnityEngine;


public class UITowerLevelMenu : UIComponent
{
    int index = 0;

    public GameObject cacheRoot;

    public UIGrid gridRoot;
    public UICenterOnChildNext centerRoot;

    public UIPanel root;

    public GameObject HintLabel;
    public GameObject HintLabelName;
    protected OnEvent buttonCloseClick;
    protected OnEvent buttonRuleClick;
    protected OnEvent buttonResetClick;
    protected OnEvent buttonShopClick;
    protected OnEvent buttonLevelClick;
    protected OnEvent buttonBoxClick;
    protected OnEvent buttonHintPress;
    protected OnEvent buttonHintRelease;

    //const var

    public GameObject listItem;
    protected static int LISTITEM_IMG = 0;
    protected static int LISTITEM_LABEL = 1;

    //UILabel
    public UILabel labelResetNum;
    public UILabel labelCondition;
    public UILabel labelDifficulty;

    public UISprite ImgCondition;
    public GameObject ThemeItem;

    //method
    public void setHint(string hint)
    {
        // Reads the UILabel from HintLabel on every call; setHintName below does the same with
        // HintLabelName, so both objects must carry a UILabel.
        HintLabel.GetComponent<UILabel>().text = hint;
    }
    public void setHintName(string name)
    {
        HintLabelName.GetComponent<UILabel>().text = name;
    }
    public void setRemainTimes(String times)
    {
        labelResetNum.text = times;
    }

    public void setDifficulty(String difficulty)
    {
        labelDifficulty.text = difficulty;
    }

    /// <summary>
    /// Registering again replaces the earlier callback; press and release are stored separately, so
    /// both must be registered for the controller to see a whole hold.
    /// </summary>
    public void registHintPressClick(OnEvent buttonHintPress)
    {
        this.buttonHintPress = buttonHintPress;
    }

    public void registHintReleaseClick(OnEvent buttonHintRelease)
    {
        this.buttonHintRelease = buttonHintRelease;
    }
    public void registRuleClick(OnEvent buttonRuleClick)
    {
        this.buttonRuleClick = buttonRuleClick;
    }
    public void registBoxClick(OnEvent buttonBoxClick)
    {
        this.buttonBoxClick = buttonBoxClick;
    }
    public void registLevelClick(OnEvent buttonLevelClick)
    {
        this.buttonLevelClick = buttonLevelClick;
    }
    public void registResetClick(OnEvent buttonResetClick)
    {
        this.buttonResetClick = buttonResetClick;
    }
    public void registCloseClick(OnEvent buttonCloseClick)
    {
        this.buttonCloseClick = buttonCloseClick;
    }

    public void registShopClick(OnEvent buttonShopClick)
    {
        this.buttonShopClick = buttonShopClick;
    }

    private void onCloseClick(object arg)
    {
        UIButtonTools.onButtonCancel();
        if (buttonCloseClick != null)
        {
            buttonCloseClick(null);
        }
        Debug.Log("onCloseClick");
    }
    private void onHintDetailPress(object arg)
    {
        // Both hint handlers play the cancel sound rather than the click sound, and both send
        // null.
        UIButtonTools.onButtonCancel();
        if (buttonHintPress != null)
        {
            buttonHintPress(null);
        }
        Debug.Log("onHintDetailPress");
    }
    private void onHintDetailRelease(object arg)
    {
        UIButtonTools.onButtonCancel();
        if (buttonHintRelease != null)
        {
            buttonHintRelease(null);
        }
        Debug.Log("onHintDetailRelease");
    }
    private void onRuleClick(object arg)
    {
        // Rule plays no sound and passes the argument through unchanged.
        if (buttonRuleClick != null)
        {
            buttonRuleClick(arg);
        }
        Debug.Log("onRuleClick");
    }

    private void onResetClick(object arg)
    {
        UIButtonTools.onButtonClick();
        if (buttonResetClick != null)
        {
            buttonResetClick(null);
        }
        Debug.Log("onResetClick");
    }

    private void onLevelClick(object arg)
    {
        // Level and box are the only handlers here that play the click sound and also pass the
        // click argument through.
        UIButtonTools.onButtonClick();
        if (buttonLevelClick != null)
        {
            buttonLevelClick(arg);
        }
        Debug.Log("onLevelClick");
    }
    private void onBoxClick(object arg)
    {
        UIButtonTools.onButtonClick();
        if (buttonBoxClick != null)
        {
            buttonBoxClick(arg);
        }
        Debug.Log("onBoxClick");
    }

    private void onShopClick(object arg)
    {
        UIButtonTools.onButtonClick();
        if (buttonShopClick != null)
        {
            buttonShopClick(null);
        }
        Debug.Log("onShopClick");
    }
}
