/*
 * Persistent MonoBehaviour that wires the network client into the Unity frame loop. Start fills
 * the GameClient route table that maps each GameLogType to a dispatcher method, binds this object
 * to ClientNotifier, and then initializes the client with an empty parameter set. Each frame,
 * Update has GameClient process messages and, when a logged-in session times out while a
 * connection is pending, offers a reconnect dialog. Reconnect counts attempts and hands over to
 * Relogin from the fifth on; Relogin sets VarHolder.Relogin and offers an SDK logout. Quitting
 * logs statistics out and disconnects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DrasaNia.Framework;
using CYMEZO.Game;
using CYMEZO.Client;
using chameleon;
using model;
using System.IO;
using COTK;
using COTK.Controllers;
using COTK.Game;
using ObjectSet = System.Collections.Generic.Dictionary<string, string>;


public class ClientModule : MonoBehaviour {
    private void Awake()
    {
        // Keeps this object, and with it message processing and the reconnect handlers, alive
        // across scene loads.
        DontDestroyOnLoad(transform.gameObject);
    }

    // Use this for initialization
    void Start () {
        // Routes are registered before the client is initialized, so handlers are already in place
        // when Update starts processing messages.
        InitializeDispatcherRouteTable();
        // This instance carries the Observer-marked Reconnect, Reconnected and Relogin methods
        // that ClientNotifier is bound to.
        ClientNotifier.Instance().Bind(this);
        // Initialization is given an empty dictionary; no connection parameters are passed from
        // here.
        ObjectSet sendingParam = new ObjectSet();
        GameClient.Instance().Initialize(sendingParam);
   } 

    void Update()
    {
        // The Escape (Android back) key tears down the Chameleon SDK, and the rest of Update still
        // runs in the same frame.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Debug.Log("escape pressed...");
            ChameleonSDK.destroy();
        }

        try
        {
            GameClient client = GameClient.Instance();
            // Message handling runs on Unity's main thread once per frame, through the handlers
            // registered in InitializeDispatcherRouteTable.
            client.ProcessMessage();
            // All four conditions must hold: the client reports a timeout, a gamer is logged in,
            // no relogin is under way, and WaitingManager shows a pending connection.
            if (client.HasTimeout && LocalCache.Gamer != null && !VarHolder.Relogin && WaitingManager.IsConnecting)
            {
                // The waiting indicator is stopped and the timeout time refreshed before the
                // dialog opens; the timeout time is refreshed again when the player accepts.
                client.IsReconnecting = true;
                WaitingManager.getInstance().StopConnecting();
                client.RefreshTimeoutTime();
                client.ShowReconnectingDialog = true;
                // Only the Yes choice has a callback; it clears the dialog flag and calls
                // Reconnect(null), which counts one attempt. No passes null, so the dialog just
                // closes.
                MessageBoxManager.getInstance().Choose(TxtConstants.TXT_ATTENTION, TxtConstants.TXT_CONNECTTIMEOUT, TxtConstants.TXT_YES, TxtConstants.TXT_NO,
                                                       (object[] data) =>
                                                       {
                                                           client.ShowReconnectingDialog = false;
                                                           client.RefreshTimeoutTime();
                                                           Reconnect(null);
                                                       }, null);

            }
        }
        catch (Exception e)
        {
            // Any exception from message processing or the timeout check is logged here instead of
            // leaving Update.
            Debug.LogException(e);
        }
    }

    /// <summary>
    /// Pausing reports onPause to DCAgent and restores the signal state through AppDelegate.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
            DCAgent.onPause();
        AppDelegate.RestoreSignal();
    }

    /// <summary>
    /// Gaining focus reports onResume to DCAgent and also restores the signal state.
    /// </summary>
    void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus)
            DCAgent.onResume();
        AppDelegate.RestoreSignal();
    }

    void OnApplicationQuit()
    {
        // Statistics are logged out before the client disconnects.
        StatisticTools.Logout();
        GameClient.Instance().Disconnect();
    }

    [Observer(NotifyType.Reconnecting)]
        public void Reconnect(GameEvent evt)
    {
        WaitingManager.getInstance().StartConnecting();
        // The counter goes up before the check. If it was 3 it becomes 4 and 4 < 5 reconnects; if
        // it was 4 it becomes 5 and the call goes to Relogin. So attempts 1 to 4 reconnect, and
        // this class never resets the counter.
        GameClient.Instance().ReconnectTimes++;
        Debug.LogError(string.Format("Reconnect {0} Time", GameClient.Instance().ReconnectTimes));
        if (GameClient.Instance().ReconnectTimes < 5)
        {
            // The waiting indicator started above stays on until Reconnected or Relogin stops it.
            DataSender.Reconnect(false);
        }
        else
        {
            Relogin(null);
        }
    }

    [Observer(NotifyType.Reconneted)]
        public void Reconnected(GameEvent evt)
    {
        Debug.Log("Reconnected");
        WaitingManager.getInstance().StopConnecting();
    }

    [Observer(NotifyType.Relogin)]
    public void Relogin(GameEvent evt)
    {
        WaitingManager.getInstance().StopConnecting();
        // Setting this flag stops Update from showing the timeout reconnect dialog again for the
        // rest of the session.
        VarHolder.Relogin = true;
        // Yes runs backToHome, which logs out through the SDK; No has no callback.
        MessageBoxManager.getInstance().Choose(TxtConstants.TXT_ATTENTION, TxtConstants.TXT_RELOGIN, TxtConstants.TXT_YES, TxtConstants.TXT_NO, backToHome);
    }

    /// <summary>
    /// The arguments from the message box are ignored.
    /// </summary>
    void backToHome(object[] args)
    {
        COTK.Plugin.SDK.Logout();
    }

    /// <summary>
    /// Each line maps one server message type to the static dispatcher method that handles it.
    /// Several types share a handler: DepositGain and DepositPay both go to DepositChange, and
    /// SetChargeAPI and GamerGetOnlineReward both go to GetOnlineReward.
    /// </summary>
    private void InitializeDispatcherRouteTable()
    {
			this.RenewRoute(GameLogType.Fail, CoreDispatcher.Error);
			this.RenewRoute(GameLogType.InvalidAuthority, CoreDispatcher.InvalidPassport);
			this.RenewRoute(GameLogType.Create, CoreDispatcher.Create);
			this.RenewRoute(GameLogType.LoginResult, CoreDispatcher.Login);
			this.RenewRoute(GameLogType.Relogin, CoreDispatcher.Relogin);
			this.RenewRoute(GameLogType.SetConnectionInfo, CoreDispatcher.SetReconnectKey);
			this.RenewRoute(GameLogType.Logout, CoreDispatcher.Logout);

			this.RenewRoute(GameLogType.SetChargeAPI, GamerDispatcher.GetOnlineReward);
			this.RenewRoute(GameLogType.GamerInfoQuery, GamerDispatcher.QueryGamerInfo);
            this.RenewRoute(GameLogType.GamerGainExp, GamerDispatcher.GainExp);
            this.RenewRoute(GameLogType.GamerGainVIPExp, GamerDispatcher.GainVIPExp);
            this.RenewRoute(GameLogType.GamerChangeEnergy, GamerDispatcher.ChangeEnergy);
			this.RenewRoute(GameLogType.DepositGain, GamerDispatcher.DepositChange);
			this.RenewRoute(GameLogType.DepositPay, GamerDispatcher.DepositChange);
			this.RenewRoute(GameLogType.ObjectiveRenew, GamerDispatcher.ObjectiveRenew);
			this.RenewRoute(GameLogType.GamerBuyMoney, GamerDispatcher.BuyMoney);
			this.RenewRoute(GameLogType.GamerBuyEnergy, GamerDispatcher.BuyEnergy);
			this.RenewRoute(GameLogType.GamerDailyRenew, GamerDispatcher.DailyRenew);
            this.RenewRoute(GameLogType.GamerEnergyRestore, GamerDispatcher.RestoreEnergy);
            this.RenewRoute(GameLogType.GamerSign, GamerDispatcher.Sign);
            this.RenewRoute(GameLogType.GamerGetOnlineReward, GamerDispatcher.GetOnlineReward);
			this.RenewRoute(GameLogType.GamerBuyMonthVIP, GamerDispatcher.BuyMonthVIP);
			this.RenewRoute(GameLogType.GamerChargedRMB, GamerDispatcher.BuyRMB);
			this.RenewRoute(GameLogType.GamerExchangedCDKey, GamerDispatcher.ExchangedCDKey);
			this.RenewRoute(GameLogType.GamerChangeName, GamerDispatcher.ChangeName);
			this.RenewRoute(GameLogType.ChatAnnouncementQuery, ChatDispatcher.QueryAnnouncementList);
			this.RenewRoute(GameLogType.ChatAnnouncement, ChatDispatcher.Announcement);
            // GameLogType.ChatMessage is registered here and again further down with
            // ChatDispatcher.ReceiveMessage; which handler ends up used depends on how
            // GameClient.RenewRoute treats a repeated type.
            this.RenewRoute(GameLogType.ChatMessage, ChatDispatcher.Chat);
			
			this.RenewRoute(GameLogType.BattleResult, BattleDispatcher.BattleResult);
			
			this.RenewRoute(GameLogType.HeroWikiQuery, HeroDispatcher.QueryHeroWikiList);
			this.RenewRoute(GameLogType.HeroAdd, HeroDispatcher.AddHero);
			this.RenewRoute(GameLogType.HeroMerge, HeroDispatcher.Merge);
			this.RenewRoute(GameLogType.HeroSell, HeroDispatcher.Sell);
			this.RenewRoute(GameLogType.HeroEvolve, HeroDispatcher.Evolve);
			this.RenewRoute(GameLogType.HeroUpgradeRank, HeroDispatcher.UpgradeRank);
			this.RenewRoute(GameLogType.HeroBuyCapacity, HeroDispatcher.BuyHeroSlot);
			this.RenewRoute(GameLogType.HeroForge, HeroDispatcher.Forge);
			this.RenewRoute(GameLogType.HeroPowerUp, HeroDispatcher.PowerUp);
			this.RenewRoute(GameLogType.HeroUpgradeSkill, HeroDispatcher.UpgradeSkill);

			this.RenewRoute(GameLogType.FormationRenew, FormationDispatcher.RenewFormation);

			this.RenewRoute(GameLogType.ItemEquip, ItemDispatcher.EquipItem);
			this.RenewRoute(GameLogType.ItemSell, ItemDispatcher.SellItem);
			this.RenewRoute(GameLogType.ItemForge, ItemDispatcher.ForgeItem);
			
			this.RenewRoute(GameLogType.QuestAccept, QuestDispatcher.AcceptQuest);
			this.RenewRoute(GameLogType.QuestComplete, QuestDispatcher.CompleteQuest);
			
			this.RenewRoute(GameLogType.CampaignEnter, CampaignDispatcher.EnterCampaign);
			this.RenewRoute(GameLogType.CampaignAuto, CampaignDispatcher.AutoCampaign);
            this.RenewRoute(GameLogType.CampaignRenewHistory, CampaignDispatcher.RenewCampaignHistory);
			this.RenewRoute(GameLogType.CampaignQueryEntryList, CampaignDispatcher.QueryCampaignEntryList);
			
			this.RenewRoute(GameLogType.MailListQuery, MailDispatcher.QueryMailList);
			this.RenewRoute(GameLogType.MailListAdd, MailDispatcher.AddMailList);
			this.RenewRoute(GameLogType.MailListDelete, MailDispatcher.DeleteMail);
			this.RenewRoute(GameLogType.MailAdd, MailDispatcher.AddMail);
			this.RenewRoute(GameLogType.MailRead, MailDispatcher.ReadMail);
			this.RenewRoute(GameLogType.MailGetReward, MailDispatcher.GetMailReward);
			
			this.RenewRoute(GameLogType.ShopQuery, ShopDispatcher.QueryShop);
			this.RenewRoute(GameLogType.ShopBuyItem, ShopDispatcher.BuyItem);
			this.RenewRoute(GameLogType.ShopRefresh, ShopDispatcher.Refresh);
			
			this.RenewRoute(GameLogType.GachaQuery, GachaDispatcher.QueryGacha);
			this.RenewRoute(GameLogType.GachaBuy, GachaDispatcher.BuyGacha);

			this.RenewRoute(GameLogType.ArenaQuery, ArenaDispatcher.QueryArena);
			this.RenewRoute(GameLogType.ArenaNew, ArenaDispatcher.StartArena);
			this.RenewRoute(GameLogType.ArenaRefreshOpponent, ArenaDispatcher.RefreshOpponentList);
			this.RenewRoute(GameLogType.ArenaChallenge, ArenaDispatcher.Challenge);
            this.RenewRoute(GameLogType.ArenaFinishChallenge, ArenaDispatcher.FinishChallenge);
			this.RenewRoute(GameLogType.ArenaBeChallenged, ArenaDispatcher.BeChallenged);
			this.RenewRoute(GameLogType.ArenaCleanCooldown, ArenaDispatcher.CleanCooldown);
			this.RenewRoute(GameLogType.ArenaFinish, ArenaDispatcher.FinishArena);
			this.RenewRoute(GameLogType.ArenaQueryRank, ArenaDispatcher.QueryArenaRank);
			
			this.RenewRoute(GameLogType.LegendCampaignEnter, LegendDispatcher.EnterLegendCampaign);
			this.RenewRoute(GameLogType.LegendCampaignFinish, LegendDispatcher.FinishLegendCampaign);
			this.RenewRoute(GameLogType.LegendCampaignChestOpen, LegendDispatcher.OpenLegendCampaignChest);
			this.RenewRoute(GameLogType.LegendChestOpen, LegendDispatcher.OpenLegendChest);
			this.RenewRoute(GameLogType.LegendReset, LegendDispatcher.ResetLegend);
            this.RenewRoute(GameLogType.LegendAuto, LegendDispatcher.AutoLegend);

			// Level and strength rankings are registered here; the charge and consume rankings are
			// registered separately further down.
			this.RenewRoute(GameLogType.LadderQuery_Level, LadderDispatcher.QueryLadder_Level);
			this.RenewRoute(GameLogType.LadderQuery_Strength, LadderDispatcher.QueryLadder_Strength);
			
			this.RenewRoute(GameLogType.SpecialActivityListQuery, SpecialActivityDispatcher.QuerySpecialActivityList);
			this.RenewRoute(GameLogType.SpecialActivityQueryDailyGacha, SpecialActivityDispatcher.QueryDailyGacha);
			this.RenewRoute(GameLogType.SpecialActivityDailyGacha, SpecialActivityDispatcher.DailyGacha);
			this.RenewRoute(GameLogType.SpecialActivityQuery, SpecialActivityDispatcher.QuerySpecialActivity);
			
			// Payment creation and completion messages go to the SDK dispatcher rather than
			// GamerDispatcher.
			this.RenewRoute(GameLogType.PaymentCreated, SDKDispatcher.CreatePayment);
			this.RenewRoute(GameLogType.PaymentDone, SDKDispatcher.FinishPayment);

			this.RenewRoute(GameLogType.RewardGet, GamerDispatcher.GetReward);
			this.RenewRoute(GameLogType.RewardAdd, GamerDispatcher.AddReward);
			this.RenewRoute(GameLogType.RewardHistoryAdd, GamerDispatcher.AddRewardHistory);
			this.RenewRoute(GameLogType.RewardRemove, GamerDispatcher.RewardRemoveDone);
			// PassportInfo goes to GamerDispatcher.SetSDKInfo alongside the reward routes.
			this.RenewRoute(GameLogType.PassportInfo, GamerDispatcher.SetSDKInfo);
            
            this.RenewRoute(GameLogType.LadderQuery_ChargeRMB, LadderDispatcher.QueryLadder_Charge);
            this.RenewRoute(GameLogType.LadderQuery_ConsumeRMB, LadderDispatcher.QueryLadder_Consume);

            this.RenewRoute(GameLogType.TowerEnter, TowerDispatcher.EnterTower);
            this.RenewRoute(GameLogType.TowerBattleEnter, TowerDispatcher.EnterTowerBattle);
            this.RenewRoute(GameLogType.TowerChestOpen, TowerDispatcher.OpenTowerChest);
            this.RenewRoute(GameLogType.TowerReset, TowerDispatcher.ResetTower);
            this.RenewRoute(GameLogType.TowerFinish, TowerDispatcher.FinishTowerBattle);
            
            this.RenewRoute(GameLogType.ChatMessageQuery,ChatDispatcher.QueryMessageList);
			this.RenewRoute(GameLogType.ChatWhisperQuery,ChatDispatcher.QueryWhisperList);
            this.RenewRoute(GameLogType.ChatWhisper,ChatDispatcher.ChatToFriend);
			// Second registration of GameLogType.ChatMessage, following the one with
			// ChatDispatcher.Chat above.
			this.RenewRoute(GameLogType.ChatMessage,ChatDispatcher.ReceiveMessage);
			this.RenewRoute(GameLogType.DailyChatTimesUpdate,ChatDispatcher.DailyChatTimesUpdate);
			
			this.RenewRoute(GameLogType.SocialBlackListQuery,SocialDispatcher.QueryBlackList);
			this.RenewRoute(GameLogType.SocialBlackListChange,SocialDispatcher.ChangeBlackList);

            this.RenewRoute(GameLogType.RecipeMerge,RecipeDispatcher.Merge);

            #region 公会相关
            // GamerQueryRoles is handled by GamerDispatcher but is registered inside the guild
            // group.
            this.RenewRoute(GameLogType.GamerQueryRoles, GamerDispatcher.GetGamerRoles);

            this.RenewRoute(GameLogType.GuildCreate, GuildDispatcher.GuildCreate);
            this.RenewRoute(GameLogType.GuildJoinRequest, GuildDispatcher.GuildJoinRequest);
            this.RenewRoute(GameLogType.QuitGuild, GuildDispatcher.QuitGuild);
            this.RenewRoute(GameLogType.QueryGuildList, GuildDispatcher.QueryGuildList);
            this.RenewRoute(GameLogType.LikeGuildGamer, GuildDispatcher.LikeGuildGamer);
            this.RenewRoute(GameLogType.GetLikeReward, GuildDispatcher.GetLikeReward);

            this.RenewRoute(GameLogType.ApprovalJoinGuild, GuildDispatcher.ApprovalJoinGuild);
            this.RenewRoute(GameLogType.ChangeAnnouncement, GuildDispatcher.ChangeAnnouncement);
            this.RenewRoute(GameLogType.QueryGuild, GuildDispatcher.QueryGuild);
            this.RenewRoute(GameLogType.Dissolve, GuildDispatcher.Dissolve);
            this.RenewRoute(GameLogType.QueryApplyList, GuildDispatcher.QueryApplyList);
            this.RenewRoute(GameLogType.Kick, GuildDispatcher.Kick);
            this.RenewRoute(GameLogType.ChangeTitle, GuildDispatcher.ChangeTitle);
            this.RenewRoute(GameLogType.ChangeGuildIcon, GuildDispatcher.ChangeGuildIcon);

            this.RenewRoute(GameLogType.TransferLeader, GuildDispatcher.TransferLeader);
            this.RenewRoute(GameLogType.UpdateGamerGuildData, GuildDispatcher.UpdateGuildGamerData);
            this.RenewRoute(GameLogType.UpdateGuildGamer, GuildDispatcher.UpdateGuildGamer);
            this.RenewRoute(GameLogType.RefuseApply, GuildDispatcher.RefuseApply);
            
            // Guild boss messages have their own dispatcher, separate from the guild membership
            // routes above.
            this.RenewRoute(GameLogType.GuildBossQuery, GuildBossDispatcher.QueryBossList);
            this.RenewRoute(GameLogType.GuildBossRewardListQuery, GuildBossDispatcher.QueryBossRewardList);
            this.RenewRoute(GameLogType.GuildBossAssistListQuery, GuildBossDispatcher.QueryBossAssistList);
            this.RenewRoute(GameLogType.GuildBossDamageListQuery, GuildBossDispatcher.QueryDamageRankList);
            this.RenewRoute(GameLogType.GuildBossStart, GuildBossDispatcher.StartGuildBoss);
            this.RenewRoute(GameLogType.GuildBossCleanCooldown, GuildBossDispatcher.CleanCooldown);
            this.RenewRoute(GameLogType.GetBossReward, GuildBossDispatcher.GetBossReward);
            this.RenewRoute(GameLogType.EnterGuildBossBattle, GuildBossDispatcher.EnterBattle);
            this.RenewRoute(GameLogType.GuildBossCheer, GuildBossDispatcher.Cheer);
            #endregion

        }

        /// <summary>
        /// Passes the enum's integer value to the GameClient singleton, so each route is identified
        /// by that number.
        /// </summary>
        private void RenewRoute(GameLogType logType, Action<Message> action)
        {
            GameClient.Instance().RenewRoute((int)logType, action);
        }
}
