/*
 * The equipment merge pop-up (equipMergeMenuControl). open takes a List<object>: [0] the item
 * shown, [3] how it was reached (not read here), [4] a callback that gets the item when the
 * player takes it with the equip button (shown only when [5] is true). An item with a forge recipe
 * shows its reagents in the recipe grid sized for their count, each reagent with owned/needed
 * counts; pressing a reagent shows that reagent instead and records the item in the history row,
 * whose entries lead back. An item without a recipe lists the stages it drops from; pressing one
 * jumps there. Merge checks the reagents and the money, then sends ForgeItem; the ItemForge
 * reply redraws the item shown.
 */
using System.Collections.Generic;
using COTK;
using COTK.Controllers;
using CYMEZO.Game;
using DrasaNia.Framework;
using model;
using UnityEngine;

public class PopEquipMergeManager : PopManager
{
	protected const string UI_PREFAB = "PopEquipMergeMenu";

	protected PopEquipMergeMenu menu;
	protected GameObject window;
	protected Item current;
	protected OnEvent equipCallBack;
	protected bool showEquip = false;
	protected List<GameObject> icons = new List<GameObject>();

	public override void open(object arg)
	{
		if (arg != null)
		{
			List<object> args = (List<object>)arg;
			current = (Item)args[0];
			if (args.Count > 4 && args[4] != null)
			{
				equipCallBack = (OnEvent)args[4];
			}
			if (args.Count > 5 && args[5] != null)
			{
				showEquip = (bool)args[5];
			}
		}
		ClientNotifier.Instance().Bind(this);
		ui.UIManager.getInstance().openUI(UI_PREFAB, null, onInstantiated, anchor);
	}

	public override void destory(object arg)
	{
		ClientNotifier.Instance().Unbind(this);
		freeIcons();
		if (menu != null)
		{
			menu.close();
		}
		Destroy(gameObject);
	}

	public override void hide(object arg)
	{
		if (window != null)
		{
			window.transform.localPosition = new Vector3(0, 3000, 0);
		}
	}

	public override void reopen(object arg)
	{
		if (window != null)
		{
			window.transform.localPosition = new Vector3(0, 0, -3000);
		}
	}

	private void onInstantiated(GameObject window)
	{
		this.window = window;
		menu = window.GetComponent<PopEquipMergeMenu>();
		menu.registCloseClick(close);
		menu.registBackClick(close);
		menu.registEquipClick(onEquipClick);
		menu.registMergeClick(onMergeClick);
		menu.registMergeItemClick(onMergeItemClick);
		menu.registHistoryItemClick(onHistoryItemClick);
		menu.registGetItemClick(onGetItemClick);
		if (current != null)
		{
			GameObject icon = takeIcon(current.ItemID, string.Empty);
			menu.setMergeItem(icon);
			showItem(current);
		}
	}

	[Observer(NotifyType.ItemForge)]
	public void onItemForge(GameEvent evt)
	{
		WaitingManager.getInstance().StopConnecting();
		if (menu != null && current != null)
		{
			showItem(current);
		}
	}

	protected void showItem(Item item)
	{
		current = item;
		ItemSource source = SourceCache<ItemSource>.GetSource(item.ItemID);
		menu.setMergeCurrentItem(takeIcon(item.ItemID, string.Empty));
		menu.setEquipName(source.Name);
		menu.setMergeItemName(source.Name);
		menu.setEquipDesc(source.Description);
		menu.setEquipProp(string.Empty);
		menu.setEquipNum(ownedCount(item.ItemID) + string.Empty);
		menu.setEquipLimit(model.TxtConstants.TXT_REQUIRE_LEVEL + source.RequireLevel,
			LocalCache.Gamer.Level < source.RequireLevel ? Color.red : Color.white);
		if (source.ForgeReagentList.Count > 0)
		{
			List<GameObject> reagents = new List<GameObject>();
			foreach (Reagent reagent in source.ForgeReagentList)
			{
				string count = ownedCount(reagent.ItemID) + "/" + reagent.Number;
				GameObject icon = takeIcon(reagent.ItemID, count);
				icon.GetComponent<EquipItemComponent>().setClickListener(onReagentClick);
				reagents.Add(icon);
			}
			int grid = Mathf.Min(reagents.Count, menu.subMergeGrid.Length) - 1;
			menu.updateMergeGrid(reagents, grid);
			menu.setMergeCost(source.ForgeCost + string.Empty);
			menu.showMergeGrid(grid);
		}
		else
		{
			menu.updateMergeGetList(source.FromList);
			menu.showMergeList();
		}
		if (showEquip && ownedCount(item.ItemID) > 0)
		{
			menu.showEquipButton();
		}
		else
		{
			menu.showConfirmButton();
		}
	}

	protected GameObject takeIcon(int itemID, string label)
	{
		EquipItemComponent icon = ui.ComponentCache.GetInstance().Take<EquipItemComponent>(null);
		icon.setEquipItem(ItemHelper.createItem(itemID, 1));
		icon.setLabel(label, Color.white);
		icons.Add(icon.gameObject);
		return icon.gameObject;
	}

	protected void freeIcons()
	{
		foreach (GameObject icon in icons)
		{
			ui.ComponentCache.GetInstance().Pool<EquipItemComponent>(icon);
		}
		icons.Clear();
	}

	protected static int ownedCount(int itemID)
	{
		Item owned = LocalCache.Gamer.ItemList.Find(u => u.ItemID == itemID);
		return owned == null ? 0 : owned.Number;
	}

	private void onReagentClick(object arg)
	{
		onMergeItemClick(((Item)arg).ItemID + string.Empty);
	}

	/// <summary>
	/// arg is the reagent's item ID; the item shown so far goes into the history row.
	/// </summary>
	private void onMergeItemClick(object arg)
	{
		int itemID = int.Parse(arg + string.Empty);
		GameObject history = takeIcon(current.ItemID, string.Empty);
		history.GetComponent<EquipItemComponent>().setClickListener(onHistoryIconClick);
		menu.addHistoryList(history);
		showItem(ItemHelper.createItem(itemID, 1));
	}

	private void onHistoryIconClick(object arg)
	{
		showItem(ItemHelper.createItem(((Item)arg).ItemID, 1));
	}

	/// <summary>
	/// arg is the item ID of a history entry.
	/// </summary>
	private void onHistoryItemClick(object arg)
	{
		showItem(ItemHelper.createItem(int.Parse(arg + string.Empty), 1));
	}

	/// <summary>
	/// arg is the stage row's tag and prefix ("a-", "e-" or "b-" + chapter-scene-hero).
	/// </summary>
	private void onGetItemClick(object arg)
	{
		string tag = (string)arg;
		Redirection redirection = new Redirection();
		redirection.Type = tag.StartsWith("b-") ? RedirectionType.TimeLimitCampaign : RedirectionType.Campaign;
		redirection.ID = tag.Substring(2);
		close(null);
		ui.RedirectionManager.UIRedirection(redirection);
	}

	private void onEquipClick(object arg)
	{
		if (equipCallBack != null)
		{
			equipCallBack(current);
		}
		close(null);
	}

	private void onMergeClick(object arg)
	{
		ItemSource source = SourceCache<ItemSource>.GetSource(current.ItemID);
		foreach (Reagent reagent in source.ForgeReagentList)
		{
			if (ownedCount(reagent.ItemID) < reagent.Number)
			{
				TipsManager.GetInstance().ShowTips(model.TxtConstants.TXT_ITEMFUSION_NOTENOUGH);
				return;
			}
		}
		if (!CYMEZO.UIData.UIDataManager.getInstance().getMainMenu().checkHaveEnoughResource(source.ForgeCost, GameValueType.Money, true))
		{
			return;
		}
		WaitingManager.getInstance().StartConnecting();
		DataSender.ForgeItem(current);
	}
}
