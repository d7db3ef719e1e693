/*
 * Shows a guild boss screen and forwards its buttons to callbacks. The owner registers one
 * callback per button through the regist methods, and pushes display values through the set
 * methods, which write straight into the inspector-assigned labels, slider and star label. Each
 * button handler plays the shared button feedback, calls its stored callback if one exists, passes
 * the click argument along, and logs the event. Each button has a single callback slot, so
 * registering again replaces the earlier handler. The setters work whether or not any callback has
 * been registered.
 */
using UnityEngine;

public class UIGuildBossMainMenu : UIComponent
{
    /// <summary>
    /// There is one stored callback per button. Each stays null until its regist method is called,
    /// and the handlers below skip a null one without error.
    /// </summary>
    protected OnEvent buttonGuildBossClick;
    protected OnEvent buttonLookClick;
    protected OnEvent buttonGoClick;
    protected OnEvent buttonAttackClick;
    protected OnEvent buttonCDClick;
    protected OnEvent buttonTabClick;
    protected OnEvent buttonBackClick;
    protected OnEvent buttonLeftClick;
    protected OnEvent buttonRightClick;

    public UILabel labelName;
    public UILabel labelDesc;
    public UILabel labelStar;
    public UILabel labelLevel;
    public UILabel labelHP;
    public UILabel labelRemain;
    public UILabel labelCDCost;
    public UILabel labelRemainTime;
    public UILabel labelRemainTimeHint;
    public UILabel labelHint;
    public UILabel labelSelectCost;
    public UILabel labelFastTime;
    public UISprite imgRes;
    public UISlider sliderHP;
    public GameObject posHero;
    public GameObject rootAll;
    public GameObject rootHint;
    public GameObject rootBattle;
    public GameObject rootSelect;
    public GameObject rootCD;
    public GameObject rootAttack;
    public GameObject btnGo;
    public GameObject btnAttack;
    public GameObject btnCD;
    public GameObject fastTime;
    public GameObject rootSelectRes;
    public GameObject rootSelectRemain;
    public GameObject[] tabButton;
    public UIRewardsList rewardList;

    /// <summary>
    /// Each regist method overwrites its single slot instead of adding to it, so only the last
    /// handler registered for a button is called. Passing null makes that button do nothing beyond
    /// the feedback and the log.
    /// </summary>
    public void registCloseClick(OnEvent buttonBackClick)
    {
        this.buttonBackClick = buttonBackClick;
    }
    public void registGolick(OnEvent buttonGoClick)
    {
        this.buttonGoClick = buttonGoClick;
    }
    public void registTablick(OnEvent buttonTabClick)
    {
        this.buttonTabClick = buttonTabClick;
    }
    public void registLeftClick(OnEvent buttonLeftClick)
    {
        this.buttonLeftClick = buttonLeftClick;
    }
    public void registRightClick(OnEvent buttonRightClick)
    {
        this.buttonRightClick = buttonRightClick;
    }
    public void registGuildBossClick(OnEvent buttonGuildBossClick)
    {
        this.buttonGuildBossClick = buttonGuildBossClick;
    }
    public void registLookClick(OnEvent buttonLookClick)
    {
        this.buttonLookClick = buttonLookClick;
    }
    public void registAttackClick(OnEvent buttonAttackClick)
    {
        this.buttonAttackClick = buttonAttackClick;
    }
    public void registCDClick(OnEvent buttonCDClick)
    {
        this.buttonCDClick = buttonCDClick;
    }
    public void setName(string name)
    {
        labelName.text = name;
    }
    public void setDesc(string desc)
    {
        labelDesc.text = desc;
    }
    /// <summary>
    /// Builds one asterisk per star by repeated concatenation, so 3 gives "***". A count of zero or
    /// below leaves the label empty.
    /// </summary>
    public void setStar(int num)
    {
        string builder = string.Empty;
        for (int i = 0; i < num; i++)
        {
            builder += "*";
        }
        labelStar.text = builder;
    }
    public void setLevel(string level)
    {
        labelLevel.text = level;
    }

    /// <summary>
    /// percent is a fraction. The slider takes it unchanged, while the label multiplies it by 100,
    /// so 0.25 shows a quarter-full bar and "25%". The float uses default string conversion with no
    /// rounding, so uneven fractions can show several decimals.
    /// </summary>
    public void setHP(float percent)
    {
        sliderHP.value = percent;
        labelHP.text = (percent * 100f) + "%";
    }
    public void setRemain(string remain)
    {
        labelRemain.text = remain;
    }
    public void setCDCost(string cost)
    {
        labelCDCost.text = cost;
    }
    public void setSelectCost(string cost)
    {
        labelSelectCost.text = cost;
    }
    public void setRemainTime(string time)
    {
        labelRemainTime.text = time;
    }
    public void setFastTime(string time)
    {
        labelFastTime.text = time;
    }
    public void setRemainTimeHint(string hint)
    {
        labelRemainTimeHint.text = hint;
    }
    /// <summary>
    /// Close uses the cancel feedback instead of the click feedback. It takes no argument, so it
    /// always passes null to its callback.
    /// </summary>
    void onCloseClick()
    {
        UIButtonTools.onButtonCancel();
        if (buttonBackClick != null)
        {
            buttonBackClick(null);
        }
        Debug.Log("onCloseClick");
    }
    /// <summary>
    /// Forwards whatever argument the click source supplied, unchanged. The log line runs even when
    /// no callback is registered, and the remaining handlers below follow the same order of
    /// feedback, null check, call and log.
    /// </summary>
    void onLeftClick(object arg)
    {
        UIButtonTools.onButtonClick();
        if (buttonLeftClick != null)
        {
            buttonLeftClick(arg);
        }
        Debug.Log("onLeftClick");
    }
    void onRightClick(object arg)
    {
        UIButtonTools.onButtonClick();
        if (buttonRightClick != null)
        {
            buttonRightClick(arg);
        }

        Debug.Log("onRightClick");
    }
    void onTabClick(object arg)
    {
        UIButtonTools.onButtonClick();
        if (buttonTabClick != null)
        {
            buttonTabClick(arg);
        }

        Debug.Log("onTabClick");
    }
    void onGuildBossClick(object arg)
    {
        UIButtonTools.onButtonClick();
        if (buttonGuildBossClick != null)
        {
            buttonGuildBossClick(arg);
        }

        Debug.Log("onGuildBossClick");
    }
    void onLookClick(object arg)
    {
        UIButtonTools.onButtonClick();
        if (buttonLookClick != null)
        {
            buttonLookClick(arg);
        }

        Debug.Log("onLookClick");
    }
    void onAttackClick(object arg)
    {
        UIButtonTools.onButtonClick();
        if (buttonAttackClick != null)
        {
            buttonAttackClick(arg);
        }

        Debug.Log("onAttackClick");
    }
    void onCDClick(object arg)
    {
        UIButtonTools.onButtonClick();
        if (buttonCDClick != null)
        {
            buttonCDClick(arg);
        }

        Debug.Log("onCDClick");
    }
    void onGoClick(object arg)
    {
        UIButtonTools.onButtonClick();
        if (buttonGoClick != null)
        {
            buttonGoClick(arg);
        }

        Debug.Log("onGoClick");
    }
}
