/*
 * Loads prefabs by name with Resources.Load, keeps the loaded originals, and keeps a per-name pool
 * of inactive instances for reuse. loadTransform hands out a pooled instance after reactivating
 * it; if none is pooled, it instantiates a new one from the stored original, loading and storing
 * that original on first use. Callers give instances back with poolGameObject, which deactivates
 * them. createCache pre-warms the pool by instantiating one copy and pooling it at once.
 * getInstance returns a single shared object that holds both dictionaries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace utils
{
    public class TransformUtil
    {
        /// <summary>
        /// Created lazily on the first getInstance call and never replaced afterwards.
        /// </summary>
        private static TransformUtil INSTANCE = null;

		Dictionary<string, UnityEngine.Object> cache = null;
		/// <summary>
		/// Holds only inactive instances, keyed by the same prefab name used in cache.
		/// </summary>
		Dictionary<string, LinkedList<GameObject>> pool = null;

        private TransformUtil()
        {
			cache = new Dictionary<string, UnityEngine.Object>();
			pool = new Dictionary<string, LinkedList<GameObject>>();
        }

        public static TransformUtil getInstance()
        {
            if (INSTANCE == null)
            {
                INSTANCE = new TransformUtil();
            }

            return INSTANCE;
        }

        public void clearCache()
        {
			cache.Clear();
			// Only empties the dictionaries and destroys no pooled GameObjects, unlike the
			// overload that takes a name.
			pool.Clear();
        }

		public void createCache(string prefabName)
		{
			Transform trans = null;
			if (cache.ContainsKey(prefabName))
			{
				// Every instantiation in this class uses this same fixed position and identity
				// rotation.
				trans = (UnityEngine.Object.Instantiate(cache[prefabName], new Vector3(-999, 999, -999), Quaternion.identity) as GameObject).transform;
			}
			else
			{
				UnityEngine.Object original = Resources.Load(prefabName);
				if (original == null)
				{
					Debug.LogError(prefabName + " is null");
					return;
				}
				cache.Add(prefabName, original);
				
				trans = (UnityEngine.Object.Instantiate(original, new Vector3(-999, 999, -999), Quaternion.identity) as GameObject).transform;
			}
			
			// The fresh copy goes straight into the pool inactive, so the next loadTransform for
			// this name reuses it.
			poolGameObject(trans, prefabName);
		}

        public void clearCache(string prefabName)
        {	
			if (pool.ContainsKey(prefabName))
			{
				foreach (GameObject value in pool[prefabName])
				{
				    if (value != null)
						UnityEngine.Object.Destroy(value);
				}
				
				pool[prefabName].Clear();
				pool.Remove(prefabName);
			}
        }

		public void poolGameObject(Transform trans, string prefabName)
		{
			if (!pool.ContainsKey(prefabName))
			{
				LinkedList<GameObject> linkedList = new LinkedList<GameObject>();
				linkedList.AddLast(trans.gameObject);	
				trans.gameObject.SetActive(false);
				
				pool.Add(prefabName, linkedList);
			}
			else
			{
				trans.gameObject.SetActive(false);
				// The list is searched linearly so that pooling an object twice cannot hand it out
				// twice later.
				if (!pool[prefabName].Contains(trans.gameObject))
				{
					pool[prefabName].AddLast(trans.gameObject);			
				}
			}
		}

		public Transform loadTransform(string prefabName)
        {
        	if (cache.ContainsKey(prefabName))
        	{
				if (cache[prefabName] == null)
				{
					Debug.Log(prefabName);
				}
				// Instances are taken from the front of the list and removed before the null
				// check. A destroyed entry is therefore dropped, and the code falls through to
				// creating a new instance.
				if(pool.ContainsKey(prefabName) && pool[prefabName].Count > 0)
				{
					GameObject model = pool[prefabName].First.Value;
					pool[prefabName].RemoveFirst();

					if( model != null)
					{
						model.SetActive(true);
						return model.transform;
					}
				}
				
				// New instances are not tracked until the caller passes them to poolGameObject.
				Transform newTrans = (UnityEngine.Object.Instantiate(cache[prefabName], new Vector3(-999, 999, -999), Quaternion.identity) as GameObject).transform;
				return newTrans;
			}
			else
			{
				UnityEngine.Object original = Resources.Load(prefabName);
				// A failed load stores nothing, so every later call for this name retries
				// Resources.Load and returns null.
				if(original == null)
				{
					Debug.LogError(prefabName + " is null");
				}
				if (original != null)
				{
					cache.Add(prefabName, original);
					Transform newTrans = (UnityEngine.Object.Instantiate(original, new Vector3(-999, 999, -999), Quaternion.identity) as GameObject).transform;

					return newTrans;
				}

				return null;
			}
		}
    }
}
