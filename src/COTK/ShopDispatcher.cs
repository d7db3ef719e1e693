/*
 * Mirrors the server's shop state in gamer.ShopList, keyed by ShopID, and raises notifications
 * carrying the shop ID. QueryShop replaces a whole shop and marks its refresh time, BuyItem lowers
 * one sale's stock, and Refresh swaps in a new sale list with new times. BuyItem and Refresh need
 * QueryShop to have cached the shop first; otherwise they return without notifying.
 */
namespace COTK
{
using System;
using System.Collections.Generic;
using CYMEZO.Game;
using DrasaNia.Framework;

public static class ShopDispatcher
{

	public static void QueryShop (Message msg)
	{
		var shop = SerializationHelper.Deserialize<Shop> (msg.Obj.Get<byte[]> (0));
		var gamer = LocalCache.Gamer;
		// Removing before adding keeps one entry per ShopID.
		gamer.ShopList.RemoveAll (s => s.ShopID == shop.ShopID);
		gamer.ShopList.Add (shop);
		// The refresh key combines RefreshType.SHOP with the shop ID, so each shop's refresh time
		// is marked separately.
		model.GameManager.getInstance ().getConfig ().refreshTimeConfig.MarkRefreshTime (CYMEZO.Models.RefreshType.SHOP + shop.ShopID);
		var ev = new model.GameEvent ();
		ev.addArgs (shop.ShopID);
		ClientNotifier.Instance ().NotifyAll (NotifyType.ShopUpdate, ev);
	}

	public static void BuyItem (Message msg)
	{
		var shopID = msg.Int.Get<int> (0);
		var itemIndex = msg.Int.Get<int> (1);
		var item = SerializationHelper.Deserialize<Item> (msg.Obj.Get<byte[]> (0));
		var shop = LocalCache.Gamer.ShopList.Find (s => s.ShopID == shopID);
		// A sale is matched by its Index field, not by its position in the list.
		var sale = shop != null ? shop.SaleList.Find (s => s.Index == itemIndex) : null;
		if ( sale == null )
		{
			return;
		}
		
		// Stock drops by one per reply: a sale with Stack 3 shows 2 after one purchase.
		sale.Stack--;
		
		var ev = new model.GameEvent ();
		ev.addArgs (shopID);
		ev.addArgs (itemIndex);
		ev.addArgs (item);
		ClientNotifier.Instance ().NotifyAll (NotifyType.ShopBuyItem, ev);
	}

	public static void Refresh (Message msg)
	{
		var shopID = msg.Int.Get<int> (0);
		var newSaleList = SerializationHelper.Deserialize<List<ShopSale>> (msg.Obj.Get<byte[]> (0));
		var nextRefreshTime = msg.Dat.Get<DateTime> (0);
		var expireTime = msg.Dat.Get<DateTime> (1);
		var shop = LocalCache.Gamer.ShopList.Find (s => s.ShopID == shopID);
		if ( shop == null )
		{
			return;
		}

		shop.SaleList = newSaleList;
		shop.NextRefreshTime = nextRefreshTime;
		shop.ExpireTime = expireTime;
		// DailyRefreshTimes is counted locally, one per refresh reply.
		shop.DailyRefreshTimes ++;

		var ev = new model.GameEvent ();
		ev.addArgs (shopID);
		ClientNotifier.Instance ().NotifyAll (NotifyType.ShopUpdate, ev);
	}

}

}
