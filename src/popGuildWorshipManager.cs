/*
 * Shows the guild like-reward popup. It finds the current player in the cached guild member list
 * to show today's like count and the money waiting to be collected. Pressing Get sends a collect
 * request to the server. The reply unbinds the observer, closes this popup and opens a reward box
 * showing the money received.
 */
using UnityEngine;
using view.ui;
using COTK;
using COTK.Controllers;
using model;
using System;
using System.Collections.Generic;
using CYMEZO.Game;
using ui;

public class PopGuildWorshipManager : PopManager {

    protected const string UI_PREFAB = "PopGuildWorshipMenu";

    protected PopGuildWorshipMenu menu;
    protected GameObject window;
    protected bool needRefresh = false;
    protected bool MenuLoaded = false;

    public override void destory(object arg)
    {
        ClientNotifier.Instance().Unbind<PopGuildWorshipManager>(this);
        if (menu != null)
        {
            menu.close();
        }
        UnityEngine.Object.Destroy(this.gameObject);
    }

    public override void open(object arg)
    {        
        string[] prefab ={ UI_PREFAB };
        OnInstantiateOver[] func ={ onInstantiated };
        UIManager.getInstance().openUI(prefab, onOpenCompleted, func, anchor, true);
    }

    private void onOpenCompleted(GameObject go)
    {
    }

    private void onInstantiated(GameObject window)
    {
        this.window = window;
        if (this.window != null)
        {
            menu = this.window.GetComponent<PopGuildWorshipMenu>();
            menu.registCloseClick(this.onBackClick);
            menu.registGetClick(this.onGetClick);
            MenuLoaded = true;
            needRefresh = true;
            initData();
        }
    }

    private void initData()
    {
        if (menu!=null)
        {
            // Looks up the player in the cached guild member list by GamerID. If the player is not
            // found, the popup shows an empty count, "0" and no Get button.
            GuildGamer gg = LocalCache.Gamer.Guild.GamerList.Find((g)=> { return g.GamerID == LocalCache.Gamer.GamerID ; });
            if(gg==null)
            {
                menu.setWorshipTime("");
                menu.setGetRes("0");
                menu.btnGet.SetActive(false);            
            }
            else
            {
                menu.setWorshipTime(gg.DailyBeLikeTimes+"");
                menu.setGetRes(LocalCache.Gamer.GuildData.TotalMoney+"");
                // The Get button appears only for a positive total; a total of 0 or less hides it.
                if(LocalCache.Gamer.GuildData.TotalMoney>0)
                {
                    menu.btnGet.SetActive(true);                
                }
                else
                {
                    menu.btnGet.SetActive(false);
                }
            }
        }
    }

    private void onBackClick(object arg)
    {
        close(null);
    }

    private void onGetClick(object arg)
    {
        // Binds before sending so that the GetLikeReward observer receives the reply.
        ClientNotifier.Instance().Bind<PopGuildWorshipManager>(this);
        WaitingManager.getInstance().StartConnecting();
        DataSender.GetLikeReward();        
    }

    [Observer(NotifyType.GetLikeReward)]
    public void GetLikeReward(GameEvent evt)
    {
        ClientNotifier.Instance().Unbind<PopGuildWorshipManager>(this);
        WaitingManager.getInstance().StopConnecting();

        // The reply's first argument is the money amount. It is shown as a single Money GameValue
        // with an empty item reward list.
        int value = (int)evt.getArgs()[0];
        GameValue gv=new GameValue();
        gv.Type=GameValueType.Money;
        gv.Value=value;

        List<GameValue> gameValueList = new List<GameValue>();
        gameValueList.Add(gv);
        List<ItemReward> itemRewardList = new List<ItemReward>();

        // Reward box arguments, in order: game values, item rewards, null and 0.
        List<object> param = new List<object>();
        param.Add(gameValueList);
        param.Add(itemRewardList);
        param.Add(null);
        param.Add(0);
        // Closes this popup before opening the reward box, so the two are not shown together.
        close(null);
        MainUIManager.getInstence().createPopWindows("prefabs/menucontrol/rewardBoxControl", param, true, false);        
    }

}
