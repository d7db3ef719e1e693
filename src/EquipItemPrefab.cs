/*
 * Pools instances of each prefab in atlasPrefab, one pool per index. Awake creates a holder object
 * per prefab under this transform, 3000 units up, and fills it with cacheNum instances, so idle
 * objects are the holder's children. getCacheObj hands out a child or a new instance and records
 * it. freeAll puts every recorded object back under its holder.
 */
using System.Collections.Generic;
using UnityEngine;

public class EquipItemPrefab : UIComponent
{
	public GameObject[] atlasPrefab;
	private GameObject[] cacheRoot;
	private bool isInit = false;
	private List<GameObject>[] cacheTable;
	public int cacheNum = 10;

	private void Awake()
	{
        if (!isInit)
        {
            cacheRoot = new GameObject[atlasPrefab.Length];
            cacheTable = new List<GameObject>[atlasPrefab.Length];
            for (int i = 0; i < atlasPrefab.Length; i++)
            {
                cacheTable[i] = new List<GameObject>();
                cacheRoot[i] = new GameObject();
                cacheRoot[i].transform.parent = transform;
                cacheRoot[i].transform.localPosition = new Vector3(0, 3000, 0);
                cacheRoot[i].transform.localScale = new Vector3(1, 1, 1);
                for (int j = 0; j < cacheNum; j++)
                {
                    var obj = Instantiate(atlasPrefab[i]) as GameObject;
                    obj.transform.parent = cacheRoot[i].transform;
                }
            }
			
			isInit = true;
		}
	}

	public GameObject getCacheObj(int index)
	{
		GameObject obj = null;
		// Child 0 is detached to the scene root, so the caller must parent and place it. An empty
		// pool instantiates a new object instead, so the pool only grows.
		if (cacheRoot[index].transform.childCount > 0)
		{
			obj = cacheRoot[index].transform.GetChild(0).gameObject;
			obj.SetActive(true);
			obj.transform.parent = null;
		}
		else 
		{
			obj = Instantiate(atlasPrefab[index]) as GameObject;
		}
		cacheTable[index].Add(obj);
		return obj;
	}
	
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
	/// Moves the object under its holder at local zero without deactivating it. MarkParentAsChanged
	/// makes NGUI widgets re-find their panel after the move. The object stays listed in cacheTable
	/// until freeAll clears it.
	/// </summary>
	public void freeCacheObj(GameObject obj, int index)
	{
		obj.transform.parent = cacheRoot[index].transform;
		obj.transform.localPosition = Vector3.zero;
		NGUITools.MarkParentAsChanged(obj);
	}
}
