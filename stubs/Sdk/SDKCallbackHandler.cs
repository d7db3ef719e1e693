// Stands in for the platform plugin's callback object (the GameObject the native side sends
// messages to); here the answers go straight to AndroidEventListener, so it only has to exist.
using UnityEngine;

namespace COTK.Plugin
{
    public class SDKCallbackHandler : MonoBehaviour
    {
        private static SDKCallbackHandler instance;

        public static SDKCallbackHandler GetInstance()
        {
            if (instance == null)
            {
                GameObject go = new GameObject("SDKCallbackHandler");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<SDKCallbackHandler>();
            }
            return instance;
        }
    }
}
