/*
 * Keeps a lazily created singleton that pools hero-head and equipment icon objects. PrepareAssets
 * requests two asset bundles. Each load callback instantiates the list prefab, keeps its
 * atlasPrefab array and creates ten inactive copies of every entry in advance, stored by prefab
 * index. Whichever callback finishes second sets prepared and fires the stored callback, so both
 * bundles must load before LoadIcon works. clearCache destroys the templates and resets the flags
 * so that preparation can run again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using utils;
using OBRONEX.BundleManager;
using CYMEZO.Game;
using DrasaNia.Framework;


namespace utils {
	public class IconUtil {
		private const string EQUIPITEM_ASSET = "equipList";
		private const string HEROITEM_ASSET = "heroList";
		
		private const string EQUIPITEM_PREFAB = "equipItemPrefab";
		private const string HEROITEM_PREFAB = "heroHeadPrefab";

		/// <summary>
		/// The number of copies created in advance for each prefab when its bundle arrives.
		/// </summary>
		private const int Instantiate_Num = 10;
		private GameObject[] heroItems;
		private HeroHeadPrefab heroList;

		private GameObject[] equipItems;
		private EquipItemPrefab equipList;

		/// <summary>
		/// Only the most recent PrepareAssets callback is kept; a later call overwrites an earlier
		/// one.
		/// </summary>
		private Action callBack;

		private bool initHero = false;
		private bool initEquip = false;
		/// <summary>
		/// Becomes true once initHero and initEquip are both set; LoadIcon returns null before
		/// that.
		/// </summary>
		private bool prepared = false;

		/// <summary>
		/// Keyed by atlasPrefab index. Each list holds inactive ready-made copies, taken from the
		/// front.
		/// </summary>
		private Dictionary<int, LinkedList<GameObject>> heroPool;
		private Dictionary<int, LinkedList<GameObject>> itemPool;

		public IconUtil() {
			heroPool = new Dictionary<int, LinkedList<GameObject>>();
			itemPool = new Dictionary<int, LinkedList<GameObject>>();
		}

		public void clearCache() {
			// Both arrays exist only after both bundle callbacks have run, so nothing is cleared
			// while preparation is half finished.
			if(heroItems != null && equipItems != null) {
				foreach(GameObject p in heroItems) {
					UnityEngine.Object.Destroy(p);
				}

				foreach(GameObject q in equipItems) {
					UnityEngine.Object.Destroy(q);
				}

				if(heroList != null) {
					UnityEngine.Object.Destroy(heroList.gameObject);
				}

				if(equipList != null) {
					UnityEngine.Object.Destroy(equipList.gameObject);
				}

				foreach(LinkedList<GameObject> l in heroPool.Values) {
					foreach(GameObject g in l) {
						if(g != null) {
							UnityEngine.Object.Destroy(g);
						}
					}
				}

				foreach(LinkedList<GameObject> l in itemPool.Values) {
					foreach(GameObject g in l) {
						if(g != null) {
							UnityEngine.Object.Destroy(g);
						}
					}
				}

				heroPool.Clear();
				itemPool.Clear();
				// Resetting the flags lets a later PrepareAssets rebuild the pools and fire its
				// callback again.
				initHero = false;
				initEquip = false;
				prepared = false;
			}
		}


		private static IconUtil INSTANCE;
		public static IconUtil getInstance() {
			if(INSTANCE == null) {
				INSTANCE = new IconUtil();
			}
			return INSTANCE;
		}

		/// <summary>
		/// Always draws from pool and prefab index 0. heroItems must already be set by the hero
		/// bundle callback, because the fallback indexes it.
		/// </summary>
		public GameObject LoadHeroIcon(int heroID) {

			int item_preloadItemIndex = 0;
			if(heroPool.ContainsKey(item_preloadItemIndex) && heroPool[item_preloadItemIndex].Count > 0) {
				GameObject ret = heroPool[item_preloadItemIndex].First.Value;
				heroPool[item_preloadItemIndex].RemoveFirst();
				// A pooled object that Unity has since destroyed compares equal to null, so it is
				// dropped and a fresh instance is made instead.
				if(ret != null) {
					ret.SetActive(true);
					return ret;
				}
			}
			Debug.Log(item_preloadItemIndex);
			GameObject child_Hero = UnityEngine.Object.Instantiate(heroItems [item_preloadItemIndex]) as GameObject;
			return child_Hero;
		}

		public GameObject LoadIcon(CYMEZO.Game.Item item) {
			if(prepared) {
				// An ID of zero or less is rejected with an error log and null.
				if(item.ItemID > 0) {
					if(ItemHelper.IsHeroType(item)) {
						int heroID = item.Data.HeroID;
						
						int item_preloadItemIndex = 0;
						if(heroPool.ContainsKey(item_preloadItemIndex) && heroPool[item_preloadItemIndex].Count > 0) {
							GameObject ret = heroPool[item_preloadItemIndex].First.Value;
							heroPool[item_preloadItemIndex].RemoveFirst();
							if(ret != null) {
								ret.SetActive(true);
								return ret;
							}
						}
						
						// Only the bundle callbacks fill the pools, so after the ten ready copies
						// are used up, every call instantiates a new object.
						GameObject child_Hero = UnityEngine.Object.Instantiate(heroItems [0]) as GameObject;
						return child_Hero;
					} else if(ItemHelper.IsItemType(item)) {
						int item_preloadItemIndex = 0;
						if(itemPool.ContainsKey(item_preloadItemIndex) && itemPool[item_preloadItemIndex].Count > 0) {
							GameObject ret = itemPool[item_preloadItemIndex].First.Value;
							itemPool[item_preloadItemIndex].RemoveFirst();
							if(ret != null) {
								ret.SetActive(true);
								return ret;
							}
						}
						
						GameObject child_Item = UnityEngine.Object.Instantiate(equipItems [item_preloadItemIndex]) as GameObject;
						return child_Item;
					} else {
						Debug.LogError("Not vaild date");
						return null;
					}
				} else {
					Debug.LogError("Not vaild id");
					return null;
				}
			} else {
				Debug.LogError("Not Prepared");
				return null;
			}
		}
		
		/// <summary>
		/// Starts both bundle loads. The order in which they finish does not matter, because each
		/// callback checks the other's flag.
		/// </summary>
		public void PrepareAssets(Action callBack) {
			this.callBack = callBack;
			AssetBundleLoader.getInstance().loadAssetBundle(HEROITEM_ASSET, this.onHeroItemInstantiated,false);
			AssetBundleLoader.getInstance().loadAssetBundle(EQUIPITEM_ASSET, this.onEquipItemInstantiated,false);
		}
		
		private void onOpenCompleted() {
			
		}

		private void onHeroItemInstantiated(AssetBundle bundle) {
			// Loads the prefab by name with AssetBundle.Load. If instantiation yields nothing,
			// initHero stays false and the callback never fires.
			GameObject obj = UnityEngine.Object.Instantiate(bundle.Load(HEROITEM_PREFAB)) as GameObject;
			if(obj != null) {
				heroList = obj.GetComponent<HeroHeadPrefab>();

				heroItems = heroList.atlasPrefab;

				for(int i=0; i<heroItems.Length; i++) {
					LinkedList<GameObject> ar = new LinkedList<GameObject>();
					for (int j = 0; j < Instantiate_Num;j++) {
						GameObject obj2 = UnityEngine.Object.Instantiate(heroItems [i]) as GameObject;
						obj2.SetActive(false);
						ar.AddLast(obj2);
					}
					// On a repeated preparation, the old list for an index is replaced rather than
					// merged.
					if(!heroPool.ContainsKey(i)) {
						heroPool.Add(i,ar);
					}else {
						heroPool[i] = ar;
					}

				}
				initHero = true;
				Debug.Log("init Hero icon");
				// Checking prepared stops the callback from firing a second time.
				if(!prepared && initEquip) {
					prepared = true;
					if(callBack != null) {
						callBack();
					}
				}
			}
		}

		/// <summary>
		/// Does the same as onHeroItemInstantiated for equipment icons, filling itemPool and
		/// setting initEquip.
		/// </summary>
		private void onEquipItemInstantiated(AssetBundle bundle) {
			GameObject obj = UnityEngine.Object.Instantiate(bundle.Load(EQUIPITEM_PREFAB)) as GameObject;
			if(obj != null) {
				equipList = obj.GetComponent<EquipItemPrefab>();
				
				equipItems = equipList.atlasPrefab;
				
				for(int i=0; i<equipItems.Length; i++) {
					LinkedList<GameObject> ar = new LinkedList<GameObject>();
					for (int j = 0; j < Instantiate_Num;j++) {
						GameObject obj2 = UnityEngine.Object.Instantiate(equipItems [i]) as GameObject;
						obj2.SetActive(false);
						ar.AddLast(obj2);
					}
					if(!itemPool.ContainsKey(i)) {
						itemPool.Add(i,ar);
					}else {
						itemPool[i] = ar;
					}
				}

				initEquip = true;
				Debug.Log("init Equip icon");
				if(!prepared && initHero) {
					prepared = true;
					if(callBack != null) {
						callBack();
					}
				}
			}
		}
	}

}
