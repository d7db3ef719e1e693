/*
 * Gives each new handler a sequential index from a shared static counter: the first gets 0, the
 * next 1, and so on.
 */
namespace OBRONEX.BundleManager
{
    public class AssetbundleHandler
    {
        private static int commonIndex = 0;
        private int assetbundleIndex;

        public AssetbundleHandler()
        {
            assetbundleIndex = commonIndex;
            commonIndex++;
        }

        public int GetBundleIndex()
        {
            return assetbundleIndex;
        }
    }
}
