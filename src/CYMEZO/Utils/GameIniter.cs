/*
 * Drives the startup sequence from the first frame to login, with each step started by the
 * previous step's callback. Awake waits for the UI manager to load, then checks for bundle
 * updates. An update runs through a progress panel. After it finishes, or when no update is
 * needed, the server list archive is downloaded, sources are reloaded, and the language and intro
 * config bundles are loaded. Once the config is ready, the server popup and status list are
 * filled, the saved server is selected, and the SDK is initialized before Login runs. State shared
 * across these callbacks lives in isLoaded, serverlistTxt and the static SDKInited.
 */
using COTK.Controllers;
using COTK.Controllers.IntroImpl;
using COTK.Game;
using COTK.Helpers;
using COTK.Plugin;
using COTK.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using OBRONEX.BundleManager;
using OBRONEX.IntroSystem;
using DrasaNia;
using DrasaNia.Framework;
using ui;
using utils;
using model;
using CYMEZO.Managers;
using CYMEZO.Game;
using CYMEZO.Utils;
using System.Xml;

namespace CYMEZO.Utils
{
    public class GameIniter : MonoBehaviour
    {
        /// <summary>
        /// Resources path of the update progress panel that OpenUpdatePanel instantiates.
        /// </summary>
        protected const string UI_PREFAB = "prefabs/menuRes/updatingPrefab";

        /// <summary>
        /// Persisted file that holds the chosen server index as decimal text; it is read at startup
        /// and by OnLoginServerClick, and written on every server change.
        /// </summary>
        private static readonly String DEFAULT_SERVER = "bin002.dat";

        protected UIUpdating menu;
        protected GameObject window;
		public Transform anchor;
        public UIPopupList serverList;
        public PopLoginServerMenu loginServerMenu;
        public UILabel serverLastName;

		/// <summary>
		/// Set only when the intro config bundle has loaded; it decides whether OnSourceLoadOver
		/// performs the full first-time load or only refreshes the server list.
		/// </summary>
		private bool isLoaded = false;
        /// <summary>
        /// Filled in step with serverList.items, so index i in both refers to server i; it stays
        /// empty when no popup is assigned.
        /// </summary>
        private List<GameServerStatus> serverStatusList = new List<GameServerStatus>();
        private static readonly string INTRO_CONFIG = "introconfig";
        /// <summary>
        /// Static field initializers run in declaration order, so this host must stay above url and
        /// SERVERLIST_ADDR, which are built from it. Without the environment variable, the built-in
        /// default host is used.
        /// </summary>
        private static readonly string CONTENT_HOST = Environment.GetEnvironmentVariable("GAME_CONTENT_HOST") ?? "203.0.113.10";
        private static readonly string url = "http://" + CONTENT_HOST + "/";
        private static readonly string SERVERLIST_ADDR = "http://" + CONTENT_HOST + "/AndroidServerlist/serverlist.zip";
        /// <summary>
        /// Version check and update paths sit under this folder on the content host; a VERSION_CODE
        /// of 7 would give "Android7/".
        /// </summary>
        private static readonly string platformPath = "Android" + OBRONEX.BundleManager.Version.VERSION_CODE + "/";
        public GameObject loginRoot;
        public GameObject SDKloginRoot;
        public GameObject stopServerRoot;
        public GameObject serlistRoot;
        private string serverlistTxt;

        /// <summary>
        /// Static, so it persists when this component is destroyed and created again; this keeps
        /// SDK init and the SDK update check to one run per process.
        /// </summary>
        public static bool SDKInited = false;

        /// <summary>
        /// The waiting indicator raised here stays up until a later StopUIWaiting call. Hiding the
        /// stop-server hint shows the login, SDK login and server-list roots.
        /// </summary>
        void Awake()
        {
            
            WaitingManager.getInstance().UIWaiting(true);

            ui.UIManager.CAMERA_TAG = TagConstants.UICAM_TAG;

            ui.UIManager.getInstance().Initialize();
            StartCoroutine(WaitForUIManagerInitOver());

            showStopServerHint(false);

        }

        /// <summary>
        /// Polls every 0.1 seconds until the UI manager reports that it has loaded, then starts the
        /// bundle update check.
        /// </summary>
        IEnumerator WaitForUIManagerInitOver()
        {
            while (!ui.UIManager.getInstance().isLoaded)
            {
                yield return new WaitForSeconds(0.1f);
            }
            CheckUpdate();
        }

        /// <summary>
        /// Sets the stop-server root opposite to the other three roots, so only one side is
        /// visible; all four GameObject fields need assigning in the inspector.
        /// </summary>
        void showStopServerHint(bool isShow)
        {
            stopServerRoot.SetActive(isShow);
            loginRoot.SetActive(!isShow);
            SDKloginRoot.SetActive(!isShow);
            serlistRoot.SetActive(!isShow);
        }

        /// <summary>
        /// Compares versions against the platform folder on the content host and reports the result
        /// to CheckVersionResult.
        /// </summary>
        private void CheckVersion()
        {
            AssetBundleManager.getInstance().checkVersion(url + platformPath, CheckVersionResult);
        }

        private void CheckUpdate()
        {
            AssetBundleManager.getInstance().checkUpdate(UpdateProgress, url + platformPath, CheckUpdateResult);
        }

        /// <summary>
        /// Downloads the server list archive; success continues at OnZipLoadDone and failure at
        /// OnZipLoadFailed.
        /// </summary>
        private void InitConfiguration()
        {
            WaitingManager.getInstance().UIWaiting(true);
            UrlFileLoader.getInstance().LoadZip(SERVERLIST_ADDR, OnZipLoadDone, OnZipLoadFailed);
        }

        /// <summary>
        /// The retry button repeats the same download with the same callbacks, so failures can loop
        /// through this method until a download succeeds; the second button has empty text and no
        /// callback.
        /// </summary>
        void OnZipLoadFailed()
        {
            WaitingManager.getInstance().StopUIWaiting();
            MessageBoxManager.getInstance().Choose(TxtConstants.TXT_ERROR, TxtConstants.TXT_CHECKNETWORK, TxtConstants.TXT_RETRY, string.Empty
                , (objs) =>
                {
                    WaitingManager.getInstance().UIWaiting(true);
                    UrlFileLoader.getInstance().LoadZip(SERVERLIST_ADDR, OnZipLoadDone, OnZipLoadFailed);
                }
                , null);
        }

        /// <summary>
        /// Stores the downloaded text for OnSourceLoadOver, which runs later through ReloadSource's
        /// callback. All bundles are unloaded and rescanned before the reload starts.
        /// </summary>
        void OnZipLoadDone(string data)
        {
            WaitingManager.getInstance().StopUIWaiting();
            this.serverlistTxt = data;
            WaitingManager.getInstance().UIWaiting(true);
            VarHolder.Relogin = false;
            AssetBundleLoader.getInstance().UnloadAll(true);
            AssetBundleLoader.getInstance().scanAssetBundle();
            ClientHelper.ReloadSource(this.OnSourceLoadOver);
        }

        /// <summary>
        /// On the first pass, this initializes the configuration and parses the stored server list
        /// text, then loads the language bundle and, from its callback, the intro config bundle. On
        /// later passes it only restarts the server-list coroutine, so serverlistTxt is parsed only
        /// once.
        /// </summary>
        void OnSourceLoadOver()
        {
            if (!isLoaded)
            {
                model.GameManager.getInstance().initConfiguration(false);
                model.GameManager.getInstance().getConfig().InitServerList(this.serverlistTxt);
                AssetBundleLoader.getInstance();
                ui.UIManager.getInstance();
                AssetBundleManager.getInstance();
                AssetBundleLoader.getInstance().loadAssetBundle(LANGUAGE, (bundle) =>
                    {
                        // The asset inside the bundle shares the bundle's name. Its bytes reload
                        // the language cache before tips are initialized, and only after that does
                        // the intro config load begin.
                        TextAsset langText = (TextAsset)bundle.Load(LANGUAGE);
                        var bytes = TextAssetHelper.Object2ByteArray(langText);
                        LanguageCache.Reload(bytes);
                        model.TipManager.getInstance().Init();
                        AssetBundleLoader.getInstance().loadAssetBundle(INTRO_CONFIG, onIntroLoaded, false);
                    }, false);
            }
            else
            {
                StartCoroutine(CheckConfigInitOver());
            }
        }

        /// <summary>
        /// isLoaded is set only here, not when the loads start, so a second pass through
        /// OnSourceLoadOver before this callback arrives would start both loads again.
        /// </summary>
        private void onIntroLoaded(AssetBundle bundle)
        {
            isLoaded = true;
            TextAsset configText = (TextAsset)bundle.Load(INTRO_CONFIG);
            // The bundle is kept across scene switches, and the introduction manager created below
            // is also given this bundle.
            AssetBundleLoader.getInstance().SetDontDestroyOnSceneSwitch(bundle);
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(configText.text);
            model.GameManager.getInstance().introductionManager = IntroductionManagerFactory.CreateIntroductionManager(xmlDoc , bundle);
            model.GameManager.getInstance().introductionManager.SetTouchController(CameraManager.GetInstance().PushTouchDisable, CameraManager.GetInstance().PopTouchDisable);
            xmlDoc = null;
            // Each committed guide step is forwarded to DataSender; the manager itself starts
            // disabled.
            model.GameManager.getInstance().introductionManager.AddCommitStep(
                (currentStep) =>
                {
                    DataSender.SetGuideStep(currentStep);
                });
            model.GameManager.getInstance().introductionManager.IsEnable = false;

            StartCoroutine(CheckConfigInitOver());
        }

        /// <summary>
        /// Waits one frame at a time until the config is ready, then rebuilds the popup items and
        /// the status list. Entries are numbered from 1 as strings, so server index 0 gets ID "1".
        /// </summary>
        IEnumerator CheckConfigInitOver()
        {
            while (!model.GameManager.getInstance().getConfig().isReady)
            {
                yield return 0;
            }
            serverStatusList.Clear();
            if (serverList != null)
                serverList.items.Clear();
            for (int i = 0; i < model.GameManager.getInstance().getConfig().GetServerList().Count; i++)
            {
                if (serverList != null)
                {
                    string addr;
                    int port;
                    string serverName;
                    model.GameManager.getInstance().getConfig().GetServerList().GetServer(i, out addr, out port, out serverName);
                    serverList.items.Add(serverName);
                    bool isBusy = model.GameManager.getInstance().getConfig().GetServerList().IsBusy(i);
                    GameServerStatus status = new GameServerStatus((i + 1) + string.Empty, serverName, isBusy);
                    serverStatusList.Add(status);
                }
            }
            // A saved index is used when one exists; otherwise the last server is chosen, e.g.
            // index 4 of 5, or 0 when the list is empty.
            string serverID = PersistFileUtils.loadFile(DEFAULT_SERVER);
            if (!String.IsNullOrEmpty(serverID))
            {
                int sID = int.Parse(serverID);
                LocalCache.serverID = sID;
            }
            else
            {
                LocalCache.serverID = Mathf.Max(0, serverStatusList.Count - 1);
            }
            // Clamped to the list's range, so a saved 9 with 4 servers selects index 3, while
            // LocalCache.serverID keeps the unclamped value.
            int srvID = Mathf.Clamp(LocalCache.serverID, 0, model.GameManager.getInstance().getConfig().GetServerList().Count - 1);
            serverList.value = serverList.items[srvID];
            WaitingManager.getInstance().StopConnecting();
            serverLastName.text = serverList.value;

            StatisticTools.InitStatisticTools();

            // On the first pass, SDK.CheckUpdate's callback runs Login. On later passes, Login
            // runs only when ShowLoginWindow is set; otherwise the waiting indicator is simply
            // dropped.
            if (!SDKInited)
                SDK.InitSDK();
            WaitingManager.getInstance().UIWaiting(true);
            if (!SDKInited)
                SDK.CheckUpdate(() => { Login(); });
            else if (VarHolder.ShowLoginWindow)
                Login();
            else
                WaitingManager.getInstance().StopUIWaiting();

            SDKInited = true;
            
        }

        public static readonly String LOGIN_RECORD = "bin002.dat";
        /// <summary>
        /// When no login window is wanted, this goes straight to preloading the UI bundles.
        /// Otherwise the login record picks between a first SDK login and a token login; each
        /// stores the value it receives as UserToken and then preloads the UI bundles.
        /// </summary>
        public static void Login()
        {
            WaitingManager.getInstance().StopUIWaiting();
            Debug.Log("check update over");
            if (!VarHolder.ShowLoginWindow)
            {
                UIAssetbundlePreloader.LoadUIAssetbundles();
                return;
            }
            // An empty record leads to SDK.Login, whose success writes "1" to the record, so later
            // runs take the token login path.
            var loginRecord = BundleFileUtils.loadFile(GameIniter.LOGIN_RECORD);
            if (String.IsNullOrEmpty(loginRecord))
            {
                SDK.Login((usrName) =>
                {
                    Debug.Log(usrName);
                    AppDelegate.RestoreSignal();
                    BundleFileUtils.writeFile(GameIniter.LOGIN_RECORD, "1");
                    COTK.Game.VarHolder.UserToken = usrName;
                    UIAssetbundlePreloader.LoadUIAssetbundles();
                });
            }
            else
            {
                WaitingManager.getInstance().UIWaiting(true);
                SDK.TokenLogin((token) =>
                {
                    Debug.Log("token login");
                    WaitingManager.getInstance().StopUIWaiting();
                    AppDelegate.RestoreSignal();
                    VarHolder.UserToken = token;
                    UIAssetbundlePreloader.LoadUIAssetbundles();
                });
            }
        }

        /// <summary>
        /// A missing or "true" saved value means unmuted, and any other value mutes. The sound
        /// setting is applied with a second argument of true, the music setting with false.
        /// </summary>
        void Start()
        {
            String value = PersistFileUtils.loadFile(MenuData.SOUNDON);
            if (value == null || value.Equals("true"))
                AudioManager.getInstance().mute(false, true);
            else
                AudioManager.getInstance().mute(true, true);
            String music = PersistFileUtils.loadFile(MenuData.MUSICON);
            if (music == null || music.Equals("true"))
                AudioManager.getInstance().mute(false, false);
            else
                AudioManager.getInstance().mute(true, false);

        }

        void Update()
        {
        }

        void onOpenCompleted()
        {
        }

        /// <summary>
        /// Does nothing until OpenUpdatePanel has set menu. When the finished count reaches the
        /// total, e.g. 12 of 12, the panel closes and configuration starts.
        /// </summary>
        private void UpdateProgress(float currentPercent, int currentFinished, int totalToFinish)
        {
            if (menu != null)
            {
                menu.setCurrentValue(currentFinished);
                menu.setTotalValue(totalToFinish);
                menu.updateProgress(currentPercent);
                if (currentFinished == totalToFinish)
                {
                    menu.close();
                    InitConfiguration();
                }
            }
        }

        /// <summary>
        /// NEEDUPDATE only shows a message whose confirm button checks the version again.
        /// NONEEDUPDATE moves on to the bundle update check, and FAILURE offers a retry of the
        /// version check.
        /// </summary>
        private void CheckVersionResult(CheckResult result)
        {
            WaitingManager.getInstance().StopUIWaiting();
            if (result == CheckResult.NEEDUPDATE)
            {
                MessageBoxManager.getInstance().Choose(TxtConstants.TXT_ERROR, TxtConstants.TXT_CHECK_VERSION_UPDATE, TxtConstants.TXT_CONFIRM, string.Empty
                    , (objs) =>
                    {
                        WaitingManager.getInstance().UIWaiting(true);
                        AssetBundleManager.getInstance().checkVersion(url + platformPath, CheckVersionResult);
                    }
                    , null);
            }

            if (result == CheckResult.NONEEDUPDATE)
            {
                CheckUpdate();
            }
            else if (result == CheckResult.FAILURE)
            {
                Debug.Log("CHECK FAIL");
                MessageBoxManager.getInstance().Choose(TxtConstants.TXT_ERROR, TxtConstants.TXT_CHECKNETWORK, TxtConstants.TXT_RETRY, string.Empty
                    , (objs) =>
                    {
                        WaitingManager.getInstance().UIWaiting(true);
                        AssetBundleManager.getInstance().checkVersion(url + platformPath, CheckVersionResult);
                    }
                    , null);
            }

        }

        /// <summary>
        /// NEEDUPDATE opens the progress panel, and UpdateProgress carries the sequence on from
        /// there; NONEEDUPDATE goes straight to configuration.
        /// </summary>
        private void CheckUpdateResult(CheckResult result)
        {
            WaitingManager.getInstance().StopUIWaiting();

            if (result == CheckResult.NEEDUPDATE)
            {
                OpenUpdatePanel();
            }

            if (result == CheckResult.NONEEDUPDATE)
            {
                InitConfiguration();
            }
            else if (result == CheckResult.FAILURE)
            {
                Debug.Log("CHECK FAIL");
                // A download that fails after the update panel opened closes it; a retry opens a new one.
                if (menu != null)
                {
                    menu.close();
                }
                MessageBoxManager.getInstance().Choose(TxtConstants.TXT_ERROR, TxtConstants.TXT_CHECKNETWORK, TxtConstants.TXT_RETRY, string.Empty
                    , (objs) =>
                    {
                        WaitingManager.getInstance().UIWaiting(true);
                        AssetBundleManager.getInstance().checkUpdate(UpdateProgress, url + platformPath, CheckUpdateResult);
                    }
                    , null);
            }
        }

        /// <summary>
        /// Instantiates the panel under anchor at unit scale and the local origin, and keeps its
        /// UIUpdating component in menu for UpdateProgress, the failure path and destory.
        /// </summary>
        private void OpenUpdatePanel()
        {
            GameObject object1 = UnityEngine.Object.Instantiate(Resources.Load(UI_PREFAB)) as GameObject;
            object1.transform.parent = this.anchor;
            object1.transform.localScale = new Vector3(1, 1, 1);
            object1.transform.localPosition = Vector3.zero;
            menu = object1.GetComponent<UIUpdating>();
        }

        /// <summary>
        /// Closes any open update panel first, then destroys this component's GameObject.
        /// </summary>
        public void destory(object arg)
        {
            if (menu != null)
            {
                menu.close();
            }
            GameObject.Destroy(gameObject);
        }

        /// <summary>
        /// Saves the index of the selected popup value; if two servers share a name, FindIndex
        /// returns the first match.
        /// </summary>
        public void OnServerChanged()
        {
            LocalCache.serverID = serverList.items.FindIndex((u) => u.Equals(serverList.value));
            PersistFileUtils.writeFile(DEFAULT_SERVER, LocalCache.serverID.ToString());
        }

        /// <summary>
        /// A saved index past the end of the status list falls back to 0. The callback, index,
        /// status list and menu go to the pop window in that order.
        /// </summary>
        public void OnLoginServerClick()
        {
            UIButtonTools.onButtonClick();
            string serverID = PersistFileUtils.loadFile(DEFAULT_SERVER);
            int sID = 0;
            if (!String.IsNullOrEmpty(serverID))
            {
                sID = int.Parse(serverID);
                if (sID >= serverStatusList.Count)
                {
                    sID = 0;
                }
            }
            List<object> args = new List<object>();
            args.Add(new OnEvent(OnServerSelectClick));
            args.Add(sID);
            args.Add(serverStatusList);
            args.Add(loginServerMenu);
            MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/PopLoginServerControl", args, false, false);
        }

        /// <summary>
        /// The argument arrives as a string index. It selects the popup entry, updates the shown
        /// name and saves the choice to the file that CheckConfigInitOver reads.
        /// </summary>
        private void OnServerSelectClick(object arg)
        {
            int idx = int.Parse((string)arg);
            LocalCache.serverID = idx;
            serverList.value = serverList.items[idx];
            serverLastName.text = serverList.value;
            PersistFileUtils.writeFile(DEFAULT_SERVER, LocalCache.serverID.ToString());
        }

        /// <summary>
        /// Used as both the bundle name and the asset name inside it. Because it is static, it is
        /// set before any instance method runs, even though it is declared at the end.
        /// </summary>
        private static readonly string LANGUAGE = "zh-CN"; 

    }
}
