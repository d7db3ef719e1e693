/*
 * Static helpers for UI objects: clearSingleMaterial unloads a material's main texture, and
 * setGameObjectActive sets an object's active state.
 */
using System.Collections.Generic;
using UnityEngine;

namespace utils
{
	public class UItools
	{
        private const string PREFAB_PREFIX = "prefabs/MainUIButton";

        private static Dictionary<string, Texture> texs = new Dictionary<string, Texture>();
		
		public static void reassignMaterial(Transform root, string rootName = null)
		{
			reloadMaterial(root, null);
		}

		public static void resetClipped(GameObject root)
		{
			if(root != null)
				return;
		}
			

		public static void reloadMaterial(Transform root, Transform rootSrc)
		{
            return;
		}

		private static void releaseMaterial(Transform root)
		{
            return;
        }

		public static void clearMaterial(Transform root)
		{
		}

		public static void clearSingleMaterial(Material mat)
		{
			// Throws when mat is null. The texture is an asset that may be shared, so every
			// material that uses it is affected.
			Resources.UnloadAsset(mat.mainTexture);
		}
		
		//设置游戏物件active状态
		public static void setGameObjectActive(GameObject obj, bool isActive)
		{
			// obj must not be null; nothing is checked here.
			obj.SetActive(isActive);
		}
	}
}
