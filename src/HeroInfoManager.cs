/*
 * The hero detail screen (heroInfoControl) that the hero lists, the dex, the draw result and the
 * formation open with a hero: the hero's display from prefabs/heroDetail (NMainUnitFactory; name,
 * level, rank colours and stars, and its 3-D model), kept current by the hero events. open takes
 * the list its openers pass: the hero first (the background, guide and battle values after it are
 * not used here). close (the back button) pops it and reopens the screen below.
 * The hero's actions are the prefab's buttons: feed, evolve, break through and the skill of each
 * SkillType open their screens with this hero; promote sends UpgradeRank, and its HeroUpgradeRank
 * reply opens the promotion result with the hero before and after. equipSlots show the items of
 * the hero's rank (worn, in the bag, or not held); a slot opens the item's merge pop-up, whose equip
 * button (while the bag holds the item) sends EquipItem.
 */
using System.Collections.Generic;
using COTK;
using COTK.Controllers;
using CYMEZO.Game;
using model.hero;
using modelFactory;
using model;
using ui;
using UnityEngine;

public class HeroInfoManager : NUIManager
{
	public EquipItemComponent[] equipSlots;

	private HeroContainer hero;
	private Transform heroView;
	/// <summary>The hero as he was when promote was pressed, for the promotion result.</summary>
	private HeroContainer beforePromotion;

	public override void open(object arg)
	{
		hero = (HeroContainer)((List<object>)arg)[0];
		ClientNotifier.Instance().Bind(this);
		showHero();
	}

	private void showHero()
	{
		if (heroView != null)
		{
			Destroy(heroView.gameObject);
		}
		heroView = new NMainUnitFactory().createHero(hero, transform, 0, 1f, true, 0, false, null, BattleUnitState.IDLE, false, 5f, 10f, false, true);
		showEquips();
	}

	private void showEquips()
	{
		List<RankEquip> equips = hero.Hero.Data.RankEquipList.FindAll(e => e.Rank == hero.Hero.Rank);
		for (int i = 0; i < equipSlots.Length; i++)
		{
			equipSlots[i].gameObject.SetActive(i < equips.Count);
			if (i >= equips.Count)
			{
				continue;
			}
			Item item = ItemHelper.createItem(equips[i].ItemID, 1);
			bool worn = hero.Hero.EquipList.Exists(e => e.ItemID == item.ItemID);
			equipSlots[i].setEquipItem(item);
			equipSlots[i].setNameLabel(item.Data.Name, Color.white);
			equipSlots[i].setGrey(!worn);
			equipSlots[i].setLabel(TxtConstants.TXT_EQUIPSTATUS[worn ? 3 : ItemHelper.getItem(LocalCache.Gamer, item.ItemID) != null ? 0 : 2], Color.white);
			equipSlots[i].setClickListener(onEquipSlotClick);
		}
	}

	public void onFeedClick()
	{
		MainUIManager.getInstence().pushWindows(MenuConstants.MENU_HEROMERGE, new List<object> { hero, null });
	}

	public void onEvolveClick()
	{
		MainUIManager.getInstence().pushWindows(MenuConstants.MENU_HEROEVO, new List<object> { hero, new OnEvent(onEvolved), null });
	}

	/// <summary>The evolved hero is a new one: the detail shows it from here on.</summary>
	private void onEvolved(object arg)
	{
		hero = LocalCache.Gamer.GetHero(((Hero)arg).UniqueID);
		showHero();
	}

	public void onBreakClick()
	{
		MainUIManager.getInstence().pushWindows(MenuConstants.MENU_HEROBRK, new List<object> { hero, null });
	}

	/// <summary>arg: the SkillType's number.</summary>
	public void onSkillClick(object arg)
	{
		MainUIManager.getInstence().pushWindows(MenuConstants.MENU_HEROSKILLMERGEMENU, new List<object> { hero, int.Parse(arg + string.Empty), null });
	}

	public void onPromoteClick()
	{
		beforePromotion = new HeroContainer(hero.Hero.GetHeroClone());
		DataSender.UpgradeRank(hero.Hero.UniqueID);
	}

	[Observer(NotifyType.HeroUpgradeRank)]
	public void onHeroUpgradeRank(GameEvent evt)
	{
		HeroContainer promoted = (HeroContainer)evt.getArgs()[0];
		if (beforePromotion == null || promoted.Hero.UniqueID != hero.Hero.UniqueID)
		{
			return;
		}
		MainUIManager.getInstence().createPopWindows(MenuConstants.POP_HEROPROMOTION, new List<object> { beforePromotion, promoted });
		beforePromotion = null;
		showEquips();
	}

	/// <summary>arg: the slot's item; the pop-up gets [0] the item, [4] the equip callback, [5] true (equip button).</summary>
	private void onEquipSlotClick(object arg)
	{
		MainUIManager.getInstence().createPopWindows(MenuConstants.POP_EQUIPMERGE, new List<object> { arg, null, null, null, new OnEvent(onEquipConfirm), true });
	}

	private void onEquipConfirm(object arg)
	{
		DataSender.EquipItem(hero, (Item)arg);
	}

	[Observer(NotifyType.ItemEquip)]
	public void onItemEquip(GameEvent evt)
	{
		showEquips();
	}

	[Observer(NotifyType.ItemListUpdate)]
	public void onItemListUpdate(GameEvent evt)
	{
		showEquips();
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
		ClientNotifier.Instance().Unbind(this);
		Destroy(gameObject);
	}
}
