/*
 * Drives the hero and skill levelling screen. A controller registers OnEvent callbacks through the
 * regist methods, and the on*Click handlers forward button presses to them. The controller pushes
 * numbers and text into the labels, exp sliders and tech panel through the set methods.
 * updateGroup moves material unit objects into fixed slots, and showSkip swaps between the merge
 * root and the skip root. The view holds no game data of its own, so each set call overwrites what
 * the previous one showed.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIHeroMergeMenu :UIComponent
{
	/// <summary>
	/// One callback per button. Each regist call replaces the stored callback rather than adding to
	/// it. While a field is null, its click only gives the button feedback and writes the log line.
	/// </summary>
	protected OnEvent buttonHeroClick;
	protected OnEvent buttonMatClick;
	protected OnEvent buttonConfirmClick;
	protected OnEvent buttonBackClick;
	protected OnEvent buttonSelectClick;
	protected OnEvent buttonSkipClick;
	
	public UILabel labelHeroStar;
	public UILabel labelHeroName;
	public UILabel labelHeroProp;
	public UILabel labelHeroLv;
	public UILabel labelHeroLvPlus;
	public UILabel labelHeroExp;
	public UILabel labelHeroExpPlus;
	public UILabel labelHeroLife;
	public UILabel labelHeroLifePlus;
	public UILabel labelHeroAtk;
	public UILabel labelHeroAtkPlus;
	public UILabel labelHeroPower;
	public UILabel labelHeroPowerPlus;
	
	public UILabel labelCost;
	public UILabel labelGainExp;
	
	public UILabel labelBarLv;
	public UILabel labelSpell;
    public UILabel labelSpellPlus;
	public UISlider sliderExp;
	
	public UISprite imgPropIcon;
	public UISprite imgNameIcon;
	
	/// <summary>
	/// Fixed slots for material units. updateGroup puts the unit at list index i into
	/// matPositions[i], so this array must be at least as long as any material list passed in.
	/// </summary>
	public GameObject[] matPositions;
	public GameObject heroPosition;

    public GameObject rootMerge;
    public GameObject rootSkip;

    public  GameObject ImgTechCost;                      //消耗图标

    public UILabel labelTechCost;
    public UILabel labelTechName;
    public UILabel labelTechType;
    public UILabel labelTechDesc;
    public UILabel labelTechAdd;

    #region 技能
    public UILabel labelSkillLv;                //技能等级
    public UILabel labelSkillLvPlus;            //技能等级增加
    public UILabel labelSkillBarLv;             //技能+结余
    public UISlider skillSliderExp;       //技能进级框

    public GameObject rootMergeRef;
    public GameObject rootSkillRef;
    #endregion
	string[] nameIcon={"gray","gray","green","blue","purple","orange"};

    public GameObject btnSelect;

    /// <summary>
    /// Arrow icon slots for setTechADD, indexed by a segment's position in the description text.
    /// </summary>
    public UISprite[] ImgUp;
	public UIHeroMergeMenu()
	{
		
	}
	public void registSkipClick(OnEvent buttonSkipClick){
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

        if (buttonSelectClick != null)
            buttonSelectClick(null);
        Debug.Log("onSelectClick");
    }
	protected void onBackClick()
	{
        // Back uses the cancel variant of the UIButtonTools feedback, unlike the other handlers.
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

		// Only the material handler passes its argument through unchanged; the others always pass
		// null.
		if(buttonMatClick != null)
			buttonMatClick(arg);
		Debug.Log("onMatClick");
	}

    public void setTotalCost(int cost)
    {
        labelCost.text = cost + "";
    }
    public void setHeroStarLv(int rare)
    {
    }
    public void setGainExp(string gainExp)
    {
        labelGainExp.text = gainExp;
    }
    public void setHeroName(string heroName)
    {
        labelHeroName.text = heroName;
    }
    public void setHeroProp(int prop)
    {
        labelHeroProp.text = prop + "";
    }
    public void setHeroLv(int lv, int totalLv, bool isBreak = false)
    {
        // When isBreak is set, the total is wrapped in NGUI colour markup, [00ff00] to [-], so
        // only the cap shows green. For example, 12 and 40 give 12/40 with 40 in green.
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
    public void setSpellAtk(string atk)
    {
        labelSpell.text = atk;
    }
    public void setSpellAtkPlus(string atk)
    {
        labelSpellPlus.text = atk;
    }

    public void setHeroExp(int exp, int next, bool isMax)
    {
        // Shows the exp still needed and the fill ratio. With exp 30 and next 100, the label reads
        // 70 and the bar 0.3. With exp 120, the label clamps to 0 and the bar to 1. A maxed level
        // or a non-positive next shows a dash and a full bar, which also keeps the division below
        // from running with a zero divisor.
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

    public void setHeroPower(int power)
    {
        labelHeroPower.text = power + "";
    }
    public void setHeroPowerPlus(string plus)
    {
        labelHeroPowerPlus.text = plus;
    }
    public void setHeroLife(int life)
    {
        labelHeroLife.text = life + "";
    }
    public void setHeroLifePlus(string plus)
    {
        labelHeroLifePlus.text = plus;
    }
    public void setHeroAtk(int atk)
    {
        labelHeroAtk.text = atk + "";
    }
    public void setHeroAtkPlus(string plus)
    {
        labelHeroAtkPlus.text = plus;
    }

    public void setRankImg(int rank)
    {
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

    public void setTechADD(string desc)
    {
        desc = desc.Replace(@"\n","~");
        string[] temps = desc.Split('~');
        string text = string.Empty;

        // Every arrow is cleared first so icons from an earlier description don't remain.
        for (int j = 0; j < ImgUp.Length; j++)
        {
            ImgUp[j].spriteName = string.Empty;
        }

        for (int i = 0; i < temps.Length; i++)
        {
            char[] tt = temps[i].ToCharArray();
            // Empty segments add no line, but i still advances, so an arrow goes to the slot
            // matching its segment index, not its printed line.
            if (tt.Length <= 0)
                continue;

            if (temps[i].StartsWith(@"\u"))
            {
                // Segments beyond the number of arrow slots still get their text, just no icon.
                if (i < ImgUp.Length)
                {
                  ImgUp[i].spriteName = "arrow_up";
                }
                temps[i] = temps[i].Replace(@"\u", "    ");
            } 
            else if (temps[i].StartsWith(@"\d"))
            {
                if (i < ImgUp.Length)
                {
                    ImgUp[i].spriteName = "arrow_down";
                }
                temps[i] = temps[i].Replace(@"\d", "    ");
            }
            text += temps[i] + "\n";
        
        }
        labelTechAdd.text = text;
    }

    //技能升级
    public void setSkillLv(int lv, int totalLv, bool isBreak = false)
    {
        if (isBreak)
        {
            labelSkillLv.text = lv + "/[00ff00]" + totalLv + "[-]";
        }
        else
        {
            labelSkillLv.text = lv + "/" + totalLv;
        }
    }
    public void setSkillLvPlus(string plus)
    {
        labelSkillLvPlus.text = plus;
    }
    public void setSkillExp(int exp, int next, bool isMax)
    {
        // Same rule as setHeroExp, applied to the skill bar.
        if (isMax || next <= 0)
        {
            labelSkillBarLv.text = "-";
            skillSliderExp.value = 1.0f;
        }
        else
        {
            labelSkillBarLv.text = Mathf.Max(0, next - exp) + "";
            float value = Mathf.Min((float)(exp) / (float)(next), 1.0f);
            skillSliderExp.value = value;
        }
    }



    /// <summary>
    /// Empties every slot, then reparents the given units by index at the slot's origin and at unit
    /// scale. An empty list just clears the slots.
    /// </summary>
    public virtual void updateGroup(List<GameObject> matList)
    {
        for (int i = 0; i < matPositions.Length; i++)
        {
            int nchildren = matPositions[i].transform.childCount;

            if (nchildren > 0)
            {
                for (int j = 0; j < nchildren; j++)
                {
                    Transform temp = matPositions[i].transform.GetChild(j);
                    // Destroy is deferred to the end of the frame, so childCount stays fixed
                    // during this loop and each GetChild(j) still finds the j-th child.
                    GameObject.Destroy(temp.gameObject);
                }
                // DetachChildren unparents the destroyed children at once, so the units added
                // below are the slot's only children from this point.
                matPositions[i].transform.DetachChildren();
            }
        }

        for (int i = 0; i < matList.Count; i++)
        {
            GameObject obj = (GameObject)matList[i];
            obj.transform.parent = matPositions[i].transform.transform;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }
    }

    public void showSkip(bool isShow)
    {
        // Exactly one of the merge root and the skip root is shown at a time.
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

    public void showAuto(bool isShow)
    {
        utils.NGUItools.ShowGameObject(btnSelect, isShow, 0);
    }
}      
