/*
 * Callbacks for finished loads; the loader passes null when a bundle fails.
 */
using UnityEngine;

namespace OBRONEX.BundleManager
{
    public delegate void AssetBundleLoadDone(AssetBundle bundle);

    public delegate void TextureLoadDone(Texture texture);
}
