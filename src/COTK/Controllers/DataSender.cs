/*
 * Static front for every request the client sends to the game server. Each method maps one player
 * action to a ServiceID and passes its arguments, in the order the service expects, to
 * ClientHelper. Login and register methods first open a connection through GameClient.Connect and
 * send their unauthenticated request from the callback. A few queries ask refreshTimeConfig
 * whether data is stale and otherwise fire a local ClientNotifier event instead. Formation saves
 * and battle results are serialized into byte payloads and sent with SendRequestData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using COTK.Helpers;
using UnityEngine;
using CYMEZO.Client;
using CYMEZO.Game;
using DrasaNia.Config.Network;
using DrasaNia.Framework;
using chameleon;
using model;
using model.hero;
using utils;
using GameManager = model.GameManager;

namespace COTK.Controllers
{
    /// <summary>
    /// Holds no state; every call reads LocalCache, GameManager or the SDK at the moment it is
    /// made.
    /// </summary>
    public static class DataSender
    {
        #region Login related
        public static void Create(string username, string password, string gamerName)
        {
            // Goes out on the unauthenticated path like the login calls, but unlike them it opens
            // no connection itself.
            ClientHelper.SendRequestNoAuth((int)ServiceID.NonAuth_CreateGamer, false, username, password, gamerName);
        }

        public static void Login(string ip, int port, string username, string password = "", string sdk = "", string validateCode = "")
        {
            var clt = GameClient.Instance();
            // The login request is wrapped in a callback, so it is only sent once Connect hands
            // control to it.
            Action loginAction = () =>
            {
                // The match is exact and case-sensitive: "XY" picks the XY service but "xy", an
                // empty string or any unknown name falls to plain NonAuth_LoginGame.
                switch (sdk)
                {
                    case "kuaiyong":
                        ClientHelper.SendRequestNoAuth((int)ServiceID.NonAuth_LoginGameSdk, false, username, password, validateCode);
                        break;
                    case "i4":
                        ClientHelper.SendRequestNoAuth((int)ServiceID.NonAuth_LoginGameSdkI4, false, username, password, validateCode);
                        break;
                    case "itools":
                        ClientHelper.SendRequestNoAuth((int)ServiceID.NonAuth_LoginGameSdkItools, false, username, password, validateCode);
                        break;
                    case "baidu":
                        ClientHelper.SendRequestNoAuth((int)ServiceID.NonAuth_LoginGameSdkBaidu, false, username, password, validateCode);
                        break;
                    case "haima":
                        ClientHelper.SendRequestNoAuth((int)ServiceID.NonAuth_LoginGameSdkHaiMa, false, username, password, validateCode);
                        break;
                    case "tongbu":
                        ClientHelper.SendRequestNoAuth((int)ServiceID.NonAuth_LoginGameSdkTongBu, false, username, password, validateCode);
                        break;
                    case "pp":
                        ClientHelper.SendRequestNoAuth((int)ServiceID.NonAuth_LoginGameSdkPP, false, username, password, validateCode);
                        break;
                    case "XY":
                        ClientHelper.SendRequestNoAuth((int)ServiceID.NonAuth_LoginGameSdkXY, false, username, password, validateCode);
                        break;
                    case "IOS":
                        ClientHelper.SendRequestNoAuth((int)ServiceID.NonAuth_LoginGameSdkIOS, false, username, password, validateCode);
                        break;
                    case "Chameleon":
                        ClientHelper.SendRequestNoAuth((int)ServiceID.NonAuth_LoginGameSdkChameleon, false, username, password, validateCode);
                        break;
                    default:
                        ClientHelper.SendRequestNoAuth((int)ServiceID.NonAuth_LoginGame, false, username, password, validateCode);
                        break;
                }
            };
            clt.Connect(ip, port, false, loginAction);
        }

        public static void Login(string ip, int port, string username, Guid gamerID, string password = "")
        {
            var clt = GameClient.Instance();

            Action loginAction = () =>
            {
                // Continues a known gamer by GUID; note that password is sent before gamerID
                // although the parameters list them the other way round.
                ClientHelper.SendRequestNoAuth((int)ServiceID.NonAuth_LoginGameContinue, false, username, password, gamerID);
            };
            clt.Connect(ip, port, false, loginAction);
        }

        public static void Reconnect(bool requireMsg = false)
        {
            var clt = GameClient.Instance();

            // Only exceptions thrown while Connect itself runs are caught here; they are logged
            // and never reach the caller.
            try
            {
                Action reconnectAction = () =>
                {
                    // Sent on the non-reliable path, with requireMsg passed through as the only
                    // argument.
                    ClientHelper.SendNoneReliableRequest((int)ServiceID.ReconnectGame, requireMsg);
                };
                // Reuses the address and port stored on the client from the last connection, so a
                // prior Login or Register must have connected.
                clt.Connect(clt.ServerIP, clt.ServerPort, false, reconnectAction);
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
            }
            finally
            {

            }
        }

        public static void Logout()
        {
            // Goes on the authenticated path and opens or closes no connection itself.
            ClientHelper.SendRequest((int)ServiceID.LogoutGame);
        }
        #endregion

        #region Gamer related
        //VIP相关

        /// <summary>
        /// 体力购买相关
        /// </summary>
        public static void BuyEnergy()
        {
            // Carries only the service ID; no amount or price is sent from the client.
            ClientHelper.SendRequest((int)ServiceID.BuyEnergy);
        }

		public static void ChangeName(string newName)
		{
			// The new name is sent as typed, with no length or character check on the client.
			ClientHelper.SendRequest ((int)ServiceID.ChangeName, newName);
		}


        /// <summary>
        /// 签到相关
        /// </summary>
        public static void Sign()
        {
            // Sends only the service ID, like the other argument-free gamer requests in this
            // region.
            ClientHelper.SendRequest((int)ServiceID.Sign);
        }

        /// <summary>
        /// 买月卡
        /// </summary>
        public static void BuyMonthVIP()
        {
            // Argument-free, like BuyEnergy and BuyMoney.
            ClientHelper.SendRequest((int)ServiceID.BuyMonthVIP);
        }

        /// <summary>
        /// 购买点金
        /// </summary>
        public static void BuyMoney()
        {
            // Differs from BuyMoneySerial only in the ServiceID used.
            ClientHelper.SendRequest((int)ServiceID.BuyMoney);
        }

        /// <summary>
        /// 获取一键领取体力奖励
        /// </summary>
        /// <param name="rewardID"></param>
        public static void GetOnlineReward(int rewardID)
        {
            // The reward ID is forwarded unchanged; the client does not check whether it can be
            // claimed.
            ClientHelper.SendRequest((int)ServiceID.GetOnlineReward, rewardID);
        }


        /// <summary>
        /// 兑换码奖励
        /// </summary>
        /// <param name="code"></param>
        public static void GetExchangeReward(string code)
        {
            // The code string is passed as entered.
            ClientHelper.SendRequest((int)ServiceID.GetExchangeReward, code);
        }

        /// <summary>
        /// 领取成就奖励
        /// </summary>
        /// <param name="rewardID"></param>
        public static void GetReward(int rewardID)
        {
            // Despite the generic method name, this always targets the achievement reward service.
            ClientHelper.SendRequest((int)ServiceID.GetAchievementReward, rewardID);
        }

        /// <summary>
        /// 更新角色面板数据
        /// </summary>
        public static void RefreshGamerInfo()
        {
            // Asks the server for fresh gamer data; the reply arrives through the client's normal
            // response handling, not as a return value.
            ClientHelper.SendRequest((int)ServiceID.RefreshGamerInfo);
        }

        /// <summary>
        /// 购买点金(序列号购买)
        /// </summary>
        public static void BuyMoneySerial()
        {
            // Same shape as BuyMoney but a separate ServiceID.
            ClientHelper.SendRequest((int)ServiceID.BuyMoneySerial);
        }
        #endregion

        #region Campaign related
        /// <summary>
        /// 请求进入战斗
        /// </summary>
        /// <param name="campaignID"></param>
        public static void EnterCampaign(int campaignID, int formationGroup)
        {
            // Argument order is campaign ID, then formation group.
            ClientHelper.SendRequest((int)ServiceID.EnterCampaign, campaignID, formationGroup);
        }

        /// <summary>
        /// 请求扫荡
        /// </summary>
        public static void BattleRush(CampaignHistory campaign, int times)
        {
            // Only CampaignID is read from the history record, so campaign must be non-null.
            ClientHelper.SendRequest((int)ServiceID.BattleRush, campaign.CampaignID, times);
        }

        /// <summary>
        /// 查询限时副本信息
        /// </summary>
        public static void QueryTimeLimitCampaign()
        {
            // Argument-free query.
            ClientHelper.SendRequest((int)ServiceID.QueryTimeLimitCampaign);
        }


        /// <summary>
        /// 日常副本重置
        /// </summary>
        /// <param name="campaignID"></param>
        public static void ResetCampaign(int campaignID)
        {
            // Forwards the campaign ID unchanged.
            ClientHelper.SendRequest((int)ServiceID.ResetCampaign, campaignID);
        }
        /// <summary>
        /// 通知服务器日常副本战斗结果
        /// </summary>
        /// <param name="btlResult"></param>
        public static void InformResult(BattleResult btlResult)
        {
            // The gamer ID goes in the string parameter list and the serialized BattleResult in
            // the byte list; LocalCache.Gamer must already be loaded.
            List<string> paras = new List<string>() { LocalCache.Gamer.GamerID.ToString() };
            List<byte[]> data = new List<byte[]>() { SerializationHelper.Serialize<BattleResult>(btlResult) };
            ClientHelper.SendRequestData((int)ServiceID.InformResult, paras, data);
        }
        #endregion

        #region Item realted CYMEZO.Game.Item
        public static void EquipItem(HeroContainer hero, Item item)
        {
            // Identifies the hero by its UniqueID and the item by ItemID.
            ClientHelper.SendRequest((int)ServiceID.EquipItem, hero.Hero.UniqueID, item.ItemID);
        }

        public static void SellItem(Item item, int sellNum)
        {
            // Sell and use address the item by SlotKey, while equip and forge use ItemID.
            ClientHelper.SendRequest((int)ServiceID.SellItem, item.SlotKey, sellNum);
        }

        public static void ForgeItem(Item item)
        {
            // Only the ItemID is sent; no materials are listed by the client.
            ClientHelper.SendRequest((int)ServiceID.ForgeItem, item.ItemID);
        }

        public static void UseItem(Item item, int useNumber, string targetID = "")
        {
            // Sends SlotKey, count and the target ID string in that order.
            ClientHelper.SendRequest((int)ServiceID.UseItem, item.SlotKey, useNumber, targetID);
        }
        #endregion

        #region Hero related
        /// <summary>
        /// 卖将
        /// </summary>
        /// <param name="heroSellString"></param>
        public static void SellHero(string heroSellString)
        {
            // The sell string is built by the caller and sent verbatim; it is also written to the
            // Unity log.
            ClientHelper.SendRequest((int)ServiceID.HeroSell, heroSellString);
            UnityEngine.Debug.Log("SellHero:  " + heroSellString);
        }

        /// <summary>
        /// 强化英雄
        /// </summary>
        /// <param name="heroFeedString"></param>
        /// <param name="heroUID"></param>
        public static void FeedHero(string heroFeedString, Guid heroUID)
        {
            // The hero GUID is sent before the feed string, the reverse of the parameter order.
            ClientHelper.SendRequest((int)ServiceID.HeroFeed, heroUID, heroFeedString);
            UnityEngine.Debug.Log("FeedHero:  " + heroFeedString);
            UnityEngine.Debug.Log("FeedHero:  " + heroUID.ToString());
        }

        /// <summary>
        /// Description:英雄进化
        /// </summary>
        /// <param name="heroUID">要进化的英雄的唯一ID</param>
        public static void EvoHero(Guid heroUID,bool isUsingRMB = false)
        {
            // isUsingRMB defaults to false and is sent as the second argument.
            ClientHelper.SendRequest((int)ServiceID.HeroEvo, heroUID, isUsingRMB);
            UnityEngine.Debug.Log("EvoHero: " + heroUID.ToString());
        }

        /// <summary>
        /// 购买空位奖励
        /// </summary>
        public static void BuyHeroSlot()
        {
            // Argument-free.
            ClientHelper.SendRequest((int)ServiceID.HeroBuySlot);
        }

        /// <summary>
        /// 升阶
        /// </summary>
        /// <param name="heroID"></param>
        public static void UpgradeRank(Guid heroID)
        {
            // Sends only the hero's GUID.
            ClientHelper.SendRequest((int)ServiceID.HeroRankLevelUp, heroID);
        }
        #endregion

        #region hero wiki
        public static void QueryHeroWikiList()
        {
            // Argument-free query.
            ClientHelper.SendRequest((int)ServiceID.QueryHeroWikiList);
        }

        public static void FusionHero(bool isAdvance, int starLevel, string heroFusionString)
        {
            // Arguments go out as fusion string, star level, then isAdvance, reversed from the
            // parameter list.
            ClientHelper.SendRequest((int)ServiceID.FusionHero, heroFusionString, starLevel, isAdvance);
        }

        /// <summary>
        /// 分解英雄
        /// </summary>
        /// <param name="heroFeedString"></param>
        /// <param name="heroUID"></param>
        public static void BrkHero(string heroFeedString, Guid heroUID)
        {
            // Same layout as FeedHero: GUID first, then the caller-built string, both logged.
            ClientHelper.SendRequest((int)ServiceID.HeroBreak, heroUID, heroFeedString);
            UnityEngine.Debug.Log("BrkHero:  " + heroFeedString);
            UnityEngine.Debug.Log("BrkHero:  " + heroUID.ToString());
        }
        /// <summary>
        /// 技能升级
        /// </summary>
        /// <param name="heroUID"></param>
        /// <param name="skillID"></param>
        /// <param name="heroString"></param>
        public static void UpgradeSkill(Guid heroUID, int skillID, string heroString)
        {
            // Sends hero GUID, skill ID and the caller-built hero string in that order.
            ClientHelper.SendRequest((int)ServiceID.UpgradeSkill, heroUID, skillID, heroString);
        }
        #endregion

        #region Formation　realted
        /// <summary>
        /// 阵型设置
        /// </summary>
        /// <param name="heroFormation"></param>
        public static void SaveFormation(int formationID, List<FormationHero> heroFormation, int formationGroup = 1)
        {
            // A group of -1 marks an in-battle save and selects SaveBattleFormation; any other
            // value, including the default 1, goes to SaveLegendFormation.
            bool saveInBattle = (formationGroup == -1);
            // The local cache is rebuilt before sending: the group is emptied, then every hero is
            // looked up by unique ID and placed at its line and column.
            HeroHelper.FormationRemoveAllHeroes(LocalCache.Gamer, formationGroup);

            foreach (var heroFmt in heroFormation)
            {
                HeroContainer foundHero = HeroHelper.GetHero(LocalCache.Gamer, heroFmt.HeroUniqueID);
                HeroHelper.FormationAddHero(LocalCache.Gamer, heroFmt.LineIndex, heroFmt.Column, foundHero, heroFmt.IsLeader, formationID, formationGroup);
            }

            // The group must already exist in FormationGroupList; Find returns null otherwise and
            // setting FormationID on the next line throws.
            var formationGroupInfo = LocalCache.Gamer.FormationGroupList.Find(fg => fg.Group == formationGroup);
            formationGroupInfo.FormationID = formationID;

            List<string> paras = new List<string> {
                LocalCache.Gamer.GamerID.ToString()
            };
            // The whole updated group object is serialized, so the server receives the cached
            // state just rebuilt above.
            List<byte[]> data = new List<byte[]>() { SerializationHelper.Serialize<FormationGroup>(formationGroupInfo) };

            ClientHelper.SendRequestData(saveInBattle ? (int)ServiceID.SaveBattleFormation : (int)ServiceID.SaveLegendFormation, paras, data);
        }
        #endregion

        #region Quest related
        /// <summary>
        /// 完成任务
        /// </summary>
        /// <param name="quest"></param>
        public static void CompleteQuest(QuestProgress quest)
        {
            // Identifies the quest by SourceID and logs it.
            ClientHelper.SendRequest((int)ServiceID.FinishQuest, quest.SourceID);
            UnityEngine.Debug.Log("FinishQuest: " + quest.SourceID.ToString());
        }
        #endregion

        #region MailList related
        /// <summary>
        /// 查询邮件列表
        /// </summary>
        public static void QueryMailList()
        {
            // Sends the IDs of mail already cached, joined by semicolons: two cached mails give
            // "id1;id2".
            string mailIDString = string.Join(";", LocalCache.Gamer.MailList.Select((m) => m.MailID.ToString()).ToArray());
            ClientHelper.SendRequest((int)ServiceID.QueryMailList, mailIDString);
        }

        /// <summary>
        /// 查看邮件
        /// </summary>
        public static void ReadMail(Guid mailID)
        {
            // Sends the single mail GUID.
            ClientHelper.SendRequest((int)ServiceID.ReadMail, mailID);
        }

        /// <summary>
        /// 领取邮件奖励
        /// </summary>
        /// <param name="mailID"></param>
        public static void GetMailReward(Guid mailID)
        {
            // Sends the single mail GUID.
            ClientHelper.SendRequest((int)ServiceID.GetMailReward, mailID);
        }

        /// <summary>
        /// 删除邮件
        /// </summary>
        /// <param name="mailIDList"></param>
        public static void DeleteMail(List<Guid> mailIDList)
        {
            // Same semicolon format as QueryMailList, built from the given list instead of the
            // cache.
            string mailIDString = string.Join(";", mailIDList.Select((mid) => mid.ToString()).ToArray());
            ClientHelper.SendRequest((int)ServiceID.DeleteMail, mailIDString);
        }
        #endregion

        #region Gacha related
        /// <summary>
        /// 扭蛋查询
        /// </summary>
        public static void QueryGachaList()
        {
            // Argument-free query.
            ClientHelper.SendRequest((int)ServiceID.QueryGachaList);
        }
        #endregion

        #region Gacha
        public static void Gacha(int gachaID)
        {
            // Sends only the gacha ID.
            ClientHelper.SendRequest((int)ServiceID.Gacha, gachaID);
        }
        #endregion

        #region Shop
        public static void QueryShop(int shopID, bool forceQuery = true)
        {
            // A forced query always goes to the server; otherwise refreshTimeConfig decides.
            if (forceQuery)
            {
                ClientHelper.SendRequest((int)ServiceID.QueryShop, shopID);
            }
            else
            {
                // The key is "shop" plus the ID, so shop 3 checks "shop3".
                if (GameManager.getInstance().getConfig().refreshTimeConfig.NeedRefresh("shop" + shopID))
                {
                    ClientHelper.SendRequest((int)ServiceID.QueryShop, shopID);
                }
                else
                {
                    // When no refresh is due, ShopUpdate is raised locally with the shop ID as its
                    // argument, so listeners are notified without a server round trip.
                    GameEvent evt = new GameEvent();
                    evt.addArgs(shopID);
                    ClientNotifier.Instance().NotifyAll(NotifyType.ShopUpdate, evt);
                }

            }
        }

        public static void BuyShopItem(int shopID, int shopItemIndex)
        {
            // Sends the shop ID, then the item's index within that shop.
            ClientHelper.SendRequest((int)ServiceID.BuyShopItem, shopID, shopItemIndex);
        }

        public static void RefreshShop(int shopID)
        {
            // Sends the shop ID.
            ClientHelper.SendRequest((int)ServiceID.RefreshShop, shopID);
        }

        #endregion

        #region ArenaRealted
        public static void QueryArena()
        {
            // Always goes to the server, unlike QueryArenaRank.
            ClientHelper.SendRequest((int)ServiceID.QueryArena);
        }
        public static void QueryArenaRank()
        {
            // Uses the fixed key "arenaRank"; when no refresh is due, ArenaRankUpdate fires
            // locally with a null event.
            if (GameManager.getInstance().getConfig().refreshTimeConfig.NeedRefresh("arenaRank"))
            {
                ClientHelper.SendRequest((int)ServiceID.QueryArenaRank);
            }
            else
            {
                ClientNotifier.Instance().NotifyAll(NotifyType.ArenaRankUpdate, null);
            }
        }

        public static void StartArena(bool isUsingRMB)
        {
            // Sends only the isUsingRMB flag.
            ClientHelper.SendRequest((int)ServiceID.ArenaStart,isUsingRMB);
        }

        public static void Challenge(int opponentIndex, int formationGroup)
        {
            // Formation group is sent before the opponent index, the reverse of the parameter
            // order.
            ClientHelper.SendRequest((int)ServiceID.ArenaChallenge, formationGroup, opponentIndex);
        }

        public static void RefreshList()
        {
            // Uses the ArenaList service.
            ClientHelper.SendRequest((int)ServiceID.ArenaList);
        }

        public static void CleanCooldown()
        {
            // Sends the HydraSoul service ID with no arguments.
            ClientHelper.SendRequest((int)ServiceID.HydraSoul);
        }

        public static void GetArenaReward()
        {
            // Argument-free.
            ClientHelper.SendRequest((int)ServiceID.ArenaGetReward);
        }
        #endregion

        #region Other
        public static void Tick()
        {
            // Argument-free.
            ClientHelper.SendRequest((int)ServiceID.Tick);
        }

        public static void SetGuideStep(int step)
        {
            // Sends the guide step number unchanged.
            ClientHelper.SendRequest((int)ServiceID.SetGuideStep, step);
        }

        public static void WriteLog(string logType, string uniqueID)
        {
            // Uses the unauthenticated path with false as the second argument, like every NoAuth
            // call here.
            ClientHelper.SendRequestNoAuth((int)ServiceID.WriteLog, false, logType, uniqueID);
        }

        #endregion

        #region Ladder Related

        public static void QueryLadder(LadderType ladderType)
        {
            // The key is the enum name plus "Rank": LadderType.Level checks "LevelRank".
            if (GameManager.getInstance().getConfig().refreshTimeConfig.NeedRefresh(ladderType.ToString() + "Rank"))
            {
                ClientHelper.SendRequest((int)ServiceID.QueryLadder, (int)ladderType);
            }
            else
            {
                // On the cached path Level raises LadderUpdate_Level and every other ladder type
                // raises LadderUpdate_Strength.
                if (ladderType == LadderType.Level)
                {
                    ClientNotifier.Instance().NotifyAll(NotifyType.LadderUpdate_Level, null);

                }
                else
                {
                    ClientNotifier.Instance().NotifyAll(NotifyType.LadderUpdate_Strength, null);
                }
            }
        }
        #endregion

        #region SpecialActivity Related

        /// <summary>
        /// 查询限时活动
        /// 如果传入残数，则是取单个活动，全量则传-1
        /// </summary>

        public static void QuerySpecialActivity(int specialActivityID = -1)
        {
            // Only IDs above zero query one activity; the default -1, zero or any negative value
            // queries all.
            if (specialActivityID > 0)
            {
                ClientHelper.SendRequest((int)ServiceID.QuerySpecialActivity_One, specialActivityID);
            }
            else
            {
                ClientHelper.SendRequest((int)ServiceID.QuerySpecialActivity);
            }
        }


        /// <summary>
        /// 领取奖励
        /// </summary>
        /// <param name="specialActivityID">活动ID</param>
        /// <param name="groupNumber">第几组，-1是所有</param>
        public static void GetSpecialActivityReward(int specialActivityID, int groupNumber)
        {
            // Sends the activity ID, then the group number.
            ClientHelper.SendRequest((int)ServiceID.GetSpecialActivityReward, specialActivityID, groupNumber);
        }

        /// <summary>
        /// 领取签到奖励
        /// </summary>
        /// <param name="specialActivityID"></param>
        /// <param name="day"></param>
        public static void GetContinuousLoginReward(int specialActivityID, int day)
        {
            // Sends the activity ID, then the day.
            ClientHelper.SendRequest((int)ServiceID.GetContinuousLoginReward, specialActivityID, day);
        }

        /// <summary>
        /// 狗蛋查询
        /// </summary>
        /// <param name="specialActivityID"></param>
        public static void QueryGacha(int specialActivityID)
        {
            // Sends the activity ID only.
            ClientHelper.SendRequest((int)ServiceID.QueryActivityGacha, specialActivityID);
        }

        /// <summary>
        /// 狗蛋领取
        /// </summary>
        /// <param name="specialActivityID"></param>
        public static void DailyGacha(int specialActivityID)
        {
            // Sends the activity ID only.
            ClientHelper.SendRequest((int)ServiceID.DailyGacha, specialActivityID);
        }

        /// <summary>
        /// 狗蛋奖励
        /// </summary>
        /// <param name="specialActivityID"></param>
        public static void GetDailyGachaReward(int specialActivityID)
        {
            // Sends the activity ID only.
            ClientHelper.SendRequest((int)ServiceID.GetDailyGachaReward, specialActivityID);
        }

        #endregion

        #region Legend Related
        public static void EnterLegend(int legendCampaignID, int group)
        {
            // Sends the legend campaign ID, then the formation group.
            ClientHelper.SendRequest((int)ServiceID.EnterLegend, legendCampaignID, group);
        }

        public static void OpenLegendCampaignChest(int legendCampaignID)
        {
            // Sends the legend campaign ID.
            ClientHelper.SendRequest((int)ServiceID.OpenLegendCampaignChest, legendCampaignID);
        }

        public static void OpenLegendChest(int legendID)
        {
            // Takes a legend ID, unlike OpenLegendCampaignChest, which takes a campaign ID.
            ClientHelper.SendRequest((int)ServiceID.OpenLegendChest, legendID);
        }

        public static void ResetLegend(int legendID)
        {
            // Sends the legend ID.
            ClientHelper.SendRequest((int)ServiceID.ResetLegend, legendID);
        }
        public static void AutoLegend(int legendID)
        {
            // Sends the legend ID.
            ClientHelper.SendRequest((int)ServiceID.AutoLegend, legendID);
        }
        #endregion

        #region SDK Related

        public static void ChargeRMB(int rmbIndex)
        {
            // Logs the SDK user ID and channel name before sending.
            Debug.Log(ChameleonSDK.getUid()+"-"+ChameleonSDK.getChannelName());
            // Sends the price index, pay token, channel name and user ID, all read from
            // ChameleonSDK at call time.
            ClientHelper.SendRequest((int)ServiceID.ChargeRMB, rmbIndex, ChameleonSDK.getPayToken(), ChameleonSDK.getChannelName(), ChameleonSDK.getUid());
        }
        
        #endregion

        #region Register
        public static void RegisteNewUser(string ip, int port, string userName,string password)
        {
            var clt = GameClient.Instance();
            // As with Login, the register request is only sent from the Connect callback.
            Action reAction = () =>
            {
                ClientHelper.SendRequestNoAuth((int)ServiceID.NonAuth_RegGamer, false, userName, password);
            };

            clt.Connect(ip, port, false, reAction);
        }

        public static void RegisteFastNewUser(string ip, int port, string userName, string password,string oldUserName)
        {
            var clt = GameClient.Instance();
            Action reAction = () =>
            {
                // Uses the same NonAuth_RegGamer service as RegisteNewUser; the only difference is
                // the extra third argument, oldUserName.
                ClientHelper.SendRequestNoAuth((int)ServiceID.NonAuth_RegGamer, false,userName,password,oldUserName);
            };

            clt.Connect(ip, port, false, reAction);
        }
        
        //忘记密码
        public static void ReturnPassword(string userName)
        {
        
        }
        #endregion


        #region Tower Related

        public static void EnterTower(int towerDifficultyID)
        {
            // Sends the difficulty ID.
            ClientHelper.SendRequest((int)ServiceID.EnterTower_Enter, towerDifficultyID);
        }

        public static void EnterTowerBattle(int group)
        {
            // Sends only the formation group.
            ClientHelper.SendRequest((int)ServiceID.EnterTower_EnterBattle, group);
        }

        public static void ResetTower()
        {
            // Argument-free.
            ClientHelper.SendRequest((int)ServiceID.ResetTower);
        }

        public static void OpenTowerChest()
        {
            // Argument-free.
            ClientHelper.SendRequest((int)ServiceID.OpenTowerChest);
        }
        #endregion

        #region 聊天系统
        public static void SendMessage(string channelTag, string message)
        {
            // Sends the channel tag, then the text.
            ClientHelper.SendRequest((int)ServiceID.SendMessage, channelTag, message);
        }

        public static void ChatToFriend(Guid targetID, string message)
        {
            // Sends the target GUID, then the text.
            ClientHelper.SendRequest((int)ServiceID.ChatToFriend, targetID, message);
        }

        public static void QueryMessageList(string channelTag)
        {
            // Sends the channel tag.
            ClientHelper.SendRequest((int)ServiceID.QueryMessageList, channelTag);
        }

        public static void QueryWhisperList()
        {
            // Argument-free.
            ClientHelper.SendRequest((int)ServiceID.QueryWhisperList);
        }

        public static void QueryBlackList()
        {
            // Argument-free.
            ClientHelper.SendRequest((int)ServiceID.QueryBlackList);
        }

        public static void AddBlackList(Guid targetID)
        {
            // Sends the target GUID.
            ClientHelper.SendRequest((int)ServiceID.AddBlackList, targetID);
        }

        public static void RemoveBlackList(Guid targetID)
        {
            // Sends the target GUID.
            ClientHelper.SendRequest((int)ServiceID.RemoveBlackList, targetID);
        }
        #endregion

        #region 公会相关
        public static void CreateGuild(string name, string icon)
        {
            // Sends name and icon strings in that order.
            ClientHelper.SendRequest((int)ServiceID.CreateGuild, name, icon);
        }

        public static void JoinGuildRequest(Guid guildID)
        {
            // Sends the guild GUID.
            ClientHelper.SendRequest((int)ServiceID.JoinGuildRequest, guildID);
        }

        public static void QuitGuild()
        {
            // Argument-free.
            ClientHelper.SendRequest((int)ServiceID.QuitGuild);
        }

        public static void QueryGuildList(string content)
        {
            // The search text is sent as given.
            ClientHelper.SendRequest((int)ServiceID.QueryGuildList, content);
        }

        /// <summary>
        /// Argument-free.
        /// </summary>
        public static void QueryGuild()
        {
            ClientHelper.SendRequest((int)ServiceID.QueryGuild);
        }

        public static void LikeGamer(Guid targetGamerID, int type)
        {
            // Sends the target gamer GUID, then the type.
            ClientHelper.SendRequest((int)ServiceID.LikeGamer, targetGamerID, type);
        }

        /// <summary>
        /// Argument-free.
        /// </summary>
        public static void GetLikeReward()
        {
            ClientHelper.SendRequest((int)ServiceID.GetLikeReward);
        }

        public static void Approval(Guid targetGamerID)
        {
            // Sends the target gamer GUID.
            ClientHelper.SendRequest((int)ServiceID.Approval, targetGamerID);
        }

        public static void ChangeAnnouncement(string message)
        {
            // Sends the announcement text.
            ClientHelper.SendRequest((int)ServiceID.ChangeAnnouncement, message);
        }

        public static void Dissolve()
        {
            // Argument-free.
            ClientHelper.SendRequest((int)ServiceID.Dissolve);
        }

        public static void Kick(Guid targetGamerID)
        {
            // Sends the target gamer GUID.
            ClientHelper.SendRequest((int)ServiceID.Kick, targetGamerID);
        }

        public static void ChangeTitle(Guid targetGamerID, int title)
        {
            // Sends the gamer GUID, then the title value.
            ClientHelper.SendRequest((int)ServiceID.ChangeTitle, targetGamerID, title);
        }

        public static void QueryApplyList()
        {
            // Argument-free.
            ClientHelper.SendRequest((int)ServiceID.QueryApplyList);
        }

        public static void TransferLeader(Guid gamerID)
        {
            // Sends the new leader's GUID.
            ClientHelper.SendRequest((int)ServiceID.TransferLeader, gamerID);
        }

        public static void ChangeGuildIcon(string icon)
        {
            // Sends the icon string.
            ClientHelper.SendRequest((int)ServiceID.ChangeGuildIcon, icon);
        }

        public static void RefuseApply(Guid targetGamerID)
        {
            // Sends the target gamer GUID.
            ClientHelper.SendRequest((int)ServiceID.RefuseApply, targetGamerID);
        }
        #endregion

        #region 公会副本
        public static void GuildBossQuery()
        {
            // Argument-free.
            ClientHelper.SendRequest((int)ServiceID.GuildBoss_Query);
        }

        public static void GuildBossQueryRewardList()
        {
            // Argument-free.
            ClientHelper.SendRequest((int)ServiceID.GuildBoss_QueryReward);
        }

        public static void GuildBossQueryAssistList()
        {
            // Argument-free.
            ClientHelper.SendRequest((int)ServiceID.GuildBoss_QueryAssist);
        }

        public static void GuildBossStart(int bossID)
        {
            // Sends the boss ID; later guild boss calls address a fight by GUID instead.
            ClientHelper.SendRequest((int)ServiceID.GuildBoss_Start, bossID);
        }

        public static void GuildBossEnterBattle(Guid uniqueID, int group)
        {
            // Sends the fight's GUID, then the formation group.
            ClientHelper.SendRequest((int)ServiceID.GuildBoss_EnterBattle, uniqueID, group);
        }

        public static void GuildBossCheer(Guid uniqueID)
        {
            // Sends the fight's GUID.
            ClientHelper.SendRequest((int)ServiceID.GuildBoss_Cheer, uniqueID);
        }

        public static void GuildBossGetReward(Guid uniqueID)
        {
            // Sends the fight's GUID.
            ClientHelper.SendRequest((int)ServiceID.GuildBoss_GetReward, uniqueID);
        }

        public static void GuildBossCleanCooldown(Guid uniqueID)
        {
            // Sends the fight's GUID.
            ClientHelper.SendRequest((int)ServiceID.GuildBoss_CleanCooldown, uniqueID);
        }

        public static void GuildBossQueryDamageRankList(Guid uniqueID)
        {
            // Sends the fight's GUID.
            ClientHelper.SendRequest((int)ServiceID.GuildBoss_QueryDamageRankList, uniqueID);
        }

        public static void GuildBossGetAllReward()
        {
            // Uses the GuildBoss_RecieveAll service with no arguments.
            ClientHelper.SendRequest((int)ServiceID.GuildBoss_RecieveAll);
        }
        #endregion

        #region 合卡相关
        /// <summary>
        /// 合卡
        /// </summary>
        /// <param name="recipeID"></param>
        /// <param name="heroIDList"></param>
        /// <param name="itemIDList"></param>
        public static void Recipe(int recipeID, string heroIDList, string itemIDList)
        {
            // Both ID lists are caller-built strings sent verbatim after the recipe ID.
            ClientHelper.SendRequest((int)ServiceID.Recipe, recipeID, heroIDList, itemIDList);
        }
        #endregion
    }
}
