/*
 * Builds requests for the game server and reloads the static data tables from the downloaded
 * content bundle. Authenticated sends put the local gamer's ID first among the string arguments
 * and the serialized passport first in the object table. Every send ends in RequestData, which
 * raises a single reconnecting notice when the client is closed and then hands the request to
 * GameClient. ReloadSource chains LoadSource calls so that each table starts loading only after
 * the previous one reports it is done. LoadSource reads one table from the Source bundle, stamps
 * it with the client's source version and installs it in SourceCache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using COTK;
using COTK.Helpers;
using UnityEngine;
using OBRONEX.BundleManager;
using CYMEZO.Client;
using CYMEZO.Game;
using CYMEZO.UIData;
using DrasaNia;
using DrasaNia.Framework;

public static class ClientHelper
{
	private static RequestData LastSendData;

	/// <summary>
	/// The behaviour argument is ignored, so this extension always sends with acknowledgement
	/// through the public overload.
	/// </summary>
	public static void SendRequest(this MonoBehaviour behaviour, int type, params object[] vars)
	{
		SendRequest(type, vars);
	}

	/// <summary>
	/// Sends with no gamer ID and no passport, and passes no object table at all. Each argument is
	/// turned into a string with ToString, so a null argument throws before anything is sent.
	/// </summary>
	public static void SendRequestNoAuth(int type, bool needAck, params object[] vars)
	{
		List<string> varTable = new List<string>();
		varTable.AddRange(vars.Select((object v) => v.ToString()));
		bool needAck2 = needAck;
		RequestData(type, varTable, null, needAck2);
	}

	/// <summary>
	/// Callers reach this overload only through the named needAck argument. A bool passed by
	/// position would bind to the public params overload and be sent as an ordinary argument.
	/// </summary>
	private static void SendRequest(int type, bool needAck, params object[] vars)
	{
		List<string> varTable = new List<string>
		{
			LocalCache.Gamer.GamerID.ToString()
		};
		varTable.AddRange(vars.Select((object v) => v.ToString()));
		List<byte[]> objTable = new List<byte[]>();
		objTable.Add(SerializationHelper.Serialize(LocalCache.Gamer.Passport));
		RequestData(type, varTable, objTable, needAck);
	}

	public static void SendNoneReliableRequest(int type, params object[] vars)
	{
		SendRequest(type, needAck: false, vars);
	}

	public static void SendRequest(int type, params object[] vars)
	{
		SendRequest(type, needAck: true, vars);
	}

	/// <summary>
	/// No gamer ID is added here, so varTable must already hold every value the server needs. The
	/// passport is inserted into the caller's own list in place, so sending the same list twice
	/// puts two passports at its front.
	/// </summary>
	public static void SendRequestData(int type, List<string> varTable, List<byte[]> objTable = null)
	{
		if (objTable == null)
		{
			objTable = new List<byte[]>();
		}
		objTable.Insert(0, SerializationHelper.Serialize(LocalCache.Gamer.Passport));
		RequestData(type, varTable, objTable);
	}

	private static void RequestData(int type, List<string> varTable, List<byte[]> objTable = null, bool needAck = true)
	{
		GameClient gameClient = GameClient.Instance();
		RequestData requestData = new RequestData();
		requestData.Type = type;
		requestData.VarTable = varTable;
		if (objTable != null)
		{
			requestData.ObjectTable = objTable;
		}
		// The IsReconnecting flag makes the notice fire once per outage. The request is still
		// handed to the client below in either case.
		if (gameClient.IsClosed && !gameClient.IsReconnecting)
		{
			gameClient.IsReconnecting = true;
			ClientNotifier.Instance().NotifyAll(NotifyType.Reconnecting);
		}
		// Types 4 and 18 are always sent unreliable, whatever needAck says.
		bool reliable = type != 4 && type != 18;
		gameClient.RequestData(requestData, reliable, needAck);
	}

	/// <summary>
	/// Each load function receives a continuation that starts the next index, so the loads run
	/// strictly one after another. onLoadComplete runs only after the last load calls back.
	/// </summary>
	private static void LoadSourceRecursively(List<Action<Action>> loadFuncs, int i, Action onLoadComplete)
	{
		if (i < loadFuncs.Count)
		{
			loadFuncs[i](delegate
			{
				LoadSourceRecursively(loadFuncs, i + 1, onLoadComplete);
			});
		}
		else if (onLoadComplete != null)
		{
			onLoadComplete();
		}
	}

	public static void ReloadSource(Action onLoadComplete)
	{
		List<Action<Action>> loadFuncs = new List<Action<Action>>
		{
			LoadSource<SpecialActivitySource>,
			LoadSource<BattleSource>,
			LoadSource<BulletSource>,
			LoadSource<CampaignSource>,
			LoadSource<FormationSource>,
			LoadSource<GachaSource>,
			LoadSource<HeroSource>,
			LoadSource<ItemDropGroupSource>,
			LoadSource<ItemSource>,
			LoadSource<MobSource>,
			LoadSource<QuestSource>,
			LoadSource<RewardSource>,
			LoadSource<ShopSource>,
			LoadSource<SkillSource>,
			LoadSource<HeroForgeGroupSource>,
			LoadSource<LegendCampaignSource>,
			LoadSource<LegendSource>,
			LoadSource<BuffSource>,
			LoadSource<DeblockSource>,
			LoadSource<TowerSource>,
			LoadSource<RecipeSource>,
			LoadSource<GuildBossSource>
		};
		LoadSourceRecursively(loadFuncs, 0, onLoadComplete);
	}

	public static void LoadSource<T>(Action onLoadOver) where T : ISource, new()
	{
		string typeName = typeof(T).Name;
		// The callback runs once the bundle loads, whether or not the table deserializes. If the
		// bundle is null, onLoadOver is never called.
		AssetBundleLoader.getInstance().loadAssetBundle("Source", delegate(AssetBundle bundle)
		{
			if (bundle != null)
			{
				int sourceVersion = GameClient.Instance().SourceVersion;
				TextAsset textAsset = bundle.Load(typeName) as TextAsset;
				byte[] array = TextAssetHelper.Object2ByteArray(textAsset);
				try
				{
					List<T> list = SerializationHelper.Deserialize<List<T>>(array);
					Dictionary<int, T> dictionary = new Dictionary<int, T>();
					foreach (T item in list)
					{
						// Every row and the table itself get the same version, which was read
						// before parsing began.
						item.SourceVersion = sourceVersion;
						dictionary.Add(item);
					}
					SourceCache<T>.InitializeSourceTable(dictionary, sourceVersion);
				}
				catch (Exception ex)
				{
					UnityEngine.Debug.LogError("read failed: " + typeName);
					UnityEngine.Debug.LogError(ex.StackTrace);
				}
				finally
				{
					// Runs whether the table parsed or not.
					AssetBundleLoader.getInstance().unloadAssetBundle("Source");
				}
				if (onLoadOver != null)
				{
					onLoadOver();
				}
			}
		});
	}
}
