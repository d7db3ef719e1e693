/*
 * Keeps one pool of pre-created objects per prefab, each pool held as children of its own root
 * object placed 3000 units up. Objects handed out are tracked so that freeAll can return them all
 * to their roots.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIObjCacher
{
	GameObject[] atlasPrefab;
	GameObject[] cacheRoot;
	List<GameObject>[] cacheTable;

	/// <summary>
	/// Creates cacheNum instances of every prefab up front.
	/// </summary>
	public UIObjCacher(GameObject[] atlasPrefab, int cacheNum, Transform transform)
	{
		this.atlasPrefab = atlasPrefab;
		//为每个预制体创建对象池
		cacheRoot = new GameObject[atlasPrefab.Length];
		cacheTable = new List<GameObject>[atlasPrefab.Length];
		for (int i = 0; i < atlasPrefab.Length; i++)
		{
			//初始化
			cacheTable[i] = new List<GameObject>();
			cacheRoot[i] = new GameObject();
			cacheRoot[i].transform.parent = transform;
			cacheRoot[i].transform.localPosition = new Vector3(0, 3000, 0);
			cacheRoot[i].transform.localScale = new Vector3(1, 1, 1);
			//阶段cacheNum个对象
			for (int j = 0; j < cacheNum; j++)
			{
				GameObject uiRank = Object.Instantiate(atlasPrefab[i]) as GameObject;
				uiRank.transform.parent = cacheRoot[i].transform;
			}
		}
	}

	/// <summary>
	/// Reuses the first pooled child by activating it and detaching it; when the pool is empty, a
	/// new instance is created. Either way the object is recorded for freeAll. The index must be
	/// within the prefab array.
	/// </summary>
	public GameObject getCacheObj(int index)
	{
		GameObject headObj = null;
		if (cacheRoot[index].transform.childCount > 0)
		{
			headObj = cacheRoot[index].transform.GetChild(0).gameObject;
			headObj.SetActive(true);
			headObj.transform.parent = null;
		}
		else
		{
			headObj = Object.Instantiate(atlasPrefab[index]) as GameObject;
		}
		cacheTable[index].Add(headObj);
		return headObj;
	}

	/// <summary>
	/// Returns every handed-out object to its pool and then forgets them all.
	/// </summary>
	public void freeAll()
	{
		for (int i = 0; i < atlasPrefab.Length; i++)
		{
			if (cacheTable[i].Count > 0)
			{
				for (int j = 0; j < cacheTable[i].Count; j++)
				{
					freeCacheObj(cacheTable[i][j], i);
				}
			}
			cacheTable[i].Clear();
		}
	}

	/// <summary>
	/// Reparents the object and resets its local position; the object stays active and stays in the
	/// tracking list.
	/// </summary>
	public void freeCacheObj(GameObject obj, int index)
	{
		obj.transform.parent = cacheRoot[index].transform;
		obj.transform.localPosition = Vector3.zero;
	}
}
