/*
 * Runs the same event menu as UIActiveSPMenu, minus the rank list and rank handler. The tabs cover
 * charge, reward, login and lucky-draw lists. open pushes the root panel to UIPopManager and
 * layers the list panels above it, and onCloseComplete pops that panel again. Presses are
 * forwarded to registered handlers only while the window is open. Login rows are kept and reused
 * between updates, while charge rows are destroyed and rebuilt on every update.
 */
using UnityEngine;
using model;
using ui;

public class UIActiveSPOpenMenu : UIWithDynamicComponent
{
    protected const int SIGNITEM_IMGOK = 0;
    protected const int SIGNITEM_IMGREWARD = 1;
    protected const int SIGNITEM_LABELNUM = 2;
    protected const int SIGNITEM_LABELSTAR = 3;
    protected const int SIGNITEM_LABELVIPNUM = 4;
    protected const int SIGNITEM_LABELVIP = 5;
    protected const int SIGNITEM_IMGRES = 6;
    protected const int SIGNITEM_IMGBG = 7;

    /// <summary>
    /// Each field holds a single handler that the matching register method overwrites.
    /// </summary>
    private OnEvent buttonDescClick;
    private OnEvent buttonCloseClick;
    private OnEvent buttonTabClick;
    private OnEvent buttonRewardClick;
    private OnEvent buttonShowRewardClick;
    private OnEvent buttonChargeClick;
    private OnEvent buttonGachaClick;
    private OnEvent buttonGachaGetClick;
    private OnEvent buttonRuleClick;
    private OnEvent buttonLoginGetClick;

    private static readonly Color RED_SIGN = new Color(0xfd / 255.0f, 0xb5 / 255.0f, 0xb5 / 255.0f);

    public GameObject resItem;
    public GameObject chargeItem;
    public GameObject loginItem;
    public GameObject rewardItem;
    public GameObject cacheRoot;
    public GameObject cacheOnlineRoot;
    public GameObject cacheRewardRoot;
    public UIGrid LuckyGrid;
    public UIGrid LuckyGetGrid;
    public UITable chargeGrid;
    public UITable rewardGrid;
    public UITable loginGrid;

    public UIPanel root;

    /// <summary>
    /// Indexed by openMenu's tab index. Each entry needs a UIRefrence whose objs[0] has a UILabel.
    /// </summary>
    public GameObject[] tabButton;
    public GameObject tabList;
    public GameObject rewardList;
    public GameObject chargeList;
    public GameObject LuckyList;
    public GameObject LuckyGetList;
    public GameObject loginList;
    /// <summary>
    /// One root per tab, indexed by showMenu.
    /// </summary>
    public GameObject[] rootTab;
    private string[] tabName = {"label_on", "label_down"};


    public GameObject ChargeHintLabel;
    public GameObject ChargeResLabel;
    public GameObject hintReward;
    public GameObject btnTab;
    public GameObject rootRule;
    public GameObject rootName;
    public UILabel LabelTitle;
    public UILabel LabelChargeNum;
    public UILabel labelActiveTime;

    public GameObject gachaGetHint;
    public GameObject gachaHint;
    public GameObject btnGacha;
    public GameObject btnGachaGet;
    public GameObject btnLoginGet;
    public GameObject ImgLoginGet;
    public UILabel LabelLoginGet;
    public UILabel LabelLoginContinue;

    public GameObject LuckyRootGacha;
    public GameObject LuckyRootGet;
    public GameObject labelGachaNextHint;
    public GameObject labelCloseActivityHint;
    public UILabel LabelGachaTime;


    public override void open()
    {
        // Must stay paired with popWindows in onCloseComplete on this same root panel.
        UIPopManager.getInstence().pushWindows(this.root);
        // None of these lists are null-checked, so every list field must be assigned, or open
        // throws before base.open runs. Offsets from a root depth of 10 give tab and reward 11,
        // charge 12, and lucky, login and lucky-get 13.
        UIPanel panel = tabList.GetComponent<UIPanel>();
        panel.depth = root.depth + 1;
        

        UIPanel panelD = rewardList.GetComponent<UIPanel>();
        panelD.depth = root.depth + 1;

        UIPanel panelB = chargeList.GetComponent<UIPanel>();
        panelB.depth = root.depth + 2;

        UIPanel panelE = LuckyList.GetComponent<UIPanel>();
        panelE.depth = root.depth + 3;

        UIPanel panelF = loginList.GetComponent<UIPanel>();
        panelF.depth = root.depth + 3;

        UIPanel panelG = LuckyGetList.GetComponent<UIPanel>();
        panelG.depth = root.depth + 3;

        

        base.open();
    }

    public override void onOpenComplete()
    {
        base.onOpenComplete();
    }

    public override void onCloseComplete()
    {
        // Pops the panel pushed in open, runs base cleanup, then refreshes the main scene's
        // introduction state.
        UIPopManager.getInstence().popWindows(this.root);

        base.onCloseComplete();
        GameManager.getInstance().introductionManager.UpdateIntro(MivoTixClient.main.NMainSceneIniter.MAIN_SCENE);
    }

    /// <summary>
    /// Returns the first value from the first list in the inherited cache, or null when that list
    /// or its first node is missing.
    /// </summary>
    public GameObject getBagIcon()
    {
        if (cache[0] == null || cache[0].First == null)
        {
            return null;
        }

        return cache[0].First.Value;
    }

    /// <summary>
    /// Registering a second handler for a button replaces the first. Null disables forwarding.
    /// </summary>
    public void registerChargeClick(OnEvent buttonChargeClick)
    {
        this.buttonChargeClick = buttonChargeClick;
    }
    public void registerGachaClick(OnEvent buttonGachaClick)
    {
        this.buttonGachaClick = buttonGachaClick;
    }
    public void registerGachaGetClick(OnEvent buttonGachaGetClick)
    {
        this.buttonGachaGetClick = buttonGachaGetClick;
    }
    public void registerRuleClick(OnEvent buttonRuleClick)
    {
        this.buttonRuleClick = buttonRuleClick;
    }
    public void registerShowRewardClick(OnEvent buttonShowRewardClick)
    {
        this.buttonShowRewardClick = buttonShowRewardClick;
    }
    public void registerRewardButton(OnEvent buttonRewardClick)
    {
        this.buttonRewardClick = buttonRewardClick;
    }
    public void registerTabButton(OnEvent buttonTabClick)
    {
        this.buttonTabClick = buttonTabClick;
    }
    public void registerDescButton(OnEvent buttonDescClick)
    {
        this.buttonDescClick = buttonDescClick;
    }
    public void registerCloseButton(OnEvent buttonCloseClick)
    {
        this.buttonCloseClick = buttonCloseClick;
    }
    public void registerLoginGetButton(OnEvent buttonLoginGetClick)
    {
        this.buttonLoginGetClick = buttonLoginGetClick;
    }

  
    /// <summary>
    /// Each press handler returns early unless isOpenedUI holds, calls UIButtonTools, and then
    /// passes the press argument to its handler if one is set.
    /// </summary>
    private void onLoginGetClick(object arg)
    {
        if (!this.isOpenedUI())
            return;

        UIButtonTools.onButtonClick();

        if (this.buttonLoginGetClick != null)
        {
            this.buttonLoginGetClick(arg);
        }
        Debug.Log("onLoginGetClick");
    }

    private void onGachaGetClick(object arg)
    {
        if (!this.isOpenedUI())
            return;

        UIButtonTools.onButtonClick();

        if (this.buttonGachaGetClick != null)
        {
            this.buttonGachaGetClick(arg);
        }
        Debug.Log("onGachaGetClick");
    }

    private void onGachaClick(object arg)
    {
        if (!this.isOpenedUI())
            return;

        UIButtonTools.onButtonClick();

        if (this.buttonGachaClick != null)
        {
            this.buttonGachaClick(arg);
        }
        Debug.Log("onGachaClick");
    }

    private void onChargeClick(object arg)
    {
        if (!this.isOpenedUI())
            return;

        UIButtonTools.onButtonClick();

        if (this.buttonChargeClick != null)
        {
            this.buttonChargeClick(arg);
        }
        Debug.Log("onChargeClick");
    }

    private void onRuleClick(object arg)
    {
        if (!this.isOpenedUI())
            return;

        UIButtonTools.onButtonClick();

        if (this.buttonRuleClick != null)
        {
            this.buttonRuleClick(arg);
        }
        Debug.Log("onRuleClick");
    }
    private void onShowReward(object arg)
    {
        if (!this.isOpenedUI())
            return;

        UIButtonTools.onButtonClick();

        if (this.buttonShowRewardClick != null)
        {
            this.buttonShowRewardClick(arg);
        }
        Debug.Log("onShowReward");
    }
    private void onRewardClick(object arg)
    {
        if (!this.isOpenedUI())
            return;

        UIButtonTools.onButtonClick();

        if (this.buttonRewardClick != null)
        {
            this.buttonRewardClick(arg);
        }
        Debug.Log("onRewardClick");
    }

    private void onTabClick(object arg)
    {
        if (!this.isOpenedUI())
            return;

        UIButtonTools.onButtonClick();

        if (this.buttonTabClick != null)
        {
            this.buttonTabClick(arg);
        }
        Debug.Log("onTabClick");
    }

    /// <summary>
    /// Uses onButtonCancel instead of onButtonClick and passes null instead of the press argument.
    /// </summary>
    private void onCloseClick(object arg)
    {
        if (!this.isOpenedUI())
            return;

        UIButtonTools.onButtonCancel();

        if (this.buttonCloseClick != null)
        {
            this.buttonCloseClick(null);
        }
        Debug.Log("onCloseClick");
    }
    /// <summary>
    /// Sends null to its handler regardless of the press argument.
    /// </summary>
    private void onDescClick(object arg)
    {
        if (!this.isOpenedUI())
            return;

        UIButtonTools.onButtonClick();

        if (this.buttonDescClick != null)
        {
            this.buttonDescClick(null);
        }
        Debug.Log("onDescClick");
    }

    /// <summary>
    /// Moves the chosen tab root to local origin and parks all others 3000 units up, keeping them
    /// active. An out-of-range index parks every root.
    /// </summary>
    public void showMenu(int index)
    {

        for (int i = 0; i < rootTab.Length; i++)
        {
            if (i == index)
            {
                rootTab[i].transform.localPosition = Vector3.zero;
            }
            else
            {
                rootTab[i].transform.localPosition = new Vector3(0, 3000, 0);
            }

        }


    }

    /// <summary>
    /// Reuses existing login rows. With 3 rows and count 5, all 3 are activated and 2 copies of
    /// loginItem are added. With 3 rows and count 2, rows 0 and 1 are shown and row 2 is hidden.
    /// </summary>
    public void updateLoginList(int count)
    {

        if (this.loginGrid.transform.childCount < count)
        {
            for (int i = 0; i < this.loginGrid.transform.childCount; i++)
            {

                Transform t = this.loginGrid.transform.GetChild(i);
                t.gameObject.SetActive(true);

            }
            // Computed after the activation loop but before any additions, so it is exactly the
            // number of missing rows.
            int addCount = count - this.loginGrid.transform.childCount;
            for (int i = 0; i < addCount; i++)
            {
                GameObject obj = NGUITools.AddChild(this.loginGrid.gameObject, this.loginItem);
            }
        }
        else
        {
            // Rows are hidden, never destroyed, so the grid keeps the largest row count ever
            // requested.
            for (int i = 0; i < this.loginGrid.transform.childCount; i++)
            {

                Transform t = this.loginGrid.transform.GetChild(i);
                if (i < count)
                {
                    t.gameObject.SetActive(true);
                }
                else
                {
                    t.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Unlike updateLoginList, clears all rows first, so each call rebuilds count chargeItem copies
    /// from scratch.
    /// </summary>
    public void updateChargeList(int count)
    {
        if ((this.chargeGrid.transform).childCount > 0)
        {
            // Destroy is deferred, so childCount stays fixed during this loop. DetachChildren then
            // drops it to 0 right away, so the code below builds count new rows.
            for (int i = 0; i < chargeGrid.transform.childCount; i++)
            {
                Transform t = chargeGrid.transform.GetChild(i);
                GameObject.Destroy(t.gameObject);
            }
            chargeGrid.transform.DetachChildren();
        }

        if (this.chargeGrid.transform.childCount < count)
        {
            for (int i = 0; i < this.chargeGrid.transform.childCount; i++)
            {

                Transform t = this.chargeGrid.transform.GetChild(i);
                t.gameObject.SetActive(true);

            }
            int addCount = count - this.chargeGrid.transform.childCount;
            for (int i = 0; i < addCount; i++)
            {
                GameObject obj = NGUITools.AddChild(this.chargeGrid.gameObject, this.chargeItem);
            }
        }
        else
        {
            for (int i = 0; i < this.chargeGrid.transform.childCount; i++)
            {

                Transform t = this.chargeGrid.transform.GetChild(i);
                if (i < count)
                {
                    t.gameObject.SetActive(true);
                }
                else
                {
                    t.gameObject.SetActive(false);
                }
            }
        }
    }
    /// <summary>
    /// Each setter writes text unchanged into a label that must already be assigned.
    /// </summary>
    public void setTitle(string title)
    {
        this.LabelTitle.text = title;
    }
    public void setChargeNum(string num)
    {
        this.LabelChargeNum.text = num;
    }

    public void setActiveTime(string activeTime)
    {
        labelActiveTime.text = activeTime;
    }
    public void setLoginGetTxt(string title)
    {
        this.LabelLoginGet.text = title;
    }
    public void setLoginContinuetTxt(string day)
    {
        this.LabelLoginContinue.text = day;
    }
    public void setGachaGetTimeTxt(string time)
    {

        this.LabelGachaTime.text = time;
    }
    /// <summary>
    /// Writes name into the UILabel at objs[0] on tab button index's UIRefrence. index must lie
    /// within tabButton.
    /// </summary>
    public void openMenu(int index, bool isOpen, string name)
    {
        UIRefrence refScript = tabButton[index].GetComponent<UIRefrence>();
        refScript.objs[0].GetComponent<UILabel>().text = name;

    }
}
