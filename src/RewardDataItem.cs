/*
 * Pairs a reward with the RewardSource that has the same RewardID, or default when none matches.
 */
using System.Linq;

using CYMEZO.Game;
using DrasaNia.Framework;

public struct RewardDataItem {
	public Reward reward;
	public RewardSource source;
	public RewardDataItem (Reward reward) {
		this.reward = reward;
		this.source = SourceCache<RewardSource>.GetSourceList().ToList().Find(r => r.RewardID == reward.RewardID);
	}
}
