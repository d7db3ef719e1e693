/*
 * Main village hub screen. Outside code registers one OnEvent handler per button through the
 * regist methods. When a button fires its on method, that method calls
 * UIButtonTools.onButtonClick, invokes the handler with null if one is set, and logs the press.
 * The set methods work the other way: they write caller-formatted strings for level, stamina,
 * silver, gems, user name and VIP level into labels, and setSliderValue turns a current and
 * maximum pair into a bar fill. setTopBarVisiable and setIcon manage the top status bar, whose
 * icon slot is emptied before each new icon is placed in it.
 */
using UnityEngine;

public class UIVillage : UIComponent
{
	/// <summary>
	/// Indices into sliders, used as the type argument of setSliderValue; the sliders array needs
	/// an element at every index passed, or the lookup throws IndexOutOfRangeException.
	/// </summary>
	public const int SLIDER_PLAYEREXP = 0;
	public const int SLIDER_PHYSICALPOWER = 1;
	public const int SLIDER_SILVER = 2;
	public const int SLIDER_FOOD = 3;
	public const int SLIDER_WINE = 4;

	/// <summary>
	/// One handler slot per button, null until its regist method is called; an on method with an
	/// empty slot still calls UIButtonTools and logs.
	/// </summary>
	protected OnEvent buttonPlayerInfoClick;
	protected OnEvent buttonClanClick;
	protected OnEvent buttonGiftClick;
	protected OnEvent buttonRankClick;
	protected OnEvent buttonQuestClick;
	protected OnEvent buttonBuyGemClick;
	protected OnEvent buttonConfigClick;
	protected OnEvent buttonMessageClick;
	protected OnEvent buttonBattleClick;
	protected OnEvent buttonShopClick;
	protected OnEvent buttonHomeClick;
	protected OnEvent buttonHeroEnterClick;
	protected OnEvent buttonItemEnterClick;
	protected OnEvent buttonFormationEnterClick;
	protected OnEvent buttonGachaClick;
	protected OnEvent buttonArenaClick;
	protected OnEvent buttonEnergyPlusClick;
	protected OnEvent buttonBuyMoneyClick;
	protected OnEvent buttonPhySliderClick;
	protected OnEvent buttonGetRewardClick;
	protected OnEvent buttonActiveClick;
	protected OnEvent buttonActiveSPClick;
	protected OnEvent buttonArenaRankClick;
	protected OnEvent buttonPopUpClick;
	protected OnEvent buttonChallengeClick;
	protected OnEvent buttonDailyQuestClick;
	protected OnEvent buttonLegendClick;
	protected OnEvent buttonRewardClick;
	protected OnEvent buttonHeroChipsClick;
	protected OnEvent buttonFusionClick;
	protected OnEvent buttonActiveSPOpenClick;
	protected OnEvent buttonTowerClick;
	protected OnEvent buttonActiveGachaClick;
	protected OnEvent buttonChatClick;
    protected OnEvent buttonItemFusionClick;
    protected OnEvent buttonBlackShopClick;
    protected OnEvent buttonGuildClick;

    /// <summary>
    /// Status labels written by the set methods; the setters do no null check, so a label must be
    /// assigned before its setter is called.
    /// </summary>
    public UILabel labelPlayerLv;
    public UILabel labelPhysicalPower;
    public UILabel labelRecoveryTime;
    public UILabel labelClanName;
    public UILabel labelWorkerNum;
    public UILabel labelProtectTime;
	public UILabel labelFoodMax;
	public UILabel labelFood;
    public UILabel labelSilverMax;
    public UILabel labelSilver;
	public UILabel labelWineMax;
    public UILabel labelWine;
    public UILabel labelGem;
    public UILabel labelShopTip;
    public UILabel labelUserName;
    public UILabel labelNextRewardTime;
    public UILabel VipLevel;
    public UILabel VipLevel2;

	public GameObject clanTip;
	public GameObject questTip;
	public GameObject messageTip;
	public GameObject shopTip;
	
	public GameObject listBG;
	public GameObject IconPos;
    public GameObject topBar;
    public GameObject HeadBar;
    public GameObject RightTopBar;
    public GameObject LeftBar;
    public GameObject LeftBottomBar;
    public GameObject RightBottomBar;
    public GameObject RightMenu;
    public GameObject AnnouncementBar;
    public GameObject ChargeHint;
    /// <summary>
    /// Bar fills for the status values, indexed by the SLIDER_ constants and set through
    /// setSliderValue.
    /// </summary>
    public UISlider[] sliders;
    public UISprite[] menuList;

    public TweenPosition popRightMenu;
    public TweenPosition pullRightMenu;

    /// <summary>
    /// Fixed list of six sprite names, shared by all instances and read-only after the class is
    /// initialized.
    /// </summary>
    private static readonly string[] menuListName = new string[]{"main_home", "main_hero", "main_gacha",
        "main_arena","main_quest", "main_war"};
 
    public GameObject MenuOpenServer;
    public GameObject MenuLimitGacha;

    public UIGrid activityGrid;
	
	// ---------------------- 数据处理部分 ----------------------//
	
	public void registGuildClick(OnEvent buttonGuildClick)
	{
		this.buttonGuildClick = buttonGuildClick;
	}

    public void registBlackShopClick(OnEvent buttonBlackShopClick)
    {
        this.buttonBlackShopClick = buttonBlackShopClick;
    }

    public void registItemFusionClick(OnEvent buttonItemFusionClick) {
        this.buttonItemFusionClick = buttonItemFusionClick;
    }

    public void registChatClick(OnEvent buttonChatClick) {
        this.buttonChatClick = buttonChatClick;
    }
	
	public void registActiveGachaClick(OnEvent buttonActiveGachaClick) {
		this.buttonActiveGachaClick = buttonActiveGachaClick;
	}

	public void registTowerClick(OnEvent buttonTowerClick) {
		this.buttonTowerClick = buttonTowerClick;
	}
	
	public void registActiveSPOpenClick(OnEvent buttonActiveSPOpenClick) {
		this.buttonActiveSPOpenClick = buttonActiveSPOpenClick;
	}
	
	/// <summary>
	/// Fills buttonFusionClick, which is the slot that onFusionClick fires.
	/// </summary>
	public void registHeroFusionClick(OnEvent buttonFusionClick) {
		this.buttonFusionClick = buttonFusionClick;
	}
	
	public void registHeroChipsClick(OnEvent buttonHeroChipsClick) {
		this.buttonHeroChipsClick = buttonHeroChipsClick;
	}
	
	public void registDailyQuestClick(OnEvent buttonDailyQuestClick) {
		this.buttonDailyQuestClick  = buttonDailyQuestClick;
	}
	
	public void registRewardClick(OnEvent buttonRewardClick) {
		this.buttonRewardClick = buttonRewardClick;
	}
	
	public void registLegendClick(OnEvent buttonLegendClick) {
		this.buttonLegendClick = buttonLegendClick;
	}
	
	public void registChallengeClick(OnEvent buttonChallengeClick) {
		this.buttonChallengeClick = buttonChallengeClick;
	}
	
	public void registPopUpClick(OnEvent buttonPopUpClick) {
		this.buttonPopUpClick = buttonPopUpClick;
	}
	
	public void registArenaRankClick(OnEvent buttonArenaRankClick) {
		this.buttonArenaRankClick = buttonArenaRankClick;
	}
	
	public void registActiveClick(OnEvent buttonActiveClick) {
		this.buttonActiveClick = buttonActiveClick;
	}
	
	public void registActiveSPClick(OnEvent buttonActiveSPClick) {
		this.buttonActiveSPClick = buttonActiveSPClick;
	}
	
	public void registGetRewardClick(OnEvent buttonGetRewardClick) {
		this.buttonGetRewardClick = buttonGetRewardClick;
	}

	public void registPhySliderClick(OnEvent buttonPhySliderClick) {
		this.buttonPhySliderClick = buttonPhySliderClick;
	}

    public void registPlayerInfoClick(OnEvent buttonPlayerInfoClick)
    {
        this.buttonPlayerInfoClick = buttonPlayerInfoClick;
    }

    public void registClanClick(OnEvent buttonClanClick)
    {
        this.buttonClanClick = buttonClanClick;
    }
    public void registGiftClick(OnEvent buttonGiftClick)
    {
        this.buttonGiftClick = buttonGiftClick;
    }
    public void registRankClick(OnEvent buttonRankClick)
    {
        this.buttonRankClick = buttonRankClick;
    }
    public void registQuestClick(OnEvent buttonQuestClick)
    {
        this.buttonQuestClick = buttonQuestClick;
    }

    /// <summary>
    /// Every on method keeps this order: UIButtonTools.onButtonClick runs first and always runs,
    /// then the handler gets null as its argument, then the press is logged. Handlers receive no
    /// data from the press and must read any state they need themselves.
    /// </summary>
    public void onGuildClick()
    {
        UIButtonTools.onButtonClick();
        if (buttonGuildClick != null) buttonGuildClick(null);
        Debug.Log("onGuildClick");
    }

    public void onItemFusionClick() {
        UIButtonTools.onButtonClick();
        if (buttonItemFusionClick != null) buttonItemFusionClick(null);
        Debug.Log("onItemFusionClick");
    }

    public void onChatClick() {
        UIButtonTools.onButtonClick();
        if (buttonChatClick != null) buttonChatClick(null);
        Debug.Log("onChatClick");
    }

	public void onActiveGachaClick() {
		UIButtonTools.onButtonClick();
		if (buttonActiveGachaClick != null) buttonActiveGachaClick(null);
		Debug.Log("onActiveGachaClick");
	}

	public void onTowerClick() {
		UIButtonTools.onButtonClick();
		if (buttonTowerClick != null) buttonTowerClick(null);
		Debug.Log("onTowerClick");
	}

	public void onActiveSPOpenClick() {
		UIButtonTools.onButtonClick();
		if (buttonActiveSPOpenClick != null) buttonActiveSPOpenClick(null);
		Debug.Log("onActiveSPOpenClick");
	}
	
	/// <summary>
	/// Fires the handler set by registHeroFusionClick.
	/// </summary>
	public void onFusionClick() {
		UIButtonTools.onButtonClick();
		if (buttonFusionClick != null) buttonFusionClick(null);
		Debug.Log("onFusionClick");
	}
	
	public void onHeroChipsClick() {
		UIButtonTools.onButtonClick();
		if (buttonHeroChipsClick != null) buttonHeroChipsClick(null);
		Debug.Log("onHeroChipsClick");
	}
	
	public void onDailyQuestClick() {
		UIButtonTools.onButtonClick();
		if (buttonDailyQuestClick != null) buttonDailyQuestClick(null);
		Debug.Log("onDailyQuestClick");
	}
	
	public void onRewardClick() {
		UIButtonTools.onButtonClick();
		if (buttonRewardClick != null) buttonRewardClick(null);
		Debug.Log("onRewardClick");
	}
	
	public void onLegendClick() {
		UIButtonTools.onButtonClick();
		if (buttonLegendClick != null) buttonLegendClick(null);
		Debug.Log("onLegendClick");
	}
	
	public void onChallengeClick() {
		UIButtonTools.onButtonClick();
		if (buttonChallengeClick != null) buttonChallengeClick(null);
		Debug.Log("onChallengeClick");
	}
	
	public void onPopUpClick() {
		UIButtonTools.onButtonClick();
		if (buttonPopUpClick != null) buttonPopUpClick(null);
		Debug.Log("onPopUpClick");
	}
	
	public void onArenaRankClick() {
		UIButtonTools.onButtonClick();
		if (buttonArenaRankClick != null) buttonArenaRankClick(null);
		Debug.Log("onArenaRankClick");
	}
	
	public void onActiveSPClick() {
		UIButtonTools.onButtonClick();
		if (buttonActiveSPClick != null) buttonActiveSPClick(null);
		Debug.Log("onActiveSPClick");
	}
	
	public void onActiveClick() {
		UIButtonTools.onButtonClick();
		if (buttonActiveClick != null) buttonActiveClick(null);
		Debug.Log("onActiveClick");
	}
	
	public void onGetRewardClick() {
		UIButtonTools.onButtonClick();
		if (buttonGetRewardClick != null) buttonGetRewardClick(null);
		Debug.Log("onGetRewardClick");
	}

	public void onPhySliderClick() {
		UIButtonTools.onButtonClick();
		if (buttonPhySliderClick != null) buttonPhySliderClick(null);
		Debug.Log("onPhySliderClick");
	}

    /// <summary>
    /// Fires the handler set by registHomeClick, which is declared just below.
    /// </summary>
    public void onHomeClick()
    {
        UIButtonTools.onButtonClick();
        if(buttonHomeClick!=null) buttonHomeClick(null);
        Debug.Log("onHomeClick");
    }

	public void registHomeClick(OnEvent buttonHomeClick)
	{
		this.buttonHomeClick = buttonHomeClick;
	}

	
	/// <summary>
	/// Fires buttonHeroEnterClick, set by registHeroEnterClick; the item and formation methods
	/// below pair the same way with their Enter slots.
	/// </summary>
	public void onHeroClick()
	{
		UIButtonTools.onButtonClick();
          if (this.buttonHeroEnterClick != null)
          {
              this.buttonHeroEnterClick(null);
          }
		Debug.Log("onHeroClick");
	}

	public void registHeroEnterClick(OnEvent buttonHeroEnterClick)
	{
		this.buttonHeroEnterClick = buttonHeroEnterClick;
	}

	public void onItemClick()
	{
		UIButtonTools.onButtonClick();

        if (this.buttonItemEnterClick != null)
        {
            this.buttonItemEnterClick(null);
        }
		Debug.Log("onItemClick");
	}

	public void registItemEnterClick(OnEvent buttonItemEnterClick)
	{
		this.buttonItemEnterClick = buttonItemEnterClick;
	}

	public void onFormationClick()
	{
		UIButtonTools.onButtonClick();
		
        if (this.buttonFormationEnterClick != null)
        {
            this.buttonFormationEnterClick(null);
        }
		Debug.Log("onFormationClick");
	}

	public void registFormationEnterClick(OnEvent buttonFormationEnterClick)
	{
		this.buttonFormationEnterClick = buttonFormationEnterClick;
	}

	public void onGachaClick()
	{
		UIButtonTools.onButtonClick();
		
        if(this.buttonGachaClick!=null)
        {
            this.buttonGachaClick(null);
        }
		Debug.Log("onGachaClick");
	}

	public void registGachaClick(OnEvent buttonGachaClick)
	{
		this.buttonGachaClick = buttonGachaClick;
	}

	public void onArenaClick()
	{
		UIButtonTools.onButtonClick();
		
        if( this.buttonArenaClick != null)
        {
            this.buttonArenaClick(null);
        }
		Debug.Log("onArenaClick");
	}

	public void registArenaClick(OnEvent buttonArenaClick)
	{
		this.buttonArenaClick = buttonArenaClick;
	}

	/// <summary>
	/// registBuyGemClick through registBuyMoneyClick fill slots whose on methods are private and
	/// appear further down.
	/// </summary>
	public void registBuyGemClick(OnEvent buttonBuyGemClick)
	{
		this.buttonBuyGemClick = buttonBuyGemClick;
	}

	public void registConfigClick(OnEvent buttonConfigClick)
	{
		this.buttonConfigClick = buttonConfigClick;
	}

	public void registMessageClick(OnEvent buttonMessageClick)
	{
		this.buttonMessageClick = buttonMessageClick;
	}
	public void registBattleClick(OnEvent buttonBattleClick)
	{
		this.buttonBattleClick = buttonBattleClick;
	}
	public void registShopClick(OnEvent buttonShopClick)
	{
		this.buttonShopClick = buttonShopClick;
	}
	/// <summary>
	/// The names do not match here: registEnergyClick fills buttonEnergyPlusClick, which
	/// onEnergyPlus fires.
	/// </summary>
	public void registEnergyClick(OnEvent buttonEnergyPlusClick)
	{
		this.buttonEnergyPlusClick = buttonEnergyPlusClick;
	}

	public void registBuyMoneyClick(OnEvent buttonBuyMoneyClick)
	{
		this.buttonBuyMoneyClick = buttonBuyMoneyClick;
	}

    /// <summary>
    /// From here on the on methods are private, but they keep the same order of click call, handler
    /// call and log.
    /// </summary>
    void onBlackShopClick()
    {
        UIButtonTools.onButtonClick();
        if (buttonBlackShopClick != null) buttonBlackShopClick(null);
        Debug.Log("onBlackShopClick");
    }

	/// <summary>
	/// Fires the handler set by registBuyMoneyClick.
	/// </summary>
	void onBuyMoneyClick()
	{
		UIButtonTools.onButtonClick();
		if (buttonBuyMoneyClick != null) buttonBuyMoneyClick(null);
		Debug.Log ("onBuyMoneyClick");
	}

	void onEnergyPlus()
	{
		UIButtonTools.onButtonClick();
		if (buttonEnergyPlusClick != null) buttonEnergyPlusClick(null);
		Debug.Log ("onEnergyPlus");
	}

    /// <summary>
    /// Fires the handler set by registPlayerInfoClick.
    /// </summary>
    void onPlayerInfoClick()
    {
        UIButtonTools.onButtonClick();
        if (buttonPlayerInfoClick != null) buttonPlayerInfoClick(null);
        Debug.Log("onPlayerInfoClick");
    }

    void onClanClick()
    {
        UIButtonTools.onButtonClick();
        if (buttonClanClick != null) buttonClanClick(null);
        Debug.Log("onClanClick");
    }

    void onGiftClick()
    {
        UIButtonTools.onButtonClick();
        if (buttonGiftClick != null) buttonGiftClick(null);
        Debug.Log("onGiftClick");
    }

    void onRankClick()
    {
        UIButtonTools.onButtonClick();
        if (buttonRankClick != null) buttonRankClick(null);
        Debug.Log("onRankClick");
    }

    void onQuestClick()
    {
        UIButtonTools.onButtonClick();
        if (buttonQuestClick != null) buttonQuestClick(null);
        Debug.Log("onQuestClick");
    }

	void onBuyGemClick()
	{
		UIButtonTools.onButtonClick();
		if (buttonBuyGemClick != null) buttonBuyGemClick(null);
		Debug.Log ("onBuyGemClick");
	}

	void onConfigClick()
	{
		UIButtonTools.onButtonClick();
		if (buttonConfigClick != null) buttonConfigClick(null);
		Debug.Log ("onConfigClick");
	}

	void onMessageClick()
	{
		UIButtonTools.onButtonClick();
		if (buttonMessageClick != null) buttonMessageClick(null);
		Debug.Log ("onMessageClick");
	}
	void onBattleClick()
	{
		UIButtonTools.onButtonClick();
		if (buttonBattleClick != null) buttonBattleClick(null);
		Debug.Log ("onBattleClick");
	}
	void onShopClick()
	{
		UIButtonTools.onButtonClick();
		if (buttonShopClick != null) buttonShopClick(null);
		Debug.Log ("onShopClick");
	}

    public void setNextRewardTime(string time)
    {
    }

    /// <summary>
    /// Both VIP labels get the same string, so they stay in step whenever the level is set here;
    /// neither label is null-checked.
    /// </summary>
    public void setVIPLv(string lv)
    {
        VipLevel.text = lv;
        VipLevel2.text = lv;
    }

	/// <summary>
	/// Setters take text already formatted by the caller, and no number formatting or validation
	/// happens here.
	/// </summary>
	public void setPlayerLv(string lv)
	{
		labelPlayerLv.text = lv;
	}
	
	/// <summary>
	/// Shows only the stamina text; the bar is updated separately through setSliderValue with
	/// SLIDER_PHYSICALPOWER.
	/// </summary>
	public void setPhysicalPower(string phyPower)
	{
		labelPhysicalPower.text = phyPower;
	}
	
	/// <summary>
	/// Recovery time arrives as display text; any countdown is kept by the caller, since nothing
	/// here updates it.
	/// </summary>
	public void setRecoveryTime(string recTime)
	{
		labelRecoveryTime.text = recTime;
	}

	public void setClanName(string clanName)
	{
	}

    public void setWorkerNum(string workerNum)
    {
    }

    public void setProtectTime(string protectTime)
    {
    }

    public void setSilverMax(string silverMax)
    {
    }

	/// <summary>
	/// Writes only the current silver label; the matching bar is set through setSliderValue with
	/// SLIDER_SILVER.
	/// </summary>
	public void setSilver(string silver)
	{
		labelSilver.text = silver;
	}

    public void setFoodMax(string foodMax)
    {
    }

	public void setFood(string food)
	{
	}

    public void setWineMax(string wineMax)
    {
    }

	public void setWine(string wine)
	{
	}

	public void setGem(string gem)
	{
		labelGem.text = gem;
	}
	
	public void setUserName(string name)
	{
		labelUserName.text = name;
	}
	
	/// <summary>
	/// Divides now by max and caps the result at 1. For example, now 30 and max 120 give 0.25, and
	/// now 150 and max 100 give 1.5, which is clamped to 1. If either value is zero or negative the
	/// bar is set to 0, which also keeps a max of 0 out of the division.
	/// </summary>
	public void setSliderValue(float now, float max, int type)
	{
        if (now > 0 && max > 0)
        {
            float percent = Mathf.Min(now / max, 1);
            sliders[type].value = percent;
        }else
        {
            sliders[type].value = 0;
        }
	}

	public void updateMenulist(int type)
	{
	}

	/// <summary>
	/// A missing topBar makes this a silent no-op rather than an error.
	/// </summary>
	public void setTopBarVisiable(bool isVisiable)
	{
		
		if(topBar != null)
		{
			topBar.SetActive(isVisiable);
		}
	}

	/// <summary>
	/// Reads topBar.active and reports false when no topBar is assigned, which matches how
	/// setTopBarVisiable handles null.
	/// </summary>
	public bool isTopBarVisiable()
	{
		if(topBar != null)
        {
            return topBar.active;
		}
		return false;
	}

    //顶部状态栏的图片icon
    public void setIcon(GameObject icon) {
        // Destroy takes effect only at the end of the frame, so the old icon is also detached at
        // once. After this the new icon is the only child of IconPos, and it is the one destroyed
        // on the next call.
        if (IconPos.transform.childCount > 0) {
            GameObject go = IconPos.transform.GetChild(0).gameObject;
            Destroy(go);
        }
        IconPos.transform.DetachChildren();
        // Setting the parent keeps the icon's world transform, so position and scale are reset
        // afterwards to put it at the slot's origin at unit scale.
        icon.transform.parent = IconPos.transform;
        icon.transform.localPosition = Vector3.zero;
        icon.transform.localScale = new Vector3(1,1,1);
    }
}
