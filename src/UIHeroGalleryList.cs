/*
 * Hero gallery screen that passes its button events on to handlers a controller registers. Each
 * register method stores one handler, replacing any earlier one. Each event method calls
 * UIButtonTools, then the handler if one is set, then logs. Only the fragment, chips and tab
 * events pass their argument on; the others always pass null. The screen also blanks its labels on
 * open, fills them through setNum and setRes, and marks the selected tab by sprite name.
 */
using UnityEngine;

public class UIHeroGalleryList : UIComponent {
    protected OnEvent buttonCloseClick = null;
    protected OnEvent buttonSortClick = null;
    protected OnEvent buttonItemClick = null;
    protected OnEvent buttonConfirmClick = null;
    protected OnEvent buttonTabClick = null;
    protected OnEvent buttonGalleryClick = null;
    protected OnEvent buttonSellClick = null;
    protected OnEvent buttonInfoClick = null;
    protected OnEvent buttonFusionClick = null;
    protected OnEvent buttonFragmentClick = null;
    protected OnEvent buttonChipsClick = null;
    public UILabel LabelNum;
    public UILabel labelRes;
    public GameObject rootSell;
    public GameObject[] tabButton;
    public GameObject confirmBtn;
    public GameObject btnSell;
    public GameObject btnBack;
    public GameObject btnGal;
    public GameObject rootFus;
    public GameObject btnFus;
    public GameObject btnChips;
    public GameObject btnSort;
    /// <summary>
    /// Index 1 is the sprite for the selected tab and index 0 the sprite for all others, as showTab
    /// uses them.
    /// </summary>
    string[] tabName = new string[]{
        "biaoqian2",
        "biaoqian1"
    };

    /// <summary>
    /// Labels are blanked before the base completes the opening, so they stay empty until setNum or
    /// setRes runs.
    /// </summary>
    public override void onOpenComplete() {
         
        if (LabelNum != null) {
            LabelNum.text = string.Empty;
        }
         
        if (labelRes != null) {
            labelRes.text = string.Empty;
        }
        base.onOpenComplete();
    }

    /// <summary>
    /// With no confirmBtn assigned this does nothing.
    /// </summary>
    public void setConfirmEnable(bool isEnable) {
        if (confirmBtn != null) {
            confirmBtn.SetActive(isEnable);
        }
    }
    public void registerChipsClick(OnEvent buttonChipsClick) {
        this.buttonChipsClick = buttonChipsClick;
    }

    public void registerFragmentClick(OnEvent buttonFragClick) {
        this.buttonFragmentClick = buttonFragClick;
    }

    public void registerFusionClick(OnEvent buttonFusionClick) {
        this.buttonFusionClick = buttonFusionClick;
    }

    public void registerConfirmClick(OnEvent buttonConfirmClick) {
        this.buttonConfirmClick = buttonConfirmClick;
    }

    public void registerCloseClick(OnEvent buttonCloseClick) {
        this.buttonCloseClick = buttonCloseClick;
    }

    public void registerGalleryClick(OnEvent buttonGalleryClick) {
        this.buttonGalleryClick = buttonGalleryClick;
    }
    public void registerInfoClick(OnEvent buttonInfoClick) {
        this.buttonInfoClick = buttonInfoClick;
    }

    public void registerSellClick(OnEvent buttonSellClick) {
        this.buttonSellClick = buttonSellClick;
    }

    public void registerSortClick(OnEvent buttonSortClick) {
        this.buttonSortClick = buttonSortClick;
    }
    public void registerItemClick(OnEvent buttonItemClick) {
        this.buttonItemClick = buttonItemClick;
    }
    /// <summary>
    /// Stores the handler that onTabClick calls with the argument it received.
    /// </summary>
    public void registerTabButton(OnEvent buttonTabClick) {
        this.buttonTabClick = buttonTabClick;
    }

    /// <summary>
    /// Passes its argument through unchanged, unlike most event methods here.
    /// </summary>
    protected void onFragmentClick(object arg) {
        UIButtonTools.onButtonClick();
        if (buttonFragmentClick != null) {
            buttonFragmentClick(arg);
        }
        Debug.Log("onFragmentClick");
    }
    /// <summary>
    /// The introduction manager is told of this click with ON_FRAGMENTCLICK even when no chips
    /// handler is registered.
    /// </summary>
    protected void onHeroChipsClick(object arg) {
        UIButtonTools.onButtonClick();
        if (buttonChipsClick != null) {
            buttonChipsClick(arg);
        }
        model.GameManager.getInstance().introductionManager.UpdateIntro(COTK.IntroImpl.IntroductionConstants.ON_FRAGMENTCLICK);
        Debug.Log("onHeroChipsClick");
    }
    protected void onFusionClick(object arg) {
        UIButtonTools.onButtonClick();
        if (buttonFusionClick != null) {
            buttonFusionClick(null);
        }
        Debug.Log("onFusionClick");
    }
    protected void onConfirmClick(object arg) {
        UIButtonTools.onButtonClick();
        if (buttonConfirmClick != null) {
            buttonConfirmClick(null);
        }
        Debug.Log("onConfirmClick");
    }
    /// <summary>
    /// Close is the one event here that goes through onButtonCancel instead of onButtonClick.
    /// </summary>
    protected void onCloseClick(object arg) {
        UIButtonTools.onButtonCancel();
        if (buttonCloseClick != null) {
            buttonCloseClick(null);
        }
        Debug.Log("onCloseClick");
    }
    protected void onHeroInfoClick(object arg) {
        UIButtonTools.onButtonClick();
        if (buttonInfoClick != null) {
            buttonInfoClick(null);
        }
        Debug.Log("onHeroInfoClick");
    }
    protected void onHeroGalleryClick(object arg) {
        UIButtonTools.onButtonClick();
        if (buttonGalleryClick != null) {
            buttonGalleryClick(null);
        }
        Debug.Log("onHeroGalleryClick");
    }
    protected void onHeroSellClick(object arg) {
        UIButtonTools.onButtonClick();
        if (buttonSellClick != null) {
            buttonSellClick(null);
        }
        Debug.Log("onHeroSellClick");
    }
    protected void onSortClick(object arg) {
        UIButtonTools.onButtonClick();
        if (buttonSortClick != null) {
            buttonSortClick(null);
        }
        Debug.Log("onSortClick");
    }
    /// <summary>
    /// The clicked argument is dropped; the handler always gets null.
    /// </summary>
    protected void onItemClick(object arg) {
        UIButtonTools.onButtonClick();
        if (buttonItemClick != null) {
            buttonItemClick(null);
        }
        Debug.Log("onItemClick");
    }
    /// <summary>
    /// Private, unlike the other event methods, so subclasses cannot call it directly.
    /// </summary>
    private void onTabClick(object arg) {
        UIButtonTools.onButtonClick();
        if (buttonTabClick != null) {
            buttonTabClick(arg);
        }
        Debug.Log("onTabClick");
    }
    /// <summary>
    /// setNum takes ready-made text, while setRes formats an int.
    /// </summary>
    public void setNum(string num) {
        LabelNum.text = num;
    }
    public void setRes(int resNum) {
        // Appending string.Empty turns the number into its decimal text, so 250 becomes "250".
        labelRes.text = resNum + string.Empty;
    }
    /// <summary>
    /// An index outside the range leaves every tab on the unselected sprite.
    /// </summary>
    public void showTab(int index) {
        for (int i = 0; i < tabButton.Length; i++) {
            if (i == index) {
                tabButton[i].GetComponent<UISprite>().spriteName = tabName[1];
            }
            else {
                tabButton[i].GetComponent<UISprite>().spriteName = tabName[0];
            }
        }
    }
}
