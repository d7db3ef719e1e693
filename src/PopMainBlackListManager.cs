/*
 * Lists blocked players and lets the player unblock them. If the local block list is empty on
 * open, the manager binds to ClientNotifier, shows the waiting indicator and asks the server; a
 * BlackListUpdate notification then unbinds, hides the indicator and builds the list from
 * LocalCache. A remove click sends the player's ID in the same way, and the list is rebuilt when
 * the update notification arrives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using CYMEZO.Game;

public class PopMainBlackListManager : PopManager
{
	private void onOpenCompleted(GameObject go)
	{
		// A list that already has entries is shown at once, with no server query.
		if (LocalCache.Gamer.BlackList.Count <= 0)
		{
			COTK.ClientNotifier.Instance().Bind<PopMainBlackListManager>(this);
			WaitingManager.getInstance().StartConnecting();
			COTK.Controllers.DataSender.QueryBlackList();
			return;
		}
		this.initList();
	}

	private void onInstantiated(GameObject window)
	{
		this.window = window;
		if (this.window != null)
		{
			this.menu = this.window.GetComponent<PopMainBlackListMenu>();
			this.itemList = this.window.GetComponentInChildren<RecycleList>();
			this.menu.registRemoveClick(new OnEvent(this.onRemoveClick));
			this.menu.registCloseClick(new OnEvent(this.close));
		}
	}

	private void initList()
	{
		if (this.menu != null)
		{
			// The RecycleList object is switched off and on before the new content is set; that
			// content is a copy of the cached block list.
			this.itemList.gameObject.SetActive(false);
			this.itemList.gameObject.SetActive(true);
			this.itemList.setTransformFunction(new CacheSelector(this.transToGameobject));
			List<SocialGamer> lst = LocalCache.Gamer.BlackList.ToList<SocialGamer>();
			this.itemList.setContent<SocialGamer>(lst);
		}
	}

	[COTK.Observer(COTK.NotifyType.BlackListUpdate)]
	public void addBlackList(model.GameEvent evt)
	{
		COTK.ClientNotifier.Instance().Unbind<PopMainBlackListManager>(this);
		WaitingManager.getInstance().StopConnecting();
		this.initList();
	}

	/// <summary>
	/// Fills a pooled row from caches[0] with the gamer's name and stores the gamer ID text on the
	/// remove button. It returns null for any other object type or when the pool is empty.
	/// </summary>
	protected GameObject transToGameobject(object obj, Queue<GameObject>[] caches, out int cacheIdx)
	{
		cacheIdx = 0;
		if (obj is SocialGamer)
		{
			cacheIdx = 0;
			Queue<GameObject> queue = caches[0];
			if (queue.Count > 0)
			{
				GameObject gameObject = queue.Dequeue();
				SocialGamer bl = (SocialGamer)obj;
				UIRefrence comp = gameObject.GetComponent<UIRefrence>();
				comp.objs[PopMainBlackListManager.ITEM_NAME].GetComponent<UILabel>().text = bl.GamerName;
				comp.objs[PopMainBlackListManager.ITEM_BTNREMOVE].GetComponent<UIButtonMessageWithArg>().args = bl.GamerID + "";
				return gameObject;
			}
		}
		return null;
	}

	private void onRemoveClick(object arg)
	{
		if (arg != null)
		{
			string strID = (string)arg;
			// The argument is the ID text set in transToGameobject, and new Guid throws if it is
			// not a valid GUID string.
			Guid id = new Guid(strID);
			COTK.ClientNotifier.Instance().Bind<PopMainBlackListManager>(this);
			WaitingManager.getInstance().StartConnecting();
			COTK.Controllers.DataSender.RemoveBlackList(id);
		}
	}

	public override void open(object arg)
	{
		ui.UIManager.getInstance().openUI(PopMainBlackListManager.UI_PREFAB, new ui.OnOpenComplete(this.onOpenCompleted), new ui.OnInstantiateOver(this.onInstantiated), this.anchor);
	}

	public override void destory(object arg)
	{
		if (this.menu != null)
		{
			this.menu.close();
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	protected const string UI_PREFAB = "PopMainBlackListMenu";

	protected RecycleList itemList;

	protected PopMainBlackListMenu menu;

	protected GameObject window;

	/// <summary>
	/// This field has no initializer, so it is 0 and the name label is objs[0].
	/// </summary>
	private static readonly int ITEM_NAME;

	private static readonly int ITEM_POS = 1;

	private static readonly int ITEM_LEVEL = 2;

	private static readonly int ITEM_RESICON = 3;

	private static readonly int ITEM_BTNREMOVE = 4;

	private List<GameObject> cachedHead = new List<GameObject>();
}
