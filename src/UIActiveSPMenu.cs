/*
 * Drives an event menu window whose tabs are root objects swapped in and out by position, with
 * charge and login reward lists rebuilt from prefab copies. open registers the root panel with
 * UIPopManager and stacks each list panel just above it, and onCloseComplete pops that same panel,
 * so the two must stay paired. Button presses reach the private on...Click methods, which drop
 * input while the window is not open and forward to whatever handler the caller stored through the
 * matching register method. The setters write strings straight into labels, so callers pass
 * already formatted text.
 */
using UnityEngine;
using model;
using ui;

public class UIActiveSPMenu : UIWithDynamicComponent
{
    protected const int SIGNITEM_IMGOK           = 0;
    protected const int SIGNITEM_IMGREWARD      = 1;
    protected const int SIGNITEM_LABELNUM      = 2;
    protected const int SIGNITEM_LABELSTAR      = 3;
    protected const int SIGNITEM_LABELVIPNUM   = 4;
    protected const int SIGNITEM_LABELVIP       = 5;
    protected const int SIGNITEM_IMGRES         = 6;
    protected const int SIGNITEM_IMGBG          = 7;

    /// <summary>
    /// Each handler field holds at most one delegate. Registering again replaces it, and nothing
    /// here clears them on close.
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
    private OnEvent buttonRankClick;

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
    /// Indexed by the same tab index openMenu takes. Each entry needs a UIRefrence component whose
    /// objs[0] carries a UILabel.
    /// </summary>
    public GameObject[] tabButton;
    public GameObject tabList;
    public GameObject rewardList;
    public GameObject chargeList;
    public GameObject LuckyList;
    public GameObject LuckyGetList;
    public GameObject loginList;
    public GameObject rankList;
    /// <summary>
    /// One root per tab. showMenu and getMenuRoot both index this array by tab number.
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

    public GameObject luckyCenter;


    public override void open()
    {
        // Paired with popWindows in onCloseComplete. The same root panel must be pushed and
        // popped.
        UIPopManager.getInstence().pushWindows(this.root);

        // Every list is optional here and is skipped when unassigned. The offsets lift list panels
        // above root in NGUI draw order. For example, root depth 10 gives the tab and reward lists
        // 11, charge and rank 12, and lucky, login and lucky-get 13. Lists with the same offset
        // share a depth.
        if (tabList != null)
        {
            UIPanel panel = tabList.GetComponent<UIPanel>();
            panel.depth = root.depth + 1;
        }



        if (rewardList != null)
        {
            UIPanel panelD = rewardList.GetComponent<UIPanel>();
            panelD.depth = root.depth + 1;
        }



        if (chargeList != null)
        {
            UIPanel panelB = chargeList.GetComponent<UIPanel>();
            panelB.depth = root.depth + 2;
        }



        if (LuckyList != null)
        {
            UIPanel panelE = LuckyList.GetComponent<UIPanel>();
            panelE.depth = root.depth + 3;
        }

        if (loginList != null)
        {
            UIPanel panelF = loginList.GetComponent<UIPanel>();
            panelF.depth = root.depth + 3;
        }


        if (LuckyGetList != null)
        {
            UIPanel panelF = LuckyGetList.GetComponent<UIPanel>();
            panelF.depth = root.depth + 3;
        }

        if (rankList != null)
        {
            UIPanel panelD = rankList.GetComponent<UIPanel>();
            panelD.depth = root.depth + 2;
        }

        // Depths are assigned before base.open, so they are already set when the base open logic
        // runs.
        base.open();
    }

    public override void onOpenComplete()
    {
        base.onOpenComplete();
    }

    public override void onCloseComplete()
    {
        // Undoes the push from open. Base cleanup runs next, and then the main scene's
        // introduction state is refreshed through UpdateIntro.
        UIPopManager.getInstence().popWindows(this.root);

        base.onCloseComplete();
        GameManager.getInstance().introductionManager.UpdateIntro(MivoTixClient.main.NMainSceneIniter.MAIN_SCENE);
    }

    /// <summary>
    /// Returns the first node's value from the first list in the inherited cache. It returns null
    /// when that list or its first node is missing, so callers must handle null.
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
    /// Each register method stores one handler and overwrites any earlier one. Passing null turns
    /// off forwarding for that button.
    /// </summary>
    public void registerRankClick(OnEvent buttonRankClick)
    {
        this.buttonRankClick = buttonRankClick;
    }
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
    /// Every press handler follows one pattern. It returns early unless isOpenedUI holds, calls
    /// UIButtonTools, then passes the press argument to the registered handler. A missing handler
    /// only skips the call; the log line still runs.
    /// </summary>
    private void onQueryRankClick(object arg)
    {
        if (!this.isOpenedUI())
            return;

        UIButtonTools.onButtonClick();

        if (this.buttonRankClick != null)
        {
            this.buttonRankClick(arg);
        }
        Debug.Log("onQueryRankClick");
    }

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
    /// Close differs from the other handlers. It calls onButtonCancel instead of onButtonClick and
    /// sends null rather than the press argument.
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
    /// Like close, it hands null to its handler whatever the press argument was.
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
    /// Places the chosen tab root at local origin and parks every other root 3000 units up instead
    /// of deactivating it. For example, index 1 with three roots leaves roots 0 and 2 at (0, 3000,
    /// 0). An index outside the array parks all of them.
    /// </summary>
    public void showMenu(int index)
    {

        for (int i = 0; i < rootTab.Length;i++ )
        {
            if (i == index)
            {
                rootTab[i].transform.localPosition = Vector3.zero ;
            }
            else
            {
                rootTab[i].transform.localPosition = new Vector3(0, 3000, 0);
            }
           
        }

      
    }
    /// <summary>
    /// Returns rootTab[index], or null when index is negative or past the end, rather than
    /// throwing.
    /// </summary>
    public GameObject getMenuRoot(int index)
    {
        for (int i = 0; i < rootTab.Length; i++)
        {
            if (i == index)
            {
                return rootTab[i];
            }
        }
        return null;
    }
    

    /// <summary>
    /// Sets the login list to count rows built from loginItem. Existing rows are cleared first, so
    /// every call produces fresh copies.
    /// </summary>
    public void updateLoginList(int count)
    {
        if ((this.loginGrid.transform).childCount > 0)
        {
            for (int i = 0; i < loginGrid.transform.childCount;i++ )
            {
                Transform t = loginGrid.transform.GetChild(i);
                // Destroy only takes effect later in the frame. That keeps childCount fixed while
                // this loop runs, so every GetChild index stays valid.
                GameObject.Destroy(t.gameObject);
            }
            // DetachChildren unparents the pending-destroy rows at once, so childCount reads 0
            // from here on. The next branch therefore adds count new copies: count 4 builds four
            // rows, and count 0 leaves the grid empty.
            loginGrid.transform.DetachChildren();
        }

        if (this.loginGrid.transform.childCount < count)
        {
            for (int i = 0; i < this.loginGrid.transform.childCount; i++)
            {

                Transform t = this.loginGrid.transform.GetChild(i);
                t.gameObject.SetActive(true);
                
            }
            // Only the shortfall is created. With zero children left after the clear, this equals
            // count.
            int addCount = count - this.loginGrid.transform.childCount;
            for (int i = 0; i < addCount; i++)
            {
                GameObject obj = NGUITools.AddChild(this.loginGrid.gameObject, this.loginItem);
            }
        }
        else
        {
            // After the clear above, this branch runs only when count is 0 or less, and it then
            // has no children to visit.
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
    /// Follows the same clear-then-build steps as updateLoginList, using chargeItem copies under
    /// chargeGrid.
    /// </summary>
    public void updateChargeList(int count)
    {
        if ((this.chargeGrid.transform).childCount > 0)
        {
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
    /// The label setters assign text unchanged. The target label field must be assigned, or the
    /// call throws a NullReferenceException.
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
    /// Shows or hides tab button index and writes name into the UILabel at objs[0] of its
    /// UIRefrence. The label is updated even when the button is hidden. index must be inside
    /// tabButton.
    /// </summary>
    public void openMenu(int index, bool isOpen,string name)
    {
        tabButton[index].SetActive(isOpen);
       
        UIRefrence refScript = tabButton[index].GetComponent<UIRefrence>();
        refScript.objs[0].GetComponent<UILabel>().text = name;

    }
}
