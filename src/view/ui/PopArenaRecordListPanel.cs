/*
 * Builds a list of past arena challenges. open stores the history list it is given and asks
 * UIManager to load the prefab, and onInstantiated then has initData fill one row per entry. Each
 * row reuses or borrows a HeroHeadComponent for the opponent portrait. Every head used is
 * remembered in HeroHeadCache so destory can hand them back to ComponentCache before it tears the
 * rows down.
 */
using System;
using System.Collections.Generic;
using COTK.Utils;
using UnityEngine;

namespace view.ui
{
	public class PopArenaRecordListPanel : PopManager
	{
		protected const string UI_PREFAB = "PopArenaRecordkList";
		protected PopArenaRecordMenu menu;
		protected GameObject window;
		protected OnEvent itemCallBack;
		/// <summary>
		/// Indexes into the objs array of each row's UIRefrence, so they must match the slot order
		/// on the listItem[0] prefab.
		/// </summary>
		private static readonly int ITEM_DESC = 0;
		private static readonly int ITEM_NAME = 1;
		private static readonly int ITEM_TIME = 2;
		private static readonly int ITEM_ICON = 3;
		private static readonly int ITEM_UP = 4;
		private static readonly int ITEM_WIN = 5;
		private List<CYMEZO.Game.ArenaChallengeHistory> history;
		/// <summary>
		/// Heads placed in rows, kept so destory can hand each one back to ComponentCache exactly
		/// once.
		/// </summary>
		private List<GameObject> HeroHeadCache = new List<GameObject> ();

		public PopArenaRecordListPanel ()
		{
		}

		private void onOpenCompleted (GameObject go)
		{
		}
		
		private void onInstantiated (GameObject window)
		{
			this.window = window;
			if (this.window != null) {
				this.menu = this.window.GetComponent<PopArenaRecordMenu> ();
				this.menu.registCloseClick (new OnEvent (this.close));
				initData ();
			}
		}

		private void initData ()
		{
			if (menu != null) {
				// Sorts history in place by Date before any row is built, so the rows appear in
				// sorted order; history must already have been set by open.
				this.history.Sort (new SortComparator<CYMEZO.Game.ArenaChallengeHistory, DateTime> (
					delegate(CYMEZO.Game.ArenaChallengeHistory ac) {
						return ac.Date;
					}, true));
				foreach (CYMEZO.Game.ArenaChallengeHistory ac in this.history) {
					GameObject go = null;
					go = NGUITools.AddChild (menu.listRoot.gameObject, menu.listItem [0]);
					UIRefrence r = go.GetComponent<UIRefrence> ();
					// Shows the rank as its absolute value, so a Rank of -12 and a Rank of 12 both
					// display as 12.
					r.objs [ITEM_DESC].GetComponent<UILabel> ().text = Mathf.Abs (ac.Rank) + "";
					r.objs [ITEM_NAME].GetComponent<UILabel> ().text = ac.Name;
					r.objs [ITEM_TIME].GetComponent<UILabel> ().text = utils.TimeUtil.DateToString (ac.Date);
					if (ac.HasWin) {
						r.objs [ITEM_UP].GetComponent<UISprite> ().spriteName = "arrow_up";
						r.objs [ITEM_WIN].GetComponent<UISprite> ().spriteName = "jieguo_win";
					} else {
						r.objs [ITEM_UP].GetComponent<UISprite> ().spriteName = "arrow_down";
						r.objs [ITEM_WIN].GetComponent<UISprite> ().spriteName = "jieguo_lose";
					}
					HeroHeadComponent hhc = null;
					// The avatar id defaults to 1 when Avatar is null or empty; any other value is
					// parsed as an integer, so a non-numeric string makes int.Parse throw.
					int ava = 1;

					if (ac.Avatar != null && !ac.Avatar.Equals (string.Empty)) {
						ava = int.Parse (ac.Avatar);
					}
					model.hero.HeroContainer hcont = utils.HeroUtils.convertToHeroContainer (ava, 0, 0, null, 0);
					// If the row prefab already holds a head under the icon slot, that head is
					// reused; otherwise one is taken from ComponentCache and reset to the slot's
					// origin at unit scale.
					if (r.objs [ITEM_ICON].transform.childCount > 0) {
						Transform hero = r.objs [ITEM_ICON].transform.GetChild (0);
						hhc = hero.GetComponent<HeroHeadComponent> ();
						hhc.setHeadWithArgs (hcont);
					} else {
						hhc = global::ui.ComponentCache.GetInstance ().Take<HeroHeadComponent> (r.objs [ITEM_ICON], string.Empty);
						hhc.transform.localPosition = Vector3.zero;
						hhc.transform.localScale = Vector3.one;
						hhc.setHeadWithArgs (hcont);
					}
					// The Contains check keeps a reused head from being listed, and then pooled,
					// twice.
					if (!this.HeroHeadCache.Contains (hhc.gameObject)) {
						this.HeroHeadCache.Add (hhc.gameObject);
					}
				}
				this.menu.listRoot.repositionNow = true;
			}
		}

		public override void open (object arg)
		{
			if (arg != null) {
				List<object> args = (List<object>)arg;
				if (args [0] != null) {
					this.history = (List<CYMEZO.Game.ArenaChallengeHistory>)args [0];
				}
			}
			global::ui.UIManager.getInstance ().openUI (UI_PREFAB, new global::ui.OnOpenComplete (this.onOpenCompleted), new global::ui.OnInstantiateOver (this.onInstantiated), this.anchor);
		}

		public override void destory (object arg)
		{
			if (this.menu != null) {
				if (this.HeroHeadCache.Count > 0) {
					foreach (GameObject go in this.HeroHeadCache) {
						if (go != null) {
							global::ui.ComponentCache.GetInstance ().Pool<HeroHeadComponent> (go);
						}
					}
				}
				// Unity defers Destroy to the end of the frame, so childCount does not change
				// while this loop runs; DetachChildren then removes the rows from listRoot at
				// once.
				for (int i = 0; i < this.menu.listRoot.transform.childCount; i++) {
					Transform t = this.menu.listRoot.transform.GetChild (i);
					GameObject.Destroy (t.gameObject);
				}
				this.menu.listRoot.transform.DetachChildren ();
				this.menu.close ();
			}
			GameObject.Destroy (base.gameObject);
		}
	}
}
