/*
 * Loads an audio clip from the Resources folder by the path given at construction, and reports a
 * per-platform base location for asset bundles.
 */
using UnityEngine;

namespace utils {
	public class LoadAudioManager  {

		/// <summary>
		/// Web players use the data folder, Android uses a local sdcard folder, and every other
		/// platform uses a remote address.
		/// </summary>
		public static string AssetbundleBaseURL
		{
			get {
				if (Application.platform == RuntimePlatform.WindowsWebPlayer 
				    || Application.platform == RuntimePlatform.OSXWebPlayer) {
					return Application.dataPath + "/assetbundles/";
				} else if (Application.platform == RuntimePlatform.Android) {
					return  "file:///mnt/sdcard/assetbundles/";
				} else {
					return "http://203.0.113.10/cotk/assetbundles/";
				}
			}
		}
		
		private string path;
		private WWW www;
		private AudioClip rst;
		
		public LoadAudioManager (string audioPath)
		{
			path = audioPath;
		}
		
		public string getPath ()
		{
			return path;
		}
		
		public AudioClip loadAudioClip ()
		{
			// Resources.Load returns null when nothing exists at the path, so the result can be
			// null.
			return (AudioClip)Resources.Load (path);
		}
	}
}
