/*
 * Declares a delegate for picking a pooled object from an array of queues, and a behaviour that
 * initialises configuration on start, then requests the "heroList" asset bundle and logs once it
 * loads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using model;
using OBRONEX;
using OBRONEX.BundleManager;


public class TestRecycleList : MonoBehaviour {
	private bool inited = false;
	
    /// <summary>
    /// Has the CacheSelector delegate's shape; it always reports cache 0 and returns null.
    /// </summary>
    public GameObject CacheSelector(object obj, Queue<GameObject>[] caches, out int cacheIdx) {
        cacheIdx = 0;
        return null;
    }
	
	void Start () {
        GameManager.getInstance().initConfiguration(true);
		
		AssetBundleLoader.getInstance().loadAssetBundle("heroList", new AssetBundleLoadDone(onLoaded), false);
	}
	
	private void onLoaded(AssetBundle asset) {
		Debug.Log("init over");
	}
	
	void Update () {
		if (!inited) {
			
		}
	}
}
