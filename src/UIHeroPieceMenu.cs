/*
 * Shows a hero's shard screen with tabbed panels for info and tech text. A controller registers
 * OnEvent callbacks, and the private on*Click handlers forward presses to them. The set methods
 * write names, star rating, shard progress and skill, aura and passive text into the labels.
 * showTab chooses which panel in tabRoot is visible, and updateChainList rebuilds a grid of list
 * entries. Every set call overwrites the previous value.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIHeroPieceMenu : UIComponent
{
	private static readonly int EQUIPVIEW_POS = 1;
	private static readonly int EQUIPBTN_LABEL = 1;
	private static readonly int EQUIPBTN_POS = 2;
	
	private static readonly int EQUIPVIEW_PLUS;
	private static readonly int EQUIPBTN_PLUS;
	
	
	/// <summary>
	/// One callback per button. Each regist call replaces the stored callback instead of adding
	/// another.
	/// </summary>
	protected OnEvent buttonInfoClick;
	protected OnEvent buttonTechClick;
	protected OnEvent buttonBackClick;
	protected OnEvent buttonSrcClick;

	protected OnEvent buttonMergeClick;
	
	
	public UILabel labelHeroStar;
	public UILabel labelHeroName;
	public UILabel labelHeroProp;
	
	public UILabel labelHeroCountry;
	public UILabel labelHeroPieces;
	
	public UILabel labelHeroExp;
	public UILabel labelHeroPower;

	public UILabel labelTechName;
	public UILabel labelTechCost;
	public UILabel labelTechDesc;
	
	public UILabel labelAuraName;
	public UILabel labelAuraDesc;
	
	
	public UILabel labelInfoDesc;
	
	public UILabel labelPassiveName;
	public UILabel labelPassiveDesc;
	
	public UILabel labelRank;
	public UILabel labelTalk;
	public UILabel labelStar;
	public UILabel labelCost;
	public UILabel labelExp;

    public UISlider sliderPieces;
    public UISprite imgNameIcon;
    public UISprite imgPropIcon;

    public UISprite BtnInfo;
    public UISprite BtnTech;

    public GameObject listItem;
    public UIGrid list;

    public GameObject[] tabRoot;
    public GameObject heroPosition;
    public GameObject NumPosition;
	string[] nameIcon={"gray","gray","green","blue","purple","orange"};
	string[] countryName={model.TxtConstants.TXT_COUNTRY[0],model.TxtConstants.TXT_COUNTRY[1],model.TxtConstants.TXT_COUNTRY[2],model.TxtConstants.TXT_COUNTRY[3]};
	
	string[] equipPlusName={"plus","plus",string.Empty,string.Empty,"plus2","plus2",string.Empty};
	string[] equipBtnStatus={model.TxtConstants.TXT_EQUIPSTATUS[0],model.TxtConstants.TXT_EQUIPSTATUS[1],model.TxtConstants.TXT_EQUIPSTATUS[2],
							model.TxtConstants.TXT_EQUIPSTATUS[3],model.TxtConstants.TXT_EQUIPSTATUS[1],model.TxtConstants.TXT_EQUIPSTATUS[0],model.TxtConstants.TXT_EQUIPSTATUS[4]};
	
	public UIHeroPieceMenu()
	{
		
	}
	public void registInfoClick(OnEvent buttonInfoClick)
	{
		this.buttonInfoClick = buttonInfoClick;
	}
	public void registTechClick(OnEvent buttonTechClick)
	{
		this.buttonTechClick = buttonTechClick;
	}
	public void registSrcClick(OnEvent buttonSrcClick)
	{
		this.buttonSrcClick = buttonSrcClick;
	}
	public void registBackClick(OnEvent buttonBackClick)
	{
		this.buttonBackClick = buttonBackClick;
	}
	public void registMergeClick(OnEvent buttonMergeClick)
	{
		this.buttonMergeClick = buttonMergeClick;
	}
	
	/// <summary>
	/// The merge and source handlers pass their argument through; the other handlers always pass
	/// null.
	/// </summary>
	private void onMergeClick(object arg)
	{
        UIButtonTools.onButtonClick();

		if(buttonMergeClick != null)
			buttonMergeClick(arg);
		Debug.Log("onMergeClick");
		
	}
	private void onSrcClick(object arg)
	{
        UIButtonTools.onButtonClick();

		if(buttonSrcClick != null)
			buttonSrcClick(arg);
		Debug.Log("onSrcClick");
	}
	private void onBackClick()
	{
        UIButtonTools.onButtonCancel();

		if(buttonBackClick != null)
			buttonBackClick(null);
		Debug.Log("onBackClick");
	}
	private void onInfoClick()
	{
        UIButtonTools.onButtonClick();

		if(buttonInfoClick != null)
			buttonInfoClick(null);
		Debug.Log("onInfoClick");
	}
	private void onTechClick()
	{
        UIButtonTools.onButtonClick();

		if(buttonTechClick != null)
			buttonTechClick(null);
		Debug.Log("onTechClick");
	}
	
	/// <summary>
	/// Builds a string of total characters: '*' for each of the first rare stars and '+' for the
	/// rest. Rare 3 with total 5 gives ***++. A rare above total yields only stars, and a total of
	/// 0 gives an empty label.
	/// </summary>
	public void setHeroStarLv(int rare,int total)
	{
        string strlv = "";
        for (int i = 0; i < total; ++i)
        {
            if (i < rare)
            {
                strlv += "*";
            }
            else
            {
                strlv += "+";
            }
        }
        labelStar.text = strlv;
	}
	public void setHeroName(string heroName)
	{
		labelHeroName.text = heroName;
	}
	public void setHeroProp(int prop)
	{
		labelHeroProp.text = prop + "";
	}
	public void setHeroCountry(int country)
	{
        labelHeroCountry.text = string.Empty;
	}
	public void setHeroPieceNum(int num,int totalNum)
	{
        labelHeroPieces.text = num + "/" + totalNum;
	}

    /// <summary>
    /// The fill ratio is clamped to 1, so 12 of 30 shards gives 0.4 and 45 of 30 gives 1. A
    /// non-positive total leaves the bar empty, unlike the exp bars, which fill in that case.
    /// </summary>
    public void setHeroPiecesSlide(int num, int totalNum)
    {
        if (totalNum > 0)
        {
            float value = Mathf.Min((float)(num) / (float)(totalNum), 1.0f);
            sliderPieces.value = value;
        }
        else
        {
            sliderPieces.value = 0;
        }
    }
	
	public void setRank(string rank)
	{
		labelRank.text = rank;
	}
	
	public void setRankImg(int rank)
	{
		// rank indexes nameIcon directly, so it must be 0 to 5 or the array access throws.
		imgNameIcon.spriteName=nameIcon[rank];
	}
	public void setHeroPower(int power)
	{
		labelHeroPower.text = power + "";
	}
	public void setTechName(string name)
	{
		labelTechName.text = name;
	}
	public void setTechIcon(int type)
	{
	}

    public void setTechCost(int cost)
	{
		labelTechCost.text = cost + "";
	}
    public void SetTechIconVisible(bool visible)
    {
        // Toggles the cost label's parent, so the label and everything else under that parent are
        // shown or hidden together.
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
	public void setInfoDesc(string desc)
	{
		labelInfoDesc.text = desc;
	}
	public void setTalkDesc(string desc)
	{
		labelTalk.text = desc;
	}
	public void setCost(string desc)
	{
		labelCost.text = desc;
	}
	public void setCostExp(string desc)
	{
		labelExp.text = desc;
	}
	
	
	/// <summary>
	/// Destroys every existing entry, then adds one listItem copy per string, so the entry count
	/// always matches strList. An empty list leaves the grid empty.
	/// </summary>
	public void updateChainList(List<string> strList)
	{
		GameObject listRoot = list.gameObject;
		
		for (int i = 0; i < listRoot.transform.childCount; i++)
		{
			var tranChild = listRoot.transform.GetChild(i);
			// Destroy is deferred, so childCount does not shrink during this loop. DetachChildren
			// then removes the old entries from the grid at once, keeping them out of the
			// reposition.
			GameObject.Destroy(tranChild.gameObject);
		}
		listRoot.transform.DetachChildren();
		
		for (int i = 0; i < strList.Count; i++)
		{
			string s = (string)strList[i];
			
			GameObject instanceView = NGUITools.AddChild(listRoot,listItem);
			instanceView.transform.parent = listRoot.transform;
			instanceView.transform.localPosition = Vector3.zero;
			instanceView.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		}
        // repositionNow makes the UIGrid lay out its children on its next update, after the new
        // entries exist.
        list.repositionNow = true;
	}
	//缘份

    public void showTab(int index)
    {
        // Panels are hidden by moving them to y 3000 rather than by deactivating them, so every
        // panel stays active. An index outside the array moves all of them away, and null entries
        // are skipped.
        int num = tabRoot.Length;
        for (int i = 0; i < num; i++)
        {
            if ((GameObject)tabRoot[i] != null)
            {
                if (index == i)
                {
                    tabRoot[i].transform.localPosition = Vector3.zero;
                }
                else
                {
                    tabRoot[i].transform.localPosition = new Vector3(0, 3000, 0);
                }
            }
        }
    }
}
