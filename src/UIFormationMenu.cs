/*
 * Drives the troop formation editor. It locks and unlocks formation slots, marks the leader slot,
 * and parents hero head objects into the hero table with drag items bound to their current slot.
 * It also keeps a pool of chain-bonus buttons in step with the active chains. The regist methods
 * store callbacks that the private on handlers forward to; those handlers have no callers here and
 * are reached by name from the scene's buttons. Click handlers first run
 * UIButtonTools.onButtonClick and release handlers do not. The set methods only write text into
 * labels.
 */
using System.Collections.Generic;
using UnityEngine;
using ui;


public class UIFormationMenu : UIWithDynamicComponent
{
	private int index;
	protected OnEvent buttonCloseClick;
	protected OnEvent buttonGoClick;
	protected OnEvent buttonEmptyClick;
	protected OnEvent buttonAutoClick;
	protected OnEvent buttonCancelClick;
	protected OnEvent buttonFormationClick;
	protected OnEvent buttonBackClick;
	protected OnEvent buttonLeftClick;
	protected OnEvent buttonRightClick;
	protected OnEvent buttonFormationInfoClick;
	protected OnEvent buttonChainInfoClick;
	protected OnEvent buttonFormationInfoRelease;
	protected OnEvent buttonChainInfoRelease;
	
	
	/// <summary>
	/// Formation slots, indexed by the values in updateGridLock's list and in updateGroup's groupID
	/// map.
	/// </summary>
	public GameObject[] containers;
	
	/// <summary>
	/// Leader markers, one per slot index; updateGridLeader shows at most one.
	/// </summary>
	public GameObject[] leaders;
	
	public GameObject[] popPos;
	
	public GameObject heroTable;
	
	public UIPanel[] panels;
	
	public UILabel formationName;
	public UILabel fBufferDesc;
	public UILabel lBufferDesc;
	public UILabel fPower;
	
	public UILabel techName;
	public UILabel techDesc;
	
	public GameObject rootChangeGroup;
	
	public UILabel labelGroup;
	public UILabel labelFormationGrid;
	
	public GameObject rootChain;
	
	public GameObject btnFormationInfo;
	
	public GameObject btnChainInfo;
	
	public GameObject hintChain;
	
	public GameObject getHeroCache()
	{
		// Returns the value of the first node in the first cache held by the base class.
		return cache[0].First.Value;
	}
	
	public GameObject getPopPos(int index)
	{
		// An index at or past the end returns null; a negative index throws.
		if(index<popPos.Length)
		{
			return popPos[index];	
		}
		return null;
	}
	
    public void setFormationGrid(string name)
	{
		labelFormationGrid.text = name;
	}
	
	public void setFormationName(string name)
	{
		formationName.text = name;
	}
	
	public void setFormationBuffer(string desc)
	{
		fBufferDesc.text = desc;
	}
	
	public void setChainBuffer(string desc)
	{
		lBufferDesc.text = desc;
	}
	
	public void setFormationPower(int power)
	{
		fPower.text = power+"";
	}
	
	
	
	public void setTechName(string name)
	{
		techName.text = name;
	}
	
	public void setTechDesc(string desc)
	{
		techDesc.text = desc;
	}
	
	public void setGroupName(string groupName)
	{
		labelGroup.text = groupName;	
	}
	
	public void registChainInfoRelease(OnEvent buttonChainInfoRelease)
	{
		this.buttonChainInfoRelease = buttonChainInfoRelease;
	}
	
	public void registFormationInfoRelease(OnEvent buttonFormationInfoRelease)
	{
		this.buttonFormationInfoRelease = buttonFormationInfoRelease;
	}
	
	public void registChainInfoClick(OnEvent buttonChainInfoClick)
	{
		this.buttonChainInfoClick = buttonChainInfoClick;
	}
	
	public void registFormationInfoClick(OnEvent buttonFormationInfoClick)
	{
		this.buttonFormationInfoClick = buttonFormationInfoClick;
	}
	public void registLeftClick(OnEvent buttonLeftClick)
	{
		this.buttonLeftClick = buttonLeftClick;
	}
	public void registRightClick(OnEvent buttonRightClick)
	{
		this.buttonRightClick = buttonRightClick;
	}
	
	public void registBackClick(OnEvent buttonBackClick)
	{
		this.buttonBackClick = buttonBackClick;
	}
	
	public void registCloseClick(OnEvent buttonCloseClick)
	{
		this.buttonCloseClick = buttonCloseClick;
	}
	
	public void registGoClick(OnEvent buttonGoClick)
	{
		this.buttonGoClick = buttonGoClick;
	}
	
	public void registEmptyClick(OnEvent buttonEmptyClick)
	{
		this.buttonEmptyClick = buttonEmptyClick;
	}
	public void registAutoClick(OnEvent buttonAutoClick)
	{
		this.buttonAutoClick = buttonAutoClick;
	}
	
	public void registCancelClick(OnEvent buttonCancelClick)
	{
		this.buttonCancelClick = buttonCancelClick;
	}
	
	public void registFormationClick(OnEvent buttonFormationClick)
	{
		this.buttonFormationClick = buttonFormationClick;
	}
	
	/// <summary>
	/// Release handlers forward without calling UIButtonTools.onButtonClick, so only the press runs
	/// it.
	/// </summary>
	private void onChainInfoRelease(System.Object arg)
	{
		if (buttonChainInfoRelease != null) {
			buttonChainInfoRelease (arg);
		}
		UnityEngine.Debug.Log ("onChainInfoRelease");
	}
	
	private void onFormationInfoRelease(System.Object arg)
	{
		if (buttonFormationInfoRelease != null) {
			buttonFormationInfoRelease (arg);
		}
		UnityEngine.Debug.Log ("onFormationInfoRelease");
	}
	
	private void onChainInfoClick(System.Object arg)
	{
		UIButtonTools.onButtonClick();
		if(buttonChainInfoClick!=null)
		{
			buttonChainInfoClick(arg);
		}
		UnityEngine.Debug.Log("onChainInfoClick");
	}
	
	private void onFormationInfoClick(System.Object arg)
	{
		UIButtonTools.onButtonClick();
		if(buttonFormationInfoClick!=null)
		{
			buttonFormationInfoClick(arg);
		}
		UnityEngine.Debug.Log("onFormationInfoClick");
	}
	
	private void onLeftClick()
	{
		UIButtonTools.onButtonClick();
		if(buttonLeftClick!=null)
		{
			buttonLeftClick(null);
		}
		UnityEngine.Debug.Log("onLeftClick");
	}
	private void onRightClick()
	{
		UIButtonTools.onButtonClick();
		if(buttonRightClick!=null)
		{
			buttonRightClick(null);
		}
		UnityEngine.Debug.Log("onRightClick");
	}
	private void onBackClick()
	{
		UIButtonTools.onButtonClick();
		if(buttonBackClick!=null)
		{
			buttonBackClick(null);
		}
		UnityEngine.Debug.Log("onBackClick");
	}
	
	private void onGoClick()
	{
		UIButtonTools.onButtonClick();
		if(buttonGoClick!=null)
		{
			buttonGoClick(null);
		}
		UnityEngine.Debug.Log("onGoClick");
	}
	
	private void onEmptyClick(System.Object arg)
	{
		UIButtonTools.onButtonClick();
		if(buttonEmptyClick!=null)
		{
			buttonEmptyClick(arg);
		}
		UnityEngine.Debug.Log("onEmptyClick");
	}
	
	/// <summary>
	/// The argument is ignored and the callback always receives null, as in the cancel and
	/// formation handlers.
	/// </summary>
	private void onAutoClick(System.Object arg)
	{
		UIButtonTools.onButtonClick();
		if(buttonAutoClick!=null)
		{
			buttonAutoClick(null);
		}
		UnityEngine.Debug.Log("onAutoClick");
	}
	
	private void onCancelClick(System.Object arg)
	{
		UIButtonTools.onButtonClick();
		if(buttonCancelClick!=null)
		{
			buttonCancelClick(null);
		}
		UnityEngine.Debug.Log("onCancelClick");
	}
	
	private void onFormationClick(System.Object arg)
	{
		UIButtonTools.onButtonClick();
		if(buttonFormationClick!=null)
		{
			buttonFormationClick(null);
		}
		UnityEngine.Debug.Log("onFormationClick");
	}
	
	public void updateGridLeader(int index)
	{
		// Hides every marker by pushing it to z 10000 rather than deactivating it, keeping x and
		// y.
		for(int i=0;i<leaders.Length;i++)
		{
			leaders[i].transform.localPosition = new UnityEngine.Vector3(leaders[i].transform.localPosition.x,leaders[i].transform.localPosition.y,10000);
		}
		// A negative index leaves all markers hidden; otherwise the chosen one returns to z 0.
		if(index>=0)
		{
			leaders[index].transform.localPosition = new UnityEngine.Vector3(leaders[index].transform.localPosition.x,leaders[index].transform.localPosition.y,0);
		}
	}
	
	public void updateGridLock(List<int> enableList)
	{
		// Resets every slot to locked first, so any slot missing from enableList stays locked:
		// collider off, "lock" sprite at full scale.
		for(int i=0;i<containers.Length;i++)
		{
			containers[i].collider.enabled = false;
			UIRefrence refrence = containers[i].GetComponent<UIRefrence>();
			refrence.objs[0].GetComponent<UISprite>().spriteName = "lock";
			refrence.objs[0].transform.localScale = UnityEngine.Vector3.one;
		}
		// Each listed index must lie inside containers; these slots take clicks again and show the
		// "plus" sprite at 0.7 scale.
		for(int i=0;i<enableList.Count;i++)
		{
			containers[enableList[i]].collider.enabled = true;
			UIRefrence refrence = containers[enableList[i]].GetComponent<UIRefrence>();
			refrence.objs[0].GetComponent<UISprite>().spriteName = "plus";
			refrence.objs[0].transform.localScale = new UnityEngine.Vector3(0.7f,0.7f,0.7f);
		}
	}
	
	public void updateGroup(List<UnityEngine.GameObject> heroList,Dictionary<System.Guid,int> groupID,OnEvent onTableChange)
	{
		UnityEngine.GameObject table = heroTable;
		// Destroy is deferred to the end of the frame, so childCount stays fixed while this loop
		// runs.
		for(int i=0;i<table.transform.childCount;i++)
		{
			UnityEngine.Transform childTrans = table.transform.GetChild(i);
			UnityEngine.Object.Destroy(childTrans.gameObject);
		}
		// Detaching empties the table at once, so the old heads, alive until frame end, are not
		// mixed with the new ones added below.
		table.transform.DetachChildren();
		for(int i=0;i<heroList.Count;i++)
		{
			UnityEngine.GameObject hero = heroList[i];
			hero.transform.parent = table.transform;
			hero.transform.localPosition = UnityEngine.Vector3.zero;
			hero.transform.localScale = new UnityEngine.Vector3(1,1,1);
			HeroHeadComponent comp = hero.GetComponentInChildren<HeroHeadComponent>();
			// A reused head keeps its existing drag item; only heads without one get one added.
			if(comp.gameObject.GetComponent<UIFormationDragItem>()==null)
			{
				comp.gameObject.AddComponent<UIFormationDragItem>();
			}
			// Tells NGUI the widgets changed parent so they attach to the table's panel.
			NGUITools.MarkParentAsChanged(hero);
			UIFormationDragItem dragItem = hero.GetComponentInChildren<UIFormationDragItem>();
			// groupID maps the hero's unique id to a slot index; a hero missing from the map
			// throws KeyNotFoundException.
			dragItem.ownerContainer = containers[groupID[comp.getHero().Hero.UniqueID]].GetComponent<UIFormationDragDropContainer>();
			// Owner and last container both start at the hero's current slot before reposion runs.
			dragItem.lastContainer = dragItem.ownerContainer;
			dragItem.reposion();
			dragItem.registerUpdateChange(onTableChange);
		}
	}
	
	public void updateChainList(System.Collections.Generic.List<CYMEZO.Game.BuffSource> chainList)
	{
		// The hint shows only when there are no chains, and it is toggled even when rootChain is
		// null.
		if(chainList.Count>0)
		{
			hintChain.SetActive(false);
		}
		else 
		{
			hintChain.SetActive(true);
		}
		if(rootChain!=null)
		{
			int s = rootChain.transform.childCount;
			// Grows the button pool only, so a negative count adds nothing. Each new button's args
			// hold its child index: 2 existing buttons and 5 chains add three buttons with args
			// "2", "3" and "4".
			int addCount = chainList.Count-rootChain.transform.childCount;
			for(int i=0;i<addCount;i++)
			{
				UnityEngine.GameObject obj = NGUITools.AddChild(rootChain,btnChainInfo);	
				UIButtonMessageWithArg[] msgs = obj.GetComponents<UIButtonMessageWithArg>();
				for(int j=0;j<msgs.Length;j++)
				{
					msgs[j].args = ""+s;	
				}
				s++;				
			}
			// Shows one button per chain in order and hides the surplus ones, so the pool never
			// shrinks.
			for(int i=0;i<rootChain.transform.childCount;i++)
			{
				UnityEngine.Transform child = rootChain.transform.GetChild(i);
				if(i<chainList.Count)
				{
					child.gameObject.SetActive(true);
					UIRefrence refrence = child.GetComponent<UIRefrence>();
					refrence.objs[1].GetComponent<UILabel>().text = chainList[i].Name;
					int chaintype = COTK.Helpers.ChainHelper.GetChainType(chainList[i]);
					// The icon sprite name is "icon_chain" followed by the chain type number from
					// ChainHelper.
					refrence.objs[0].GetComponent<UISprite>().spriteName = "icon_chain"+chaintype;
				}
				else 
				{
					child.gameObject.SetActive(false);
				}
			}
			// Asks the grid to lay out the buttons again on its next update.
			rootChain.GetComponent<UIGrid>().repositionNow = true;
		}
	}
}
