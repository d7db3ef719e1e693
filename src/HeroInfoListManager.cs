/*
 * The owned-heroes screen (heroInfoMenuControl): HeroListManager's list of the gamer's heroes with
 * the info/sell/gallery tabs of its side panel wired and the hero count shown; a sort picked in the
 * sort pop-up orders the gamer's heroes and the rows again. setMenu picks the
 * tab to show; MENU_SELL hands over to the sell screen as soon as the screen has loaded, the way
 * the sell tab does when it is pressed.
 */
using UnityEngine;

public class HeroInfoListManager : HeroListManager
{
	public const int MENU_INFO = 0;
	public const int MENU_SELL = 1;

	private int menuIndex = MENU_INFO;

	public void setMenu(int index)
	{
		menuIndex = index;
	}

	protected override void initData()
	{
		panelMenu.registerInfoClick(onInfoClick);
		panelMenu.registerSellClick(onSellClick);
		panelMenu.registerGalleryClick(onGalleryClick);
		panelMenu.setNum(LocalCache.Gamer.HeroList.Count + "/" + LocalCache.Gamer.MaxHeroSlotNumber);
		panelMenu.showTab(menuIndex);
		if (menuIndex == MENU_SELL)
		{
			onSellClick(null);
		}
	}

	protected override void OnSortDoneClick(object arg)
	{
		HeroHelper.SortHeroList(LocalCache.Gamer, (HeroSortType)int.Parse((string)arg), true);
		heroList.setContent(LocalCache.Gamer.HeroList);
	}
}
