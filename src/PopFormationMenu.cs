/*
 * Fills a scrollable pop-up list from one of two sources: campaign entries showing where an item
 * can be obtained, or a name-to-description map with optional nine-cell formation patterns. Each
 * fill destroys and detaches the old rows, creates the row prefab under the grid, writes labels
 * through fixed slots of its UIRefrence, and stores a string argument on the row's button. For
 * campaigns that argument is the row index; for formations it is the dictionary key. The set and
 * merge handlers pass whatever argument they receive on to the registered callback. Closing pops
 * the panel off the pop-up stack and destroys the rows.
 */
using UnityEngine;
using System.Collections.Generic;
using ui;
using model;
using CYMEZO.Game;

public class PopFormationMenu : UIComponent
{
	public UIPanel root;
	public UIGrid listRoot;
	public GameObject listItem;
	public GameObject labelHint;
	public GameObject IconPos;
	public UILabel labelNum;
	public UILabel labelName;
	
	
	/// <summary>
	/// Indices into the row prefab's UIRefrence.objs. ITEM_NAME_ADD and ITEM_LABELFORM both point
	/// at slot 3, so the campaign extra-title label and the formation pattern label are the same
	/// object.
	/// </summary>
	protected const int ITEM_NAME = 1;
	protected const int ITEM_DESC = 0;
	protected const int ITEM_IMGFORM = 2;
	protected const int ITEM_LABELFORM = 3;
	protected const int ITEM_NAME_ADD = 3;
	protected const int ITEM_DESC_ADD = 2;
	protected OnEvent buttonSetClick;
	protected OnEvent buttonCloseClick;
	protected OnEvent buttonMergeClick;
	
	public GameObject btnMerge;
	
	public override void open()
	{
		UIPopManager.getInstence().pushWindows(root);
		base.open();
	}
	
	public void setName(string name)
	{
		labelName.text = name;
	}
	
	public void setNum(string num)
	{
		labelNum.text = num;
	}
	
	public override void onOpenComplete()
	{
		base.onOpenComplete();
	}
	
	public override void onCloseComplete()
	{
		UIPopManager.getInstence().popWindows(root);
		// Destroy is deferred until the end of the frame, so childCount stays the same while the
		// loop runs and every row is reached.
		GameObject gridObject = listRoot.gameObject;
		for (int i = 0; i < gridObject.transform.childCount; i++) {
			Transform childTrans = gridObject.transform.GetChild(i);
			GameObject.Destroy(childTrans.gameObject);
		}
		base.onCloseComplete();
	}

	public void registCloseClick(OnEvent buttonCloseClick)
	{
		this.buttonCloseClick = buttonCloseClick;
	}
	
	public void registFormSetClick(OnEvent buttonSetClick)
	{
		this.buttonSetClick = buttonSetClick;
	}
	
	public void registMergeClick(OnEvent buttonMergeClick)
	{
		this.buttonMergeClick = buttonMergeClick;
	}
	
	/// <summary>
	/// These handlers pass the button's argument through to the callback. That argument is the row
	/// index or key written in the update methods.
	/// </summary>
	private void onMergeClick(object arg)
	{
		 if (! isOpenedUI())
			return;
		UIButtonTools.onButtonClick();
		if (buttonMergeClick != null) {
			buttonMergeClick(arg);
		}
		
		Debug.Log("onMergeClick");
	}
	
	private void onFormSetClick(object arg)
	{
		 if (! isOpenedUI())
			return;
		UIButtonTools.onButtonClick();
		if (buttonSetClick != null) {
			buttonSetClick(arg);
		}
		
		Debug.Log("onFormSetClick");
	}
	
	private void onCloseClick()
	{
		 if (! isOpenedUI())
			return;
		UIButtonTools.onButtonCancel();
		if (buttonCloseClick != null) {
			buttonCloseClick(null);
		}
		
		Debug.Log("onCloseClick");
	}
	
	public void updateCampaignList (List<CYMEZO.Game.CampaignSource> listData)
	{
		GameObject gridObject = listRoot.gameObject;
		for (int i = 0; i < gridObject.transform.childCount; i++) {
			Transform childTrans = gridObject.transform.GetChild(i);
			GameObject.Destroy(childTrans.gameObject);
		}
		// Detached so the Reposition call below sees only the new rows; the destroyed rows linger
		// until the end of the frame.
		gridObject.transform.DetachChildren();
		int count = 0;
		// Sorts the list by CampaignID in place, with the comparator's false flag setting the
		// direction. The partition below keeps this order within each group.
		listData.Sort(new COTK.Utils.SortComparator<CYMEZO.Game.CampaignSource, int>(q => q.CampaignID, false));
		List<CYMEZO.Game.CampaignSource> listNotOpen = new List<CYMEZO.Game.CampaignSource> ();
		List<CYMEZO.Game.CampaignSource> listOpen = new List<CYMEZO.Game.CampaignSource> ();
		List<CYMEZO.Game.CampaignSource> listSpe = new List<CYMEZO.Game.CampaignSource> ();
		foreach (CYMEZO.Game.CampaignSource temp in listData){
			
			// Negative IDs mark special entries. They skip the open check, are listed first, and
			// use their Description as the title.
			if(temp.CampaignID<0){
				listSpe.Add(temp);
				continue;
			}
			
			// Entries that are not time-limited need a Prefix of at least three dash-separated
			// integers, such as 1-2-3, or int.Parse or the array index throws.
			string[] str = temp.Prefix.Split('-');
			if(temp.Type == CYMEZO.Game.CampaignType.TimeLimit){
				if(COTK.Controllers.Helpers.ActivityCampaignHelper.IsAccessible(temp.CampaignID) == false){
					listNotOpen.Add(temp);
				} else {
					listOpen.Add(temp);
				}
			} else {
				//是否开放
				if (CampaignHelper.CheckCampaignBattleCanOpen (int.Parse (str [0]), int.Parse (str [1]), int.Parse (str [2]), temp.Type) == false) {
					listNotOpen.Add(temp);
				} else {
					listOpen.Add(temp);
				}
			}
		}
		
		// Rewrites the caller's list in place as special, then open, then closed entries: sorted
		// IDs -1, 5 (closed), 12 (open) become -1, 12, 5. Because the caller's list is reordered,
		// the index stored on each row's button matches it.
		listData.Clear();
		listData.AddRange(listSpe);
		listData.AddRange(listOpen);
		listData.AddRange(listNotOpen);
		
		//遍历数据添加到列表里面
		foreach(CYMEZO.Game.CampaignSource temp in listData){
			GameObject go = NGUITools.AddChild(gridObject,listItem);
			UIRefrence item = go.GetComponent<UIRefrence>();

			UILabel labelCampaignTitle = item.objs[ITEM_NAME].GetComponent<UILabel>();
			UILabel labelCampaignAdd = item.objs[ITEM_NAME_ADD].GetComponent<UILabel>();	
			string[] str = temp.Prefix.Split('-');
			// Cleared so that rows with no status note show nothing.
			labelCampaignAdd.text = string.Empty;
			if(temp.CampaignID<0){
				labelCampaignTitle.text =  temp.Description;
			} else if(temp.Type == CYMEZO.Game.CampaignType.TimeLimit){
				labelCampaignTitle.text = LanguageCache.Get ("activity-" + str [0]) +"  "+ LanguageCache.Get ("activity-" + str [0] + "-" + str [1]);
				if(COTK.Controllers.Helpers.ActivityCampaignHelper.IsAccessible(temp.CampaignID) == false){
					labelCampaignAdd.text = TxtConstants.TXT_FROMLIST_NORMAL_NOTOPEN;
				}
			} else {
				labelCampaignTitle.text = LanguageCache.Get ("chapter-" + str [0]);
				if (CampaignHelper.CheckCampaignBattleCanOpen (int.Parse (str [0]), int.Parse (str [1]), int.Parse (str [2]), temp.Type) == false) {
					if (temp.Type == CYMEZO.Game.CampaignType.Elite) {
						labelCampaignAdd.text = TxtConstants.TXT_FROMLIST_ELITE_NOTOPEN;
					} else {
						labelCampaignAdd.text = TxtConstants.TXT_FROMLIST_NORMAL_NOTOPEN;
					}
				}
				else if (temp.Type == CYMEZO.Game.CampaignType.Elite) {
					//精英难度显示挑战次数
					CYMEZO.Game.CampaignHistory history = CampaignHelper.GetCampaignHistoryByCampaignID (LocalCache.Gamer, temp.CampaignID);
					string str11 = string.Empty;
					if (history == null) {
						// Remaining elite attempts are DailyMaxNumber minus DailyTimes, or the
						// full count when there is no history. With a maximum of 3 and 1 used, the
						// label gets 2/3.
						str11 = string.Format (TxtConstants.TXT_FROMLIST_ELITE_OPEN, temp.DailyMaxNumber + "" + "/" + temp.DailyMaxNumber);
					} else {
						str11 = string.Format (TxtConstants.TXT_FROMLIST_ELITE_OPEN, (temp.DailyMaxNumber - history.DailyTimes) + "" + "/" + temp.DailyMaxNumber);
					}
					labelCampaignAdd.text = str11;
				}
			}
			

			UILabel labelName = item.objs[ITEM_DESC].GetComponent<UILabel>();	
			UILabel labelDescAdd = item.objs[ITEM_DESC_ADD].GetComponent<UILabel>();	
			labelDescAdd.text = string.Empty;
			if(temp.CampaignID<0){
				labelName.text =  string.Empty;
			} else if(temp.Type == CYMEZO.Game.CampaignType.TimeLimit){
				labelName.text = temp.Name;
				if(COTK.Controllers.Helpers.ActivityCampaignHelper.IsAccessible(temp.CampaignID) == false){
					// A level shortfall takes priority and shows the required level in red using
					// NGUI colour markup. Otherwise the row shows the not-open challenge text with
					// the activity's description.
					if(temp.RequireLevel>LocalCache.Gamer.Level){
						labelDescAdd.text = "[ff0000](" + TxtConstants.TXT_PLAYERLEVELNEED + temp.RequireLevel+ ")[-]";
					} else {
						labelDescAdd.text = string.Format (TxtConstants.TXT_FROMLIST_CHALL_NOTOPEN, LanguageCache.Get ("activity-" + str [0] + "-" + str [1] + "-d"));
					}
				}
			} else if(temp.Type == CYMEZO.Game.CampaignType.Elite) {
				labelName.text = LanguageCache.Get ("elite-" + str [0] + "-" + str [1]) + " - " + temp.Name;
			} else {
				labelName.text = LanguageCache.Get ("chapter-" + str [0] + "-" + str [1]) + " - " + temp.Name;
			}
			
			UIButtonMessageWithArg uiButton = go.GetComponent<UIButtonMessageWithArg>();
			// The row's position in the reordered listData as a string, passed on by the click
			// handlers.
			uiButton.args = count+string.Empty;

			count++;
			
		}

		// Lays out the new rows, then resets the scroll view on the grid's parent, which must have
		// a UIScrollView.
		listRoot.Reposition();
		listRoot.transform.parent.GetComponent<UIScrollView>().ResetPosition();
	}
	
	/// <summary>
	/// listData maps each title to its description, and the title also becomes the row's button
	/// argument.
	/// </summary>
	public void updateList (Dictionary<string, string> listData, Dictionary<string, List<int>> listForm = null)
	{
		GameObject gridObject = listRoot.gameObject;
		for (int i = 0; i < gridObject.transform.childCount; i++) {
			Transform childTrans = gridObject.transform.GetChild(i);
			GameObject.Destroy(childTrans.gameObject);
		}
		gridObject.transform.DetachChildren();
		int count = 0;
		//遍历数据添加到列表里面
		foreach(string str in listData.Keys){
			GameObject go = NGUITools.AddChild(gridObject,listItem);
			UIRefrence item = go.GetComponent<UIRefrence>();
			
			UILabel labelName = item.objs[ITEM_DESC].GetComponent<UILabel>();	
			labelName.text = listData[str];
			UILabel labelCampaignTitle = item.objs[ITEM_NAME].GetComponent<UILabel>();
			labelCampaignTitle.text = str;
			
			// A non-empty listForm must hold every key in listData, because the indexer throws
			// KeyNotFoundException for a missing one.
			if (listForm != null && listForm.Count > 0) {
				UILabel labelNum = item.objs[ITEM_LABELFORM].GetComponent<UILabel>();	
				List<int> temp = listForm[str];
				if (temp != null && temp.Count > 0) {
					// Builds a nine-character pattern over positions 0 to 8, with o where the list
					// holds the position and x elsewhere; [0, 4, 8] gives oxxxoxxxo. The
					// characters are appended to whatever text the label already has.
					for(int j=0;j<9;j++){
						if (temp.Contains(j)) {
							labelNum.text +="o";
						} else {
							labelNum.text +="x";
						}
					}
				}
			}
			
			UIButtonMessageWithArg uiButton = go.GetComponent<UIButtonMessageWithArg>();
			uiButton.args = str+string.Empty;

			count++;
			
		}
		
		listRoot.Reposition();
		listRoot.transform.parent.GetComponent<UIScrollView>().ResetPosition();
	}

}
