/*
 * Drives an equipment pop-up with three content panels (sell, use, hero list) and a detail view,
 * and switches between them by moving panels instead of toggling them. Every button handler checks
 * that the window is open, plays a click or cancel sound, then calls the callback registered
 * through the matching regist method, so the game logic stays with whoever registers it. Sell and
 * Detail play the detail and sell tweeners together. Use snaps both tweeners to their end
 * positions and fires the move-over callbacks shortly after. Closing pops the panel from the
 * pop-up stack, parks all content panels, rewinds the tweeners and destroys the item icons in the
 * slots.
 */
using UnityEngine;
using ui;

public class PopEquipSellMenu : UIWithDynamicComponent
{
	/// <summary>
	/// Pushed onto the pop-up manager's window stack in open and popped in onCloseComplete, so the
	/// two calls must stay paired.
	/// </summary>
	public UIPanel root;
	public UIGrid heroGrid;
	/// <summary>
	/// Callbacks set by the regist methods. Any of them may be null, and the matching handler then
	/// only plays its sound and logs.
	/// </summary>
	protected OnEvent buttonSellClick;
	protected OnEvent buttonDetailClick;
	protected OnEvent buttonBackClick;
	protected OnEvent buttonConfirmSellClick;
	protected OnEvent buttonMinusClick;
	protected OnEvent buttonPlusClick;
	protected OnEvent DetailMoveOverCallBack;
	protected OnEvent SellMoveOverCallBack;
	protected OnEvent buttonCloseClick;
	protected OnEvent buttonMaxClick;
	protected OnEvent buttonMergeClick;
	protected OnEvent buttonUseClick;
	protected OnEvent buttonConfirmUseClick;
	
	
	/// <summary>
	/// Only one of these three panels is meant to sit at the origin at a time. The show methods put
	/// the chosen one there and move the others to (0,3000,0).
	/// </summary>
	public GameObject rootSellContent;
	public GameObject rootUseContent;
	public GameObject rootHeroListContent;
	public UILabel labelSingleCost;
	public UILabel labelSellNum;
	public UILabel labelNowSellCost;
	public UILabel labelEquipDesc;
	public UILabel labelEquipName;
	public UILabel labelEquipProp;
	public UILabel labelItemName;	
	public UILabel labelEquipLimit;
	public UILabel labelEquipNum;
	public UILabel labelSellItemName;
	public UILabel labelUseNum;
	public UILabel labelUseItemName;
	/// <summary>
	/// onUseClick casts both of these to TweenPosition, so they must be TweenPosition components or
	/// that handler throws InvalidCastException.
	/// </summary>
	public UITweener tweenerDetail;
	public UITweener tweenerSell;
	/// <summary>
	/// Slots that take an item icon through the set...EquipItem methods. onCloseComplete destroys
	/// the icons in equipItemPos, equipItemSellPos, equipItemHeroPos and equipItemUsePos.
	/// </summary>
	public GameObject equipItemPos;
	public GameObject equipItemSellPos;
	public GameObject equipItemHeroPos;
	public GameObject equipItemUsePos;
	public GameObject equipHeroPos;
	public GameObject btnMerge;
	public GameObject btnDetail;
	public GameObject btnUse;
	public GameObject btnUseDisable;
	public GameObject btnDetailDisable;
	/// <summary>
	/// Background behind the property label, shown only when setEquipProp gets non-empty text.
	/// </summary>
	public GameObject propBG;
	
	public override void open()
	{
		// Registers the panel with the pop-up manager before the base open runs; onCloseComplete
		// undoes this.
		UIPopManager.getInstence().pushWindows(root);
		base.open();
	}

	public override void onOpenComplete()
	{
		base.onOpenComplete();
	}
	
	public override void onCloseComplete()
	{
		UIPopManager.getInstence().popWindows(root);
		
		// Parks every content panel, so on the next opening none is visible until a show method is
		// called.
		rootUseContent.transform.localPosition = new Vector3(0,3000,0);
		rootSellContent.transform.localPosition = new Vector3(0,3000,0);
		rootHeroListContent.transform.localPosition = new Vector3(0,3000,0);
		
		
		// Returns the slid views to the origin, undoing the end position left by a played tween or
		// by onUseClick.
		tweenerDetail.transform.localPosition = Vector3.zero;
		tweenerSell.transform.localPosition = Vector3.zero;
		// Destroy only takes effect at the end of the frame. DetachChildren empties the slot at
		// once so a new icon can be parented in the same frame.
		if (equipItemPos.transform.childCount > 0) {
			Transform effectTrans = equipItemPos.transform.GetChild(0);
			GameObject.Destroy(effectTrans.gameObject);
			equipItemPos.transform.DetachChildren();
		}
		if (equipItemSellPos.transform.childCount > 0) {
			Transform effectTrans = equipItemSellPos.transform.GetChild(0);
			GameObject.Destroy(effectTrans.gameObject);
			equipItemSellPos.transform.DetachChildren();
		}
		if (equipItemHeroPos.transform.childCount > 0) {
			Transform effectTrans = equipItemHeroPos.transform.GetChild(0);
			GameObject.Destroy(effectTrans.gameObject);
			equipItemHeroPos.transform.DetachChildren();
		}
		if (equipItemUsePos.transform.childCount > 0) {
			Transform effectTrans = equipItemUsePos.transform.GetChild(0);
			GameObject.Destroy(effectTrans.gameObject);
			equipItemUsePos.transform.DetachChildren();
		}
		base.onCloseComplete();
	}
	
	public GameObject getEquipItem() {
		// Reads from the cache inherited from UIWithDynamicComponent; nothing in this class fills
		// it.
		return  cache[0].First.Value;
	}
	
	public void setEquipItem(GameObject sellItem)
	{		
		// Reparents the icon under the slot and resets its local position and scale so it takes
		// the slot's layout. MarkParentAsChanged lets NGUI widgets pick up their new parent panel.
		sellItem.transform.parent = equipItemPos.transform;		
		sellItem.transform.localPosition = Vector3.zero;
		sellItem.transform.localScale = new Vector3(1,1,1);
		NGUITools.MarkParentAsChanged(sellItem);
	}

	public void setSellEquipItem(GameObject sellItem)
	{		
		sellItem.transform.parent = equipItemSellPos.transform;		
		sellItem.transform.localPosition = Vector3.zero;
		sellItem.transform.localScale = new Vector3(1,1,1);
		NGUITools.MarkParentAsChanged(sellItem);
	}

	public void setUseEquipItem(GameObject sellItem)
	{		
		sellItem.transform.parent = equipItemUsePos.transform;		
		sellItem.transform.localPosition = Vector3.zero;
		sellItem.transform.localScale = new Vector3(1,1,1);
		NGUITools.MarkParentAsChanged(sellItem);
	}

	public void setHeroEquipItem(GameObject sellItem)
	{		
		sellItem.transform.parent = equipItemHeroPos.transform;		
		sellItem.transform.localPosition = Vector3.zero;
		sellItem.transform.localScale = new Vector3(1,1,1);
		NGUITools.MarkParentAsChanged(sellItem);
	}

	public void setSingleCost(string cost)
	{
		labelSingleCost.text = cost;
	}
	
	public void setUseNum(string num)
	{
		labelUseNum.text = num;
	}
	
	public void setUseItemName(string name)
	{
		labelUseItemName.text = name;
	}
	
	public void setSellItemName(string name)
	{
		labelSellItemName.text = name;
	}
	
	public void setNowSellCost(string cost)
	{
		labelNowSellCost.text = cost;
	}
	
	public void setSellNum(string num)
	{
		labelSellNum.text = num;
	}
	
	public void setEquipNum(string num)
	{
		labelEquipNum.text = num;
	}
	
	public void setEquipLimit(string limit)
	{
		labelEquipLimit.text = limit;
	}
	
	public void setItemName(string name)
	{
		labelItemName.text = name;
	}
	public void setEquipDesc(string desc)
	{
		labelEquipDesc.text = desc;
	}
	public void setEquipName(string name)
	{
		labelEquipName.text = name;
	}
	
	public void setEquipProp(string prop)
	{
		labelEquipProp.text = prop;
		// Null and empty both count as having no properties and hide the background.
		if(prop == null || prop.Equals(string.Empty)){
			utils.NGUItools.ShowGameObject(propBG, false);
		}else{
			utils.NGUItools.ShowGameObject(propBG, true);
		}
	}
	
	public void registCloseClick(OnEvent buttonCloseClick)
	{
		this.buttonCloseClick = buttonCloseClick;
	}
	
	public void registConfirmUseClick(OnEvent buttonConfirmUseClick)
	{
		this.buttonConfirmUseClick = buttonConfirmUseClick;
	}
	
	public void registUseClick(OnEvent buttonUseClick)
	{
		this.buttonUseClick = buttonUseClick;
	}
	
	public void registBackClick(OnEvent buttonBackClick)
	{
		this.buttonBackClick = buttonBackClick;
	}
	
	public void registSellClick(OnEvent buttonSellClick)
	{
		this.buttonSellClick = buttonSellClick;
	}
	
	public void registDetailClick(OnEvent buttonDetailClick)
	{
		this.buttonDetailClick = buttonDetailClick;
	}
	
	public void registConfirmSellClick(OnEvent buttonConfirmSellClick)
	{
		this.buttonConfirmSellClick = buttonConfirmSellClick;
	}
	
	public void registMinusClick(OnEvent buttonMinusClick)
	{
		this.buttonMinusClick = buttonMinusClick;
	}
	
	public void registPlusClick(OnEvent buttonPlusClick)
	{
		this.buttonPlusClick = buttonPlusClick;
	}
	
	public void registSellMoveOverClick(OnEvent SellMoveOverCallBack)
	{
		this.SellMoveOverCallBack = SellMoveOverCallBack;
	}
	
	public void registDetailMoveOverClick(OnEvent DetailMoveOverCallBack)
	{
		this.DetailMoveOverCallBack = DetailMoveOverCallBack;
	}
	
	public void registMaxClick(OnEvent buttonMaxClick)
	{
		this.buttonMaxClick = buttonMaxClick;
	}
	
	public void registMergeClick(OnEvent buttonMergeClick)
	{
		this.buttonMergeClick = buttonMergeClick;
	}
	
	private void onConfirmUseClick()
	{
		 // Drops clicks that arrive while the window is not open; every handler below starts with
		 // the same guard. The callbacks here always receive null.
		 if (! isOpenedUI())
			return;
		UIButtonTools.onButtonClick();
		if (buttonConfirmUseClick != null) {
			buttonConfirmUseClick(null);
		}
		
		Debug.Log("onConfirmUseClick");
		
	}
	
	private void onUseClick()
	{
		 if (! isOpenedUI())
			return;
		UIButtonTools.onButtonClick();
		if (buttonUseClick != null) {
			buttonUseClick(null);
		}
		
		// Snaps both views straight to their tween end positions without animating. Invoke then
		// fires the move-over callbacks about 0.01 seconds later, as a finished tween would.
		// Invoke finds the methods by name, so renaming them breaks this.
		tweenerDetail.transform.localPosition = ((TweenPosition)tweenerDetail).to;
		Invoke("onDetailMoveOver",0.01f);
		tweenerSell.transform.localPosition = ((TweenPosition)tweenerSell).to;
		Invoke("onSellMoveOver",0.01f);
		Debug.Log("onUseClick");
	}
	
	private void onMergeClick()
	{
		 if (! isOpenedUI())
			return;
		UIButtonTools.onButtonClick();
		if (buttonMergeClick != null) {
			buttonMergeClick(null);
		}
		
		Debug.Log("onMergeClick");
	}
	
	private void onCloseClick()
	{
		 if (! isOpenedUI())
			return;
		// Close and Back play the cancel sound; all other buttons play the click sound.
		UIButtonTools.onButtonCancel();
		if (buttonCloseClick != null) {
			buttonCloseClick(null);
		}
		
		Debug.Log("onCloseClick");
	}
	
	private void onConfirmClick()
	{
		 if (! isOpenedUI())
			return;
		UIButtonTools.onButtonClick();
		// Fires the same close callback as onCloseClick, but with the click sound.
		if (buttonCloseClick != null) {
			buttonCloseClick(null);
		}
		
		Debug.Log("onConfirmClick");
	}
	
	private void onMaxClick()
	{
		 if (! isOpenedUI())
			return;
		UIButtonTools.onButtonClick();
		if (buttonMaxClick != null) {
			buttonMaxClick(null);
		}
		
		Debug.Log("onMaxClick");
	}
	
	/// <summary>
	/// Public so Invoke can reach it by name. With a null callback it does nothing.
	/// </summary>
	public void onDetailMoveOver() {
		if (DetailMoveOverCallBack != null) {
			DetailMoveOverCallBack (null);
		}
	}
	
	public void onSellMoveOver() {
		if (SellMoveOverCallBack != null) {
			SellMoveOverCallBack (null);
		}
	}
	
	private void onDetailClick()
	{
		 if (! isOpenedUI())
			return;
		UIButtonTools.onButtonClick();
		if (buttonDetailClick != null) {
			buttonDetailClick(null);
		}
		
		// Detail and Sell play the same two tweeners forward; only the callback each one fires
		// differs.
		tweenerDetail.Play();
		tweenerSell.Play();
		
		Debug.Log("onDetailClick");
		
	}
	
	private void onSellClick()
	{
		 if (! isOpenedUI())
			return;
		UIButtonTools.onButtonClick();
		if (buttonSellClick != null) {
			buttonSellClick(null);
		}
		
		tweenerDetail.Play();
		tweenerSell.Play();
		
		Debug.Log("onSellClick");
	}
	
	private void onMinusClick()
	{
		 if (! isOpenedUI())
			return;
		UIButtonTools.onButtonClick();
		if (buttonMinusClick != null) {
			buttonMinusClick(null);
		}
		Debug.Log("onMinusClick");
	}
	
	private void onPlusClick()
	{
		 if (! isOpenedUI())
			return;
		UIButtonTools.onButtonClick();
		if (buttonPlusClick != null) {
			buttonPlusClick(null);
		}
		
		Debug.Log("onPlusClick");
	}

	private void onConfirmSellClick()
	{
		 if (! isOpenedUI())
			return;
		UIButtonTools.onButtonClick();
		if (buttonConfirmSellClick != null) {
			buttonConfirmSellClick(null);
		}
		
		Debug.Log("onConfirmSellClick");
	}

	private void onBackClick()
	{
		 if (! isOpenedUI())
			return;
		UIButtonTools.onButtonCancel();
		if (buttonBackClick != null) {
			buttonBackClick(null);
		}
		
		Debug.Log("onBackClick");
	}

	public void showSellMenu()
	{
		rootSellContent.transform.localPosition = Vector3.zero;
		rootUseContent.transform.localPosition = new Vector3(0,3000,0);
		rootHeroListContent.transform.localPosition = new Vector3(0,3000,0);
	}
	
	public void showHeroList()
	{
		rootHeroListContent.transform.localPosition = Vector3.zero;
		rootUseContent.transform.localPosition = new Vector3(0,3000,0);
		rootSellContent.transform.localPosition = new Vector3(0,3000,0);
	}

	public void showUseMenu()
	{
		rootUseContent.transform.localPosition = Vector3.zero;
		rootHeroListContent.transform.localPosition = new Vector3(0,3000,0);
		rootSellContent.transform.localPosition = new Vector3(0,3000,0);
	}
	
	public void showMergeBtn()
	{
		// Leaves Merge as the only visible action button.
		utils.NGUItools.ShowGameObject(btnMerge, true);
		utils.NGUItools.ShowGameObject(btnDetail, false);
		utils.NGUItools.ShowGameObject(btnUse, false);
		utils.NGUItools.ShowGameObject(btnUseDisable, false);
		utils.NGUItools.ShowGameObject(btnDetailDisable, false);
	}
	
	/// <summary>
	/// Hides Merge and both Use buttons, then shows exactly one of the enabled or disabled Detail
	/// buttons, depending on canUse.
	/// </summary>
	public void showDetailBtn(bool canUse)
	{
		utils.NGUItools.ShowGameObject(btnMerge, false);
		utils.NGUItools.ShowGameObject(btnUse, false);
		utils.NGUItools.ShowGameObject(btnUseDisable, false);
		
		if (canUse) {
			utils.NGUItools.ShowGameObject(btnDetail, true);
			utils.NGUItools.ShowGameObject(btnDetailDisable, false);
		} else {
			utils.NGUItools.ShowGameObject(btnDetail, false);
			utils.NGUItools.ShowGameObject(btnDetailDisable, true);
		}
	}
	
	/// <summary>
	/// Works like showDetailBtn but for the Use pair: Merge and both Detail buttons are hidden.
	/// </summary>
	public void showUseBtn(bool canUse)
	{
		utils.NGUItools.ShowGameObject(btnMerge, false);
		utils.NGUItools.ShowGameObject(btnDetail, false);
		utils.NGUItools.ShowGameObject(btnDetailDisable, false);
		
		if (canUse) {
			utils.NGUItools.ShowGameObject(btnUse, true);
			utils.NGUItools.ShowGameObject(btnUseDisable, false);
		} else {
			utils.NGUItools.ShowGameObject(btnUse, false);
			utils.NGUItools.ShowGameObject(btnUseDisable, true);
		}
	}
}
