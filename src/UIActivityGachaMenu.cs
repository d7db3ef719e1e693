/*
 * Shows the lucky-draw screen, with single and ten-pull buttons, a gacha box, rank and info
 * buttons, and a reward progress bar. Presses go through private parameterless methods that call
 * UIButtonTools and then a registered handler with null, so handlers get no press argument.
 * setRewardHint turns a value and its cap into the bar's horizontal scale and also prints the raw
 * value.
 */
using UnityEngine;
using model;

public class UIActivityGachaMenu : UIComponent {

	public UILabel			labelGemOnceTip;
	public UILabel		labelGemOnce;
	public UILabel		labelGemTen;
	public Transform leftRoot;
	public Transform rightRoot;


	/// <summary>
	/// One handler per button. The regist methods overwrite it, and a null handler means the press
	/// is only logged.
	/// </summary>
	protected OnEvent		buttonCloseClick;
	protected OnEvent		buttonGachaGem;
	protected OnEvent		buttonGachaGemTen;
	protected OnEvent		buttonGachaBox;
	protected OnEvent		buttonRankClick;
	protected OnEvent		buttonInfoClick;

	public Transform rootLeft;
	public Transform rootMiddle;
	public Transform rootRight;

	public GameObject gemOnceIcon;
	public GameObject couponOnceIcon;
	public GameObject gemTenIcon;
	public GameObject couponTenIcon;

   
	public Transform[] roots;
	public GameObject BtnGachaBox;

	public UILabel labelRewardHint;
	public UIRewardsList rewardList;

    public GameObject rewardSlider;
    
    public UILabel LabelActiveTime;

    public GameObject rootGacha;
    public GameObject rootHint;

	
	void Start () {
        
	}
	
	
	void OnEnable () {
	}

    public void setActiveTime(string time) {
        LabelActiveTime.text = time;
    }
    /// <summary>
    /// Shows progress as the bar's x scale, clamped to 1. For example, value 30 with max 120 gives
    /// 0.25, and 150 with max 100 gives 1. A zero or negative value or max hides the bar instead,
    /// which also avoids dividing by zero. rewardSlider must be assigned.
    /// </summary>
    public void setRewardHint(int value,int maxValue) {
        if (value > 0 && maxValue > 0)
        {
            this.rewardSlider.SetActive(true);
            float x = (float)value / (float)maxValue;
            if (x > 1)
            {
                x = 1;
            }
            Vector3 ve = new Vector3(x, 1, 1);
            this.rewardSlider.transform.localScale = ve;
        }
        else
        {
            this.rewardSlider.SetActive(false);
        }

		// The label is optional. When present it shows the raw value, not the ratio, even when the
		// bar is hidden.
		if(labelRewardHint != null)
		{
			labelRewardHint.text = string.Empty + value;
		}
	}	
	
    public void registInfoClick(OnEvent buttonInfoClick) {
        this.buttonInfoClick = buttonInfoClick;
    }
    public void registRankClick(OnEvent buttonRankClick)
    {
        this.buttonRankClick = buttonRankClick;
    }
    public void registGachaBoxClick(OnEvent buttonGachaBox)
    {
        this.buttonGachaBox = buttonGachaBox;
    }
	public void registCloseClick(OnEvent buttonCloseClick)
    {
        this.buttonCloseClick = buttonCloseClick;
    }

	public void registGachaGemClick(OnEvent buttonGachaGem)
    {
        this.buttonGachaGem = buttonGachaGem;
    }

	public void registGachaGemTenClick(OnEvent buttonGachaGemTen)
    {
        this.buttonGachaGemTen = buttonGachaGemTen;
    }

    /// <summary>
    /// These handlers have no isOpenedUI check. Rank, gacha box and close call onButtonCancel,
    /// while the gem pulls and info call onButtonClick.
    /// </summary>
    private void onQueryRankClick() {

        UIButtonTools.onButtonCancel();
        if (this.buttonRankClick != null)
        {
            this.buttonRankClick(null);
        }
        Debug.Log("onQueryRankClick");
    }
    private void onGachaBoxClick()
    {

        UIButtonTools.onButtonCancel();
        if (this.buttonGachaBox != null)
        {
            this.buttonGachaBox(null);
        }
        Debug.Log("onGachaBoxClick");
    }

	private void onCloseClick()
    {
        UIButtonTools.onButtonCancel();
        if (this.buttonCloseClick != null)
        {
            this.buttonCloseClick(null);
        }
        Debug.Log("onCloseClick");
    }

	private void onGachaGem()
    {
        UIButtonTools.onButtonClick();
        if (this.buttonGachaGem != null)
        {
            this.buttonGachaGem(null);
        }
        Debug.Log("onGachaGem");
    }

	private void onGachaGemTen()
    {
        UIButtonTools.onButtonClick();
        if (this.buttonGachaGemTen != null)
        {
            this.buttonGachaGemTen(null);
        }
        Debug.Log("onGachaGemTen");
    }

    private void onInfoClick()
    {
        UIButtonTools.onButtonClick();
        if (this.buttonInfoClick != null)
        {
            this.buttonInfoClick(null);
        }
        Debug.Log("onInfoClick");
    }
}
