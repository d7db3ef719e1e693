/*
 * Shows the skill levelling screen. A controller registers OnEvent callbacks, and the button
 * handlers forward presses to them. The set methods write skill level, cost, spell power and cost
 * changes, tech text and the exp bar. updateGroup places material units into fixed slots, and
 * showSkip swaps the merge and skip roots.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIHeroTechMergeMenu :UIComponent
{
  
	/// <summary>
	/// One callback per button. Each regist call replaces the stored one, and a null field makes
	/// its click only give feedback and log.
	/// </summary>
	protected OnEvent buttonHeroClick;
	protected OnEvent buttonMatClick;
	protected OnEvent buttonConfirmClick;
	protected OnEvent buttonBackClick;
	
	protected OnEvent buttonSelectClick;
	protected OnEvent buttonSkipClick;
	
	public UILabel labelHeroLv;
	public UILabel labelHeroLvPlus;
	
	public UILabel labelHeroExp;
	public UILabel labelHeroExpPlus;
	
	
	public UILabel labelCost;
	public UILabel labelGainExp;
	
	public UILabel labelBarLv;
	public UILabel labelSpellPower;
	public UILabel labelSpellCost;
	public UISlider sliderExp;
	
	public GameObject[] matPositions;
	public GameObject heroPosition;

    public GameObject rootMerge;
    public GameObject rootSkip;

    public GameObject ImgTechCost;                      //消耗图标

    public UILabel labelTechCost;
    public UILabel labelTechName;
    public UILabel labelTechType;
    public UILabel labelTechDesc;

	string[] nameIcon={"gray","gray","green","blue","purple","orange"};
	
	public UIHeroTechMergeMenu()
	{
		
	}
	public void registSkipClick(OnEvent buttonSkipClick)
	{
		this.buttonSkipClick =buttonSkipClick;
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
	public void registBackClick(OnEvent buttonBackClick)
	{
		this.buttonBackClick = buttonBackClick;
	}
	
	
	
	public void registSelectClick(OnEvent buttonSelectClick)
	{
		this.buttonSelectClick = buttonSelectClick;
	}
	protected void onSkipClick()
	{
        UIButtonTools.onButtonClick();

		if(buttonSkipClick != null)
			buttonSkipClick(null);
		Debug.Log("onSkiptClick");
	}
	protected void onSelectClick()
	{
        UIButtonTools.onButtonClick();

		if(buttonSelectClick != null)
			buttonSelectClick(null);
		Debug.Log("onSelectClick");
	}
	protected void onBackClick()
	{
        // Back uses the cancel variant of the UIButtonTools feedback; the other handlers use the
        // plain click.
        UIButtonTools.onButtonCancel();

		if(buttonBackClick != null)
			buttonBackClick(null);
		Debug.Log("onBackClick");
	}
	protected void onConfirmClick()
	{
        UIButtonTools.onButtonClick();

		if(buttonConfirmClick != null)
			buttonConfirmClick(null);
		Debug.Log("onConfirmClick");
	}
	protected void onHeroClick()
	{
        UIButtonTools.onButtonClick();

		if(buttonHeroClick != null)
			buttonHeroClick(null);
		Debug.Log("onHeroClick");
	}
	protected void onMatClick(object arg)
	{
        UIButtonTools.onButtonClick();

		// Only the material handler forwards its argument; the others always pass null.
		if(buttonMatClick != null)
			buttonMatClick(arg);
		Debug.Log("onMatClick");
	}

    public void setSkillCost(int cost)
    {
		labelCost.text = cost +"";
	}
	public void setHeroStarLv(int rare)
	{
	}
	public void setGainExp(string gainExp)
	{
		labelGainExp.text = gainExp;
	}

    //英雄等级（改为技能等级）
    public void setSkillLv(int lv, int totalLv, bool isBreak = false)
	{
        // Writes into labelHeroLv. With isBreak set, the total is wrapped in [00ff00]...[-] colour
        // markup, so 3 and 10 show 3/10 with 10 in green.
        if (isBreak)
        {
            labelHeroLv.text = lv + "/[00ff00]" + totalLv + "[-]";
        }
        else
        {
            labelHeroLv.text = lv + "/" + totalLv;
        }
	}

	public void setHeroLvPlus(string plus)
	{
		labelHeroLvPlus.text = plus;
	}

    public void setSpellAtkUp(string atk)
    {
        labelSpellPower.text = atk;
    }

    public void setSpellCostDown(string cost)
    {
        labelSpellCost.text = cost;
    }

	public void setTechCost(string cost)
	{
		labelTechCost.text = cost;
	}
	public void setTechName(string techName)
	{
		labelTechName.text = techName;
	}
	public void setTechType(string typeName)
	{
		labelTechType.text = typeName;
	}
	public void setTechDesc(string desc)
	{
		labelTechDesc.text = desc;
	}
	
	public void setHeroExp(int exp, int next,bool isMax)
	{
        // With exp 30 and next 100, the label shows 70 still needed and the bar 0.3. Exp past next
        // clamps to 0 and 1. A maxed level or a non-positive next shows a dash and a full bar,
        // avoiding a zero divisor.
        if (isMax || next <= 0)
        {
            labelBarLv.text = "-";
            sliderExp.value = 1.0f;
        }
        else
        {
            labelBarLv.text = Mathf.Max(0, next - exp) + "";
            float value = Mathf.Min((float)(exp) / (float)(next), 1.0f);
            sliderExp.value = value;
        }
	}
	public void setHeroExpPlus(string plus)
	{
	}


	
	public virtual void updateGroup(List<GameObject> matList)
	{
	// Clears every slot, then parents unit i to matPositions[i] at zero offset and unit scale.
	// matList must not hold more units than there are slots.
	for (int i=0; i < matPositions.Length; i++)
		{
			int nchildren = matPositions[i].transform.childCount;
			
			if(nchildren>0)
			{
				for(int j=0;j < nchildren; j++)
				{
					Transform temp = matPositions[i].transform.GetChild(j);
					// Destroy is deferred, so childCount stays fixed while this loop runs.
					GameObject.Destroy(temp.gameObject);
				}
				// Detaching at once leaves the slot free for the units reparented below in the
				// same frame.
				matPositions[i].transform.DetachChildren();
			}
		}
		
		for(int i=0; i<matList.Count;i++)
		{
			GameObject obj=(GameObject)matList[i];
			obj.transform.parent =matPositions[i].transform.transform;
			obj.transform.localPosition =Vector3.zero;
			obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			
		}
	}

    public void showSkip(bool isShow)
    {
        // Exactly one of the merge root and the skip root is visible after each call.
        if (isShow)
        {
            utils.NGUItools.ShowGameObject(rootMerge, false, 0);
            utils.NGUItools.ShowGameObject(rootSkip, true, 0);
        }
        else
        {
            utils.NGUItools.ShowGameObject(rootMerge, true, 0);
            utils.NGUItools.ShowGameObject(rootSkip, false, 0);
        }
    }
}
