// Scene 2 (FARM) of the start example: what the Unity town scene held. The UI root, its camera
// (tag "UICAM") and "Anchor center" (where MainUIManager opens menus); under it the UIVillage view
// (its labels, bars and buttons: one a handler) and the FarmUIManager that drives it.
using System;
using UnityEngine;

public static partial class Scenes
{
    static partial void Farm()
    {
        GameObject anchor = UIRootWithAnchor();

        GameObject villageGo = Child(anchor, "Village");
        Component village = Script(villageGo, "UIVillage");
        Fill(village, "UIVillage.sliders=5,UIVillage.menuList=6");
        Fill(Script(villageGo.transform.Find("AnnouncementBar").gameObject, "UIAnnouncementManager"));
        // The town's buttons, each a UIButtonMessage to UIVillage's handler, named after it: onChatClick -> ChatButton.
        foreach (string handler in (
            "onGuildClick onItemFusionClick onChatClick onActiveGachaClick onTowerClick onActiveSPOpenClick " +
            "onFusionClick onHeroChipsClick onDailyQuestClick onRewardClick onLegendClick onChallengeClick " +
            "onPopUpClick onArenaRankClick onActiveSPClick onActiveClick onGetRewardClick onPhySliderClick " +
            "onHomeClick onHeroClick onItemClick onFormationClick onGachaClick onArenaClick onBlackShopClick " +
            "onBuyMoneyClick onEnergyPlus onPlayerInfoClick onClanClick onGiftClick onRankClick onQuestClick " +
            "onBuyGemClick onConfigClick onMessageClick onBattleClick onShopClick ").Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            string name = handler.Substring(2).Replace("Click", string.Empty) + "Button";
            GameObject button = Button(villageGo, name, villageGo, handler);
            if (handler == "onBuyGemClick") ChargeButton(button);
        }

        GameObject farmGo = Child(anchor, "FarmUIManager", false);
        Component farm = Script(farmGo, "FarmUIManager");
        Set(farm, "village", village);
        Set(farm, "uiCenter", anchor.transform);
        Set(farm, "anchor", anchor.transform);
        Fill(farm);
        farmGo.SetActive(true);
    }

    // The top-up button's sprite swaps to the claim sprite while the first top-up reward waits.
    static void ChargeButton(GameObject button)
    {
        Component auto = Script(button, "AutoChangeChargeButton");
        UISprite sprite = button.AddComponent<UISprite>();
        sprite.spriteName = "main_charge";
        Set(auto, "image", sprite);
        Set(auto, "chargeName", "main_charge");
        Set(auto, "getName", "main_charge_get");
    }
}
