/*
 * Drives the login screen. Start shows only the SDK login panel and binds this object to
 * ClientNotifier, so its Observer-tagged methods receive server events; Return or keypad Enter
 * calls GuiLoginButtonClick unless a wait is showing. A login first needs VarHolder.Logined, then
 * looks up the selected server, encrypts the platform token joined with the package signature
 * under a fixed RSA key, and sends it through DataSender. The server's role list arrives in
 * CreateGamerRoles, the chosen role is logged in by onRoleSelect, and LoadScene restores the
 * tutorial record and opens the tutorial, a saved arena battle or the farm. Local accounts persist
 * in "userList" as comma-separated "name|hash" entries, and "defaultUser" holds the selected
 * zero-based index.
 */
using UnityEngine;
using COTK;
using model;
using DrasaNia.Framework;
using CYMEZO.Game;
using utils;
using System;
using System.Collections.Generic;
using ui;
using OBRONEX.IntroSystem;
using OBRONEX.BundleManager;
using COTK.Models;
using COTK.Game;
using CYMEZO.Utils;
using CYMEZO.Scene;
using CYMEZO.UIData;
using COTK.Plugin;
using System.Text;
using COTK.Helpers;
using COTK.Controllers;

public class LoginMenuBehavior: MonoBehaviour
{
    /// <summary>
    /// Role list from the last GamerQueryRoles event; onRoleSelect indexes it with the popup's
    /// selection, so it must be filled before a role is chosen.
    /// </summary>
    private List<GamerDisplay> roles = new List<GamerDisplay>();	

	/// <summary>
	/// Built anew on every login click from the two base64 constants below, then used inside the
	/// package-name callback.
	/// </summary>
	private RSAWrapper rsaWrapper;
	/// <summary>
	/// Decoded and passed as the second argument of RSAWrapper, with EXPONENT as the first;
	/// together they form the key the login proof is encrypted with.
	/// </summary>
	private static readonly string PUBLIC_KEY = "vIH022rX5CqxJwPb9q/cpXmM+Wl2mLbbc0LHoCf5f5ak67CUh7HhpJvL8ZHwSKsXJXM2RpwvRgxhem3GfjLY2vps0mnQibazf5ElB00/71RsbsZSdP2WdSpyiSe1Ph00M/rIkjlVw+QtBULN1Z0wlft9LQhqM9z+HZVM+9Tbnw0=";
	private static readonly string EXPONENT = "EQ==";
	
    void Update()
	{
		// Key handling is skipped while a wait is showing, and GuiLoginButtonClick turns the wait
		// on, so repeated Enter presses cannot send another login before the role list arrives.
		if (WaitingManager.getInstance().isWaiting())
        {
            return;
		}
		if(UnityEngine.Input.GetKeyDown(KeyCode.Return))
		{//enter
			GuiLoginButtonClick();
		}
		else if (UnityEngine.Input.GetKeyDown(KeyCode.KeypadEnter))
		{
			GuiLoginButtonClick();
		}
		else if (UnityEngine.Input.GetKeyDown(KeyCode.Tab))
		{
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		// Init
		AssetBundleLoader.getInstance();
		// Creates the singletons early so they exist before any bundle or popup is needed; the
		// returned instances are discarded.
		ui.UIManager.getInstance();
		// Bundle register
		ClientNotifier.Instance().Bind<LoginMenuBehavior>(this);
		// UI
		loginRoot.SetActive(false);
		// Only the SDK panel is visible at start; RegistDone later switches to the account panel
		// loginRoot.
		SDKloginRoot.SetActive(true);
		FastloginRoot.SetActive(false);
		SDKloginBtn2Root.SetActive(false);
		initUserList();
	}

    /*USER*/
    private void initUserList()
    {
        // Restores the last used account into the two input fields. defaultUser is clamped into
        // the list's range, e.g. a stored 5 with three saved accounts selects index 2.
        string userList = utils.PersistFileUtils.loadFile("userList");
        if (userList != null && !userList.Equals(string.Empty))
        {
            string[] list = userList.Split(',');
            string defaultID = utils.PersistFileUtils.loadFile("defaultUser");
            int defaultUserID = 0;
            if (!string.IsNullOrEmpty(defaultID))
            {
                defaultUserID = int.Parse(defaultID);
            }
            userNameID = Mathf.Clamp(defaultUserID, 0, list.Length - 1);
            if (userNameID < list.Length)
            {                
                string[] user = list[userNameID].Split('|');
                // Field 1 of an entry is the stored password hash and field 0 the account name.
                CodeTextField.transform.parent.GetComponent<UIInput>().value = user[1];
                IdTextField.transform.parent.GetComponent<UIInput>().value = user[0];
            }
        }
    }

    private void onHistoryClick()
    {
        string userList = utils.PersistFileUtils.loadFile("userList");
        if (userList != null && !userList.Equals(string.Empty))
        {
            string[] list = userList.Split(',');
            if (list.Length > 0)
            {
                // Keys are one-based position strings ("1", "2", ...) with account names as
                // values; the chosen key comes back through onUserNameSelected.
                Dictionary<string, string> datas = new Dictionary<string, string>();
                for (int i = 0; i < list.Length; ++i)
                {
                    string[] user = list[i].Split('|');
                    datas.Add(string.Empty + (i + 1), user[0]);
                }

                // Popup parameters are passed by position: the selection callback, an empty slot,
                // then the data map.
                List<object> ps = new List<object>();
                ps.Add(new OnEvent(onUserNameSelected));
                ps.Add(null);
                ps.Add(datas);
                
                MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/PopMainGeneralListControl", ps, false, false);
            }
        }        
    }

    public void onUserNameSelected(object arg)
    {
        // Turns the one-based key into a zero-based index and persists it as the default; e.g. key
        // "2" selects list[1].
        int selectId = int.Parse((string)arg);
        userNameID = selectId - 1;
        utils.PersistFileUtils.writeFile("defaultUser", userNameID.ToString());
        string userList = utils.PersistFileUtils.loadFile("userList");
        if (userList != null && !userList.Equals(string.Empty))
        {
            string[] list = userList.Split(',');
            if (userNameID < list.Length)
            {
                string[] user = list[userNameID].Split('|');
                CodeTextField.transform.parent.GetComponent<UIInput>().value = user[1];
                IdTextField.transform.parent.GetComponent<UIInput>().value = user[0];
            }
        }
    }

    private void saveUserInfo(string userN, string psw)
    {
        string fastLogin = utils.PersistFileUtils.loadFile("fastLogin");
        // Nothing is saved while a fastLogin file exists, whatever it contains.
        if (fastLogin != null) 
        {
            return;
        }

        string userList = utils.PersistFileUtils.loadFile("userList");
        bool isHave = false;
        List<string> users = new List<string>();
        int existID = 0;
        if (userList != null && !userList.Equals(string.Empty))
        {
            string[] list = userList.Split(',');
            for (int i = 0; i < list.Length; ++i)
            {
                string[] user = list[i].Split('|');
                // A matching name gets its stored hash replaced in place, so it keeps its position
                // and existID is its old index.
                if (user[0].Equals(userN))
                {
                    isHave = true;
                    existID = i;
                    list[i] = user[0] + "|" + psw;
                    break;
                }
            }
            for (int i = 0; i < list.Length; ++i)
            {
                users.Add(list[i]);
            }
        }

        if (!isHave)
        {
            // A new name is appended, so its index equals the previous count; e.g. two saved
            // accounts give existID 2.
            existID = users.Count;
            users.Add(userN + "|" + psw);
        }

        // Rejoins the entries with commas and no trailing separator.
        string data = string.Empty;
        for (int i = 0; i < users.Count; ++i)
        {
            if (i == 0)
            {
                data += users[i];
            }
            else
            {
                data += ("," + users[i]);
            }
        }

        userNameID = existID;
        utils.PersistFileUtils.writeFile("defaultUser", userNameID.ToString());
        utils.PersistFileUtils.writeFile("userList", data);
    }

    void OnDestroy()
    {
        // Mirrors the Bind in Start, so the notifier stops delivering events to this destroyed
        // component.
        ClientNotifier.Instance().Unbind<LoginMenuBehavior>(this);
    }

	#region Gui
    public UnityEngine.GameObject IdTextField;
	
	public UnityEngine.GameObject CodeTextField;
	
	public UnityEngine.GameObject loginUI;
	
	public UnityEngine.GameObject UserNameRoot;

	public UnityEngine.GameObject PSWRoot;

	public UnityEngine.GameObject RegRoot;

	public UnityEngine.GameObject RetrunPswRoot;

	public UnityEngine.GameObject loginRoot;

	public UnityEngine.GameObject SDKloginRoot;

	public UnityEngine.GameObject FastloginRoot;

	public UnityEngine.GameObject flagToDestory;

	public GameObject SDKloginBtn2Root;

	private string _username;
	private string _password;
	private string _SDK;
	private string _serverAddr;
	private int _serverPort;

	public PopLoginRegisterMenu registerMenu;
	public PopLoginServerMenu loginAccountMenu;
	public UIPopupList userList;

    private int userNameID = 0;

    //userName change input
	public void IDButtonClick()
    {
    }

    //pwd change input
	public void CodeButtonClick()
    {
       var pwd = UnityEngine.GameObject.Find("CodeButton");
    }

	public void GuiReturnPsw()
	{	
		String username = getUserName();
		
		// A reset request is sent only when TextUtil accepts the name taken from the ID field.
		if (TextUtil.checkUserNameValid(username, true)){
			COTK.Controllers.DataSender.ReturnPassword(username);
		}
	}
	
	// customized event handle
    private bool isFastLogin = false;
	public void GuiRegisterButtonClick()
	{
		UIButtonTools.onButtonClick();
		List<object> ps = new List<object>();
		// Popup parameters, by position: the register menu, then RegistDone as the completion
		// callback.
		ps.Add(registerMenu);
		ps.Add(new OnEvent(RegistDone));
		
		MainUIManager.getInstence().createPopWindows("prefabs/menuControl/UILoginRegisterMenuControl", ps, false, false);
    }

	public void GuiRegisterFastButtonClick()
	{
		string dev = PersistFileUtils.loadFile("fastLogin");
		UIButtonTools.onButtonClick();
		// Fast registration opens only when fastLogin exists; its stored value goes in as a third
		// popup parameter.
		if (dev != null) {
			List<object> ps = new List<object>();
			ps.Add (registerMenu);
			ps.Add(new OnEvent(RegistDone));
			ps.Add (dev);
			
			MainUIManager.getInstence().createPopWindows("prefabs/menuControl/UILoginRegisterMenuControl", ps, false, false);		
		}
	}

	[Observer(NotifyType.RegistSuccess)]
	public void registDone(GameEvent evt)
	{
		// Handles the server's registration notice, which is separate from the popup callback
		// RegistDone below.
		if (isFastLogin) {		
			GuiLoginButtonClick();
			PersistFileUtils.writeFile("fastLogin", _username);
		}
	}

	private void RegistDone(object arg)
	{
		if (arg != null) {
			// The argument is a list of [userID, plain password] from the register popup; the
			// password is replaced by its MD5 text before storing.
			List<object> param = (List<object>)arg;
			string userID = (string)param[0];
			string userPwd = (string)param[1];
			//加密密码
			userPwd = EncryptHelper.MD5Text(userPwd, true);

			// Deleting fastLogin before saveUserInfo is needed, because that method returns early
			// while the file exists.
			PersistFileUtils.deleteFile("fastLogin");
			
			loginRoot.SetActive(true);
			SDKloginRoot.SetActive(false);
			FastloginRoot.SetActive(false);
			saveUserInfo(userID, userPwd);
			string userList = utils.PersistFileUtils.loadFile("userList");
            if (userList != null && !userList.Equals(string.Empty))
            {
                // Passes the saved account's index as a one-based key, selecting the entry that
                // saveUserInfo just stored or updated.
                onUserNameSelected((userNameID + 1).ToString());
            }
			MessageBoxManager.getInstance().Choose(TxtConstants.TXT_CONFIRM, TxtConstants.TXT_REG_SUCCESS, TxtConstants.TXT_CONFIRM, string.Empty,null, null, null, 1, null, null);
		}
	}
	
	private string getUserName()
	{
		string tmp = string.Empty;
        // Removes the literal "&#xD;" carriage-return entity text from the NGUI input value.
        tmp = IdTextField.transform.parent.GetComponent<UIInput>().value.Replace("&#xD;", string.Empty);
		return tmp;
	}

	private string getPsw()
	{
		string tmp = string.Empty;
        tmp = CodeTextField.transform.parent.GetComponent<UIInput>().value.Replace("&#xD;", string.Empty);
		return tmp;
	}

	public void GuiFastLoginButtonClick()
	{
	}

	public void confirmFast(object[] args)
	{
	}
	public void GuiLoginButton2Click()
	{
		Debug.Log("button2 click");
	}
	//customized

	public void GuiLoginButtonClick()
	{
		// Until the platform login has set VarHolder.Logined, this only starts GameIniter.Login;
		// the server login runs on a later call.
		if (!VarHolder.Logined)
		{
			GameIniter.Login();
			return;
		}
		
		isFastLogin = false;
		UIButtonTools.onButtonClick();

		// The wait overlay stays up until CreateGamerRoles stops it.
		WaitingManager.getInstance().UIWaiting(true);
		
        _username = VarHolder.UserID;
        _password = VarHolder.UserToken;
		string serverAddr=string.Empty;
		string userID=string.Empty;
		int port = 0;
		// Resolves the address and port for LocalCache.serverID.
		GameManager.getInstance().getConfig().GetServerList().GetServer(LocalCache.serverID, out serverAddr, out port
		                                                                , out userID);//index
            
        string SDK = VarHolder.SDK;
        // Defaults the SDK name to Chameleon and stores it back, so later calls reuse it.
        if (string.IsNullOrEmpty(SDK))
        {
            SDK = "Chameleon";
            VarHolder.SDK = SDK;
        }
        else
        {
            Debug.Log("SDK Setted...: " + SDK);
        }

        
        AppDelegate.RestoreSignal();


        Debug.Log("send login data: " + SDK);
        Debug.Log("reenter : " + _username);
        // Kept in fields because onRoleSelect sends a second login for the chosen role to the same
        // server with the same credentials.
        _SDK = SDK;
        _serverAddr = serverAddr;
        _serverPort = port;


		this.rsaWrapper = new RSAWrapper(Convert.FromBase64String(EXPONENT), Convert.FromBase64String(PUBLIC_KEY));
		// Encryption runs inside the callback: the UTF-8 bytes of the token followed by the
		// signature string are RSA-encrypted, and the base64 result is the last login argument.
		COTK.Plugin.SDK.GetPackageName((sig) =>
			{
				DataSender.Login(serverAddr, port, _username, _password, SDK, Convert.ToBase64String(rsaWrapper.Encrypt(Encoding.UTF8.GetBytes(VarHolder.UserToken + sig))));
			});
	}
	
	public void GuiLoginServerButtonClick()
	{
	}

	[Observer(NotifyType.GamerCreate)]
	public void CreateGamer(GameEvent evt)
	{
		// Event args are userID, password and game name, in that order, and are forwarded
		// unchanged to DataSender.Create.
		string userID = evt.getArgs()[0] as string;
        string password = evt.getArgs()[1] as string;
		string gameName		= evt.getArgs()[2] as string;	
		
		Debug.Log("create user: " + userID + " " + gameName);
		DataSender.Create(userID, password, gameName);
	}
	
	private bool CheckIsNeedUpdate()
	{
		// Compares only the second dot-separated number of the client label and the server
		// version; e.g. client 1.3.0 against server 1.4.2 gives 3 < 4, shows the update message
		// and returns true. Versions with fewer than three parts never block.
		string[] strs = version.text.Split('.');
		string[] strs01 = LocalCache.Server.Version.Split('.');
		if (strs.Length > 2 && strs01.Length > 2)
		{
			int v = int.Parse(strs[1]);
			int v1 = int.Parse(strs01[1]);
			if (v < v1)
			{
				MessageBoxManager.getInstance().Choose(TxtConstants.TXT_ERROR, TxtConstants.TXT_CHECK_VERSION_UPDATE, TxtConstants.TXT_CONFIRM, string.Empty,null, null, null, 1, null, null);
				return true;
			}
		}
		return false;
	}

	[Observer(NotifyType.GamerQueryRoles)]
	public void CreateGamerRoles(GameEvent evt)
	{
		// Stored so onRoleSelect can index it; the wait started by the login click ends here.
		roles = (List<GamerDisplay>)evt.getArgs()[0];	

		WaitingManager.getInstance().StopUIWaiting();

		// Popup parameters by position: the selection callback, initial index 0, the roles and the
		// account menu.
		List<object> ps = new List<object>();
		ps.Add(new OnEvent(onRoleSelect));
		ps.Add(0);
		ps.Add(roles);
		ps.Add(loginAccountMenu);
		//2. create login account menu
		MainUIManager.getInstence().createPopWindows("prefabs/menuControl/PopLoginAccountControl", ps, false, false);
	}

	private void onRoleSelect(object arg)
	{
		// The selection arrives as a zero-based index string into roles; the GamerLogin
		// notification that follows is handled by LoadScene.
		int selectID = int.Parse((string)arg);
		WaitingManager.getInstance().UIWaiting(true);
		DataSender.Login(_serverAddr, _serverPort, _username, roles[selectID].GamerID, _password);	
	}
	
    //login
	[Observer(NotifyType.GamerLogin)]
	public void LoadScene(GameEvent evt)
	{
        //更新
        if(CheckIsNeedUpdate())
        {
            // An outdated client stops here, leaving the login screen up behind the update
            // message.
            return;
        }

		GameManager.getInstance().introductionManager.mainStep=LocalCache.Gamer.tutorialStep;
		GameManager.getInstance().introductionManager.IsEnable = true;
		string gamerName=LocalCache.Gamer.Name;
		
		// The per-gamer tutorial record path is the GamerID followed by INTROASSIST_PATH; when
		// nothing loads, a fresh record with step 0 passed is used.
		IntroAssistant introAssist = ProtobufHelper.loadFrom<IntroAssistant>(LocalCache.Gamer.GamerID.ToString() + PathConstants.INTROASSIST_PATH);
		if (introAssist == null)
		{
			introAssist = new IntroAssistant();
			introAssist.stepsPassed.Add(0);
		}
		GameManager.getInstance().introductionManager.SetIntroRecord(introAssist);
		// The saver writes later records to the same per-gamer path and skips null.
		GameManager.getInstance().introductionManager.introSaver = (IntroAssistant obj) => {
			if (obj != null)
			{
				ProtobufHelper.Save<IntroAssistant>(obj, LocalCache.Gamer.GamerID.ToString() + PathConstants.INTROASSIST_PATH);
			}
		};
		
		// The global listener is bound only once a gamer has logged in.
		ClientNotifier.Instance().Bind<GlobalEventListener>(GlobalEventListener.GetInstance());
		
		Debug.Log("tutorial step: " + LocalCache.Gamer.tutorialStep);
		UnityEngine.Object.Destroy(flagToDestory);
		// A true result from UpdateIntro loads no scene here; otherwise a saved battle or the farm
		// opens.
		if (GameManager.getInstance().introductionManager.UpdateIntro("onLogin")) {
		}
		else
		{
			Debug.Log("user login");
			try {
				BattleData battle = null;

				// A saved battle resumes in the arena only when its playerID matches this gamer;
				// an exception while loading is logged and the farm opens instead.
				if(BattleDataHelper.HasArchive(battle))
				{
					battle = BattleDataHelper.Load(battle);
					if(battle != null && battle.playerID == LocalCache.Gamer.GamerID)
					{
						LocalCache.battleData = battle;
						SceneManager.getInstence().loadScene(SceneType.ARENA);
						return;
					}
				}
			}
			catch (Exception e) {
				Debug.LogException(e);
			}
			SceneManager.getInstence().loadScene(SceneType.FARM);
		}
	}

    //还有领取在线奖励的次数
    [Observer(NotifyType.RefreshOnlineRewardTime)]
    public void RefreshOnlineRewardTime(GameEvent evt)
    {
        // The argument is a seconds offset from server time; e.g. 300 sets the next online reward
        // five minutes after ServerTime.
        int t = (int)evt.getArgs()[0];
        DateTime time = LocalCache.Server.ServerTime.AddSeconds(t);
        UIDataManager.getInstance().setNextOnlineReward(time);
    }
	
	public void GuiTeachButtonClick()
	{
	}
	
	public void RegisterButtonClick()
	{
			print("Register");
	}
	
	public void setTips(string tips)
	{
		// Resets loginUI to the origin; setLoading moves it up to y = 200.
		this.loginUI.transform.localPosition = new Vector3 (0, 0, 0);
	}
	
	public void setLoading(bool loading)
	{
		this.loginUI.transform.localPosition = new Vector3 (0, 200, 0);
	}
        #endregion

        public UILabel version;
}

public class PreLoginMenuBehavior: MonoBehaviour
{


	private void onQQClick()
	{
		// Loads scene index 1 directly, with no SDK call.
		Application.LoadLevel (1);
	}
	
	private void onWXClick()
	{
        Debug.Log ("onwxClick");
        // The callback is set before the SDK login starts, so the login result reaches it; on
        // success scene index 1 loads.
        AndroidEventListener.GetInstance().OnLogin = (msg) =>
        {
            Debug.Log("login success wx");
            Application.LoadLevel(1);
        };
        // Selects the platform through the qqmsdk_setplat protocol before login is called.
        chameleon.ChameleonSDK.runProtocol("qqmsdk_setplat", "wx");
        chameleon.ChameleonSDK.login();
	}
}
