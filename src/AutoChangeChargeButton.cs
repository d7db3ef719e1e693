/*
 * Keeps a top-up button's sprite in step with the first top-up reward: about once a second it
 * shows the claim sprite while that reward waits to be claimed, and otherwise the top-up sprite.
 */
using System.Collections.Generic;
using UnityEngine;
using DrasaNia.Framework;
using CYMEZO.Game;

public class AutoChangeChargeButton : MonoBehaviour
{

	//充值按钮名字
	public string chargeName = string.Empty;
	//领取按钮名字
	public string getName = string.Empty;
	//按钮
	public UISprite image;

	private float lastTime;

	void Update ()
	{
		// Runs the check at most once per second rather than every frame.
		if (Time.time - lastTime > 1)
		{
			lastTime = Time.time;
			if (canGet ())
			{ 
				if (!image.spriteName.Equals (getName)) {
					image.spriteName = getName;
				}
			} else {
				if (!image.spriteName.Equals (chargeName)) {
					image.spriteName = chargeName;
				}
			}
		}
	}
	//检查玩家是不是能领取首充大红包
	bool canGet()
	{
		if (LocalCache.Gamer != null)
		{
			List<RewardSource> rewardSrcs = SourceCache<RewardSource>.GetSourceList ();
			//判断条件为laucherSrcID=0且rewardType为充值
			RewardSource rewardSrc = rewardSrcs.Find (r => {
				return r.CompareValue == 0 && r.Type == RewardType.ChargeRMB;
			});
			//检查能否领取
			Reward rewardget = LocalCache.Gamer.RewardList.Find(r => {
				return r.RewardID == rewardSrc.RewardID;
			});
			//检查是否领取
			RewardHistory rewardGeted = LocalCache.Gamer.RewardHistoryList.Find(r => {
				return r.RewardID == rewardSrc.RewardID;
			});
			// A waiting reward wins; if the reward appears only in the history, the script
			// disables itself so Update stops polling.
			if (rewardget != null)
			{
				//如果能领取
				return true;
				
			} else if (rewardGeted != null)
			{
				//如果已经领取过
				enabled = false;
			}
		}
		return false;
	}
}
