/*
 * The merge screen of a full hero fragment (heroFragmentMerge), opened from the fragment list with
 * the fragment's container (then the background, two unused values and the list mode): the
 * hero's name, stars and collected/needed fragments on its UIHeroPieceMenu. Merge forges the
 * hero's item (the Type None item of that hero, whose reagents are the fragments); the new hero
 * arrives as HeroAdd and the screen closes back to the fragment list. Back closes it. The menu
 * passes btnMerge on to merge (named apart from the menu's onMergeClick: one tap, one request).
 */
using System.Collections.Generic;
using System.Linq;
using COTK;
using COTK.Controllers;
using CYMEZO.Game;
using DrasaNia.Framework;
using model.hero;
using ui;

public class HeroFragmentMergeManager : NUIManager
{
	private HeroContainer fragment;
	private UIHeroPieceMenu menu;

	public override void open(object arg)
	{
		fragment = (HeroContainer)((List<object>)arg)[0];
		menu = GetComponent<UIHeroPieceMenu>();
		menu.setHeroName(fragment.Hero.Data.Name);
		menu.setHeroStarLv(fragment.Hero.Data.StarLevel, HeroHelper.GetHeroTotalStar(fragment.Hero.Data));
		menu.setHeroPieceNum(fragment.FragmentCount, fragment.FragmentTotal);
		menu.setHeroPiecesSlide(fragment.FragmentCount, fragment.FragmentTotal);
		menu.registMergeClick(merge);
		menu.registBackClick(close);
	}

	private void merge(object arg)
	{
		ItemSource itemSource = SourceCache<ItemSource>.GetSourceList().ToList()
			.Find(it => it.Type == ItemType.None && it.HeroID == fragment.Hero.HeroID);
		if (itemSource == null)
			return;
		WaitingManager.getInstance().StartConnecting();
		ClientNotifier.Instance().Bind<HeroFragmentMergeManager>(this);
		DataSender.ForgeItem(ItemHelper.createItem(itemSource.ItemID, 1));
	}

	[Observer(NotifyType.HeroAdd)]
	public void ForgeHeroDone(model.GameEvent evt)
	{
		WaitingManager.getInstance().StopConnecting();
		ClientNotifier.Instance().Unbind<HeroFragmentMergeManager>(this);
		close(null);
	}

	public override void hide(object arg)
	{
		gameObject.SetActive(false);
	}

	public override void reopen(object arg)
	{
		gameObject.SetActive(true);
	}

	public override void destory(object arg)
	{
		Destroy(gameObject);
	}
}
