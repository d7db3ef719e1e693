/*
 * Evolution menu view, showing a hero's tech, aura and passive skills before and after evolving,
 * plus the evolution cost and material cards. Each button handler plays a sound and calls the
 * callback registered through the matching regist method, if one exists. Each skill pair has a
 * source tween and a destination tween that crossfade between the current text and the evolved
 * text. TechTweenReset restores every pair to showing only the current text when the menu finishes
 * closing.
 */
using UnityEngine;
using System.Collections.Generic;
using model;

public class UIHeroEvoMenu : UIComponent {

    protected OnEvent buttonHeroClick;
    protected OnEvent buttonMatClick;
    protected OnEvent buttonConfirmClick;
    protected OnEvent buttonBackClick;
    protected OnEvent buttonShortClick;

    public UILabel labelCost;
    public GameObject[] matPositions;
    public GameObject heroPosition;
    public GameObject evoPosition;
    public UILabel labelTechName;
    public UILabel labelTechCost;
    public UILabel labelTechDesc;
    public UILabel labelAuraName;
    public UILabel labelAuraDesc;
    public UILabel labelPassiveName;
    public UILabel labelPassiveDesc;

    public UILabel labelTechAfterName;
    public UILabel labelTechAfterCost;
    public UILabel labelTechAfterDesc;
    public UILabel labelAuraAfterName;
    public UILabel labelAuraAfterDesc;
    public UILabel labelPassiveAfterName;
    public UILabel labelPassiveAfterDesc;

    public TweenAlpha techSrcTween;
    public TweenAlpha techDstTween;
    public TweenAlpha auraSrcTween;
    public TweenAlpha auraDstTween;
    public TweenAlpha passiveSrcTween;
    public TweenAlpha passiveDstTween;

    public GameObject btnShort;

    /// <summary>
    /// Resets all three crossfades before the base close logic, so the next opening starts with the
    /// current-skill text visible.
    /// </summary>
    public override void onCloseComplete()
    {
        TechTweenReset(techSrcTween, techDstTween);
        TechTweenReset(auraSrcTween, auraDstTween);
        TechTweenReset(passiveSrcTween, passiveDstTween);
        base.onCloseComplete();
    }

    public void registShortClick(OnEvent buttonShortClick)
    {
        this.buttonShortClick = buttonShortClick;
    }

    public void registBackClick(OnEvent buttonBackClick)
    {
        this.buttonBackClick = buttonBackClick;
    }

    public void registHeroClick(OnEvent buttonHeroClick)
    {
        this.buttonHeroClick = buttonHeroClick;
    }

    public void registMatClick(OnEvent buttonMatClick)
    {
        this.buttonMatClick = buttonMatClick;
    }

    public void registConfirmClick(OnEvent buttonConfirmClick)
    {
        this.buttonConfirmClick = buttonConfirmClick;
    }

    void onBackClick()
    {
        UIButtonTools.onButtonCancel();
        if (buttonBackClick != null)
        {
            // The back, short, confirm and hero callbacks always receive null; only the material
            // callback gets the click's argument.
            buttonBackClick(null);
        }
        Debug.Log("onBackClick");
    }

    void onShortClick()
    {
        UIButtonTools.onButtonClick();
        if (buttonShortClick != null)
        {
            buttonShortClick(null);
        }
        Debug.Log("onShortClick");
    }

    void onConfirmClick()
    {
        UIButtonTools.onButtonClick();
        if (buttonConfirmClick != null)
        {
            buttonConfirmClick(null);
        }
        Debug.Log("onConfirmClick");
    }

    void onHeroClick()
    {
        UIButtonTools.onButtonClick();
        if (buttonHeroClick != null)
        {
            buttonHeroClick(null);
        }
        Debug.Log("onHeroClick");
    }
    
    void onMatClick(object arg)
    {
        UIButtonTools.onButtonClick();
        if (buttonMatClick != null)
        {
            buttonMatClick(arg);
        }
        Debug.Log("onMatClick");
    }

    public void setHeroCost(int cost)
    {
        labelCost.text = cost + "";
    }

    public void setTechName(string name)
    {
        labelTechName.text = name;
    }

    public void setTechCost(int cost)
    {
        labelTechCost.text = cost + "";
    }

    /// <summary>
    /// Shows or hides the whole parent of the cost label, not just the label itself.
    /// </summary>
    public void SetTechIconVisible(bool visible)
    {
        labelTechCost.transform.parent.gameObject.SetActive(visible);
    }
    

    public void setTechDesc(string desc)
    {
        labelTechDesc.text = desc;
    }

    public void setAuraName(string name)
    {
        labelAuraName.text = name;
    }

    public void setAuraDesc(string desc)
    {
        labelAuraDesc.text = desc;
    }

    public void setPassiveName(string name)
    {
        labelPassiveName.text = name;
    }

    public void setPassiveDesc(string desc)
    {
        labelPassiveDesc.text = desc;
    }

    public void setTechAfterName(string name)
    {
        labelTechAfterName.text = name;
    }

    public void setTechAfterCost(string cost)
    {
        labelTechAfterCost.text = cost;
    }

    public void setTechAfterDesc(string desc)
    {
        labelTechAfterDesc.text = desc;
    }

    public void setAuraAfterName(string name)
    {
        labelAuraAfterName.text = name;
    }

    public void setAuraAfterDesc(string desc)
    {
        labelAuraAfterDesc.text = desc;
    }

    public void setPassiveAfterName(string name)
    {
        labelPassiveAfterName.text = name;
    }

    public void setPassiveAfterDesc(string desc)
    {
        labelPassiveAfterDesc.text = desc;
    }

    /// <summary>
    /// Uses dst.delay &gt; 1 as a marker for a pair last set up by tweenEnd. In that case the pair
    /// is turned around: dst is set to fade in with no delay but not started, and src is started to
    /// fade out after 2 s. Otherwise, as after TechTweenReset, dst is already set to fade in and is
    /// simply played.
    /// </summary>
    private void tweenStart(TweenAlpha src, TweenAlpha dst)
    {
        if (dst.delay > 1)
        {
            dst.from = 0f;
            dst.to = 1f;
            dst.duration = 1f;
            dst.delay = 0f;
            dst.ResetToBeginning();

            src.from = 1f;
            src.to = 0f;
            src.duration = 1f;
            src.delay = 2f;
            src.ResetToBeginning();
            src.Play();
        }
        else
        {
            dst.Play();
        }
    }

    /// <summary>
    /// The mirror of tweenStart, using src.delay &gt; 0 as its marker. When the pair is in its
    /// reset or tweenStart setup, src is set to fade in but not started, and dst is started to fade
    /// out after 2 s. Otherwise the already-configured src is played.
    /// </summary>
    private void tweenEnd(TweenAlpha src, TweenAlpha dst)
    {
        if (src.delay > 0)
        {
            src.from = 0f;
            src.to = 1f;
            src.duration = 1f;
            src.delay = 0f;
            src.ResetToBeginning();

            dst.from = 1f;
            dst.to = 0f;
            dst.duration = 1f;
            dst.delay = 2f;
            dst.ResetToBeginning();
            dst.Play();
        }
        else
        {
            src.Play();
        }
    }

    /// <summary>
    /// Puts a pair back in its starting setup: dst fades in with no delay, src fades out after 2 s,
    /// and both tweens are disabled. The widget alphas are set directly to 0 and 1, so both objects
    /// must carry a UIWidget.
    /// </summary>
    private void TechTweenReset(TweenAlpha src, TweenAlpha dst)
    {        
        dst.from = 0f;
        dst.to = 1f;
        dst.duration = 1f;
        dst.delay = 0f;
        dst.ResetToBeginning();
        dst.transform.GetComponent<UIWidget>().alpha = 0f;
        dst.enabled = false;

        src.from = 1f;
        src.to = 0f;
        src.duration = 1f;
        src.delay = 2f;
        src.ResetToBeginning();
        src.transform.GetComponent<UIWidget>().alpha = 1f;
        src.enabled = false;
    }

    public void TechTweenSrcOver()
    {
        tweenStart(techSrcTween, techDstTween);
    }

    public void TechTweenOver()
    {
        tweenEnd(techSrcTween, techDstTween);
    }

    public void AuraTweenSrcOver()
    {
        tweenStart(auraSrcTween, auraDstTween);
    }

    public void AuraTweenOver()
    {
        tweenEnd(auraSrcTween, auraDstTween);
    }

    public void PassiveTweenSrcOver()
    {
        tweenStart(passiveSrcTween, passiveDstTween);
    }

    public void PassiveTweenOver()
    {
        tweenEnd(passiveSrcTween, passiveDstTween);
    }

    /// <summary>
    /// Places card i under matPositions[i], so matList must not hold more cards than there are
    /// positions.
    /// </summary>
    public void updateGroup(List<GameObject> matList)
    {
        for (int i = 0; i < matList.Count; i++) 
        {
            GameObject cardObj = matList[i];
            cardObj.transform.parent = matPositions[i].transform.transform;
            // Reparenting through transform.parent keeps the world position and scale, so both are
            // reset to sit the card exactly on its slot.
            cardObj.transform.localPosition=Vector3.zero;
            cardObj.transform.localScale = new Vector3(1, 1, 1);
        }
    }
}
