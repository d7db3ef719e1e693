/*
 * Jumps to the screen a Redirection names (quest "go" buttons, unlock notices, where-to-get
 * lists), opening it the way the village's buttons do. Campaign jumps hand the Redirection itself
 * to the campaign screen, which finds the chapter and stage from its ID; a legend jump hands its ID
 * (empty for none) to the legend list, which then opens that legend's map; screens that can borrow
 * a full-screen background get windowBG. A jump of type None does nothing.
 */
using System.Collections.Generic;
using CYMEZO.Game;
using UnityEngine;

namespace ui
{
    /// <summary>
    /// Maps each Redirection type to one fixed menu prefab and opens it through MainUIManager. Most
    /// types push a stacked menu, while BuyMoney and Shop open pop windows through createPopWindows
    /// with both trailing flags false. The argument each screen receives varies by type: nothing,
    /// the Redirection itself, a list or an array. windowBG reaches only the hero package,
    /// equipment list and formation screens.
    /// </summary>
    public class RedirectionManager
    {
        public static void UIRedirection(Redirection redirection, GameObject windowBG = null)
        {
            // A null redirection returns before the manager is fetched, so no screen opens.
            if (redirection == null)
            {
                return;
            }
            MainUIManager mgr = MainUIManager.getInstence();
            // Any type without a case below matches nothing in the switch, and the method returns
            // without opening anything.
            switch (redirection.Type)
            {
                // Normal and elite campaigns open the same battle menu prefab, and both receive
                // the whole Redirection object.
                case RedirectionType.Campaign:
                case RedirectionType.EliteCampaign:
                    mgr.pushWindows("prefabs/menuControl/battleMenuControl", redirection);
                    break;
                case RedirectionType.TimeLimitCampaign:
                    mgr.pushWindows("prefabs/menuControl/activeBattleMenuControl", redirection);
                    break;
                case RedirectionType.BuyMoney:
                    mgr.createPopWindows("prefabs/menucontrol/PopMainBuyMoneyControl", null, false, false);
                    break;
                case RedirectionType.HeroPackage:
                    mgr.pushWindows("prefabs/menuControl/heroInfoMenuControl", windowBG);
                    break;
                case RedirectionType.HeroGacha:
                    mgr.pushWindows("prefabs/menuControl/heroGachaMenuControl", null);
                    break;
                case RedirectionType.EquipPackage:
                    mgr.pushWindows("prefabs/menuControl/equipListMenuControl", windowBG);
                    break;
                case RedirectionType.Arena:
                    mgr.pushWindows("prefabs/menuControl/arenaMenuControl", null);
                    break;
                case RedirectionType.Shop:
                    List<object> shopArgs = new List<object>();
                    // 0 + "" yields the string "0", so the shop's first argument is text rather
                    // than an int.
                    shopArgs.Add(0 + "");
                    mgr.createPopWindows("prefabs/menucontrol/PopShopMenuControl", shopArgs, false, false);
                    break;
                case RedirectionType.Mail:
                    mgr.pushWindows("prefabs/menuControl/MessageMenuControl", null);
                    break;
                case RedirectionType.Formation:
                    // This is a five-slot argument array with windowBG in the second slot; the
                    // order has to match what the formation menu reads.
                    mgr.pushWindows("prefabs/menuControl/formationMenuControl", new object[] { null, windowBG, true, 1, null });
                    break;
                case RedirectionType.Quest:
                case RedirectionType.QuestDaily:
                    List<object> questArgs = new List<object>();
                    // Quest and QuestDaily share one menu; the single list entry is 0 for Quest
                    // and 1 for QuestDaily.
                    questArgs.Add(redirection.Type == RedirectionType.Quest ? 0 : 1);
                    mgr.pushWindows("prefabs/menuControl/questMenuControl", questArgs);
                    break;
                case RedirectionType.Legend:
                    // The list always holds two entries: the redirection's ID first and null
                    // second.
                    mgr.pushWindows("prefabs/menuControl/UIBattleLegendControl", new List<object> { redirection.ID, null });
                    break;
                case RedirectionType.Reward:
                    mgr.pushWindows("prefabs/menuControl/signinMenuControl", null);
                    break;
                case RedirectionType.Fusion:
                    mgr.pushWindows("prefabs/menuControl/heroFusionMenuControl", null);
                    break;
                case RedirectionType.Tower:
                    // Tower jumps open the level screen only once the player's tower data has been
                    // initialised; otherwise the difficulty screen opens instead.
                    if (LocalCache.Gamer.TowerData.HasInit)
                    {
                        mgr.pushWindows("prefabs/menuControl/UITowerLevelControl", null);
                    }
                    else
                    {
                        mgr.pushWindows("prefabs/menuControl/UITowerDifficultControl", null);
                    }
                    break;
                case RedirectionType.GuildBoss:
                    mgr.pushWindows("prefabs/menuControl/UIGuildBossMainMenuControl", null);
                    break;
            }
        }
    }
}
