/*
 * Keeps a pool of portrait objects for each prefab in atlasPrefab, indexed by that prefab's
 * position in the array. Awake fills one root per prefab with cacheNum instances, placed 3000
 * units above this object. getCacheObj hands out an idle child of that root, or instantiates a
 * fresh one when the root is empty, and records every object it hands out in cacheTable. freeAll
 * moves all recorded objects back under their roots and empties the records, so an object must be
 * returned with the same index it was taken with.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroHeadPrefab : UIComponent
{
    public GameObject[] atlasPrefab;
    public int cacheNum = 10;

    GameObject[] cacheRoot;
    bool isInit = false;

    /// <summary>
    /// One list per prefab index of objects handed out; freeCacheObj alone leaves entries in place,
    /// and only freeAll clears them.
    /// </summary>
    List<GameObject>[] cacheTable; 
    void Awake()
    {
        if (!isInit) {
            cacheRoot = new GameObject[atlasPrefab.Length];
            cacheTable = new List<GameObject>[atlasPrefab.Length];
            for (int i = 0; i < atlasPrefab.Length; i++) {
                cacheTable[i] = new List<GameObject>();
                cacheRoot[i] = new GameObject();
                cacheRoot[i].transform.parent = gameObject.transform;
                cacheRoot[i].transform.localPosition = new Vector3(0, 3000, 0);
                cacheRoot[i].transform.localScale = new Vector3(1, 1, 1);
                for (int j = 0; j < cacheNum; j++) {
                    GameObject obj = Instantiate(atlasPrefab[i]) as GameObject;
                    obj.transform.parent = cacheRoot[i].transform;
                }
            }
            isInit = true;
        }
    }

    public GameObject getCacheObj( int index)
    {
        GameObject obj = null;
        if (cacheRoot[index].transform.childCount > 0) {
            obj = cacheRoot[index].transform.GetChild(0).gameObject;
            obj.SetActive(true);
            obj.transform.parent = null;
        } else {
            obj = Instantiate(atlasPrefab[index]) as GameObject;
        }
        cacheTable[index].Add(obj);
        return obj;
    }

    public void freeAll()
    {
        for (int i = 0; i < atlasPrefab.Length; i++) {
            if (cacheTable[i].Count > 0) {
                for (int j = 0; j < cacheTable[i].Count; j++) {
                    freeCacheObj(cacheTable[i][j], i);
                }      
            }
            cacheTable[i].Clear();
        }     
    }

    public void freeCacheObj(GameObject obj, int index)
    {
        obj.transform.parent = cacheRoot[index].transform;
        obj.transform.localPosition = Vector3.zero;
        NGUITools.MarkParentAsChanged(obj);
    }
}
