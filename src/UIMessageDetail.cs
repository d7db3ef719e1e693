/*
 * Shows one mail in a detail panel and handles claiming its reward and deleting it. ApplyMessage
 * fills the title, time and body, lays out resource icons and reward items below the body, and
 * binds the panel to ClientNotifier so the Observer methods receive server replies. GetReward and
 * DeleteMail send requests and start the waiting indicator. The reply handlers stop the indicator
 * and then either close the panel or refresh the claim button. Close unbinds, destroys the spawned
 * icons and clears isDetail, which the list menu checks before it rebuilds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using model;
using COTK;
using COTK.Controllers;
using utils;

using DrasaNia.Framework;
using CYMEZO.Game;
using DrasaNia;

using COTK.IntroImpl;


public class UIMessageDetail : MonoBehaviour
{
	public UILabel fromName;
	public UILabel title;
	public UILabel time;
	public UILabel content;
	public UISprite getButtonSprite;

	public UIGrid gridResource;
	public UIGrid gridItem;
	public UIRewardsList rewardsList;
	public UIBasicResourceIcon basicResourceIcon;

	//为了show得靠前
	Vector3 originGridResource;
	Vector3 originewardsList;
	/// <summary>
	/// Layout offsets: the resource grid sits at x -200 with its top Gap1 below the body, and each
	/// row of resource icons pushes the item list down by another Gap2.
	/// </summary>
	readonly int Grid_x = -200;
	readonly int Gap1 = 50;
	readonly int Gap2 = 45;

	private UIMessageContent mailContent;

	void Start()
	{
		originGridResource = gridResource.transform.localPosition;
	}
	
	/// <summary>
	/// Binds to ClientNotifier before anything else, so the reward, update and delete replies reach
	/// this panel while it is open. The three labels are blanked first, so a mail with neither a
	/// system record nor a reward shows empty text rather than the previous mail's text.
	/// </summary>
	public void ApplyMessage(UIMessageContent mailContent)
	{
		isDetail = true;
		ClientNotifier.Instance().Bind(this);
		this.mailContent = mailContent;
		MailRecord mail = mailContent.GetMail();
		Reward reward = null;
		title.text = string.Empty;
		time.text = string.Empty;
		content.text = string.Empty;

		// Records built from direct rewards have no system mail, so they fall back to the reward's
		// name as title and show no time or body.
		SystemMail sm = LocalCache.MailList.Find(h => h.MailID == mail.MailID);
		if (sm != null)
		{
			title.text = sm.Title;
			time.text = TimeUtil.DateToString(sm.CreatedTime);
			content.text = sm.Content;
		}
		else if (mail.Reward != null)
		{
			title.text = mail.Reward.RewardName;
		}
		
		reward = mail.Reward;
		this.showReward(reward);
	}
	
	/// <summary>
	/// The claim button is shown only when at least one of the two reward lists has entries; a
	/// reward with both lists null or empty hides it.
	/// </summary>
	private void showReward(Reward reward)
	{
		if (reward != null && 
			((reward.RewardValueList != null && reward.RewardValueList.Count > 0)
			|| (reward.RewardItemList != null && reward.RewardItemList.Count > 0)))
		{
			getButtonSprite.gameObject.SetActive(!mailContent.GetMail().HasRewarded);
			if (reward.RewardValueList != null)
			{
				// Example: with a content height of 100 the resource grid is placed at (-200,
				// -150), just under the body.
				gridResource.transform.localPosition = new Vector3(Grid_x
					, -(float)content.height - Gap1, 0);
				foreach (GameValue val in reward.RewardValueList)
				{
					// Each resource is a clone of the template icon, parented to the grid at half
					// scale; Reposition then arranges the clones.
					GameObject gameObject = Instantiate(basicResourceIcon.gameObject) as GameObject;
					gameObject.transform.parent = gridResource.gameObject.transform;
					gameObject.transform.localScale = Vector3.one * 0.5f;
					UIBasicResourceIcon uiBasicResourceIcon = gameObject.GetComponent<UIBasicResourceIcon>();
					gameObject.SetActive(true);
					uiBasicResourceIcon.SetIconWithNum(val);
				}
				gridResource.Reposition();
			}
			//item
			if (reward.RewardItemList != null)
			{
				float val = 0;
				int num = 0;
				if (reward.RewardValueList != null && reward.RewardValueList.Count > 0)
				{
					// Two resource icons per row are assumed: 3 resources give (3+1)/2 = 2 rows,
					// and 0 resources give no rows.
					num = (reward.RewardValueList.Count + 1) / 2;
				}
				// Example: content height 100 and 3 resources give -100 - 50 - 45*2 - 20 = -260,
				// so the item list sits at (-180, -260).
				val = -(float)content.height - Gap1 - Gap2 * num - 20;
				rewardsList.transform.localPosition = new Vector3(Grid_x + 20, val, 0);
				rewardsList.ShowRewards(reward.RewardItemList);
			}
		}
		else
		{
			getButtonSprite.gameObject.SetActive(false);
		}	
	}

	/// <summary>
	/// Updates only the claim button, without rebuilding texts or icons; it is called after a
	/// MailUpdate. A mail with no system mail in LocalCache.MailList goes by its own reward, as in
	/// ApplyMessage. The button stays hidden once HasRewarded is set.
	/// </summary>
	public void ApplyMessageWithoutContent(UIMessageContent mailContent)
	{
		this.mailContent = mailContent;
		MailRecord mail = mailContent.GetMail();

		SystemMail sm = LocalCache.MailList.Find(h => h.MailID == mail.MailID);
		if ((sm != null ? sm.Reward : mail.Reward) != null)
		{
			if (mail.HasRewarded)
			{
				getButtonSprite.gameObject.SetActive(false);
			}
			else
			{
				getButtonSprite.gameObject.SetActive(true);
			}
		}
		else
		{
			getButtonSprite.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Set by the owning menu; a null callback is simply skipped.
	/// </summary>
	Action onClose, onDelete, onGetReward;
	public void RegistClose(Action onClose)
	{
		this.onClose = onClose;
	}
	
	public void RegistDelete(Action onDelete)
	{
		this.onDelete = onDelete;
	}
	
	public void RegistGetReward(Action onGetReward)
	{
		this.onGetReward = onGetReward;
	}
	
	/// <summary>
	/// The request is sent only while the mail has a reward that is not yet claimed. onGetReward
	/// runs in every case, including when no request was sent.
	/// </summary>
	public void GetReward()
	{
		utils.UIButtonTools.onButtonClick();
		if (mailContent.GetMail().Reward != null && !mailContent.GetMail().HasRewarded)  //如果有rewardID，然而是发过来的奖励
		{
			// A Guid.Empty MailID marks a record that the menu built from a direct reward, so it
			// is claimed by reward ID instead of by mail ID.
			if (mailContent.GetMail().MailID != Guid.Empty)
			{
				WaitingManager.getInstance().StartConnecting();
				DataSender.GetMailReward(mailContent.GetMail().MailID);
			}
			else
			{
				WaitingManager.getInstance().StartConnecting();
				DataSender.GetReward(mailContent.GetMail().Reward.RewardID);
			}
		}
		if (onGetReward != null)
		{
			onGetReward();
		}
	}
	
	/// <summary>
	/// Sends a one-element list of mail IDs. The panel stays open until the MailListDelete reply
	/// names this mail.
	/// </summary>
	public void DeleteMail()
	{ 
		utils.UIButtonTools.onButtonClick();
		
		UIMessageContent mailHead = mailContent;
		List<System.Guid> l = new List<System.Guid>();
		l.Add(mailHead.GetMail().MailID);
		
		WaitingManager.getInstance().StartConnecting();
		DataSender.DeleteMail(l);
		if (onDelete != null)
		{
			onDelete();
		}
	}
	
	public void Close()
	{
		utils.UIButtonTools.onButtonCancel();
		UIClear();
		if (onClose != null)
		{
			onClose();
		}
	}
	
	/// <summary>
	/// Unbinding stops the Observer methods from acting on a panel that is closed. Destroy is
	/// deferred to the end of the frame, so childCount does not shrink while the loop runs.
	/// </summary>
	private void UIClear()
	{
		ClientNotifier.Instance().Unbind(this);
		for (int i = 0; i < gridResource.transform.childCount; i++)
		{
			Destroy(gridResource.transform.GetChild(i).gameObject);
		}
		rewardsList.ClearRewards();
		isDetail = false;
	}

	private bool isDetail;
	public bool IsDetail()
	{
		return isDetail;
	}

	/// <summary>
	/// Any reward-removal reply closes the panel; the id read from the event does not change that.
	/// </summary>
	[Observer(COTK.NotifyType.RewardRemoveDone)]
	public void OnRewardGet(GameEvent evt)
	{
		WaitingManager.getInstance().StopConnecting();
		int id = (int)(evt.getArgs()[0]);
		Close();
	}

	/// <summary>
	/// Only an update for the displayed mail refreshes the row data and the claim button; updates
	/// for other mails are ignored.
	/// </summary>
	[Observer(COTK.NotifyType.MailUpdate)]
	public void MailUpdateDone(GameEvent evt)
	{
		MailRecord mr = (MailRecord)evt.getArgs()[0];
		if (mr.MailID == mailContent.GetMail().MailID)
		{
			mailContent.ApplyMessage(mr);
			ApplyMessageWithoutContent(mailContent);
		}
	}

	/// <summary>
	/// Closes when the displayed mail is among the deleted IDs. The waiting indicator is stopped
	/// for every delete reply, whether or not it matches.
	/// </summary>
	[Observer(COTK.NotifyType.MailListDelete)]
	public void MailListDeleteDone(GameEvent evt)
	{
		WaitingManager.getInstance().StopConnecting();
		List<Guid> mailIds = (System.Collections.Generic.List<System.Guid>)evt.getArgs()[0];
		foreach (Guid mailId in mailIds)
		{
			if (mailId == mailContent.GetMail().MailID)
			{
				Close();
			}
		}
	}
	
	void Update()
	{
		
	}
}
