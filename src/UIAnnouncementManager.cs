/*
 * Scrolls server announcements across a panel one at a time and repeats each one until its end
 * time passes. Entries wait in waitList. Once a second, if nothing is showing, Update copies the
 * entries whose later time has arrived into showList and tweens the first one. MoveOver removes
 * that entry from showList, then either drops it from waitList once expired or delays it by its
 * period, and starts the next. The object is hidden while showList is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DrasaNia.Framework;
using CYMEZO.Game;
using COTK.Controllers;
using COTK.Utils;

public class UIAnnouncementManager : MonoBehaviour {
	private float lastTime;
	static readonly float TICK_TIME = 1f;
	
	private int index = 0;
	
	public UILabel LabelAnnouncement;
	public TweenPosition moveEfx;
	public UIPanel panel;
	
	AnnouncementData announcementData;
	
	List<AnnouncementData> showList = new List<AnnouncementData>();
	List<AnnouncementData> waitList = new List<AnnouncementData>();
	
	bool isShow=true;

	void Update(){
		if(Time.time - lastTime >= TICK_TIME)
		{
			lastTime = Time.time;
			if(showList.Count <= 0 && waitList.Count > 0)
			{
				CheckNextAnnouncement();
			}
			checkListShow();
		}
	}

	void checkListShow(){
		if(showList.Count <= 0)
		{
			utils.NGUItools.ShowGameObject(gameObject,false,0);
			return;
		}
		else
		{
			utils.NGUItools.ShowGameObject(gameObject,true,0);
		}
	}

	public void MoveOver(){
		if(announcementData != null){
			if(showList.Contains(announcementData)){
				showList.Remove(announcementData);
			}
			if(LocalCache.Server.ServerTime.CompareTo(announcementData.announcement.EndTime)>=0){
				if(waitList.Contains(announcementData)){
					waitList.Remove(announcementData);
				}
			}else{
				// Not expired yet: with Period 300 this entry is skipped by the next selection for
				// 300 seconds of server time.
				announcementData.later = LocalCache.Server.ServerTime.AddSeconds(announcementData.announcement.Period);
			}
		}
		
		if(showList.Count <= 0)
		{
			return;
		}
		initAnnouncement();
	}
	
	void CheckNextAnnouncement(){
		// showList holds the same objects as waitList, so removing one from showList still leaves
		// it queued in waitList.
		showList = waitList.FindAll(a=>{
			return LocalCache.Server.ServerTime.CompareTo(a.later)>=0;
		}).ToList();
		if(showList.Count > 0){
			initAnnouncement();
		}
	}

	void initAnnouncement(){
		announcementData = showList[0];
		LabelAnnouncement.text = announcementData.announcement.Content;
		int width = LabelAnnouncement.width;
		// Both ends sit just past the panel edges. With a panel 800 wide and a label 200 wide, the
		// text moves from x 500 to -500, so it enters and leaves fully hidden.
		moveEfx.from = new Vector3(panel.width/2f + width/2f,LabelAnnouncement.transform.localPosition.y,LabelAnnouncement.transform.localPosition.z);
		moveEfx.to = new Vector3(-(panel.width/2f + width/2f),LabelAnnouncement.transform.localPosition.y,LabelAnnouncement.transform.localPosition.z);
		moveEfx.ResetToBeginning();
		moveEfx.PlayForward();
		moveEfx.delay = 0;
	}

	public void addAnnouncement(Announcement announcement){
		if(announcement != null){
			DateTime now = LocalCache.Server.ServerTime.AddSeconds(0);
			AnnouncementData announcementData = new AnnouncementData(announcement,now);
			waitList.Add(announcementData);
			gameObject.SetActive(true);   // a hidden bar runs no Update: shown, it picks the entry up on its next tick
		}
	}
	
	public void setAnnouncement(List<Announcement> announcementList){
		// A null or empty list leaves both queues as they were.
		if(announcementList != null && announcementList.Count > 0){
			waitList.Clear();
			showList.Clear();
			foreach(Announcement announcement in announcementList){
				DateTime now = LocalCache.Server.ServerTime.AddSeconds(0);
				AnnouncementData announcementData = new AnnouncementData(announcement,now);
				waitList.Add(announcementData);
			}
			gameObject.SetActive(true);
		}
	}
}
