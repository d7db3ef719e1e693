/*
 * Runs the settings pop-up: sound and music switches, logout or account switching, and buttons
 * that open other pop-ups or external pages. onInstantiated wires every button, and then initData
 * sets the switches from AudioManager's current mute state. Each switch handler updates the menu,
 * mutes or unmutes through AudioManager, and writes the choice to a persisted file under a
 * MenuData key. The logout path depends on whether the ChameleonSDK reports support for switching
 * accounts.
 */
using System;
using UnityEngine;
using CYMEZO.Game;
using CYMEZO.UIData;
using utils;
using model;

/// <summary>
/// PopMainSetting管理器
/// </summary>
public class PopMainSettingManager : PopManager
{
    /// <summary>
    /// 界面预设
    /// </summary>
    protected const string UI_PREFAB = "PopMainSettingMenu";

    /// <summary>
    /// 界面脚本
    /// </summary>
    protected PopMainSettingMenu menu;

    /// <summary>
    /// 界面GO
    /// </summary>
    protected GameObject window;

    /// <summary>
    /// 用于判断数据要不要刷新
    /// </summary>
    protected bool needRefresh =false;

    /// <summary>
    /// 界面是否已经加载
    /// </summary>
    protected bool MenuLoaded = false;
    #region fields

    /// <summary>
    /// 是否打开了音乐
    /// </summary>
    private bool isSoundOn = true;
    #endregion
    #region messages
    #endregion
    #region interface


    //游戏官网
    private static readonly string webUrl = "http://www.game.example";

    //游戏论坛
    private static readonly string forumUrl = "http://bbs.game.example/forum.php?mod=forumdisplay&fid=39";

    /// <summary>
    /// 销毁界面
    /// </summary>
    /// <param name="arg">参数列表</param>
    public override void destory(object arg)
    {
        if (menu != null)
        {
            menu.close();
        }
        GameObject.Destroy(gameObject);
    }

    /// <summary>
    /// 打开界面
    /// </summary>
    /// <param name="arg">参数列表</param>
    public override void open(object arg)
    {
        String[] uinames = { UI_PREFAB };
        ui.OnInstantiateOver[] actions = { new ui.OnInstantiateOver(this.onInstantiated) };
        ui.UIManager.getInstance().openUI(uinames, this.onOpenCompleted, actions, this.anchor);
    }

    private void onOpenCompleted(GameObject go)
    {
        
    }
    #endregion
    #region init block
    /// <summary>
    /// 界面加载完成
    /// </summary>
    /// <param name="GameObject">界面GO</param>
    private void onInstantiated(GameObject window)
    {
        this.window = window;
        if (this.window != null)
        {
            this.menu = this.window.GetComponent<PopMainSettingMenu>();

            this.menu.registCloseClick(this.close);
            this.menu.registAboutClick(this.OnAboutClick);
            this.menu.registLogoutClick(this.OnLogoutClick);
            this.menu.registMusicOffClick(this.OnMusicOffClick);
            this.menu.registMusicOnClick(this.OnMusicOnClick);
            this.menu.registSoundOffClick(this.OnSoundOffClick);
            this.menu.registSoundOnClick(this.OnSoundOnClick);
            this.menu.registForumClick(OnForumClick);
            this.menu.registWebClick(OnWebClick);
            this.menu.registFAQClick(OnFAQClick);
            this.menu.registWikiClick(OnWikiClick);
            this.menu.registBlackListClick(onBlackListClick);
            // initData runs before the loaded flags are set, and it uses menu directly, which
            // GetComponent has just assigned.
            initData();

            this.MenuLoaded = true;
            this.needRefresh = true;
        }
    }

    /// <summary>
    /// 初始化界面
    /// </summary>
    /// <returns>void</returns>
    private void initData()
    {
        // Without account switching, the logout button's label is replaced with TXT_LOGOUT; with
        // it, the prefab's own label stays.
        if (!chameleon.ChameleonSDK.isSupportSwitchAccount())
        {
            menu.objButtonLogout.SetActive(true);
            menu.objButtonLogout.GetComponent<UILabel>().text = TxtConstants.TXT_LOGOUT;
        }
        else
        {
            menu.objButtonLogout.SetActive(true);
        }
        // The quit and wiki buttons are always hidden here.
        menu.objButtonQuit.SetActive(false);
        menu.objButtonWiki.SetActive(false);
        // isMute(true) asks about sound effects and isMute(false) about music, matching the second
        // argument of mute in the handlers below. A muted channel shows the off state.
        bool isOff = AudioManager.getInstance().isMute(true);
        menu.showOpenSound(isOff);

        isOff = AudioManager.getInstance().isMute(false);
        menu.showOpenMusic(isOff);
    }
    #endregion
    #region trigger block

    /// <summary>
    /// 应用中心按钮处理
    /// </summary>
    /// <param name="arg">参数列表</param>
    /// <returns>void</returns>  
    private void OnWikiClick(object arg)
    {
        // Hands off to the platform SDK's wiki page, although initData keeps this button hidden.
        COTK.Plugin.SDK.OpenWiki();
        Debug.Log("SDK.OpenWiki() done");

    }

    /// <summary>
    /// 黑名单按钮处理
    /// </summary>
    /// <param name="arg">参数列表</param>
    /// <returns>void</returns> 
    private void onBlackListClick(object arg)
    {
        // Opens the blacklist pop-up through MainUIManager by its control prefab path.
        MainUIManager.getInstence().createPopWindows("prefabs/menuControl/PopMainBlackListControl", null);
    }

    /// <summary>
    /// FAQ按钮处理
    /// </summary>
    /// <param name="arg">参数列表</param>
    /// <returns>void</returns>   
    private void OnFAQClick(object arg)
    {
        // FAQ and About open further pop-ups the same way, by prefab path, passing no arguments.
        MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/PopMainFAQControl", null);
    }

    /// <summary>
    /// 游戏官网按钮处理
    /// </summary>
    /// <param name="arg">参数列表</param>
    /// <returns>void</returns> 
    private void OnWebClick(object arg)
    {
        // Opens the address held in webUrl through Unity's Application.OpenURL.
        Application.OpenURL(webUrl);
    }

    /// <summary>
    /// 游戏论坛按钮处理
    /// </summary>
    /// <param name="arg">参数列表</param>
    /// <returns>void</returns>   
    private void OnForumClick(object arg)
    {
        // Works like the site button, but uses the address in forumUrl.
        Application.OpenURL(forumUrl);
    }

    /// <summary>
    /// 关于按钮处理
    /// </summary>
    /// <param name="arg">参数列表</param>
    /// <returns>void</returns> 
    private void OnAboutClick(object arg)
    {
        MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/PopMainAboutControl", null);
    }

    /// <summary>
    /// 退出按钮处理
    /// </summary>
    /// <param name="arg">参数列表</param>
    /// <returns>void</returns>      
    private void OnLogoutClick(object arg)
    {
        // When accounts can be switched, SetUpUser hands the flow to the SDK; otherwise
        // UIDataManager logs out back to the login screen.
        if (chameleon.ChameleonSDK.isSupportSwitchAccount())
        {
            COTK.Plugin.SDK.SetUpUser();
        }
        else
        {
            // 退回登录界面
            UIDataManager.getInstance().LogOut();
        }
    }

    /// <summary>
    /// 开启声音设置
    /// </summary>
    /// <param name="arg">参数列表</param>
    /// <returns>void</returns>
    private void OnSoundOnClick(object arg)
    {
        // Each sound or music handler keeps three things in step: the button state, AudioManager,
        // and the stored value.
        this.menu.showOpenSound(false);

        // mute(false, true) unmutes; a second argument of true selects sound effects, and false
        // selects music.
        AudioManager.getInstance().mute(false, true);
        // Stores "true" under MenuData.SOUNDON, while the off handler stores "off".
        PersistFileUtils.writeFile(MenuData.SOUNDON, "true");
    }

    /// <summary>
    /// 关闭声音设置
    /// </summary>
    /// <param name="arg">参数列表</param>
    /// <returns>void</returns>  
    private void OnSoundOffClick(object arg)
    {
        this.menu.showOpenSound(true);
        AudioManager.getInstance().mute(true, true);
        // The off value written is "off", not "false".
        PersistFileUtils.writeFile(MenuData.SOUNDON, "off");
    }

    /// <summary>
    /// 开启音乐设置
    /// </summary>
    /// <param name="arg">参数列表</param>
    /// <returns>void</returns>     
    private void OnMusicOnClick(object arg)
    {
        this.menu.showOpenMusic(false);
        // The second argument is false, so this acts on music, not sound effects.
        AudioManager.getInstance().mute(false, false);
        PersistFileUtils.writeFile(MenuData.MUSICON, "true");
    }

    /// <summary>
    /// 关闭音乐设置
    /// </summary>
    /// <param name="arg">参数列表</param>
    /// <returns>void</returns>   
    private void OnMusicOffClick(object arg)
    {
        this.menu.showOpenMusic(true);
        AudioManager.getInstance().mute(true, false);
        // Stores "off" under MenuData.MUSICON, the same pair of values the sound setting uses.
        PersistFileUtils.writeFile(MenuData.MUSICON, "off");
    }
    #endregion
}
