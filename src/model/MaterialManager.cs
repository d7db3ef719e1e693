/*
 * Materials shared by many battle objects (shadows, bullets): one per material prefab and texture,
 * made on first request from the prefab's material and the texture.
 */
using System.Collections.Generic;
using UnityEngine;

namespace model
{
    public class MaterialManager
    {
        private readonly Dictionary<string, Material> shared = new Dictionary<string, Material>();

        public Material getShareMat(string materialPrefab, string texturePath)
        {
            string key = materialPrefab + "|" + texturePath;
            Material mat;
            if (!shared.TryGetValue(key, out mat))
            {
                GameObject prefab = Resources.Load(materialPrefab) as GameObject;
                Renderer r = prefab != null ? prefab.GetComponent<Renderer>() : null;
                mat = new Material();
                mat.name = materialPrefab;
                if (r != null && r.sharedMaterial != null)
                    mat.renderQueue = r.sharedMaterial.renderQueue;
                mat.mainTexture = Resources.Load(texturePath) as Texture;
                shared[key] = mat;
            }
            return mat;
        }
    }
}
