/*
 * The startup scene script. Awake creates the SDK callback handler, Start logs GPU and CPU
 * details, and then enterGame decides how to leave the scene. On the qqmsdk channel the login goes
 * through ChameleonSDK and the next scene depends on its callbacks; every other channel loads
 * scene 1 at once.
 */
using UnityEngine;
using OBRONEX.BundleManager;
using chameleon;
using cn.sharesdk.unity3d;
using COTK.Plugin;

public class ScenePreparer : MonoBehaviour
{
		private float startTime = 0;
		public TweenAlpha startEfx;
		public TweenPosition endEfx;
		public TweenAlpha startTitle;
		public TweenPosition endTitle;
		public TweenAlpha logoEfx;
		public TweenPosition logoEndEfx;

		private void Awake ()
		{
		
				SDKCallbackHandler.GetInstance();

				Debug.Log ("signal stored");
		}
	
		private void PreloadAssetbundle<T> ()
		{
		
				string s = typeof(T).Name;
				AssetBundleLoader.getInstance ().loadAssetBundle (s, abd => {
			},
				false);
		}

		// Use this for initialization
		void Start ()
		{
		
				Debug.Log ("start");

				Debug.Log ("gpu info: " + SystemInfo.graphicsDeviceName + " gpu id: " + SystemInfo.graphicsDeviceID);
				Debug.Log ("processor name : " + SystemInfo.processorType);
		
				enterGame ();
		}
		
		// Update is called once per frame
		void Update ()
		{
		}

		public void titleStop ()
		{
				endTitle.Play ();
		}

		public void playOver ()
		{
				logoEndEfx.Play ();
		}

		public void enterGame ()
		{
				if (ChameleonSDK.getChannelName () == "qqmsdk") {
						// Both callbacks are set before login is called, so no SDK answer can
						// arrive without a handler. Failure code 25 sends the player to scene 4;
						// other codes only log and the player stays here.
						AndroidEventListener.GetInstance ().OnFail = (code) => {
								Debug.Log ("login failed");
								if (code == 25) { //query user wrong
										Application.LoadLevel (4);
								}
						};
			
						AndroidEventListener.GetInstance ().OnLogin = (msg) => {
								Debug.Log ("login success");
								Application.LoadLevel (1);
						};

						Debug.Log ("call msdk login");
						ChameleonSDK.login ();
				} else {
						Application.LoadLevel (1);	
				}
		}
}
