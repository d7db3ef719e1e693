/*
 * Fills one quest row from a QuestProgress: its name, brief and time window, up to the reward-slot
 * count of rewards, a progress bar, and either a Forward or a Finish button. Outside the quest's
 * daily window, both buttons are greyed and their colliders are turned off. Reward slots are
 * filled in a fixed order: currency, experience, hero cards, then equipment. Hero and equipment
 * icons are cloned from the heroItem and equipItem templates. The click handlers pass the quest
 * stored by the last setQuest to callbacks set through setForwardClickListener and
 * setFinishClickListener.
 */
using UnityEngine;
using CYMEZO.Game;
using System.Collections.Generic;
using model.hero;
using utils;
using OBRONEX.IntroSystem;
using model;
using System;

public class QuestComponent : UIComponent
{
	/// <summary>
	/// Assigned only at the end of setQuest. The click handlers and getEquipItem read it.
	/// </summary>
	QuestProgress QuestItem;
	public Transform QuestName;
	public Transform QuesDesc;
	public Transform ButtonForward;
	public Transform ButtonFinish;
	/// <summary>
	/// ImgRewardIcon, LabelReward and ImgBG are indexed by the same slot number, so LabelReward and
	/// ImgBG must be at least as long as ImgRewardIcon. IconPos holds the instantiated icons.
	/// </summary>
	public Transform[] ImgRewardIcon;
	public Transform[] LabelReward;
	public Transform Progress;
	public Transform LabelProgress;
	public Transform LabelTime;
	public Transform[] IconPos;	
	public Transform[] ImgBG;
	
	Boolean isInit =false;
	OnEvent onForwardClicked;
	OnEvent onFinishClicked;
	QuestList owner;
	
	public void setQuestList(QuestList owner)
	{
		this.owner = owner;
	}
	
	/// <summary>
	/// Hides both buttons so that a reused row shows neither one until setQuest chooses again.
	/// </summary>
	void OnDisable()
	{
		this.ButtonForward.gameObject.SetActive(false);
		this.ButtonFinish.gameObject.SetActive(false);
	}
	
	public void setQuest (QuestProgress QuestItem, GameObject heroItem, GameObject equipItem, int depth = 0)
	{
		if (QuestItem != null) {
			if(!isInit)
			{
				isInit = true;
			}
			
			// The locator on ButtonForward gets "forward" plus the redirection type number, and
			// the locator on ButtonFinish gets "finish". Both also get the quest ID, whatever the
			// variable names say.
			GuideLocator btnLocatorFinish =this.ButtonForward.gameObject.GetComponent<GuideLocator>();
			if(btnLocatorFinish == null)// 为每个按钮添加定位处理
			{
				btnLocatorFinish = this.ButtonForward.gameObject.AddComponent<GuideLocator>();
			}
			btnLocatorFinish.guideLocations.Clear();
			btnLocatorFinish.guideLocations.Add("forward" + (int)QuestItem.Data.Redirection.Type);
			btnLocatorFinish.guideLocations.Add(""+QuestItem.Data.QuestID);
			
			GuideLocator btnLocatorForward =this.ButtonFinish.gameObject.GetComponent<GuideLocator>();
			if(btnLocatorForward == null)// 为每个按钮添加定位处理
			{
				btnLocatorForward = this.ButtonFinish.gameObject.AddComponent<GuideLocator>();
			}
			btnLocatorForward.guideLocations.Clear();
			btnLocatorForward.guideLocations.Add("finish" + (int)QuestItem.Data.Redirection.Type);
			btnLocatorForward.guideLocations.Add(""+QuestItem.Data.QuestID);
			
			
			QuestName.GetComponent<UILabel>().text = QuestItem.Data.Name;
			QuesDesc.GetComponent<UILabel>().text = QuestItem.Data.Brief + "";
			
			// Moves local midnight forward by the whole days between it and server time; for
			// example, server time 1 day 3 hours ahead gives 1, so now becomes tomorrow 00:00, and
			// a server still on the previous day gives -1. StartTime and EndTime are minutes from
			// that midnight, so StartTime 720 means 12:00.
			DateTime now = DateTime.Today;
			now = now.AddDays(Math.Floor(LocalCache.Server.ServerTime.Subtract(now).TotalDays));
			DateTime startTime = now.AddMinutes(QuestItem.Data.StartTime);
			DateTime endTime = now.AddMinutes(QuestItem.Data.EndTime);
			
			
			QuesDesc.GetComponent<UILabel>().text = QuestItem.Data.Brief;
			string activeTimeText="";
			// && binds tighter than ||. The quest is active when server time is strictly inside
			// the window, or when StartTime >= EndTime. For example, StartTime 0 and EndTime 0
			// count as active at all times.
			if (LocalCache.Server.ServerTime.CompareTo(startTime)>0 && LocalCache.Server.ServerTime.CompareTo(endTime)<0 || QuestItem.Data.StartTime>=QuestItem.Data.EndTime)
			{
				NGUItools.SpriteChangeToColor(ButtonForward.gameObject,Color.white);
				NGUItools.SpriteChangeToColor(ButtonFinish.gameObject,Color.white);
				ButtonForward.collider.enabled = true;
				ButtonFinish.collider.enabled = true;
				NGUItools.ShowGameObject(LabelTime.parent.gameObject,false,0);
			}
			else
			{
				NGUItools.SpriteChangeToGrey(ButtonForward.gameObject);
				NGUItools.SpriteChangeToGrey(ButtonFinish.gameObject);
				ButtonForward.collider.enabled = false;
				ButtonFinish.collider.enabled = false;
				TimeSpan timeSpan = endTime - startTime;
				// The span is EndTime minus StartTime minutes. For example, 600 to 1800 gives 20
				// hours and shows times. Only spans over 24 hours show dates; exactly 24 hours
				// still shows times.
				if(timeSpan.TotalHours > 24)
				{
					activeTimeText = startTime.ToShortDateString()+ "-"+ endTime.ToShortDateString();
				}
				else
				{
					activeTimeText = startTime.ToShortTimeString()+ "-" + endTime.ToShortTimeString();
				}
				NGUItools.ShowGameObject(LabelTime.parent.gameObject,true,0);
			}
			LabelTime.GetComponent<UILabel>().text = activeTimeText;
			// Every slot is first made visible and blank. Slots past the last reward used are
			// hidden again after the rewards are placed.
			for(int i=0; i!= ImgRewardIcon.Length; i++)
			{
				NGUItools.ShowGameObject(ImgRewardIcon[i].gameObject,true,0);
				LabelReward[i].GetComponent<UILabel>().text = "";
				NGUItools.ShowGameObject(ImgBG[i].gameObject,true,0);
			}
			// Removes the icon left by the previous setQuest. Only the first child of each
			// position is destroyed.
			for (int i=0; i!=IconPos.Length; i++)
			{
				if (IconPos[i].childCount>0)
				{
					Transform iconOld = IconPos[i].GetChild(0);
					NGUITools.Destroy(iconOld.gameObject);
				}
				
			}
			int validRewardID = 0;
			
			// 先处理货币奖励
			List<GameValue> GoldLists = QuestItem.Data.RewardList;
			// The currency type, cast to int, indexes MenuData.ResName to pick the sprite.
			foreach(GameValue gValue in GoldLists)
			{
				int index = (int)gValue.Type;
				updateReward(validRewardID, MenuData.ResName[index], "x"+gValue.Value+"");
				validRewardID++;
			}
			
			if (QuestItem.Data.RewardExp>0)
			{
				// Experience text has no "x" prefix, unlike the other rewards.
				updateReward(validRewardID, MenuData.ExpName, QuestItem.Data.RewardExp+"");
				validRewardID++;
			}
			
			List<ItemReward> ItemList = QuestItem.Data.RewardItemList;
            if (ItemList.Count > 0)
			{
                // 处理卡牌奖励，增加卡牌品阶属性
                List<ItemReward> heroRewards = ItemHelper.getHeroRewards(ItemList);
                foreach (var rewardItem in heroRewards)
                {
                    // Hero and equipment rewards stop at MAX_QUEST_REWARD_NUM before any icon is
                    // instantiated. Currency and experience are not capped here, but updateReward
                    // ignores indices past IconPos.Length.
                    if (validRewardID >= MenuData.MAX_QUEST_REWARD_NUM)
                    {
                        break;
                    }
                    GameObject heroIcon = Instantiate(heroItem) as GameObject;
                    HeroHeadComponent heroComp = heroIcon.GetComponent<HeroHeadComponent>();
                    int realID=ItemHelper.getItemRewardRealID(rewardItem);
                    HeroContainer heroc = HeroUtils.convertToHeroContainer(realID, 0, 0, null, rewardItem.ItemID);
                    List<HeroHeadComponent.HeroHeadPart> parts = new List<HeroHeadComponent.HeroHeadPart>();
                    parts.Add(HeroHeadComponent.HeroHeadPart.name);
                    parts.Add(HeroHeadComponent.HeroHeadPart.rarity);
                    parts.Add(HeroHeadComponent.HeroHeadPart.prop);
                    heroComp.setHeadWithArgs(heroc, parts);
                    updateReward(validRewardID, "", "x"+rewardItem.Number, heroIcon);
                    validRewardID ++;                    
                }

                List<ItemReward> equipItems = ItemHelper.getItemRewards(ItemList);
				foreach(ItemReward rewardItem in equipItems)
				{
                    if (validRewardID >= MenuData.MAX_QUEST_REWARD_NUM)
                    {
                        break;
                    }
					GameObject gameObjItem = Instantiate(equipItem) as GameObject;
					EquipItemComponent itemComponent = gameObjItem.GetComponent<EquipItemComponent>();
                    int realID = ItemHelper.getItemRewardRealID(rewardItem);
                    Item Itm = ItemHelper.createItem(realID, 1);
                    itemComponent.setEquipItem(Itm, 1);
                    itemComponent.setLabel("", Color.white);
                    updateReward(validRewardID, "", "x"+rewardItem.Number, gameObjItem);
                    validRewardID ++;
				}
			}
			
			// Hides every slot from the first unused index onward.
			for (int i=validRewardID; i < ImgRewardIcon.Length; i++)
			{
				NGUItools.ShowGameObject(ImgRewardIcon[i].gameObject,false,0);
				LabelReward[i].GetComponent<UILabel>().text = "";
				NGUItools.ShowGameObject(ImgBG[i].gameObject,false,0);
			}

			if (ObjectiveHelper.HasCompleted(QuestItem))
			{
				this.ButtonFinish.gameObject.SetActive(true);
				this.ButtonForward.gameObject.SetActive(false);
				Progress.GetComponent<UISlider>().value = 1;
				List<ProgressObjective> objList = QuestItem.ObjectiveList;
				if (QuestItem.Data.RequireMonthVIP)
				{
					TimeSpan restDays = LocalCache.Gamer.VIPData.MonthVIPExpireTime - LocalCache.Server.ServerTime;
					String remainVipTimeStr = String.Format(TxtConstants.TXT_VIPMONTHQUESTHINT, restDays.Days + 1);
					LabelProgress.GetComponent<UILabel>().text = remainVipTimeStr;
				}
				else if (objList != null && objList.Count> 0)
				{
					LabelProgress.GetComponent<UILabel>().text = objList[0].MaxStatus+"/"+objList[0].MaxStatus;
				}
				else
				{
					LabelProgress.GetComponent<UILabel>().text = TxtConstants.TXT_FINISH;
				}
			}
			else
			{
				this.ButtonFinish.gameObject.SetActive(false);
				// Forward appears only when the quest has a redirection target.
				if (QuestItem.Data.Redirection.Type == RedirectionType.None)
				{
					this.ButtonForward.gameObject.SetActive(false);
				}
				else
				{
					this.ButtonForward.gameObject.SetActive(true);
				}
				List<ProgressObjective> objList = QuestItem.ObjectiveList;
				if (objList != null && objList.Count> 0)
				{
					// For example, Status 3 with MaxStatus 10 gives 0.3. A MaxStatus of 0 gives
					// NaN or infinity from float division rather than an exception.
					float percent = (float)objList[0].Status/(float)objList[0].MaxStatus;
					Progress.GetComponent<UISlider>().value = percent;
					LabelProgress.GetComponent<UILabel>().text = objList[0].Status+"/"+objList[0].MaxStatus;
				}
			}
			// Stored last. A null argument skips everything, so the previous quest stays in place.
			this.QuestItem = QuestItem;
		}
	}

    /// <summary>
    /// An index past IconPos.Length does nothing. When an icon is given, it is parented at the slot
    /// and the slot's sprite is hidden; otherwise the sprite is shown with spriteName.
    /// </summary>
    private void updateReward(int index, string spriteName, string text, GameObject icon = null)
    {
        if (index >= IconPos.Length)
        {
            return;
        }
        if (icon != null)
        {
            icon.transform.parent = IconPos[index];
            icon.transform.localPosition = Vector3.zero;
            icon.transform.localScale = new Vector3(1, 1, 1);
            ImgRewardIcon[index].gameObject.SetActive(false);
        }
        else
        {
            ImgRewardIcon[index].gameObject.SetActive(true);
            ImgRewardIcon[index].GetComponent<UISprite>().spriteName = spriteName;
        }
        LabelReward[index].GetComponent<UILabel>().text = text;
    }
	
	/// <summary>
	/// Returns the quest stored by setQuest.
	/// </summary>
	public QuestProgress getEquipItem()
	{
		return this.QuestItem;
	}
	
	public void setForwardClickListener(OnEvent onClick)
	{
		this.onForwardClicked = onClick;
	}
	
	public void setFinishClickListener(OnEvent onClick)
	{
		this.onFinishClicked = onClick;
	}
	
	public void setGrey(bool grey)
	{
		if(grey)
		{
			NGUItools.SpriteChangeToGrey(this.gameObject, true);
		}
		else
		{
			NGUItools.SpriteChangeToColor(this.gameObject, Color.white, true);
		}
	}
	
	/// <summary>
	/// Does nothing but log when no quest is set. Without a registered callback, the click is
	/// dropped.
	/// </summary>
	public void onForwardClick()
	{
		if (QuestItem != null)
		{
			Debug.Log("QuestItem idx: " + QuestItem.Data.QuestID);
			if (this.onForwardClicked != null)
			{
				this.onForwardClicked(QuestItem);
			}
		}
		else
		{
			Debug.Log("null QuestItem");
		}
	}
	
	public void onFinishClick()
	{
		if (QuestItem != null)
		{
			Debug.Log("QuestItem idx: " + QuestItem.Data.QuestID);
			if (this.onFinishClicked != null)
			{
				this.onFinishClicked(QuestItem);
			}
		}
		else
		{
			Debug.Log("null QuestItem");
		}
	}
}
