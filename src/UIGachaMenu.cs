/*
 * Runs the card-draw screen, where three cards (wine, gem, special) flip between faces with a
 * rotation tween and their buttons forward draw requests to callbacks stored by the regist
 * methods. Each flip handler points the shared cardRoot, cardFront and cardBack fields at one
 * card. onFrontCard or onBackCard then starts the tween, schedules the face swap at half time and
 * sets the final pose at full time, so one flip should run at a time. Init must run first to turn
 * every card face up and choose between the special and VIP buttons.
 */
using UnityEngine;

public class UIGachaMenu : UIComponent
{
	protected OnEvent buttonCloseClick;
	protected OnEvent buttonGachaWineTen;
	protected OnEvent buttonGachaGem;
	protected OnEvent buttonGachaGemTen;
	protected OnEvent buttonGachaWine;
	protected OnEvent buttonGachaSpecial;
	protected OnEvent buttonGachaBox;
    protected OnEvent buttonGachaVIP;
	
	public UILabel labelGemGacha;
	public UILabel labelSpecialGacha;
	public UILabel labelWineGacha;
	public UILabel labelTimeFree;
	public UILabel labelTotalWine;
	public UILabel labelWineChain;
	public UILabel labelTotalCoupon;
	public UILabel labelTotalTenCoupon;
    public UILabel labelGemOnceTip;
	public UILabel labelWineOnce;
	public UILabel labelWineTen;
	public UILabel labelGemOnce;
	public UILabel labelGemTen;
	public UILabel labelSpecialOnce;
	public UnityEngine.Transform leftRoot;
	public UnityEngine.Transform rightRoot;
	public UnityEngine.Transform rootLeft;
	public UnityEngine.Transform rootMiddle;
	public UnityEngine.Transform rootRight;
	
	public GameObject freeShine;
	
	public GameObject gemFrontIcon;
	public GameObject couponFrontIcon;
	public GameObject gemOnceIcon;
	public GameObject couponOnceIcon;
	public GameObject gemTenIcon;
	public GameObject couponTenIcon;
	
	
	
	public Transform[] roots;
	/// <summary>
	/// Parallel arrays indexed by card: 0 wine, 1 gem, 2 special.
	/// </summary>
	public TweenRotation[] cardRoots;
	public Transform[] cardFronts;
	public Transform[] cardBacks;
	/// <summary>
	/// The card being flipped. Delayed callbacks read these fields when they fire, so starting
	/// another flip before they run redirects them to the new card.
	/// </summary>
	private TweenRotation cardRoot;
	private Transform cardFront;
	private Transform cardBack;
	public Transform couponRoot;
	public UILabel labelRewardTitle;
	
	public GameObject sliderGachaExp;
	public GameObject BtnGachaBox;
	
	public GameObject[] PosGachaHead;
	
    public GameObject btnSpGacha;
    public GameObject btnVip;

    public UILabel labelVip;

    public GameObject btnSpGachaResFront;
    public GameObject btnSpGachaResBack;
    public UILabel labelVipFront;
    public UILabel labelVipBack;

    public GameObject active22;
    public GameObject active23;
    public GameObject active24;

    public GameObject activeBG;
	
	/// <summary>
	/// True from the start of a flip until its finish callback runs, so that callback acts only
	/// once.
	/// </summary>
	private bool rotating;	
	/// <summary>
	/// Seconds for a full flip; the face swap and the final pose are timed from it.
	/// </summary>
	private readonly float Rotate_Duration = 0.4f;
	private readonly float Filp_Duration = 0.1f;
	private readonly float Filp_Range = 40.0f;
	
	void Start () {
	}
	
    void OnEnable()
    {
    }
	public void setGachaSlider(int num,int total)
	{
		// Hidden when either value is zero or negative. Otherwise the bar's x scale is the ratio
		// clamped to 1: 3 of 10 gives 0.3, and 12 of 10 gives 1.
		if(num>0&&total>0)
		{
			sliderGachaExp.SetActive(true);
			float scaler = ((float )num/(float)total);
			if(scaler>1)
			{
				scaler =1;
			}
			sliderGachaExp.transform.localScale = new UnityEngine.Vector3(scaler,1,1);
		}
		else 
		{
			sliderGachaExp.SetActive(false);
		}
		
	}
	
	public void setTotalWine(int num)
	{
		labelTotalWine.text = num+"";
	}
	
	public void setWineGacha(string cost)
	{
		this.labelWineGacha.text = cost;
	}
	
	public void setWineGachaChain(string times)
	{
		labelWineChain.text = times;
	}
	
	public void setGemGacha(string cost)
	{
		this.labelGemGacha.text = cost;
	}
	
	public void setFreeGachaTime(string timeStr)
	{
		labelTimeFree.text = timeStr+"";
	}
	
	public void setTotalCoupon(string num)
	{
        labelTotalCoupon.text = num+"";
	}

    public void setTotalTenCoupon(string num)
    {
        labelTotalTenCoupon.text = num + "";
    }
	
	public void setRewardTitle(string title)
	{
		this.labelRewardTitle.text = title+"";
	}
    
	public void registGachaVIPClick(OnEvent buttonGachaVIP)
    {
        this.buttonGachaVIP = buttonGachaVIP;
    }
	
	public void registGachaBoxClick(OnEvent buttonGachaBox)
	{
		this.buttonGachaBox = buttonGachaBox;
	}
	
	public void registCloseClick(OnEvent buttonCloseClick)
	{
		this.buttonCloseClick = buttonCloseClick;
	}
	
	public void registGachaWineClick(OnEvent buttonGachaWine)
	{
		this.buttonGachaWine = buttonGachaWine;
	}
	
	public void registGachaGemClick(OnEvent buttonGachaGem)
	{
		this.buttonGachaGem = buttonGachaGem;
	}
	
	public void registGachaGemTenClick(OnEvent buttonGachaGemTen)
	{
		this.buttonGachaGemTen = buttonGachaGemTen;
	}
	
	public void registGachaWineTenClick(OnEvent buttonGachaWineTen)
	{
		this.buttonGachaWineTen = buttonGachaWineTen;
	}
	
	public void registGachaSpecialClick(OnEvent buttonGachaSpecial)
	{
		this.buttonGachaSpecial = buttonGachaSpecial;
	}
	private void onGachaBoxClick()
	{
		// Box and close presses use onButtonCancel, while the draw buttons use onButtonClick.
		UIButtonTools.onButtonCancel();
		if(buttonGachaBox!=null)
		{
			buttonGachaBox(null);
		}
		Debug.Log("onGachaBoxClick");
	}
	
	private void onCloseClick()
	{
		UIButtonTools.onButtonCancel();
		if(buttonCloseClick!=null)
		{
			buttonCloseClick(null);
		}
		Debug.Log("onCloseClick");
	}
    //设置VIP祈愿开启 预备vip等级
    public void setLabelVip(string txt)
    {
        labelVip.text = txt;
    }
    public void setLabelVipFront(string txt)
    {
        labelVipFront.text = txt;
    }
    public void setLabelVipBack(string txt)
    {
        labelVipBack.text = txt;
    }

	public void Init (bool showVIPGahcha = true) {
		rotating = false;	
		// Snaps each card's tween to zero rotation and shows its front face; afterwards the shared
		// fields point at the last card.
		for (int i = 0; i < cardRoots.Length; i++) {
			cardRoot = cardRoots[i];	
			cardFront = cardFronts[i];
			cardBack = cardBacks[i];
			
			cardRoot.from = new Vector3(0, 0, 0);
			cardRoot.to = new Vector3(0, 0, 0);
			
			cardRoot.Play ();
			BackToFront ();
		}
        //设置VIP祈愿开启
        if (!showVIPGahcha)
        {
            // With showVIPGahcha false, the special draw button and its resource icons give way to
            // the VIP button and VIP labels; true does the reverse.
            btnSpGacha.SetActive(false);
            btnVip.SetActive(true);

            btnSpGachaResFront.SetActive(false);
            btnSpGachaResBack.SetActive(false);

            labelVipFront.gameObject.SetActive(true);
            labelVipBack.gameObject.SetActive(true);
        }
        else
        {
            btnSpGacha.SetActive(true);
            btnVip.SetActive(false);

            btnSpGachaResFront.SetActive(true);
            btnSpGachaResBack.SetActive(true);

            labelVipFront.gameObject.SetActive(false);
            labelVipBack.gameObject.SetActive(false);
            
        }
	}
		
	void onFrontWineCard(System.Object arg){
		// Card 0 is the wine card; the gem and special handlers below do the same for cards 1 and
		// 2.
		cardRoot = cardRoots[0];
		cardFront = cardFronts[0];
		cardBack = cardBacks[0];
		onFrontCard();
    }
	
	void onBackWineCard(System.Object arg){
		cardRoot = cardRoots[0];
		cardFront = cardFronts[0];
		cardBack = cardBacks[0];
		onBackCard();
    }
	
	void onFrontGemCard(System.Object arg){
		cardRoot = cardRoots[1];
		cardFront = cardFronts[1];
		cardBack = cardBacks[1];
		onFrontCard();
    }
					
	void onBackGemCard(System.Object arg){
		cardRoot = cardRoots[1];
		cardFront = cardFronts[1];
		cardBack = cardBacks[1];
		onBackCard();
    }
	
	void onFrontSpecialCard(System.Object arg){
		cardRoot = cardRoots[2];
		cardFront = cardFronts[2];
		cardBack = cardBacks[2];
		onFrontCard();
    }
	
	void onBackSpecialCard(System.Object arg){
		cardRoot = cardRoots[2];
		cardFront = cardFronts[2];
		cardBack = cardBacks[2];
		onBackCard();
    }

    void onFrontCard()
    {
		rotating = true;
        // Starts a UI waiting state that RestoreFrontWaiting ends after the full rotation time.
        WaitingManager.getInstance().UIWaiting(false);
        UIButtonTools.onButtonClick();
        cardRoot.enabled = true;
        cardRoot.from = new Vector3(0, 0, 0);
        cardRoot.to = new Vector3(0, 180, 0);
        cardRoot.enabled = true;
        cardRoot.duration = Rotate_Duration;
        cardRoot.method = UITweener.Method.EaseIn;
        // Replacing the finish list drops any earlier callback, so only ResetRotation runs.
        cardRoot.onFinished = new System.Collections.Generic.List<EventDelegate>();
        cardRoot.AddOnFinished(new EventDelegate(this, "ResetRotation"));
        // Rewinds before playing, so a repeated flip starts from 0 rather than from the tween's
        // last position.
        cardRoot.ResetToBeginning();
        cardRoot.PlayForward();
       
        // With a 0.4 s rotation the faces swap at 0.2 s, when the card is edge-on at 90 degrees,
        // and the pose is fixed at 0.4 s.
        Invoke("FrontToBack", Rotate_Duration / 2);
		Invoke("RestoreFrontWaiting", Rotate_Duration);
    }
	
	void RestoreFrontWaiting()
	{	
		Debug.Log("restore front waiting..");
		// This quaternion is a 180 degree turn about the y axis, the back-facing pose. It is set
		// even if the tween has not finished.
		Quaternion rot = new Quaternion(0, 1, 0, 0);	
		cardRoot.transform.localRotation = rot;
        WaitingManager.getInstance().StopUIWaiting();
	}
	
	void ResetRotation()
	{
		// The flag makes this run once per flip, and it clears the finish list so no stale
		// callback remains.
		if(rotating)
		{
			rotating = false;
			Quaternion rot = new Quaternion(0, 1, 0, 0);	
			cardRoot.onFinished = new System.Collections.Generic.List<EventDelegate>();
			cardRoot.transform.localRotation = rot;			
		}
	}

    void onBackCard()
    {
		rotating = true;
        WaitingManager.getInstance().UIWaiting(false);
        UIButtonTools.onButtonClick();
        cardRoot.enabled = true;
        // Reverse of onFrontCard: turns from 180 back to 0 degrees, shows the front at half time,
        // and ends waiting in RestoreWaiting.
        cardRoot.from = new Vector3(0, 180, 0);
        cardRoot.to = new Vector3(0, 0, 0);
        cardRoot.duration = Rotate_Duration;
        cardRoot.method = UITweener.Method.EaseIn;
        cardRoot.onFinished = new System.Collections.Generic.List<EventDelegate>();
        cardRoot.AddOnFinished(new EventDelegate(this, "ResetBackRotation"));
        cardRoot.ResetToBeginning();
        cardRoot.PlayForward();

        Invoke("BackToFront", Rotate_Duration / 2);
		Invoke("RestoreWaiting", Rotate_Duration);
    }
	
	void RestoreWaiting()
	{	
		Quaternion rot = Quaternion.identity;	
		cardRoot.transform.localRotation = rot;
        WaitingManager.getInstance().StopUIWaiting();
	}
	
	void ResetBackRotation()
	{
		// Runs once per flip, like ResetRotation, and applies the same rotation that
		// RestoreWaiting sets.
		if(rotating)
		{
			rotating = false;
			Quaternion rot = Quaternion.identity;	
			cardRoot.gameObject.transform.localRotation = rot;
			cardRoot.onFinished = new System.Collections.Generic.List<EventDelegate>();			
		}
	}
	
	private void onGachaWineOnce(System.Object arg)
	{
		UIButtonTools.onButtonClick();
		if(buttonGachaWine!=null)
		{
			// Wine draw handlers pass their argument through; the gem, special and VIP handlers
			// send null.
			buttonGachaWine(arg);
		}
		Debug.Log("onGachaWineOnce");
	}
	
	private void onGachaWineTen(System.Object arg)
	{
		UIButtonTools.onButtonClick();
		if(buttonGachaWineTen!=null)
		{
			buttonGachaWineTen(arg);
		}
		Debug.Log("onGachaWineTen");
	}

    void FrontToBack()
    {
        // Runs at half time of a front-to-back flip, while the card is edge-on, so the face change
        // is not seen.
        cardFront.gameObject.SetActive(false);
        cardBack.gameObject.SetActive(true);
	}

    void BackToFront()
    {
        cardFront.gameObject.SetActive(true);
        cardBack.gameObject.SetActive(false);
    }
	
	private void onGachaGem()
	{
		UIButtonTools.onButtonClick();
		if(buttonGachaGem!=null)
		{
			buttonGachaGem(null);
		}
		Debug.Log("onGachaGem");
	}
	
	private void onGachaSpecial()
	{
		UIButtonTools.onButtonClick();
		if(buttonGachaSpecial!=null)
		{
			buttonGachaSpecial(null);
		}
		Debug.Log("onGachaGem");
	}
	
	private void onGachaGemTen()
	{
		UIButtonTools.onButtonClick();
		if(buttonGachaGemTen!=null)
		{
			buttonGachaGemTen(null);
		}
		Debug.Log("onGachaGemTen");
	}
    //VIP祈愿点击
    private void onGachaVIP()
    {
        UIButtonTools.onButtonClick();
        if (buttonGachaVIP != null)
        {
            buttonGachaVIP(null);
        }
        Debug.Log("onGachaVIP");
    }
}
