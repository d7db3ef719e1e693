/*
 * Runs the top-up popup: VIP tier progress, gem and money balances, a first-purchase icon, and
 * go-to-charge and claim-reward buttons. A controller first registers one callback per button
 * through the register methods, then pushes text and values in through the setters. The private
 * click handlers ignore input while isOpenedUI() is false, play a sound, and pass the argument on
 * to the registered callback. showTab picks which tab root and resource bar are visible, while
 * setFirstIcon and updateList swap out child objects under fixed anchors. Closing pops the root
 * from UIPopManager and hides every tab.
 */
using System.Collections.Generic;
using UnityEngine;
using ui;
using utils;

public class PopShopChargeMenu: UIWithDynamicComponent  
{
	//按钮事件
	private OnEvent buttonCloseClick;
	private OnEvent buttonTabClick;
	private OnEvent buttonGotoChargeClick;
	private OnEvent buttonVipClick;
	private OnEvent buttonLeftClick;
	private OnEvent buttonRightClick;
	private OnEvent buttonItemClick;
	private OnEvent buttonGetReward;
	
	//数据缓存
	public GameObject rootCache;
	public GameObject shopItem;
	/// <summary>
	/// Anchor that always ends up holding exactly one icon; setFirstIcon replaces it.
	/// </summary>
	public GameObject chargeFirstIcon;
	
	//UI控件
	public GameObject[] rootTab;
	public GameObject[] tabButton;
	public UIGrid[]	shopGrid;
	/// <summary>
	/// Scroll panels that open places 20 depth units above root.
	/// </summary>
	public UIPanel[] shopPanel;
	
	/// <summary>
	/// Pushed to UIPopManager in open and popped in onCloseComplete, so the two calls stay paired.
	/// Its depth is the base for the shop panels.
	/// </summary>
	public UIPanel root;
	public UILabel LabelVIPName;
	public UILabel LabelVIPDesc;
	public UILabel LabelVipLv;
	public UILabel LabelVipMoreNum;
	public UILabel LabelVipMoreLevelNum;
	public UILabel LabelVipSliderNum;
	public UILabel LabelGem;
	public UILabel LabelMoney;
	public UISlider vipSlider;
	//---------------充值
	public GameObject btnGotoCharge;
	public GameObject btnGetReward;
	//----------------VIP
	public GameObject btnVipGotoCharge;
	public GameObject btnVipGotoVip;
	public GameObject rootVipDesc;
	public GameObject rootRes;
	/// <summary>
	/// Container that updateList empties and refills.
	/// </summary>
	public UIGrid pointGrid;
	public GameObject resItem;
	public GameObject vipRewardHint;
	public GameObject vipLeftBtn;
	public GameObject vipRightBtn;
	//数据
	private string[] tabName = new string[] { "label_on", "label_down"};
	#region UIComponent
	public override void open()
	{
		UIPopManager.getInstence().pushWindows(root);
		
		
		// Each shop panel is drawn 20 above the popup root, so its content sits on top of the
		// popup. For example, a root depth of 100 gives panels at 120. Null slots in the array are
		// skipped.
		for(int i=0;i<shopPanel.Length;i++)
		{
			if(shopPanel[i]!=null)
			{
				shopPanel[i].depth = root.depth + 20;
			}
				
		}
		
		
		root.transform.localPosition=new Vector3(0f, 0f, -3000f);
		
		base.open();
	}
	
	public override void onOpenComplete()
	{
		base.onOpenComplete();
	}
	
	public override void onCloseComplete()
	{
		UIPopManager.getInstence().popWindows(root);
		// -1 matches no tab index, so every tab is hidden. Since -1 <= 0, the resource root is
		// hidden too, and the popup starts blank on its next open.
		this.showTab(-1);
		base.onCloseComplete();
	}
	
	public GameObject getShopIcon()
	{
		// Reads the first node of cache slot 0, so that slot must already hold at least one
		// object.
		return cache[0].First.Value;
	}
	
	public GameObject getChargeIcon()
	{	
		// Same as getShopIcon, but reads cache slot 1.
		return cache[1].First.Value;
	}
	
	/// <summary>
	/// Each register method keeps one callback and replaces any earlier one; storing null silences
	/// that button.
	/// </summary>
	public void registerGetRewardButton(OnEvent buttonGetReward)
	{
		this.buttonGetReward=buttonGetReward;
	}
	
	public void registerItemButton(OnEvent buttonItemClick)
	{
		this.buttonItemClick=buttonItemClick;
	}
	
	public void registerCloseButton(OnEvent buttonCloseClick)
	{
		this.buttonCloseClick=buttonCloseClick;
	}
	
	public void registerTabButton(OnEvent buttonTabClick)
	{
		this.buttonTabClick=buttonTabClick;
	}
	
	public void registerGotoChargeButton(OnEvent buttonGotoChargeClick)
	{
		this.buttonGotoChargeClick=buttonGotoChargeClick;
	}
	
	public void registerVipButton(OnEvent buttonVipClick)
	{
		this.buttonVipClick=buttonVipClick;
	}
	
	public void registerLeftButton(OnEvent buttonLeftClick)
	{
		this.buttonLeftClick=buttonLeftClick;
	}
	
	public void registerRightButton(OnEvent buttonRightClick)
	{
		this.buttonRightClick=buttonRightClick;
	}

	#endregion UIComponent

	#region UIListener
	
	
	/// <summary>
	/// All handlers follow one pattern: drop the click unless the popup is open, play a sound, then
	/// forward the raw argument if a callback is set.
	/// </summary>
	private void onCloseClick(object arg)
	{
		if(isOpenedUI()==false)
		{
			return;
		}
		
		// Close plays the cancel sound; every other handler here plays the click sound.
		UIButtonTools.onButtonCancel();
		
		if (buttonCloseClick!=null)
		{
			buttonCloseClick(arg);
		}
		Debug.Log("onCloseClick");
	}
	
	private void onGetRewardClick(object arg)
	{
		if(isOpenedUI()==false)
		{
			return;
		}
		
		UIButtonTools.onButtonClick();
		
		if (buttonGetReward!=null)
		{
			buttonGetReward(arg);
		}
		Debug.Log("onGetRewardClick");
	}
	
	private void onItemClick(object arg)
	{
		if(isOpenedUI()==false)
		{
			return;
		}
		
		UIButtonTools.onButtonClick();
		
		if (buttonItemClick!=null)
		{
			buttonItemClick(arg);
		}
		Debug.Log("onItemClick");
	}
	
	private void onTabClick(object arg)
	{
		if(isOpenedUI()==false)
		{
			return;
		}
		
		UIButtonTools.onButtonClick();
		
		if (buttonTabClick!=null)
		{
			buttonTabClick(arg);
		}
		Debug.Log("onTabClick");
	}
	
	
	private void onGoToChargeClick(object arg)
	{
		if(isOpenedUI()==false)
		{
			return;
		}
		
		UIButtonTools.onButtonClick();
		
		if (buttonGotoChargeClick!=null)
		{
			buttonGotoChargeClick(arg);
		}
		Debug.Log("onRefreshClick");
	}
	
	private void onVipClick(object arg)
	{
		if(isOpenedUI()==false)
		{
			return;
		}
		
		UIButtonTools.onButtonClick();
		
		if (buttonVipClick!=null)
		{
			buttonVipClick(arg);
		}
		Debug.Log("onVipClick");
	}
	
	
	private void onLeftClick(object arg)
	{
		if(isOpenedUI()==false)
		{
			return;
		}
		
		UIButtonTools.onButtonClick();
		
		if (buttonLeftClick!=null)
		{
			buttonLeftClick(arg);
		}
		Debug.Log("onLeftClick");
	}
	
	private void onRightClick(object arg)
	{
		if(isOpenedUI()==false)
		{
			return;
		}
		
		UIButtonTools.onButtonClick();
		
		if (buttonRightClick!=null)
		{
			buttonRightClick(arg);
		}
		Debug.Log("onRightClick");
	}
	

	#endregion UIListener
	
	/// <summary>
	/// Setters only write text, so formatting numbers is left to the caller.
	/// </summary>
	public void setVipName(string name)
	{
		LabelVIPName.text=name;
	}
	
	public void setVipDesc(string desc)
	{
		LabelVIPDesc.text=desc;
	}
	
	public void setVipLv(string lv)
	{
		LabelVipLv.text=lv;
	}
	
	public void setVipMoreNum(string num)
	{
		LabelVipMoreNum.text=num;
	}
	
	public void setVipMoreLevelNum(string num)
	{
		LabelVipMoreLevelNum.text=num;
	}
	
	public void setGemNum(string num)
	{
		LabelGem.text=num;
	}
	
	public void setMoneyNum(string num)
	{
		LabelMoney.text=num;
	}
	
	public void setVipSliderNum(string num)
	{
		LabelVipSliderNum.text=num;
	}
	
	/// <summary>
	/// This overload takes a float and moves the slider bar, while the string overload sets its
	/// caption. The value is NGUI's 0 to 1 fill fraction, so 0.25 fills a quarter.
	/// </summary>
	public void setVipSliderNum(float val)
	{
		vipSlider.value=val;
	}
	
	
	/// <summary>
	/// Shows rootTab[index] and hides every other tab; an index outside the array, such as -1,
	/// hides them all.
	/// </summary>
	public void showTab(int index)
	{
		for(int i=0;i<rootTab.Length;i++)
		{
			if(i==index)
			{
				
				//WORKAROUND of a BUG in NGUI, if not do like this, tab buttons seems NOT BEING inside scroll view
				NGUItools.ShowGameObject(rootTab[i],true,0);
				rootTab[i].SetActive(false);
				rootTab[i].SetActive(true);
			}
			else if(i!=index)
			{
				
				// Hidden tabs get the same inactive-then-active toggle as the shown one.
				NGUItools.ShowGameObject(rootTab[i],false,0);
				rootTab[i].SetActive(false);
				rootTab[i].SetActive(true);
			}
			
			// rootRes depends only on index, so each pass sets it to the same result: hidden for
			// index 0 or below, shown for 1 and up. For example, showTab(2) shows it and
			// showTab(0) hides it. With an empty rootTab it is never touched.
			if(index <= 0)
			{
				NGUItools.ShowGameObject(rootRes,false,0);
				rootRes.SetActive(false);
				rootRes.SetActive(true);
			}
			else
			{
				NGUItools.ShowGameObject(rootRes,true,0);
				rootRes.SetActive(false);
				rootRes.SetActive(true);
			}
			
		}
	}
	
	public void updateShopList(int index, List<GameObject> children)
	{
	}
	
	/// <summary>
	/// Destroy only takes effect at the end of the frame. DetachChildren therefore unparents the
	/// old icon right away, so the new icon is the anchor's only child within this frame.
	/// </summary>
	public void setFirstIcon(GameObject icon)
	{
		if(chargeFirstIcon.transform.childCount>0)
		{
			GameObject.Destroy(chargeFirstIcon.transform.GetChild(0).gameObject);
		}
		
		chargeFirstIcon.transform.DetachChildren();
		// Resetting parent, position and scale makes the icon take the anchor's layout, wherever
		// it came from.
		icon.transform.parent=chargeFirstIcon.transform;
		icon.transform.localPosition=Vector3.zero;
		icon.transform.localScale=new Vector3(1, 1, 1);

		// Lets the NGUI widgets under the icon know that their parent changed, so they pick up the
		// panel they now belong to.
		NGUITools.MarkParentAsChanged(icon);
	}
	
	/// <summary>
	/// Swaps two buttons in one slot: true shows claim-reward and hides go-to-charge, false does
	/// the reverse. Only the button being shown gets the off/on toggle.
	/// </summary>
	public void showGetReward(bool isShow)
	{
		if(isShow)
		{
			NGUItools.ShowGameObject(btnGotoCharge,false,0);
			NGUItools.ShowGameObject(btnGetReward,true,0);
			
			btnGetReward.SetActive(false);
			btnGetReward.SetActive(true);
		}
		else
		{
			NGUItools.ShowGameObject(btnGotoCharge,true,0);
			btnGotoCharge.SetActive(false);
			btnGotoCharge.SetActive(true);
			NGUItools.ShowGameObject(btnGetReward,false,0);
		}
	}

	/// <summary>
	/// true shows the VIP button in place of go-to-charge; false does the reverse.
	/// </summary>
	public void showVipBtn(bool isShow)
	{
		if(isShow)
		{
			NGUItools.ShowGameObject(btnVipGotoCharge,false,0);
			NGUItools.ShowGameObject(btnVipGotoVip,true,0);
		}
		else
		{
			NGUItools.ShowGameObject(btnVipGotoCharge,true,0);
			NGUItools.ShowGameObject(btnVipGotoVip,false,0);
		}
	}

	public void showVipDesc(bool isShow)
	{
		if(isShow)
		{
			NGUItools.ShowGameObject(rootVipDesc, true, 0);
		}
		else
		{
			NGUItools.ShowGameObject(rootVipDesc, false, 0);
		}
	}
	
	/// <summary>
	/// Replaces all of pointGrid's children with objs. The old ones are destroyed and detached
	/// first, so Reposition lays out only the new ones. An empty objs leaves the grid empty.
	/// </summary>
	public void updateList(List<GameObject> objs)
	{
		int count = pointGrid.transform.childCount;
		if(count>0)
		{
			for(int i=0;i<count;i++)
			{
				Transform trans = pointGrid.transform.GetChild(i);
				GameObject.Destroy(trans.gameObject);
			}
		}
		
		pointGrid.transform.DetachChildren();
		
		foreach (GameObject o in objs)
		{			
			o.transform.parent=pointGrid.transform;
			// Only scale is reset here; positions are set by Reposition below.
			o.transform.localScale=new Vector3(1, 1, 1);

		}
		
		pointGrid.Reposition();
	}

}
