/*
 * The hero fusion view. Same-name fusion takes SAME_MAT_NUM material heroes and high fusion
 * HIGH_MAT_NUM; setFusionType shows that many material slots and marks the chosen tab (the other
 * greyed). refreshMat puts a pooled hero head in a slot per material, absorbNextMat hides them one
 * by one while the fusion effect plays, and showFusionResult shows the new hero with its count.
 * Clicks are ignored until the view has opened, play the click or cancel sound, then go to the
 * registered callbacks. destory gives every pooled head back.
 */
using System.Collections.Generic;
using UnityEngine;
using model.hero;

public class UIHeroFusionMenu : UIComponent
{
	public const int HEROFUSION_SAME = 0;
	public const int HEROFUSION_HIGH = 1;
	public const int SAME_MAT_NUM = 3;
	public const int HIGH_MAT_NUM = 5;

	protected OnEvent buttonBackClick;
	protected OnEvent buttonFusionClick;
	protected OnEvent buttonSameFusionClick;
	protected OnEvent buttonHighFusionClick;
	protected OnEvent buttonHeroClick;
	protected OnEvent buttonRuleClick;

	public UILabel labelCosts;
	public GameObject[] matSlots;
	public GameObject buttonSame;
	public GameObject buttonHigh;
	public GameObject resultRoot;
	public UILabel labelResultNum;

	private List<GameObject> matHeads = new List<GameObject>();
	private GameObject resultHead;
	private int absorbed = 0;

	public void init()
	{
		initMat();
		clearResult();
	}

	public void initMat()
	{
		foreach (GameObject head in matHeads)
		{
			ui.ComponentCache.GetInstance().Pool<HeroHeadComponent>(head);
		}
		matHeads.Clear();
		absorbed = 0;
	}

	public void refreshMat(List<HeroContainer> mats, int fusionType)
	{
		initMat();
		clearResult();
		int count = Mathf.Min(Mathf.Min(mats.Count, matCount(fusionType)), matSlots.Length);
		for (int i = 0; i < count; i++)
		{
			HeroHeadComponent head = ui.ComponentCache.GetInstance().Take<HeroHeadComponent>(matSlots[i]);
			head.setHero(mats[i]);
			matHeads.Add(head.gameObject);
		}
	}

	public void absorbNextMat(int fusionType)
	{
		if (absorbed < matHeads.Count)
		{
			matHeads[absorbed].SetActive(false);
			absorbed++;
		}
	}

	public void showFusionResult(HeroContainer hero, int num, int fusionType)
	{
		initMat();
		clearResult();
		resultRoot.SetActive(true);
		HeroHeadComponent head = ui.ComponentCache.GetInstance().Take<HeroHeadComponent>(resultRoot);
		head.setHero(hero);
		resultHead = head.gameObject;
		labelResultNum.text = "x" + num;
	}

	public void setCosts(string costs, Color color)
	{
		labelCosts.text = costs;
		labelCosts.color = color;
	}

	public void setFusionType(int fusionType)
	{
		int count = matCount(fusionType);
		for (int i = 0; i < matSlots.Length; i++)
		{
			matSlots[i].SetActive(i < count);
		}
		buttonSame.SpriteChangeToColor(Color.white, true);
		buttonHigh.SpriteChangeToColor(Color.white, true);
		if (fusionType == HEROFUSION_SAME)
		{
			buttonHigh.SpriteChangeToGrey(true);
		}
		else
		{
			buttonSame.SpriteChangeToGrey(true);
		}
	}

	public void destory()
	{
		initMat();
		clearResult();
	}

	private static int matCount(int fusionType)
	{
		return fusionType == HEROFUSION_HIGH ? HIGH_MAT_NUM : SAME_MAT_NUM;
	}

	private void clearResult()
	{
		if (resultHead != null)
		{
			ui.ComponentCache.GetInstance().Pool<HeroHeadComponent>(resultHead);
			resultHead = null;
		}
		resultRoot.SetActive(false);
	}

	public void registBackClick(OnEvent onClick) { buttonBackClick = onClick; }
	public void registFusionClick(OnEvent onClick) { buttonFusionClick = onClick; }
	public void registSameFusionClick(OnEvent onClick) { buttonSameFusionClick = onClick; }
	public void registHighFusionClick(OnEvent onClick) { buttonHighFusionClick = onClick; }
	public void registHeroClick(OnEvent onClick) { buttonHeroClick = onClick; }
	public void registRuleClick(OnEvent onClick) { buttonRuleClick = onClick; }

	private void onBackClick() { press(buttonBackClick, true); }
	private void onFusionClick() { press(buttonFusionClick, false); }
	private void onSameFusionClick() { press(buttonSameFusionClick, false); }
	private void onHighFusionClick() { press(buttonHighFusionClick, false); }
	private void onHeroClick() { press(buttonHeroClick, false); }
	private void onRuleClick() { press(buttonRuleClick, false); }

	private void press(OnEvent callback, bool cancel)
	{
		if (!isOpenedUI())
		{
			return;
		}
		if (cancel)
		{
			UIButtonTools.onButtonCancel();
		}
		else
		{
			UIButtonTools.onButtonClick();
		}
		if (callback != null)
		{
			callback(null);
		}
	}
}
