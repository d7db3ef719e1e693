/*
 * Downloads a zip archive or a texture from a URL through coroutines on one persistent
 * MonoBehaviour and passes the result to a callback. LoadZip waits at most ten seconds, then
 * either passes the first archive entry's UTF-8 text to onDone or calls onFailed. LoadTexture
 * waits without a time limit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Texture = UnityEngine.Texture;
using CYMEZO.Utils;
using UnityEngine;

namespace OBRONEX.BundleManager
{
	public class UrlFileLoader : MonoBehaviour
	{
	    private static GameObject objLoader ;
	    private static UrlFileLoader LOADER ;
		// Use this for initialization
		void Start ()
		{
	
		}

	    private string UrlSuffix()
	    {
	        // Returns an empty string, so request URLs are used unchanged.
	        return string.Empty;
	    }

	    private void CheckLocalFileExist() { }

        public void LoadZip(string url, Action<string> onDone, Action onFailed = null)
        {

            WWW loader = new WWW(url + UrlSuffix());
            StartCoroutine(waitUtilDoneZip(loader, onDone, onFailed));

        }

        IEnumerator waitUtilDoneZip(WWW url, Action<string> onDone, Action onFailed = null, int waitTime = 10)
        {
            long startTime = System.DateTime.Now.Ticks;
            using(url)
            {
               
                // waitTime seconds times 10,000,000 ticks: 10 gives 100,000,000 ticks, or 10 s,
                // polled every 0.1 s.
                while (!url.isDone && (System.DateTime.Now.Ticks - startTime < waitTime * 10000000))
                {
                    yield return new WaitForSeconds(0.1f);
                }
                // An error or a timeout calls onFailed if it is given; the using block disposes
                // the request either way.
                if (url.error != null || !url.isDone)
                {
                    if (onFailed != null)
                    {
                        onFailed();
                    }
                    yield return false;
                    yield break;
                }
                if (onDone != null)
                {
                    // Decompression runs only when onDone is set; an archive with no entries gives
                    // an empty string.
                    string info = ZipUtils.ZipDecompress(url.bytes);
                    onDone(info);
                
                }
            }
        }

		public void LoadTexture(string url, TextureLoadDone onDone)
	    {
            WWW loader = new WWW(url + UrlSuffix());
	        StartCoroutine(waitUtilDone(loader,onDone));
	    }

        IEnumerator waitUtilDone(WWW url, TextureLoadDone onDone)
	    {
	        yield return url;
	        if (onDone != null)
	        {
	            onDone(url.texture);
                url.Dispose();
	        }
	    }

	    public static UrlFileLoader getInstance()
	    {
	        // Recreates the holder when either static reference is null; Unity's overloaded check
	        // also reports a destroyed object as null.
	        if (null == objLoader || LOADER==null)
	        {
	            objLoader = new GameObject();
                objLoader.AddComponent<UrlFileLoader>();
                LOADER = objLoader.GetComponent<UrlFileLoader>();
                GameObject.DontDestroyOnLoad(objLoader);
	        }
            return LOADER;
	    }

	    private Texture LoadLocalTexture( String path)
	    {
	        return null;
	    }

		// Update is called once per frame
		void Update ()
		{
	
		}
	}

}
