// Stands in for ShareSDK for Unity (social sharing). No platform is reachable here, so every share
// is answered as failed.
using System.Collections;

namespace cn.sharesdk.unity3d
{
    public enum PlatformType { WeChatMoments }

    public enum ResponseState { Success, Fail }

    public delegate void ShareResultEvent(ResponseState state, PlatformType type, Hashtable shareInfo, Hashtable error, bool end);

    public static class ShareSDK
    {
        public static void shareContent(PlatformType type, Hashtable content, ShareResultEvent resultHandler)
        {
            if (resultHandler != null)
                resultHandler(ResponseState.Fail, type, content, new Hashtable(), true);
        }
    }
}
