/*
 * UI state that outlives single screens: the village menu (FarmUIManager) that every screen
 * reaches through getMainMenu, the hero sort order, the rivals shown in the arena until the next
 * refresh, the last private chat seen, the daily gacha and online reward times, and the one-shot
 * flags checked when the village opens. LogOut drops all of it and goes back to the login scene.
 */
using System;
using System.Collections.Generic;
using CYMEZO.Game;
using DrasaNia.Framework;
using UnityEngine;

namespace CYMEZO.UIData
{
    public class UIDataManager
    {
        private static UIDataManager instance;

        private FarmUIManager mainMenu;
        private HeroSortType heroSort = HeroSortType.LEVEL;
        private model.hero.HeroDex heroDex;
        private List<ArenaGamerDisplay> rivalList;
        private ChatMessage lastChatMessage;
        private Redirection lastPos;
        private DateTime daliyGachaTime = DateTime.MaxValue;
        private DateTime nextOnlineReward = DateTime.MaxValue;
        private System.Random random = new System.Random();
        private bool firstInGallery = true;
        private bool needCheckLevelupUnlock = false;
        private bool needReport = true;
        private bool freeShopComing = false;

        public static UIDataManager getInstance()
        {
            if (instance == null)
            {
                instance = new UIDataManager();
            }
            return instance;
        }

        public FarmUIManager getMainMenu()
        {
            return mainMenu;
        }

        public void setMainMenu(FarmUIManager menu)
        {
            mainMenu = menu;
        }

        public model.Configuration getConfig()
        {
            return model.GameManager.getInstance().getConfig();
        }

        public model.hero.HeroDex getHeroDex()
        {
            if (heroDex == null)
            {
                heroDex = new model.hero.HeroDex();
            }
            return heroDex;
        }

        public List<FormationSource> getFormationSourceList()
        {
            return SourceCache<FormationSource>.GetSourceList();
        }

        public HeroSortType getHeroSort()
        {
            return heroSort;
        }

        public void setHeroSort(HeroSortType sort)
        {
            heroSort = sort;
        }

        /// <summary>
        /// The rivals on show: the opponent list the server last sent (a run's new rivals replace
        /// the last run's; ResetArenaList drops them when a refresh is asked for).
        /// </summary>
        public List<ArenaGamerDisplay> getRivalList(List<ArenaGamerDisplay> list)
        {
            rivalList = list;
            return rivalList;
        }

        public void ResetArenaList()
        {
            rivalList = null;
        }

        public ChatMessage getLastChatMessage()
        {
            return lastChatMessage;
        }

        /// <summary>
        /// Marks every private chat received so far as seen.
        /// </summary>
        public void updateLastPrivateChat()
        {
            if (LocalCache.WhisperMessageList.Count > 0)
            {
                lastChatMessage = LocalCache.WhisperMessageList[LocalCache.WhisperMessageList.Count - 1];
            }
        }

        public void setLastPos(Redirection pos)
        {
            lastPos = pos;
        }

        /// <summary>
        /// The screen to go back to after a battle (set when it was entered), null for none.
        /// </summary>
        public Redirection getLastPos()
        {
            return lastPos;
        }

        public DateTime getDaliyGachaTime()
        {
            return daliyGachaTime;
        }

        public void setDaliyGachaTime(DateTime time)
        {
            daliyGachaTime = time;
        }

        public DateTime getNextOnlineReward()
        {
            return nextOnlineReward;
        }

        public void setNextOnlineReward(DateTime time)
        {
            nextOnlineReward = time;
        }

        public System.Random getRandom()
        {
            return random;
        }

        public bool CheckIsFirstInGallery()
        {
            return firstInGallery;
        }

        public void SetFirstInGallery(bool value)
        {
            firstInGallery = value;
        }

        public bool checkNeedLevelupUnlock()
        {
            return needCheckLevelupUnlock;
        }

        public void setNeedCheckLevelupUnlock(bool value)
        {
            needCheckLevelupUnlock = value;
        }

        public bool isNeedReport()
        {
            return needReport;
        }

        public void setNeedReport(bool value)
        {
            needReport = value;
        }

        public bool isFreeShopComing()
        {
            return freeShopComing;
        }

        public void setFreeShopComing(bool value)
        {
            freeShopComing = value;
        }

        /// <summary>
        /// Closes every window, forgets the UI state of this session and returns to the login scene.
        /// </summary>
        public void LogOut()
        {
            MainUIManager.getInstence().clear();
            instance = null;
            Application.LoadLevel((int)CYMEZO.Scene.SceneType.LOGIN);
        }
    }
}
