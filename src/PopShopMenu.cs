/*
 * Runs the main shop popup: several store pages, refresh countdowns, VIP progress, and gem, money,
 * arena and tower balances. A controller registers one callback per button, then fills labels
 * through the setters. The private click handlers ignore input unless the popup is open, play a
 * sound and forward the argument. showTab chooses the visible store page by moving pages rather
 * than deactivating them, and showShop chooses the currency and title bar that match the store.
 * open and onCloseComplete push and pop the root with UIPopManager.
 */
using System.Collections.Generic;
using UnityEngine;
using ui;
using utils;

public class PopShopMenu: UIComponent  
{
	//按钮事件
	private OnEvent buttonCloseClick;
	private OnEvent buttonTabClick;
	private OnEvent buttonRefreshClick;
	private OnEvent buttonVipClick;
	private OnEvent buttonLeftClick;
	private OnEvent buttonRightClick;
	private OnEvent buttonItemClick;
	private OnEvent buttonChargeClick;
	
	//数据缓存
	public GameObject[] rootCache;
	public GameObject[] shopItem;
	
	//UI控件
	public GameObject[] rootTab;
	public UIGrid[]	shopGrid;
	/// <summary>
	/// Scroll panels that open lifts 20 depth units above root.
	/// </summary>
	public UIPanel[] shopPanel;
	
	public UIPanel root;
	public GameObject rootBlackHint;
	public GameObject rootBlackMenu;
	
	public GameObject rootFreeHint;
	public GameObject rootFreeMenu;
	
	public UILabel LabelVIPName;
	public UILabel LabelVIPDesc;
	public UILabel LabelNormalTime;
	
	public UILabel LabelBlackTime;
	public UILabel LabelFreeTime;
	
	public UILabel LabelArenaTime;
	public UILabel LabelTowerTime;
	
	public UILabel LabelBlackOpenTime;
	
	public UILabel LabelVipLv;
	
	public UILabel LabelVipMoreNum;
	public UILabel LabelVipMoreLevelNum;
	public UILabel LabelVipSliderNum;
	public UILabel LabelGem;
	public UILabel LabelMoney;
	public UILabel LabelArenaPoint;
	public UILabel LabelTowerPoint;
	
	public UILabel LabelFreeVipChargeHint;
	public UILabel LabelBlackVipChargeHint;
	
	public UISlider vipSlider;
	
	public GameObject HintFreeRfresh;
	public GameObject HintFreeLastTime;
	
	public GameObject HintBlackRfresh;
	public GameObject HintBlackLastTime;
	
	/// <summary>
	/// Three pairs of resource bar and title root: general, arena and tower. showShop shows exactly
	/// one pair.
	/// </summary>
	public GameObject rootRes;
	public GameObject rootArenaRes;
	
	public GameObject rootName;
	public GameObject rootArenaName;
	
	public GameObject rootTowerRes;
	public GameObject rootTowerName;
	
	public UILabel LabelFreeRfresh;
	public UILabel LabelBlackRfresh;


	
	#region UIComponent
	public override void open()
	{
		UIPopManager.getInstence().pushWindows(root);
		
		// Each store panel is drawn 20 above the root so its content shows over the popup; null
		// entries are skipped. For example, a root depth of 50 gives panels at 70.
		for(int i=0;i<shopPanel.Length;i++)
		{
			if(shopPanel[i]!=null)
			{
				shopPanel[i].depth = root.depth + 20;	
			}
				
		}
		
		base.open();
	}
	
	public override void onOpenComplete()
	{
		base.onOpenComplete();
	}
	
	public override void onCloseComplete()
	{
		// Mirrors the push in open. Pages are not reset here, so they keep the positions showTab
		// last gave them.
		UIPopManager.getInstence().popWindows(root);
		base.onCloseComplete();
	}
	
	/// <summary>
	/// Each register method keeps one callback and replaces the previous one.
	/// </summary>
	public void registerChargeButton(OnEvent buttonChargeClick)
	{
		this.buttonChargeClick=buttonChargeClick;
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
	
	public void registerRefreshButton(OnEvent buttonRefreshClick)
	{
		this.buttonRefreshClick=buttonRefreshClick;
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
	/// Every handler drops the click unless isOpenedUI() is true, plays a sound and forwards the
	/// argument to its callback if one is set.
	/// </summary>
	private void onChargeClick(object arg)
	{
		if(isOpenedUI()==false)
		{
			return;
		}
		
		UIButtonTools.onButtonClick();
		
		if (buttonChargeClick != null)
		{
			buttonChargeClick(arg);
		}
		Debug.Log("onChargeClick");
	}
	

	
	private void onCloseClick(object arg)
	{
		if(isOpenedUI()==false)
		{
			return;
		}
		
		// Close plays the cancel sound; the other handlers play the click sound.
		UIButtonTools.onButtonCancel();
		
		if (buttonCloseClick!=null)
		{
			buttonCloseClick(arg);
		}
		Debug.Log("onCloseClick");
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
	
	private void onRefreshClick(object arg)
	{
		if(isOpenedUI()==false)
		{
			return;
		}
		
		UIButtonTools.onButtonClick();
		
		if (buttonRefreshClick!=null)
		{
			buttonRefreshClick(arg);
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
	/// Setters only write label text, so any formatting is done by the caller.
	/// </summary>
	public void setBlackOpenTime(string time)
	{
		LabelBlackOpenTime.text = time;
	}
	
	public void setVipName(string name)
	{
		LabelVIPName.text=name;
	}
	
	public void setVipDesc(string desc)
	{
		LabelVIPDesc.text=desc;
	}
	
	public void setNormalTime(string time)
	{
		LabelNormalTime.text=time;
	}

	public void setBlackTime(string time)
	{
		LabelBlackTime.text=time;
	}
	
	public void setFreeTime(string time)
	{
		LabelFreeTime.text=time;
	}
	
	public void setArenaTime(string time)
	{
		LabelArenaTime.text=time;
	}
	
	public void setTowerTime(string time)
	{
		LabelTowerTime.text=time;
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

	public void setVipSliderNum(string num)
	{
		LabelVipSliderNum.text=num;
	}
	
	/// <summary>
	/// This float overload drives the slider's 0 to 1 fill; the string overload sets its caption.
	/// </summary>
	public void setVipSliderNum(float val)
	{
		vipSlider.value=val;
	}

	public void setGemNum(string num)
	{
		LabelGem.text=num;
	}
	
	public void setMoneyNum(string num)
	{
		LabelMoney.text=num;
	}
	
	public void setArenaPointNum(string num)
	{
		LabelArenaPoint.text=num;
	}
	public void setTowerPointNum(string num)
	{
		LabelTowerPoint.text=num;
	}
	
	public void setFreeVipChargeHint(string hint)
	{
		LabelFreeVipChargeHint.text=hint;
	}
	
	public void setBlackVipChargeHint(string hint)
	{
		LabelBlackVipChargeHint.text=hint;
	}
	
	public void setFreeRefreshHint(string hint)
	{
		LabelFreeRfresh.text = hint;
	}
	
	public void setBlackRefreshHint(string hint)
	{
		LabelBlackRfresh.text = hint;
	}
	
	/// <summary>
	/// Index 3 selects the arena pair, 4 the tower pair, and any other index, negatives included,
	/// the general pair. All six roots are set on every call, so no earlier pair stays visible.
	/// </summary>
	public void showShop(int index)
	{
		if(index == 3)
		{
			NGUItools.ShowGameObject(rootRes,false,0);
			NGUItools.ShowGameObject(rootArenaRes,true,0);
			
			NGUItools.ShowGameObject(rootName,false,0);
			NGUItools.ShowGameObject(rootArenaName,true,0);
			
			NGUItools.ShowGameObject(rootTowerRes,false,0);
			NGUItools.ShowGameObject(rootTowerName,false,0);
		}
		else if(index == 4)
		{
			NGUItools.ShowGameObject(rootRes,false,0);
			NGUItools.ShowGameObject(rootArenaRes,false,0);
			
			NGUItools.ShowGameObject(rootName,false,0);
			NGUItools.ShowGameObject(rootArenaName,false,0);
			
			NGUItools.ShowGameObject(rootTowerRes,true,0);
			NGUItools.ShowGameObject(rootTowerName,true,0);			
		}
		else
		{
			NGUItools.ShowGameObject(rootRes,true,0);
			NGUItools.ShowGameObject(rootArenaRes,false,0);
			
			NGUItools.ShowGameObject(rootName,true,0);
			NGUItools.ShowGameObject(rootArenaName,false,0);
			
			NGUItools.ShowGameObject(rootTowerRes,false,0);
			NGUItools.ShowGameObject(rootTowerName,false,0);
		}
	}
	

	
	/// <summary>
	/// The chosen page goes to its parent's origin and every other page moves to y = 3000, so all
	/// of them stay active. An index out of range moves every page away.
	/// </summary>
	public void showTab(int index)
	{
		for(int i=0;i<rootTab.Length;i++)
		{
			if(i==index)
			{
				rootTab[i].transform.localPosition = Vector3.zero;
			}
			else if(i!=index)
			{
				rootTab[i].transform.localPosition = new Vector3(0, 3000, 0);
			}
			
		}
	}
	
	public void updateShopList(int index, List<GameObject> children)
	{
	}


}
