/*
 * Builds and refreshes a scrolling list of chapter rows inside a pop-up and passes the rows'
 * button presses to handlers set from outside. The caller first calls updateChapterList, which
 * clones the row prefab once per chapter under the grid. It then fills each row by child index
 * with updateChapterItem, and can adjust a row later with updateChapterItemEnable and
 * updateChapterItemTime. All of these reach a row's widgets through its UIRefrence array, using
 * the CHAPTERITEM_ constants as positions. Hero portraits taken from ComponentCache for rows are
 * recorded in HeroHeadCache and handed back to the pool when the window finishes closing.
 */
using UnityEngine;
using System.Collections.Generic;
using utils;
using ui;
using model.hero;
using OBRONEX.IntroSystem;


public class PopBattleChapterList : UIComponent
{
	public	GameObject	listItem;
	public	UIGrid		listGrid;
	public	UIPanel		root;
	public	GameObject	listRoot;
	public	GameObject	btnBox;
	public	UILabel		labelStar;
	public	UISlider 	starSlide;
	/// <summary>
	/// Chosen by iconIndex in updateChapterItem, so iconIndex must be 0 or 1 whenever it is above
	/// -1.
	/// </summary>
	protected string[]	tagIconName = {"signet_open", "signet_win"};
	/// <summary>
	/// updateChapterItem uses entry 1 for stars below starNum and entry 0 for the rest.
	/// </summary>
	protected string[]	starName = {"star0", "star1"};
	/// <summary>
	/// setStarBoxOpened shows entry 1 when opened and entry 0 otherwise.
	/// </summary>
	protected string[]	starBoxName = {"smallbox_close", "smallbox_open"};
	
	/// <summary>
	/// Positions in each row's UIRefrence.objs array; they must match the order of objects assigned
	/// on the row prefab, or a lookup reaches the wrong widget or runs past the array.
	/// </summary>
	protected static readonly int CHAPTERITEM_IMGTAG = 0;
	protected static readonly int CHAPTERITEM_LABELCOST = 1;
	protected static readonly int CHAPTERITEM_LABELDROP = 2;
	protected static readonly int CHAPTERITEM_LABELREQUIRE = 3;
	protected static readonly int CHAPTERITEM_LABELTITLE = 4;
	protected static readonly int CHAPTERITEM_BTNDESTORY = 5;
	protected static readonly int CHAPTERITEM_BTNDROP = 6;
	protected static readonly int CHAPTERITEM_BTNENTER = 7;
	protected static readonly int CHAPTERITEM_TIME = 8;
	protected static readonly int CHAPTERITEM_STAR1 = 9;
	protected static readonly int CHAPTERITEM_STAR2 = 10;
	protected static readonly int CHAPTERITEM_STAR3 = 11;
	protected static readonly int CHAPTERITEM_HINTPOS = 12;
	protected static readonly int CHAPTERITEM_LABELREQUIRENAME = 13;
	protected static readonly int CHAPTERITEM_BTNRUSH = 14;
	protected static readonly int CHAPTERITEM_BG = 15;
	protected static readonly int CHAPTERITEM_ROOTTIME = 16;
	protected static readonly int CHAPTERITEM_LABELDESC = 17;
	protected static readonly int CHAPTERITEM_POSHEAAD = 18;
	protected static readonly int CHAPTERITEM_LABELCOUPON = 19;
	
	protected static readonly int CHAPTERITEM_BTNRESET = 20;
	protected static readonly int CHAPTERITEM_LABELRESETNAME = 21;
	protected static readonly int CHAPTERITEM_LABELRESET = 22;
	protected static readonly int CHAPTERITEM_LABELRUSHCOUPON = 23;
	
	protected OnEvent 			buttonDestoryClick;
	protected OnEvent 			buttonEnterClick;
	protected OnEvent 			buttonDropClick;
	protected OnEvent 			buttonCloseClick;
	protected OnEvent 			buttonResetClick;
	protected OnEvent 			buttonBoxClick;

	/// <summary>
	/// Each portrait object is added only once, whether it was reused or newly taken from
	/// ComponentCache, so that onCloseComplete can return it to the pool.
	/// </summary>
	private List<GameObject> HeroHeadCache = new List<GameObject>();

	public override void open()
	{
		// Paired with popWindows in onCloseComplete, so every open must reach a close to keep the
		// window stack balanced.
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
		
		// Portraits that Unity has already destroyed compare equal to null and are skipped instead
		// of being pooled.
		if(HeroHeadCache.Count>0)
		{
			foreach(GameObject obj in HeroHeadCache)
			{
				if(obj!=null)
				{
					ComponentCache.GetInstance().Pool<HeroHeadComponent>(obj);
				}
			}
			HeroHeadCache.Clear();
		}
		base.onCloseComplete();
	}

	public	void	registButtonCloseClick(OnEvent buttonCloseClick)
	{
		this.buttonCloseClick = buttonCloseClick;
	}
	public	void	registButtonBoxClick(OnEvent buttonBoxClick)
	{
		this.buttonBoxClick = buttonBoxClick;
	}
	public	void	registButtonResetClick(OnEvent buttonResetClick)
	{
		this.buttonResetClick = buttonResetClick;
	}
	public	void	registButtonDestoryClick(OnEvent buttonDestoryClick)
	{
		this.buttonDestoryClick = buttonDestoryClick;
	}
	public	void	registButtonEnterClick(OnEvent buttonEnterClick)
	{
		this.buttonEnterClick = buttonEnterClick;
	}
	public	void	registButtonDropClick(OnEvent buttonDropClick)
	{
		this.buttonDropClick = buttonDropClick;
	}

	/// <summary>
	/// Every click handler ignores presses until the window counts as opened, plays the cancel or
	/// click sound, then passes arg unchanged to the registered handler if there is one. For row
	/// buttons, arg is the row index string set in updateChapterItem.
	/// </summary>
	protected void onCloseClick(object arg)
	{
		if ( !isOpenedUI() )
			return;

		UIButtonTools.onButtonCancel();

		if(buttonCloseClick != null)
		{
			buttonCloseClick(arg);
		}
		Debug.Log("buttonCloseClick");
	}
	protected void onBoxClick(object arg)
	{
		if ( !isOpenedUI() )
			return;

		UIButtonTools.onButtonClick();

		if(buttonBoxClick != null)
		{
			buttonBoxClick(arg);
		}
		Debug.Log("onBoxClick");
	}
	protected void onDestoryClick(object arg)
	{	
		if ( !isOpenedUI() )
			return;

		UIButtonTools.onButtonClick();

		if(buttonDestoryClick != null)
		{
			buttonDestoryClick(arg);
		}
		Debug.Log("onDestoryClick");
	}
	protected void onResetClick(object arg)
	{			
		if ( !isOpenedUI() )
			return;

		UIButtonTools.onButtonClick();
		
		if(buttonResetClick != null)
		{
			buttonResetClick(arg);
		}
		Debug.Log("onResetClick");
	}
	protected void onEnterClick(object arg)
	{					
		if ( !isOpenedUI() )
			return;

		UIButtonTools.onButtonClick();
		
		if(buttonEnterClick != null)
		{
			buttonEnterClick(arg);
		}
		Debug.Log("onEnterClick");
	}
	protected void onDropClick(object arg)
	{				
		if ( !isOpenedUI() )
			return;

		UIButtonTools.onButtonClick();
		
		if(buttonDropClick != null)
		{
			buttonDropClick(arg);
		}
		Debug.Log("onDropClick");
	}
	/// <summary>
	/// Shows "earned/total" and fills the slider by their ratio; for example, 12 of 30 gives
	/// "12/30" and 0.4. A total of zero or less shows "-/-" with an empty slider, which also avoids
	/// dividing by zero.
	/// </summary>
	public void setLabelStar(int starNum, int starTotal)
	{
		if(starTotal > 0)
		{
			labelStar.text = starNum+"/"+starTotal;
			float value = (float)starNum/(float)starTotal ;
			starSlide.value = value;
		}
		else
		{
			starSlide.value = 0;
			labelStar.text = "-/-";
		}
	}
	public void setStarBoxOpened(bool isOpened)
	{
		if(isOpened)
		{
			btnBox.GetComponent<UISprite>().spriteName = starBoxName[1];
		}
		else
		{
			btnBox.GetComponent<UISprite>().spriteName = starBoxName[0];
		}
	}
	/// <summary>
	/// The collider decides whether the box can be clicked. The tween is reset to its start first,
	/// so it plays from the beginning only when the box is enabled and efxPlay is true; in every
	/// other case the tween component is disabled.
	/// </summary>
	public void setStarBoxEnable(bool isEnable,bool efxPlay = true)
	{
		btnBox.collider.enabled = isEnable;
		btnBox.GetComponent<TweenScale>().ResetToBeginning();
		if(isEnable && efxPlay)
		{
			btnBox.GetComponent<TweenScale>().Play();
		}
		else
		{
			btnBox.GetComponent<TweenScale>().enabled = false;
		}
	}


	/// <summary>
	/// True greys the box sprite and false restores it to white; both calls pass false as the
	/// second argument.
	/// </summary>
	public void setStarGrey(bool isEnable)
	{
		if(isEnable)
		{
			utils.NGUItools.SpriteChangeToGrey(btnBox, false);
		}
		else
		{
			utils.NGUItools.SpriteChangeToColor(btnBox, Color.white, false);
		}
	}

	/// <summary>
	/// Detaching the old rows makes child indices restart at zero, so that child i is the row
	/// cloned in pass i; every update method finds its row through this index. Each clone is named
	/// by its index, and repositionNow asks the grid to lay them out.
	/// </summary>
	public void updateChapterList(int total)
	{
		foreach(Transform oldRow in listGrid.transform)
		{
			GameObject.Destroy(oldRow.gameObject);
		}
		listGrid.transform.DetachChildren();
		for(int i=0;i<total;i++)
		{
			GameObject item = NGUITools.AddChild(listGrid.gameObject,listItem);
			item.name = i+"";
		}
		

		listGrid.repositionNow = true;
	}
	/// <summary>
	/// chapterIndex must be a valid child index, because GetChild does not check it. An enabled row
	/// is coloured, its three buttons are clickable and it shows desc. A disabled row is greyed,
	/// its buttons lose their colliders and it shows the unlock text filled with requireLevel.
	/// </summary>
	public void updateChapterItemEnable(int chapterIndex, bool enable ,int requireLevel, string desc)
	{
		Transform item = listGrid.transform.GetChild(chapterIndex);
		UIRefrence refrence = item.GetComponent<UIRefrence>() ;	
		UILabel l_desc = refrence.objs[CHAPTERITEM_LABELDESC].GetComponent<UILabel>();
		
		if(enable)
		{
			utils.NGUItools.SpriteChangeToColor(item.gameObject, Color.white);
			refrence.objs[CHAPTERITEM_BTNDESTORY].collider.enabled = true;
			refrence.objs[CHAPTERITEM_BTNDROP].collider.enabled = true;
			refrence.objs[CHAPTERITEM_BTNENTER].collider.enabled = true;
			l_desc.text = desc;
		}
		else
		{
			utils.NGUItools.SpriteChangeToGrey(item.gameObject);
			refrence.objs[CHAPTERITEM_BTNDESTORY].collider.enabled = false;
			refrence.objs[CHAPTERITEM_BTNDROP].collider.enabled = false;
			refrence.objs[CHAPTERITEM_BTNENTER].collider.enabled = false;	
			l_desc.text = string.Format(model.TxtConstants.TXT_GAMERLEVELUNLOCK,requireLevel);		
		}
	}
	public void updateChapterItemTime(int chapterIndex, string timeStr,bool showRush,int couponNum)
	{
		Transform item = listGrid.transform.GetChild(chapterIndex);
		UIRefrence refrence = item.GetComponent<UIRefrence>();
		UILabel l_time = refrence.objs[CHAPTERITEM_TIME].GetComponent<UILabel>();
		l_time.text = timeStr;
		// The time root is hidden for an empty string or "-" and shown for any other text. A null
		// timeStr would throw here.
		if(timeStr.Equals(string.Empty)||timeStr.Equals("-"))
			NGUItools.ShowGameObject(refrence.objs[CHAPTERITEM_ROOTTIME],false);
		else
			NGUItools.ShowGameObject(refrence.objs[CHAPTERITEM_ROOTTIME],true);
		
		UILabel l_coupon = refrence.objs[CHAPTERITEM_LABELCOUPON].GetComponent<UILabel>();
		l_coupon.text = couponNum + string.Empty;
		
		// Only the rush button is toggled here; the rush coupon label keeps the state set by
		// updateChapterItem.
		if(showRush)
		{
			refrence.objs[CHAPTERITEM_BTNRUSH].SetActive(true);
		}
		else
		{
			refrence.objs[CHAPTERITEM_BTNRUSH].SetActive(false);
		}
	}
	public void updateChapterItem(int chapterIndex, int iconIndex,int costValue, int dropValue, int requireValue, string title,  int starNum , GameObject HintIcon,
	                              bool showRush,string name,string bgName,string desc,HeroContainer hero,int couponNum,int resetValue,bool isLast,string timeStr = "")
	{
		// An index past the last row is ignored instead of throwing.
		int count = listGrid.transform.childCount;
		if(chapterIndex>=count)
			return;
		
		Transform item = listGrid.transform.GetChild(chapterIndex);
		// Replaces the index name that updateChapterList gave the row.
		item.gameObject.name = name;
		
		UIRefrence refrence = item.GetComponent<UIRefrence>() ;
		// The time root is always hidden here, even when timeStr has text; only
		// updateChapterItemTime shows it.
		NGUItools.ShowGameObject(refrence.objs[CHAPTERITEM_ROOTTIME],false);
							
		// Only the first child at the hint position is destroyed. A non-null HintIcon is then
		// moved there, placed at the local origin at scale one, and MarkParentAsChanged lets its
		// widgets find their new panel.
		if(refrence.objs[CHAPTERITEM_HINTPOS].transform.childCount>0)
		{
			Transform oldHint = refrence.objs[CHAPTERITEM_HINTPOS].transform.GetChild (0);
			GameObject.Destroy(oldHint.gameObject);
		}
		
		if(HintIcon!= null)
		{
			HintIcon.transform.parent = refrence.objs[CHAPTERITEM_HINTPOS].transform;
			HintIcon.transform.localPosition = Vector3.zero;
			HintIcon.transform.localScale = Vector3.one;
			NGUITools.MarkParentAsChanged(HintIcon);
		}

		UISprite iconSprite = refrence.objs[CHAPTERITEM_IMGTAG].GetComponent<UISprite>();
		// -1 hides the tag; any higher value indexes tagIconName.
		if(iconIndex >-1)
		{
			iconSprite.gameObject.SetActive(true);
			iconSprite.spriteName = tagIconName[iconIndex];
		}
		else
		{
			iconSprite.gameObject.SetActive(false);
		}

		UILabel l_cost= refrence.objs[CHAPTERITEM_LABELCOST].GetComponent<UILabel>();
		l_cost.text = costValue+"";

		refrence.objs[CHAPTERITEM_BG].GetComponent<UISprite>().spriteName = bgName;


		UILabel l_require = refrence.objs[CHAPTERITEM_LABELREQUIRE].GetComponent<UILabel>();
		l_require.text = requireValue+"";
		// A negative requireValue hides the requirement caption, but the number above was still
		// written to its label.
		if(requireValue < 0)
		{
			refrence.objs[CHAPTERITEM_LABELREQUIRENAME].SetActive(false);
		}
		else
		{
			refrence.objs[CHAPTERITEM_LABELREQUIRENAME].SetActive(true);
		}
		// A negative resetValue hides the reset caption and button. Otherwise the button shows
		// only when requireValue is zero or less. For example, requireValue 5 with resetValue 2
		// shows the caption and "2" but no button.
		if(resetValue < 0)
		{
			refrence.objs[CHAPTERITEM_LABELRESETNAME].SetActive(false);
			refrence.objs[CHAPTERITEM_BTNRESET].SetActive(false);
		}
		else
		{
			refrence.objs[CHAPTERITEM_LABELRESETNAME].SetActive(true);
			if(requireValue > 0)
			{
				refrence.objs[CHAPTERITEM_BTNRESET].SetActive(false);
			}
			else
			{
				refrence.objs[CHAPTERITEM_BTNRESET].SetActive(true);
			}
			refrence.objs[CHAPTERITEM_BTNRESET].GetComponent<UIButtonMessageWithArg>().args = chapterIndex + string.Empty;
			UILabel l_reset= refrence.objs[CHAPTERITEM_LABELRESET].GetComponent<UILabel>();
			l_reset.text = resetValue+string.Empty;
		}
		
		UILabel l_title = refrence.objs[CHAPTERITEM_LABELTITLE].GetComponent<UILabel>();
		l_title.text = title;
		
		UILabel l_time = refrence.objs[CHAPTERITEM_TIME].GetComponent<UILabel>();
		l_time.text = timeStr;			

		// The index goes on each button as a string and comes back as arg in the on...Click
		// handlers.
		refrence.objs[CHAPTERITEM_BTNDESTORY].GetComponent<UIButtonMessageWithArg>().args = chapterIndex + string.Empty;
		refrence.objs[CHAPTERITEM_BTNDROP].GetComponent<UIButtonMessageWithArg>().args = chapterIndex + string.Empty;
		refrence.objs[CHAPTERITEM_BTNENTER].GetComponent<UIButtonMessageWithArg>().args = chapterIndex + string.Empty;
		
		UILabel l_coupon = refrence.objs[CHAPTERITEM_LABELCOUPON].GetComponent<UILabel>();
		l_coupon.text = couponNum + string.Empty;
		
		if(showRush)
		{
			refrence.objs[CHAPTERITEM_BTNRUSH].SetActive(true);
			refrence.objs[CHAPTERITEM_LABELRUSHCOUPON].SetActive(true);
		}
		else
		{
			refrence.objs[CHAPTERITEM_BTNRUSH].SetActive(false);
			refrence.objs[CHAPTERITEM_LABELRUSHCOUPON].SetActive(false);
		}
		
		// The stars are hidden whenever the tag is shown. Otherwise the first starNum stars show
		// as earned: starNum 2 gives two earned and one empty star, and any starNum above 3 lights
		// all three.
		for(int i = 0 ;i < 3;i++)
		{
			if(iconIndex >-1)
			{
				refrence.objs[CHAPTERITEM_STAR1+i].SetActive(false);
			}
			else
			{
				refrence.objs[CHAPTERITEM_STAR1+i].SetActive(true);
				if(i < starNum)
				{
					refrence.objs[CHAPTERITEM_STAR1+i].GetComponent<UISprite>().spriteName = starName[1];
				}
				else
				{
					refrence.objs[CHAPTERITEM_STAR1+i].GetComponent<UISprite>().spriteName = starName[0];
				}
			}
		}
		// An existing portrait at the head position is reused; otherwise one is taken from the
		// pool and placed at the local origin at scale one. When hero is null, any existing
		// portrait is left as it was.
		if(hero != null)
		{			
			HeroHeadComponent headComponent = null;
			if(refrence.objs[CHAPTERITEM_POSHEAAD].transform.childCount>0)
			{
				Transform child =  refrence.objs[CHAPTERITEM_POSHEAAD].transform.GetChild(0);
				headComponent = child.GetComponent<HeroHeadComponent>();
				headComponent.setHeadWithArgs(hero, null);
			}
			else
			{
				headComponent = ComponentCache.GetInstance().Take<HeroHeadComponent>(refrence.objs[CHAPTERITEM_POSHEAAD],string.Empty);
				headComponent.transform.localPosition = Vector3.zero;
				headComponent.transform.localScale = Vector3.one;
			
				headComponent.setHeadWithArgs(hero, null);
			}

			if(headComponent != null)
			{
				if(!HeroHeadCache.Contains(headComponent.gameObject))
				{
					HeroHeadCache.Add(headComponent.gameObject);
				}
			}


		}
		UILabel l_desc= refrence.objs[CHAPTERITEM_LABELDESC].GetComponent<UILabel>();
		l_desc.text = desc;

		// Locations are cleared on every update, so only the row passed with isLast true carries
		// the "latestBattle" guide tag.
		GuideLocator locator = refrence.objs[CHAPTERITEM_BTNENTER].GetComponent<GuideLocator>();
		if(locator == null)
			locator = refrence.objs[CHAPTERITEM_BTNENTER].AddComponent<GuideLocator>();
		locator.guideLocations.Clear();
		if(isLast)
			locator.guideLocations.Add("latestBattle");
	}
}
