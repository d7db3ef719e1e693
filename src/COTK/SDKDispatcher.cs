/*
 * Starts a platform payment from the server's order reply and reports the start and finish of the
 * payment to statistics. CreatePayment stores the pay amount, shortened token and info in
 * VarHolder, and FinishPayment later reads them, so the two must run in that order for the same
 * purchase.
 */
namespace COTK
{
using System;
using UnityEngine;
using DrasaNia.Framework;

using COTK.Plugin;
using COTK.Game;

public static class SDKDispatcher
{

	public static void CreatePayment (Message msg)
	{
		Debug.Log ("on receive create payment");
		var subject = msg.Str.Get<string> (0);
		var token = msg.Str.Get<string> (1);
		var info = msg.Str.Get<string> (2);
		var amount = msg.Int.Get<int> (0);
		var gold = msg.Int.Get<int> (1);
		WaitingManager.getInstance ().StopConnecting ();
		Debug.Log ("receive pay message");
		VarHolder.UserPayAmount = CYMEZO.Game.Calculation.Instance ().GetPayAmount (amount);
		// The token kept for statistics is cut to its first 30 characters: a 45-character token
		// keeps 30 and a 12-character one stays whole. SDK.StartPay still receives the full token.
		VarHolder.UserBuyToken = token.Substring (0, Math.Min (30, token.Length));
		VarHolder.UserPayInfo = info;
		StatisticTools.ReadyToPay (VarHolder.UserBuyToken, VarHolder.UserPayAmount);
		SDK.StartPay (amount, token, gold.ToString(), VarHolder.UserBuyItemSubject, info, (bool result) => {});
	}

	public static void FinishPayment (Message msg)
	{
		StatisticTools.PayOver(VarHolder.UserBuyToken, VarHolder.UserPayAmount);
	}
}
}
