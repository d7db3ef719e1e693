/*
 * Sign-in menu view with tabbed pages for a daily sign calendar, online rewards, level rewards and
 * exchange. The controller registers a callback for each button through the register methods. Each
 * private handler ignores clicks while isOpenedUI() is false, plays a click or cancel sound,
 * forwards the argument and logs. updateSignList builds the calendar cells once from the
 * signinItem prefab, and updateSignItem then fills them one at a time by child index, so the list
 * must be built before any cell is filled. getHeroHead, getEquipHead and getBagIcon read the first
 * node of the cache lists kept by the base class.
 */
using System;
using ui;
using UnityEngine;
using utils;

public class UISigninMenu : UIWithDynamicComponent
{
    OnEvent buttonSignClick;
    OnEvent buttonDescClick;
    OnEvent buttonCloseClick;
    OnEvent buttonTabClick;
    OnEvent buttonRewardClick;
    OnEvent buttonOnlineClick;
    OnEvent buttonExchangeClick;
    OnEvent buttonShowRewardClick;
    OnEvent buttonShowLevelRewardClick;
    OnEvent buttonLevelRewardClick;
    OnEvent buttonDailyRewardClick;
    OnEvent buttonGoVipClick;
    OnEvent buttonGoChargeClick;
    OnEvent buttonGoShopClick;
    OnEvent buttonDailyKickClick;

    /// <summary>
    /// Tint put on a cell's background when the cell is unsigned and still needs signing.
    /// </summary>
    readonly static Color RED_SIGN = new Color(0.99215686f, 0.70980394f, 0.70980394f);
    public GameObject signinItem;
    public GameObject onlineItem;
    public GameObject exchangeItem;
    public GameObject rewardItem;
    public GameObject cacheRoot;
    public GameObject resItem;
    public GameObject[] onlineItems;

    public GameObject cacheOnlineRoot;
    public GameObject cacheRewardRoot;
    public UIGrid signGrid;
    public UIGrid onlineGrid;

    public UIPanel root;

    public UILabel LabelSignTimes;

    public UILabel LabelExchange;
    public UILabel LabelGem;
    public UILabel LabelMoney;

    public UILabel LabelSignHint;

    public GameObject[] tabButton;
    public GameObject onlineList;
    public GameObject signinList;
    public GameObject[] rootTab;
    public GameObject OnlineHintLabel;
    public GameObject hintReward;

    public GameObject btnTab;
    public GameObject rootRes;
    public GameObject rootName;
    public GameObject hintLevel;
    public UILabel LabelLevel;
    public UILabel LabelOpenLevel;
    public GameObject btnGetLvReward;
    public GameObject btnCheckLvReward;
    public GameObject rootLevelReward;
    public GameObject rootLevelNextHint;
    public GameObject rootLevelOpenHint;

    public GameObject kickItem;
    public GameObject kickNextItem;
    public GameObject dailyItem;
    public GameObject dailyNextItem;

    public override void open()
    {
        // Both list panels are raised above the menu's root panel, with the sign list at root
        // depth + 3 and the online list at + 2. Each draws over the menu, and the sign list wins
        // where the two overlap.
        UIPanel onlinepanel = onlineList.GetComponent<UIPanel>();
        onlinepanel.depth = root.depth + 2;
        UIPanel signinpanel = signinList.GetComponent<UIPanel>();
        signinpanel.depth = root.depth + 3;
        base.open();
    }

    public override void onOpenComplete()
    {
        base.onOpenComplete();
    }

    public override void onCloseComplete()
    {
        base.onCloseComplete();
        // After the base close finishes, asks the introduction manager to refresh for the main
        // scene.
        model.GameManager.getInstance().introductionManager.UpdateIntro(MivoTixClient.main.NMainSceneIniter.MAIN_SCENE);
    }
    public GameObject getHeroHead()
    {
        // Requires cache[0] to exist and hold at least one node.
        return cache[0].First.Value;
        
    }
    public GameObject getEquipHead()
    {
        // Requires cache[1] to exist and hold at least one node.
        return cache[1].First.Value;
    }

    public GameObject getBagIcon()
    {

        // Returns null when the bag cache list is absent or empty, instead of reading a first
        // node.
        if (cache[2] == null || cache[2].First == null)
        {
            return null;
        }
        return cache[2].First.Value;
    }
    public void registerDailyKickClick(OnEvent buttonDailyKickClick)
    {
        this.buttonDailyKickClick = buttonDailyKickClick;
    }
    public void registerGoShopClick(OnEvent buttonGoShopClick)
    {
        this.buttonGoShopClick = buttonGoShopClick;
    }
    public void registerDailyRewardClick(OnEvent buttonDailyRewardClick)
    {
        this.buttonDailyRewardClick = buttonDailyRewardClick;
    }
    public void registerGoVipClick(OnEvent buttonGoVipClick)
    {
        this.buttonGoVipClick = buttonGoVipClick;
    }
    public void registerGoChargeClick(OnEvent buttonGoChargeClick)
    {
        this.buttonGoChargeClick = buttonGoChargeClick;
    }
    public void registerShowLevelRewardClick(OnEvent buttonShowLevelRewardClick)
    {
        this.buttonShowLevelRewardClick = buttonShowLevelRewardClick;
    }
    public void registerLevelRewardClick(OnEvent buttonLevelRewardClick)
    {
        this.buttonLevelRewardClick = buttonLevelRewardClick;
    }

    public void registerShowRewardClick(OnEvent buttonShowRewardClick)
    {
        this.buttonShowRewardClick = buttonShowRewardClick;
    }

    public void registerExchangeButton(OnEvent buttonExchangeClick)
    {
        this.buttonExchangeClick = buttonExchangeClick;
    }

    public void registerOnlineButton(OnEvent buttonOnlineClick)
    {
        this.buttonOnlineClick = buttonOnlineClick;
    }

    public void registerRewardButton(OnEvent buttonRewardClick)
    {
        this.buttonRewardClick = buttonRewardClick;
    }

    public void registerTabButton(OnEvent buttonTabClick)
    {
        this.buttonTabClick = buttonTabClick;
    }

    public void registerSignButton(OnEvent buttonSignClick)
    {
        this.buttonSignClick = buttonSignClick;
    }

    public void registerDescButton(OnEvent buttonDescClick)
    {
        this.buttonDescClick = buttonDescClick;
    }

    public void registerCloseButton(OnEvent buttonCloseClick)
    {
        this.buttonCloseClick = buttonCloseClick;
    }

    private void onGoShopsClick(object arg)
    {
        // Same guard in every handler: clicks are dropped while isOpenedUI() is false, before any
        // sound or callback runs.
        if (!isOpenedUI())
        {
            return;
        }
        UIButtonTools.onButtonClick();
        if (buttonGoShopClick != null)
        {
            buttonGoShopClick(arg);
        }
        Debug.Log("onGoShopsClick");
    }
    private void onDailyKickClick(object arg)
    {
        if (!isOpenedUI())
        {
            return;
        }
        UIButtonTools.onButtonClick();
        if (buttonDailyKickClick != null)
        {
            buttonDailyKickClick(arg);
        }
        Debug.Log("onDailyKickClick");
    }

    private void onDailyRewardClick(object arg)
    {
        if (!isOpenedUI())
        {
            return;
        }
        UIButtonTools.onButtonClick();
        if (buttonDailyRewardClick != null)
        {
            buttonDailyRewardClick(arg);
        }
        Debug.Log("onDailyRewardClick");
    }
    private void onGoVipClick(object arg)
    {
        if (!isOpenedUI())
        {
            return;
        }
        UIButtonTools.onButtonClick();
        if (buttonGoVipClick != null)
        {
            buttonGoVipClick(arg);
        }
        Debug.Log("onGoVipClick");
    }
    private void onGoChargeClick(object arg)
    {
        if (!isOpenedUI())
        {
            return;
        }
        UIButtonTools.onButtonClick();
        if (buttonGoChargeClick != null)
        {
            buttonGoChargeClick(arg);
        }
        Debug.Log("onGoChargeClick");
    }
    private void onLevelReward(object arg)
    {
        if (!isOpenedUI())
        {
            return;
        }
        UIButtonTools.onButtonClick();
        if (buttonLevelRewardClick != null)
        {
            buttonLevelRewardClick(arg);
        }
        Debug.Log("onLevelReward");
    }
    private void onShowLevelReward(object arg)
    {
        if (!isOpenedUI())
        {
            return;
        }
        UIButtonTools.onButtonClick();
        if (buttonShowLevelRewardClick != null)
        {
            buttonShowLevelRewardClick(arg);
        }
        Debug.Log("onShowLevelReward");
    }
    private void onShowReward(object arg)
    {
        if (!isOpenedUI())
        {
            return;
        }
        UIButtonTools.onButtonClick();
        if (buttonShowRewardClick != null)
        {
            buttonShowRewardClick(arg);
        }
        Debug.Log("onShowReward");
    }
    private void onExchangeClick(object arg)
    {
        if (!isOpenedUI())
        {
            return;
        }
        UIButtonTools.onButtonClick();
        if (buttonExchangeClick != null)
        {
            buttonExchangeClick(arg);
        }
        Debug.Log("onExchangeClick");
    }

    private void onOnlineClick(object arg)
    {
        if (!isOpenedUI())
        {
            return;
        }
        UIButtonTools.onButtonClick();
        if (buttonOnlineClick != null)
        {
            buttonOnlineClick(arg);
        }
        Debug.Log("onOnlineClick");
    }

    private void onRewardClick(object arg)
    {
        if (!isOpenedUI())
        {
            return;
        }
        UIButtonTools.onButtonClick();
        if (buttonRewardClick != null)
        {
            buttonRewardClick(arg);
        }
        Debug.Log("onRewardClick");
    }
    private void onTabClick(object arg)
    {
        if (!isOpenedUI())
        {
            return;
        }
        UIButtonTools.onButtonClick();
        if (buttonTabClick != null)
        {
            buttonTabClick(arg);
        }
        Debug.Log("onTabClick");
    }

    private void onCloseClick(object arg)
    {
        if (!isOpenedUI())
        {
            return;
        }
        // Close plays the cancel sound instead of the click sound and always passes null; the
        // description handler also passes null.
        UIButtonTools.onButtonCancel();
        if (buttonCloseClick != null)
        {
            buttonCloseClick(null);
        }
        Debug.Log("onCloseClick");
    }

    private void onDescClick(object arg)
    {
        if (!isOpenedUI())
        {
            return;
        }
        UIButtonTools.onButtonClick();
        if (buttonDescClick != null)
        {
            buttonDescClick(null);
        }
        Debug.Log("onDescClick");
    }

    private void onSignClick(object arg)
    {

        if (!isOpenedUI())
        {
            return;
        }
        UIButtonTools.onButtonClick();
        if (buttonSignClick != null)
        {
            // Passes the click argument through unchanged, unlike the close and description
            // handlers.
            buttonSignClick(arg);
        }
        Debug.Log("onSignClick");
    }

    public void setSignTimes(string times)
    {
        LabelSignTimes.text = times;
    }

    public void setSignHint(string hint)
    {
        LabelSignHint.text = hint;
    }
    /// <summary>
    /// Writes the same text to both the level label and the open-level label.
    /// </summary>
    public void setLevel(string level)
    {
        LabelLevel.text = level;
        LabelOpenLevel.text = level;
    }
    /// <summary>
    /// Appends total new cells without removing existing ones, so calling it twice doubles the
    /// calendar. Cells are named item0, item1 and so on in creation order, which is the child index
    /// updateSignItem uses.
    /// </summary>
    public void updateSignList(int total)
    {
        for (int i = 0; i < total; i++)
        {
            GameObject item = NGUITools.AddChild(signGrid.gameObject, signinItem);
            item.name = "item" + i; //组件名
        }
        signGrid.repositionNow = true; //gird组件排序重置
    }


    //const var
    protected const int SIGNITEM_IMGOK = 0;
    /// <summary>
    /// Slot indexes into each cell's UIRefrence.objs, so the prefab's reference list must keep this
    /// order; for example, objs[2] is the day-number label.
    /// </summary>
    protected const int SIGNITEM_IMGREWARD = 1;
    protected const int SIGNITEM_LABELNUM = 2;//天数
    protected const int SIGNITEM_LABELSTAR = 3;//星星
    protected const int SIGNITEM_LABELVIPNUM = 4;
    protected const int SIGNITEM_LABELVIP = 5;

    protected const int SIGNITEM_IMGRES = 6;
    protected const int SIGNITEM_IMGBG = 7;

    /// <summary>
    /// Hides tabButton[index] only when rootTab[index] is set and leaves the other buttons as they
    /// are; tabButton must be at least as long as rootTab.
    /// </summary>
    public void closeTab(int index)
    {
        for (var i = 0; i < rootTab.Length; i++)
        {
            if (rootTab[i] == null)
            {
                continue;
            }
            if (i == index)
            {
                tabButton[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// The selected page moves to the origin and is activated. Every other non-null page moves 3000
    /// units up and is deactivated, so an out-of-range index hides them all.
    /// </summary>
    public void showTab(int index)
    {
        for (var i = 0; i < rootTab.Length; i++)
        {
            if (rootTab[i] == null)
            {
                continue;
            }
            if (i == index)//预览此标签
            {
                rootTab[i].transform.localPosition = new Vector3(0, 0, 0);
                rootTab[i].SetActive(true);
            }
            else
            {
                rootTab[i].transform.localPosition = new Vector3(0, 3000, 0);
                rootTab[i].SetActive(false);
            }
        }
    }

    public void updateSignItem(int signIndex, int iconIndex, int star, bool isSign, GameObject icon, string numStr, GameObject efx, int contDay, bool needSign, int vip = 0)
    {
        // Indexes past the built cells are ignored, so updateSignList must already have created at
        // least signIndex + 1 children.
        int childrenCount = signGrid.transform.childCount;
        if (signIndex >= childrenCount)
        {
            return;
        }
        Transform child = signGrid.transform.GetChild(signIndex);

        // A non-positive contDay hides the cell and skips all other setup.
        if (contDay <= 0)
        {
            child.gameObject.SetActive(false);
            return;
        }
        

        child.gameObject.SetActive(true);
        UIButtonMessageWithArg button = child.GetComponent<UIButtonMessageWithArg>();
        // The cell's button carries the continuous day count as text, so contDay 5 becomes "5",
        // and passes it to its click target.
        button.args = contDay + "";
        UIRefrence refer = child.GetComponent<UIRefrence>();

        UILabel signNum = refer.objs[SIGNITEM_LABELNUM].GetComponent<UILabel>();
        signNum.text = numStr;

        UISprite signRes = refer.objs[SIGNITEM_IMGRES].GetComponent<UISprite>();
        // A negative iconIndex clears the resource sprite; otherwise the index picks an entry of
        // MenuData.ResName.
        if (iconIndex >= 0)
        {
            signRes.spriteName = MenuData.ResName[iconIndex];
        }
        else
        {
            signRes.spriteName = string.Empty;
        }

        // Only the first child of the reward slot is removed, which drops the icon placed by an
        // earlier call before a new one is added.
        if (refer.objs[SIGNITEM_IMGREWARD].transform.childCount > 0)
        {
            Transform child2 = refer.objs[SIGNITEM_IMGREWARD].transform.GetChild(0);
            UnityEngine.Object.Destroy(child2.gameObject);
        }

        // A supplied icon takes the reward slot at 0.6 scale and clears the resource sprite, so
        // the two never show together.
        if (icon != null)
        {
            icon.transform.parent = refer.objs[SIGNITEM_IMGREWARD].transform;
            icon.transform.localPosition = Vector3.zero;
            icon.transform.localScale = new Vector3(0.6f, 0.6f, 0.9f);
            signRes.spriteName = string.Empty;
        }

        UILabel label = refer.objs[SIGNITEM_LABELVIPNUM].GetComponent<UILabel>();
        // With vip 0 the VIP marker is hidden, but the number label keeps its old text.
        if (vip > 0)
        {
            label.text = string.Empty + vip;
            refer.objs[SIGNITEM_LABELVIP].SetActive(true);
        }
        else
        {
            refer.objs[SIGNITEM_LABELVIP].SetActive(false);
        }

        UILabel star1 = refer.objs[SIGNITEM_LABELSTAR].GetComponent<UILabel>();
        string temp = string.Empty;
        // One asterisk per star: star 3 gives "***", and zero or a negative value gives an empty
        // label.
        for (int i = 0; i < star; ++i)
        {
            temp += "*";
        }
        star1.text = temp;
        UISprite okimg = refer.objs[SIGNITEM_IMGOK].GetComponent<UISprite>();
        // Unsigned cells are white, with the background tinted RED_SIGN when needSign is true, and
        // show no check mark. Signed cells turn grey and show the check mark unless an effect
        // object is given, in which case the effect takes its place.
        if (!isSign)
        {
            signNum.color = Color.white;
            NGUItools.SpriteChangeToColor(child.gameObject, Color.white);
            if (needSign)
            {
                NGUItools.SpriteChangeToColor(refer.objs[SIGNITEM_IMGBG], RED_SIGN);
            }
            okimg.gameObject.SetActive(false);
        }
        else
        {
            signNum.color = Color.grey;
            NGUItools.SpriteChangeToGrey(child.gameObject);
            if (efx != null)
            {
                okimg.gameObject.SetActive(false);
            }
            else
            {
                okimg.gameObject.SetActive(true);
            }
        }

        // Runs after the grey pass above, so the check mark slot ends up white whatever the cell's
        // state.
        NGUItools.SpriteChangeToColor(refer.objs[SIGNITEM_IMGOK], Color.white);


        // Tells the NGUI widgets under the cell that their parent changed after the reparenting
        // above, so they attach to the right panel.
        NGUITools.MarkParentAsChanged(child.gameObject);
        if (efx != null)
        {
            // The effect is parented last, directly to the cell, at the cell's centre and at unit
            // scale.
            efx.transform.parent = child;
            efx.transform.localPosition = Vector3.zero;
            efx.transform.localScale = Vector3.one;
        }
    
    }

    public void setGemNum(string num)
    {
        LabelGem.text = num;
    }

    public void setMoneyNum(string num)
    {
        LabelMoney.text = num;
    }

    /// <summary>
    /// The flag is inverted: showSignin(true) hides the tab button, the resource root and the name
    /// root, and false shows them.
    /// </summary>
    public void showSignin(bool isShow)
    {
        if (isShow)
        {
            NGUItools.ShowGameObject(btnTab, false);
            NGUItools.ShowGameObject(rootRes, false);
            NGUItools.ShowGameObject(rootName, false);
        }
        else
        {
            NGUItools.ShowGameObject(btnTab, true);
            NGUItools.ShowGameObject(rootRes, true);
            NGUItools.ShowGameObject(rootName, true);
        }
    }
}
