/*
 * Returns a Unity TextAsset's raw bytes, or null when no asset is given.
 */
using UnityEngine;

namespace COTK.Helpers
{
    public static class TextAssetHelper
    {
        public static byte[] Object2ByteArray(TextAsset asset)
        {
            return asset == null ? null : asset.bytes;
        }
    }
}
