/*
 * The hero reveal played over the gacha and evolve screens (prefab GUI/GachaShowUI/gachaShowUI).
 * It shows the heroes of SetContent one at a time, with their ranks when SetRanks gave them; tapping
 * the reveal moves to the next hero, and after the last one it runs the closed callback and removes
 * itself. Detail hands the shown hero to the detail callback; more (single draws only) asks the
 * caller to draw again.
 */
using System;
using System.Collections.Generic;
using CYMEZO.Game;
using DrasaNia.Framework;
using UnityEngine;

namespace COTK.Views
{
	public enum GachaShowType
	{
		SINGLE,
		EVOLVE,
	}

	public class GachaShowUIManager : MonoBehaviour
	{
		public UILabel labelName;
		public UILabel labelRank;
		public GameObject buttonMore;
		public GameObject buttonDetail;

		private GachaShowType style;
		private bool isMoon;
		private List<int> heroIDs = new List<int>();
		private List<int> ranks = new List<int>();
		private int index;
		private Action onShowClosed;
		private OnEvent onDetail;
		private OnEvent onMore;

		public void SetStyle(GachaShowType style, bool isMoon)
		{
			this.style = style;
			this.isMoon = isMoon;
		}

		public void SetContent(List<int> heroIDs)
		{
			this.heroIDs = heroIDs;
		}

		public void SetRanks(List<int> ranks)
		{
			this.ranks = ranks;
		}

		public void SetOnShowClosed(Action onShowClosed)
		{
			this.onShowClosed = onShowClosed;
		}

		public void setOnDetail(OnEvent onDetail)
		{
			this.onDetail = onDetail;
		}

		public void setOnMore(OnEvent onMore)
		{
			this.onMore = onMore;
		}

		public void Play()
		{
			index = 0;
			showHero();
		}

		void showHero()
		{
			if (index >= heroIDs.Count)
			{
				finish();
				return;
			}
			HeroSource source = SourceCache<HeroSource>.GetSource(heroIDs[index]);
			labelName.text = source != null ? source.Name : string.Empty;
			labelRank.text = index < ranks.Count ? ranks[index] + string.Empty : string.Empty;
			buttonMore.SetActive(style == GachaShowType.SINGLE && onMore != null);
			buttonDetail.SetActive(onDetail != null);
		}

		void onNextClick()
		{
			index++;
			showHero();
		}

		void onDetailClick()
		{
			UIButtonTools.onButtonClick();
			if (onDetail != null && index < heroIDs.Count)
			{
				onDetail(global::utils.HeroUtils.convertToHeroContainer(heroIDs[index]));
			}
		}

		void onMoreClick()
		{
			UIButtonTools.onButtonClick();
			finish();
			if (onMore != null)
			{
				onMore(null);
			}
		}

		void finish()
		{
			if (onShowClosed != null)
			{
				onShowClosed();
			}
			Destroy(gameObject);
		}
	}
}
