/*
 * Keeps downloaded asset bundles in step with a remote server from a single persistent
 * MonoBehaviour. checkUpdate starts checkMD5, which reads the remote check file. When its version
 * is above Version.VERSION_CODE and the local files are incomplete or the stored MD5 differs,
 * downLoadAssetList fetches the bundled file list, deletes stale files, stores the list and MD5,
 * and hands the changed names to downloadAssetBundle. localList links the steps:
 * checkLocalFileComplete fills it before checkDownloadList compares it with the latest list.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Xml;
using System.IO;
using System.Collections.Generic;
using OBRONEX.BundleManager;

namespace OBRONEX.BundleManager
{
    public class AssetBundleManager : MonoBehaviour
    {
        private static GameObject bundleManager;
        /// <summary>
        /// Five seconds in ticks of 100 ns: 5 × 1000 × 10000 = 50,000,000.
        /// </summary>
        private static readonly long TIME_OUT = 5 * 1000*10000;
        /// <summary>
        /// Relative to the base URL passed to checkUpdate; a ?t= query is appended later.
        /// </summary>
        private const string CHECKFILE_PATH = "VersionNum/updateMD5.xml";
        /// <summary>
        /// Empty, so each bundle URL is the base URL followed by the file name.
        /// </summary>
        private const string ASSETFILE_PATH = "";
        private const string ASSETLISTFILE_PATH = "VersionNum/VersionMD5.assetbundle";

        /// <summary>
        /// Name of the TextAsset inside the downloaded list bundle that holds the per-file MD5 XML.
        /// </summary>
        private const string VERTION_LIST = "VersionMD5";
        private const string ROOT = "Files";
        private const string FILE = "File";
        private const string VERATTR = "VER";
        private const string ATTR_FILENAME = "FileName";
        private const string ATTR_MD5 = "MD5";

        /// <summary>
        /// Maps file name to MD5 for files that are both listed in the stored asset list and
        /// present on disk; the first MD5 seen for a name is kept.
        /// </summary>
        private Dictionary<string, string> localList = new Dictionary<string, string>();

        private AssetBundleManager()
        {

        }

        /// <summary>
        /// 获取实例
        /// </summary>
        public static AssetBundleManager getInstance()
        {
            // Unity's overloaded null check also reports a destroyed GameObject, so a new holder
            // is made; DontDestroyOnLoad keeps it across scene loads.
            if (null == bundleManager)
            {
                bundleManager = new GameObject();
                bundleManager.AddComponent<AssetBundleManager>();
                GameObject.DontDestroyOnLoad(bundleManager);
            }
            return bundleManager.GetComponent<AssetBundleManager>();
        }

        public void checkVersion(string url, CheckUpdateResult updateResult)
        {
            StartCoroutine(checkVersionResult(url, updateResult));
        }

        IEnumerator checkVersionResult(string url, CheckUpdateResult updateResult, int waitTime = 10)
        {
            // The tick value makes each query string unique, so a cached response is not reused.
            string versionUrl = url + "?t=" + System.DateTime.Now.Ticks;
            long startTime = System.DateTime.Now.Ticks;
			using(WWW www = new WWW(versionUrl))
			{
	            // Polls every 0.1 s for at most waitTime seconds: 10 × 1000 × 10000 = 100,000,000
	            // ticks, or 10 s.
	            while (!www.isDone && (System.DateTime.Now.Ticks - startTime < waitTime * 1000*10000))
	            {
	                yield return new WaitForSeconds(0.1f);
	            }
	            if (www.error != null || !www.isDone)
	            {
	                if (updateResult != null)
	                {
	                    updateResult(CheckResult.NEEDUPDATE);
	                }
	                yield return false;
	                yield break;
	            }
	            string txt = www.text;
	            if (updateResult != null)
	            {
	                updateResult(CheckResult.NEEDUPDATE);
	            }
			}
        }


        public void checkUpdate(UpdatePrograss progress, string url, CheckUpdateResult updateResult)
        {
            StartCoroutine(checkMD5(progress, url, updateResult));
        }

        IEnumerator checkMD5(UpdatePrograss progress, string url, CheckUpdateResult updateResult, int waitTime = 10)
        {
            Debug.Log("check MD5 code : " + UnityEngine.Random.Range(0,10000));
            string versionUrl = url + CHECKFILE_PATH + "?t=" + System.DateTime.Now.Ticks;
            long startTime = System.DateTime.Now.Ticks;
			// Clears Unity's cache before the check starts.
			Caching.CleanCache();
			string MD5String;

			using(WWW www = new WWW(versionUrl))
			{
	            while (!www.isDone && (System.DateTime.Now.Ticks - startTime < waitTime * 1000*10000))
	            {
	                yield return new WaitForSeconds(0.1f);
	            }
	            if (www.error != null || !www.isDone)
	            {
	                if (updateResult != null)
	                {
	                    updateResult(CheckResult.FAILURE);
	                }
	                yield return false;
	                yield break;
	            }

	            string txt = www.text;
	            XmlDocument doc = new XmlDocument();
	            doc.XmlResolver = null;
	            doc.LoadXml(txt);
	            // SelectSingleNode returns null when the document has no Files root, and then this
	            // line throws.
	            XmlNodeList list = doc.SelectSingleNode(ROOT).SelectNodes(FILE);
	            MD5String = string.Empty;
	            string version = string.Empty;
	            // Each node overwrites both values, so the last File node's MD5 wins, along with
	            // its VER if it has one; a node without an MD5 attribute throws.
	            foreach (XmlNode node in list)
	            {
	                MD5String = node.Attributes[ATTR_MD5].Value;
	                if (node.Attributes[VERATTR] != null)
	                {
	                    version = node.Attributes[VERATTR].Value;
	                }
	            }

	            int verID = 0;
	            if (string.IsNullOrEmpty(version) == false)
	            {
	                // int.Parse throws on a non-numeric VER; with no VER, verID stays 0.
	                verID = int.Parse(version);
	            }

	            bool needUpdate = false;
	            // writeFile adds a line break and loadFile drops it, so a value saved as abc reads
	            // back as abc and can equal the remote MD5.
	            string localMD5 = BundleFileUtils.loadFile(BundleFileUtils.UPDATEMD5_FILE);
	            Debug.Log(localMD5+" "+MD5String+" "+verID+" "+Version.VERSION_CODE);
	            if (verID > Version.VERSION_CODE)
	            {
	                // checkLocalFileComplete runs first in this OR, so localList is filled before
	                // downLoadAssetList reads it. The download starts when a listed file is
	                // missing or the stored MD5 is absent or different.
	                if (!checkLocalFileComplete() || (localMD5 == null || !localMD5.Equals(MD5String)))
	                {
	                    needUpdate = true;

	                    //have update, do something updatedo~
	                    Caching.CleanCache();
	                    // The MD5 is saved through this callback, which downLoadAssetList calls
	                    // once the new list is written and before any bundle is fetched.
	                    StartCoroutine(downLoadAssetList(progress, url, () =>
						{
							BundleFileUtils.writeFile(BundleFileUtils.UPDATEMD5_FILE, MD5String);
						}, updateResult));
	                }
	            }

	            // When the remote version is not newer than the built-in code, every .assetbundle
	            // file in the data folder and both record files are removed.
	            if (verID <= Version.VERSION_CODE)
	            {
	                BundleFileUtils.DeleteAllAssetbundle(".assetbundle");
	                BundleFileUtils.deleteFile(BundleFileUtils.ASSETLIST_FILE);
	                BundleFileUtils.deleteFile(BundleFileUtils.UPDATEMD5_FILE);
	            }
	            if (updateResult != null)
	            {
	                Debug.Log("NeedUpdate: " + needUpdate.ToString());
	                // This runs after the download coroutine reaches its first yield, so
	                // NEEDUPDATE arrives before any file is fetched; a later FAILURE may still
	                // come from the download coroutines.
	                updateResult(needUpdate ? CheckResult.NEEDUPDATE : CheckResult.UPDATED);
	            }
	            doc = null;
			}
        }

        private bool checkLocalFileComplete()
        {
            Dictionary<string, string> currentDatalist = new Dictionary<string, string>();
            string txt = BundleFileUtils.loadFile(BundleFileUtils.ASSETLIST_FILE);
	        
        	bool fileComplete = true;
            // With no stored list, the text stays empty, no entries are read, and the method
            // returns true.
            if (txt == null)
            {
                txt = string.Empty;
            }
            else
            {
                loadDownloadList(txt, currentDatalist);
            }

            foreach (string fileName in currentDatalist.Keys)
            {
                if (BundleFileUtils.checkFileExist(fileName))
                {
                    if (!localList.ContainsKey(fileName))
                    {
                        localList.Add(fileName, currentDatalist[fileName]);
                    }
                }
                else
                {
                    // A missing file stays out of localList, so checkDownloadList treats it as new
                    // and fetches it.
                    fileComplete = false;
                }
            }

            return fileComplete;
        }

        IEnumerator downLoadAssetList(UpdatePrograss progress, string url, Action saveMD5, CheckUpdateResult updateResult)
        {
            string listUrl = url + ASSETLISTFILE_PATH + "?t=" + System.DateTime.Now.Ticks;
            using (WWW www = new WWW(listUrl))
            {
                yield return www;
                if (www.error != null)
                {
                    updateResult(CheckResult.FAILURE);
                    yield break;
                }

				AssetBundle assetBundle = www.assetBundle;
                TextAsset asset = assetBundle.Load(VERTION_LIST) as TextAsset;
                string MD5String = asset.text;
                // Unload(false) frees the bundle but keeps the loaded TextAsset, whose text is
                // already copied out.
                assetBundle.Unload(false);
                Dictionary<string, string> latestFileMD5 = new Dictionary<string, string>();
                loadDownloadList(MD5String, latestFileMD5);

                List<string> fileToUpdate = new List<string>();
                List<string> fileToRemove = new List<string>();
                //找出要下载的和要删的

                checkDownloadList(latestFileMD5, localList,
                    fileToUpdate, fileToRemove);
                //删除文件
                deleteUnuseFile(fileToRemove);
                // The new list, and through saveMD5 the MD5, are stored before downloads begin. If
                // a download then fails, the files still missing make checkLocalFileComplete
                // return false on a later check, so the update runs again.
                BundleFileUtils.writeFile(BundleFileUtils.ASSETLIST_FILE, MD5String);

                saveMD5();

                int currentTotalToFinish = fileToUpdate.Count;
                Debug.Log("CountAssetList :" + currentTotalToFinish);
                Debug.Log("DownloadAssetList :" + MD5String);
                // With no files to fetch, progress gets (0, 0, 0); when progress is null, the else
                // branch runs even for an empty list and its loop does nothing.
                if (progress != null && currentTotalToFinish == 0)
                {
                    progress(0, 0, 0);
                }
                else
                {
                    StartCoroutine(downloadAssetBundle(url, fileToUpdate, currentTotalToFinish, progress, updateResult));
                }
            }
        }

        private void deleteUnuseFile(List<string> removelist)
        {
            foreach (string fileToDelte in removelist)
            {
                BundleFileUtils.deleteFile(fileToDelte);
            }
        }

        private void checkDownloadList(Dictionary<string, string> latestFileMD5,
            Dictionary<string, string> locallist,
             List<string> fileToUpdate,
            List<string> fileToRemove)
        {
            // Every local name starts as a removal candidate and is dropped only if the latest
            // list has the same MD5. Local {a:1, b:2} and latest {b:3, c:4} give remove [a, b] and
            // update [b, c]; b is deleted first and then downloaded again.
            foreach (string realName in locallist.Keys)
            {
                fileToRemove.Add(realName);
            }
            foreach (string lastestName in latestFileMD5.Keys)
            {
                if (!locallist.ContainsKey(lastestName) || locallist.ContainsKey(lastestName) &&
                    !locallist[lastestName].Equals(latestFileMD5[lastestName]))
                {
                    fileToUpdate.Add(lastestName);
                }
                else
                {
                    fileToRemove.Remove(lastestName);
                }
			}
        }

        private void loadDownloadList(string txt, Dictionary<string, string> dataList)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            // Expects a Files root with File children carrying FileName and MD5; a repeated
            // FileName makes Dictionary.Add throw. With XmlResolver null, no external resources
            // are resolved.
            doc.LoadXml(txt);
            XmlNodeList list = doc.SelectSingleNode(ROOT).SelectNodes(FILE);
            foreach (XmlNode node in list)
            {
                string filename = node.Attributes[ATTR_FILENAME].Value;
                string md5 = node.Attributes[ATTR_MD5].Value;
                dataList.Add(filename, md5);
            }
            doc = null;
        }

        IEnumerator downloadAssetBundle(string url, List<string> datalist, int currentTotalToFinish, UpdatePrograss progress, CheckUpdateResult updateResult)
        {
            int currentFinished = 0;
            float currentPercent = 0;
            // Fetches files one after another; each poll reports the current file's progress from
            // 0 to 1, with the count finished so far and the total.
            foreach (string data in datalist)
            {
                string dataurl = url + ASSETFILE_PATH + data;
                using (WWW www = new WWW(dataurl + "?t=" + System.DateTime.Now.Ticks))
                {
                    // No time limit here: the loop ends only when the request finishes or reports
                    // an error.
                    while (!www.isDone && www.error == null)
                    {
                        if (progress != null)
                        {
                            currentPercent = www.progress;
                            progress(currentPercent, currentFinished, currentTotalToFinish);
                        }
                        yield return new WaitForSeconds(0.1f);
                    }
                    if (www.error != null)
                    {
                        // Stops at the first failure; files written before it stay on disk.
                        updateResult(CheckResult.FAILURE);
                        yield break;
                    }
                    currentPercent = www.progress;
                    if (progress != null)
                    {
                        progress(currentPercent, currentFinished, currentTotalToFinish);
                    }
					yield return new WaitForSeconds(0.1f);
					Debug.Log("size :"+www.size);
                    Debug.Log("PrograssUpdateMD5 :" + currentPercent);
                    Debug.Log("finishedUpdateMD5 :" + currentFinished);
                    BundleFileUtils.writeFileByByte(data, www.bytes);
                    currentFinished++;
                    // The last file triggers one more progress call with finished equal to total.
                    if (currentFinished >= currentTotalToFinish && progress != null)
                    {
                        progress(currentPercent, currentFinished, currentTotalToFinish);
                    }
                }
            }
        }
    }
}
