/*
 * Lists the player's mails and direct rewards in a recycling list and opens a detail panel for the
 * chosen entry. After InitMailList's short delay the menu binds to ClientNotifier. If mail is
 * already loaded it rebuilds at once; otherwise OnListOpenComplete asks the server, and
 * MailListQueryDone rebuilds when the reply arrives. Rebuilds are deferred: Refresh only records
 * the current frame, and Update runs refreshDone on a later frame, so several events in one frame
 * cause a single rebuild. refreshDone merges real mails with records made from direct rewards,
 * sorts them and passes them to the list, which fills pooled rows through transToGameobject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using model;
using COTK;
using COTK.Controllers;

using DrasaNia.Framework;
using CYMEZO.Game;
using DrasaNia;

using COTK.IntroImpl;

/// <summary>
/// 所有的消息弹出式的窗口都应该从UIComponent继承，这个基类提供了弹出式窗口的动画，背景打开关闭等，以及一些快速获取基本UI资源的接口
/// </summary>

public class UIMessageMenu : UIComponent
{
	public UIMessageDetail uiMessageDetail;
	public RecycleList mailList;
	
	OnEvent closeCallBack;
	/// <summary>
	/// -1 means no rebuild is pending; any other value is the frame in which Refresh was last
	/// called.
	/// </summary>
	private int frameCount = -1;
	
	public void RegistCloseClick(OnEvent closeCallBack)
	{
		this.closeCallBack = closeCallBack;
		
	}
	
	public void ClickClose()
	{
		utils.UIButtonTools.onButtonCancel();
		if (closeCallBack != null)
		{
			closeCallBack(null);
		}
	}

	public void InitMailList()
	{
		// Runs the setup 0.01 seconds later rather than inside this call.
		this.Invoke("InitMailListDone", 0.01f);
	}

	private void InitMailListDone()
	{
		uiMessageDetail.gameObject.SetActive(false);
		mailList.setTransformFunction(transToGameobject);

		ClientNotifier.Instance().Bind(this);
		
		// When mail is not loaded yet, the list stays empty until OnListOpenComplete's query is
		// answered.
		if (LocalCache.Gamer.mailInit == true)
		{
			Refresh();
			this.CheckUnReadMail();
		}
	}

	void Update()
	{
		// Fires on the first frame after the one Refresh ran in, then resets the marker so the
		// rebuild happens only once.
		if (frameCount != -1 && frameCount < Time.frameCount)
		{
			frameCount = -1;
			refreshDone();
		}
	}

	private void CheckUnReadMail()
	{
		// Counts unread, undeleted mails that have a system record, plus direct rewards; any count
		// above zero triggers the new-reward-mail intro.
		List<MailRecord> mails = LocalCache.Gamer.MailList.FindAll(m => (!m.HasRead && !m.HasDeleted && LocalCache.MailList.Find(h => h.MailID == m.MailID) != null));
		int num = LocalCache.Gamer.RewardList.FindAll(u => (u.IsDirect)).Count;
		if (mails.Count + num > 0)
		{
			GameManager.getInstance().introductionManager.UpdateIntro(IntroductionConstants.ON_NEWRWARDMAIL);
		}
	}

	public void OnListOpenComplete()
	{
		//如果第一次，那么发出消息
		if (LocalCache.Gamer.mailInit == false)
		{
			WaitingManager.getInstance().StartConnecting();
			DataSender.QueryMailList();
		}
	}

	[Observer(COTK.NotifyType.MailListQuery)]
	public void MailListQueryDone(GameEvent evt)
	{
		WaitingManager.getInstance().StopConnecting();
		Refresh();
		this.CheckUnReadMail();
	}

	[Observer(COTK.NotifyType.MailListDelete)]
	public void MailListDeleteDone(GameEvent evt)
	{
		if (uiMessageDetail.IsDetail() == false)//如果打开了详细信息，那么等到详细信息被关闭再关
		{
			Refresh();
		}
	}

	[Observer(COTK.NotifyType.MailListAdd)]
	public void MailListAddDone(GameEvent evt)
	{
		// Added mails follow the same rule as deletes: while the detail is open, the list waits
		// for DetailClose, which calls Refresh.
		if (uiMessageDetail.IsDetail() == false)
		{
			Refresh();
		}
	}
	
	public override void onCloseComplete()
	{
		// Unbinds before the base close handling, so no further list events reach a closed menu.
		ClientNotifier.Instance().Unbind(this);
		base.onCloseComplete();
	}
	
	/// <summary>
	/// Ties one list row to the menu. A new wrapper is created every time a pooled row is filled,
	/// and it re-registers the row's click handler.
	/// </summary>
	protected class FuntionWrapper
	{
		UIMessageContent content;
		UIMessageMenu menu;
		public FuntionWrapper(UIMessageContent content, UIMessageMenu menu)
		{
			this.content = content;
			this.menu = menu;
			content.RegistOnContentClick(OnItemClick);
		}
		
		public void OnItemClick()
		{
			utils.UIButtonTools.onButtonClick();
			menu.uiMessageDetail.gameObject.SetActive(true);
			menu.uiMessageDetail.ApplyMessage(content);
			menu.uiMessageDetail.RegistClose(DetailClose);
			
			// A read notice is sent only for unread mail; no waiting indicator is started for it.
			if (content.GetMail().HasRead == false)
			{
				DataSender.ReadMail(content.GetMail().MailID);
			}
		}
		
		/// <summary>
		/// Hides the detail panel and schedules a rebuild, which picks up deletes and additions
		/// that were held back while the panel was open.
		/// </summary>
		public void DetailClose()
		{
			menu.uiMessageDetail.gameObject.SetActive(false);
			menu.Refresh();
		}
		

	}
	
	/// <summary>
	/// Unread entries come first, because false sorts before true. Two reward-built records (both
	/// Guid.Empty) sort non-direct before direct, and two direct ones sort by name, with null
	/// treated as empty. Every other pair sorts by the system mail's creation time, newest first.
	/// </summary>
	private static int compare(MailRecord m1, MailRecord m2)
	{
		try 
		{
			if (m1.HasRead.CompareTo(m2.HasRead) == 0)
			{
				if (m1.MailID == Guid.Empty && m2.MailID == Guid.Empty && m1.Reward != null && m2.Reward != null)
				{
					if (m1.Reward.IsDirect && m2.Reward.IsDirect)
					{
						string val1 = m1.Reward.RewardName == null ? string.Empty : m1.Reward.RewardName;
						string val2 = m2.Reward.RewardName == null ? string.Empty : m2.Reward.RewardName;
						return val1.CompareTo(val2);
					}
					else
					{
						return m1.Reward.IsDirect.CompareTo(m2.Reward.IsDirect);
					}
				}
				else
				{
					
					SystemMail sm1 = LocalCache.MailList.Find(h => h.MailID == m1.MailID);  
					SystemMail sm2 = LocalCache.MailList.Find(h => h.MailID == m2.MailID);
					if (sm1 != null && sm2 != null)
					{
						DateTime time1 = sm1.CreatedTime;
						DateTime time2 = sm2.CreatedTime;
						return time2.CompareTo(time1);  //时间越在前面越晚
					}
					else if (sm1 != null && sm2 == null)
					{
						// An entry with a system record sorts after one without.
						return 1;
					}
					else if (sm1 == null && sm2 != null)
					{
						return -1;
					}
					else
					{
						return 0;
					}
					
				}
			}
			else
			{
				return m1.HasRead.CompareTo(m2.HasRead);	
			}
		}
		catch (Exception ex)
		{
			return 0;
		}
	}
	
	private void Refresh()
	{
		// Only marks the frame; Update performs the rebuild on a later frame.
		frameCount = Time.frameCount;
	}
	
	private void refreshDone()
	{
		Debug.Log(LocalCache.Gamer.MailList.Count);
		// Keeps only undeleted mails that still have a matching system record.
		List<MailRecord> mails = LocalCache.Gamer.MailList.FindAll(m => !m.HasDeleted && LocalCache.MailList.Find(h => h.MailID == m.MailID) != null);
		List<Reward> rewardList = LocalCache.Gamer.RewardList.FindAll(r => r.IsDirect);
		rewardList.ForEach(u => {
			MailRecord mailRecord = new MailRecord();
			RewardSource rewardSource = SourceCache<RewardSource>.GetSource(u.RewardID);
			// Arena-rank rewards take their display name from the reward source before the list
			// shows them.
			if (rewardSource != null && rewardSource.Type == RewardType.ArenaRank)
			{
				u.RewardName = rewardSource.Name;
			}
			mailRecord.HasDeleted = false;
			// The empty ID is the marker that UIMessageDetail.GetReward and compare use to
			// recognise a reward-built record.
			mailRecord.MailID = Guid.Empty;
			mailRecord.Reward = u;
			mailRecord.HasRewarded = false;
			mailRecord.LastUpdateTime = DateTime.Now;
			mails.Add(mailRecord);
		});
		Debug.Log(mails.Count);
		if (mails != null && mails.Count >= 0)
		{
			mails.Sort((MailRecord mail1, MailRecord mail2) => compare(mail1, mail2));
			mailList.setContent(mails);
		}
		
	}

	/// <summary>
	/// Only MailRecord objects are handled, and only from cache queue 0. The method returns null
	/// when the object is some other type or when that queue is empty.
	/// </summary>
	protected virtual GameObject transToGameobject(object obj, Queue<GameObject>[] caches, out int cacheIdx)
	{
		cacheIdx = 0;
		if (obj is MailRecord)
		{
			cacheIdx = 0;
			Queue<GameObject> queue = caches[0];
			if (queue.Count > 0)
			{
				GameObject backgroud = queue.Dequeue();
				MailRecord mailRecord = (MailRecord)obj;
				UIMessageContent modTitle = backgroud.GetComponent<UIMessageContent>();
				FuntionWrapper wrapper = new FuntionWrapper(modTitle, this);
				modTitle.ApplyMessage(mailRecord);
				
				//强行重会，更新按钮状态
				backgroud.SetActive(false);
				backgroud.SetActive(true);
				
				return backgroud;
			}
		}
		return null;
	}
	
    
}
