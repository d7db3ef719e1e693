/*
 * Builds the player profile pop-up: name, code, level, experience within the level, formation
 * power, guild and the leader's head icon, plus a button to leave the guild. open loads two
 * prefabs together, the menu and a head-icon atlas holder, and each has its own instantiation
 * callback. Update waits until both load flags are set and then creates the icon once. Leaving the
 * guild goes through a confirm dialog and then a server request. The QuitGuild notification is
 * received by binding this object to ClientNotifier only while that request is pending, and on the
 * reply the data is redrawn.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using COTK;
using COTK.Controllers;
using COTK.Utils;
using model;
using model.hero;
using utils;
using CYMEZO.Game;

/// <summary>
/// PopMainPlayerInfo管理器
/// </summary>
public class PopMainPlayerInfoManager : PopManager
{
    /// <summary>
    /// 界面预设
    /// </summary>
    protected const string UI_PREFAB = "PopMainPlayerInfoMenu";

    /// <summary>
    /// 头像预设
    /// </summary>
    protected const string HEROITEM_PREFAB = "heroHeadPrefab";

    /// <summary>
    /// 界面脚本
    /// </summary>
    protected PopMainPlayerInfoMenu menu;

    /// <summary>
    /// 界面GO
    /// </summary>
    protected GameObject window;

    /// <summary>
    /// 头像GO数组
    /// </summary>
    protected GameObject[] heroItems;

    /// <summary>
    /// 头像需要刷新脚本
    /// </summary>
    protected HeroHeadPrefab heroList;

    /// <summary>
    /// 用于判断数据要不要刷新
    /// </summary>
    protected bool needRefresh =false;

    /// <summary>
    /// 界面是否已经加载
    /// </summary>
    protected bool MenuLoaded = false;
    
    /// <summary>
    /// 是否头像已经加载
    /// </summary>
    protected bool HeadLoaded = false;

    /// <summary>
    /// 上次检查时间
    /// </summary>
    private float lastTime;

    #region delegate
    /// <summary>
    /// 玩家名字设置点击delegate
    /// </summary>
    private OnEvent buttonNickNameClick;
#endregion

    /// <summary>
    /// 销毁界面
    /// </summary>
    /// <param name="arg">参数列表</param>
    /// <returns>void</returns>
    public override void destory(object arg)
    {
        // Unbinding here covers the case where the pop-up is destroyed while a quit request is
        // still pending.
        ClientNotifier.Instance().Unbind<PopMainPlayerInfoManager>(this);
        if (heroList != null)
        {
            heroList.close();
        }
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
    /// <returns>void</returns>
    public override void open(object arg)
    {
        if (arg != null)
        {
            // The first slot, when present, is the callback run by the nickname button.
            List<object> args = (List<object>) arg;

            if (args[0] != null)
                buttonNickNameClick = (OnEvent)args[0];
           }
        // The two prefab names are listed in the same order as their callbacks in actions.
        String[] uinames = { UI_PREFAB, HEROITEM_PREFAB };
        ui.OnInstantiateOver[] actions = { new ui.OnInstantiateOver(this.onInstantiated),
                                           new ui.OnInstantiateOver(this.onHeroItemInstantiated) };
        ui.UIManager.getInstance().openUI(uinames, this.onOpenCompleted, actions, this.anchor);
    }
	

    private void onOpenCompleted(GameObject go)
    {
    }

    void Update()
    {
        // Runs initHead only once. needRefresh is set when the menu loads and cleared here. The
        // icon also needs the head prefab, and the two prefabs may finish loading in either order.
        if (this.needRefresh && MenuLoaded && HeadLoaded)
        {
            this.needRefresh = false;

            this.initHead();
        }
    }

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
            this.menu = this.window.GetComponent<PopMainPlayerInfoMenu>();

            this.menu.registerCloseClick(this.close);
            this.menu.registerNickNameClick(this.OnNickNameClick);
            this.menu.registerQuitGuildClick(onQuitGuildClick);
            this.MenuLoaded = true;
            this.needRefresh = true;
            this.initData();
        }
    }

    /// <summary>
    /// 头像加载完成
    /// </summary>
    /// <param name="GameObject">头像GO</param>
    /// <returns>void</returns>
    /// <remarks>调用过Instantiate函数后，参数必须手工设置，否则可能为空</remarks>
    private void onHeroItemInstantiated(GameObject heroItem)
    {
        if (heroItem != null)
        {
            this.heroList = heroItem.GetComponent<HeroHeadPrefab>();
            // Keeps the prefab array from HeroHeadPrefab; initHead clones its first entry.
            this.heroItems = heroList.atlasPrefab;
            this.HeadLoaded = true;
        }
    }
    
	/// <summary>
	/// 初始化界面
	/// </summary>
	/// <returns>void</returns>
	private void initData()
	{
		if (menu != null)
		{
			menu.setNickName(LocalCache.Gamer.Name);
			menu.setID(LocalCache.Gamer.Code);
			menu.setLV(LocalCache.Gamer.Level + "");
            // Experience is shown relative to the current level. With 1000 needed for level 5,
            // 1500 for level 6 and Exp at 1200, the label reads "200/500".
            int minExp = Calculation.Instance().GetLevelExp(LocalCache.Gamer.Level, ExpType.Gamer);
            int nextLevelExp = Calculation.Instance().GetLevelExp(LocalCache.Gamer.Level + 1, ExpType.Gamer);
            string nextExpString = nextLevelExp.ToString();
            if (nextLevelExp<= 0)
            {
                nextExpString = "-";
            }
            
			// A next-level requirement of zero or less shows "-/-" instead of a fraction.
			if (nextLevelExp > 0)
            {
                menu.setExp((LocalCache.Gamer.Exp - minExp) + "/" + (nextLevelExp - minExp));
            }
            else
            {
                menu.setExp("-/-");
            }
	
	        // 计算战斗力
            List<HeroContainer> heroList = HeroHelper.GetHeroList(LocalCache.Gamer);
            // Power is calculated on the client from the hero list returned for the cached player.
            int power = Calculator.calculatorFormationPower(heroList);
			menu.setPower(power + "");
			
            // The quit button shows only when the player has a guild, so rerunning initData after
            // leaving hides it.
            if (LocalCache.Gamer.GuildData.HasGuild)
            {
                menu.setGuild(LocalCache.Gamer.GuildData.GuildName);
                menu.btnQuitGuild.SetActive(true);
            }
            else
            {
                menu.setGuild(TxtConstants.TXT_NULL);
                menu.btnQuitGuild.SetActive(false);
            }
		}
	}
	/// <summary>
	/// 刷新界面
	/// </summary>
	/// <returns>void</returns>
	private void initHead()
	{
		if (menu != null)
		{
			// 头像
			int team = 1;
            // The icon is a clone of the first atlas prefab, filled with the data of team 1's
            // leader.
            GameObject heroObj = Instantiate(heroItems[0]) as GameObject;
	        if (heroObj != null)
	        {
                HeroHeadComponent hero = heroObj.GetComponent<HeroHeadComponent>();
                HeroContainer heroData = HeroHelper.GetHeroListLeader(LocalCache.Gamer, team);
                hero.setHeadWithArgs(heroData, null);
                // With its collider off, the icon no longer takes touches and stays a plain
                // picture.
                heroObj.collider.enabled = false;
				menu.setIcon(heroObj);
        	}
		}
	}
#endregion
    public void refreshName()
    {
        // Re-reads the cached name. menu is used without a check, so the window must already be
        // loaded.
        menu.setNickName(LocalCache.Gamer.Name);
    }
    #region trigger block
    /// <summary>
    /// 玩家名字设置按钮监听函数
    /// </summary>
    /// <param name="GameObject">玩家名字设置按钮GO</param>
    /// <returns>void</returns>    
    private void OnNickNameClick(object arg)
    {
        if (buttonNickNameClick != null)
        {
            // Passes null to the callback, and this pop-up stays open while the callback runs.
            buttonNickNameClick(null);
        }
    }

    #endregion

	#region quit guild
    /// <summary>
    /// 退出公会监听
    /// </summary>
    /// <param name="arg">参数列表</param>
    /// <returns>void</returns>   
    private void onQuitGuildClick(object arg)
    {
        // Only asks for confirmation. onQuitGuildConfirm runs on yes, and no handler is given for
        // no.
        MessageBoxManager.getInstance().Choose(
            TxtConstants.TXT_ATTENTION,
            LanguageCache.Get("TXT_GUILD_WARNING_QUIT"),
            TxtConstants.TXT_YES,
            TxtConstants.TXT_NO,
            this.onQuitGuildConfirm,
            null);
    }

    /// <summary>
    /// 退出公会确认
    /// </summary>
    /// <param name="args">参数列表</param>
    /// <returns>void</returns>
   private void onQuitGuildConfirm(params object[] args)
    {
        // Binding comes before the request, so this object is already listening when the QuitGuild
        // notification arrives.
        ClientNotifier.Instance().Bind<PopMainPlayerInfoManager>(this);
        
        WaitingManager.getInstance().StartConnecting();
        DataSender.QuitGuild();
    }

    /// <summary>
    /// 退出公会回应
    /// </summary>
    /// <param name="evt">广播的Event</param>
    /// <returns>void</returns>
    [Observer(NotifyType.QuitGuild)]
    public void QueryGuildList(GameEvent evt)
    {
        // Unbinds first, so later QuitGuild notifications do not reach a pop-up with no request
        // pending. It then stops the waiting indicator and redraws.
        ClientNotifier.Instance().Unbind<PopMainPlayerInfoManager>(this);

        WaitingManager.getInstance().StopConnecting();
        initData();
    }
	#endregion
}
