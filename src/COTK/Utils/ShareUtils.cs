/*
 * A coroutine that captures the screen to a file and shares it to WeChat Moments through ShareSDK;
 * the result callback only logs the outcome. It has to be run with StartCoroutine, because it
 * waits for the screenshot file to appear.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using cn.sharesdk.unity3d;
using System.IO;
using model;

namespace COTK.Utils
{
	public class ShareUtils
	{
		private const string CAPTURE_FILE = "capture.png"; 
	
		public static IEnumerator ShareCapture ()
		{
			string filePath = Application.persistentDataPath + "/" + CAPTURE_FILE;
			// Deleting the old capture first keeps the wait loop below from finding a stale file
			// and sharing it.
			if (File.Exists (filePath)) {
				File.Delete (filePath);
			}
		
			Application.CaptureScreenshot (CAPTURE_FILE);
		
			// Polls every 0.05 seconds, with no time limit, until the file exists.
			while (!File.Exists (filePath)) {
				yield return new WaitForSeconds (0.05f);
			}
			// Waits until the file size stops changing so a partly written image is not shared.
			long lastLength = -1;
			while (true) {
				long length = new FileInfo (filePath).Length;
				if (length > 0 && length == lastLength) {
					break;
				}
				lastLength = length;
				yield return new WaitForSeconds (0.05f);
			}

			Debug.Log ("save path: " + filePath);
			Hashtable content = new Hashtable ();
			content ["image"] = filePath;
			content ["title"] = TxtConstants.TXT_FIRELINE;
			content ["type"] = System.Convert.ToString (1);
			ShareSDK.shareContent (PlatformType.WeChatMoments, content, new ShareResultEvent (ShareResult));
		}
	
		static void ShareResult (ResponseState state, PlatformType type, Hashtable shareInfo, Hashtable error, bool end)
		{		
			if (state == ResponseState.Success) {
				Debug.Log ("share success");
			}		
		
			if (state == ResponseState.Fail) {
				Debug.Log ("share failed");
			}
		}
	
		public static void ShareContent (string content)
		{
		}

	}
}
