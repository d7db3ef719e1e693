// Scene 2 (FARM) of the start example: what the Unity town scene held. The UI root, its camera
// (tag "UICAM") and "Anchor center" (where MainUIManager opens menus); under it the UIVillage view
// (its labels, bars and buttons) and the FarmUIManager that drives it.
using UnityEngine;

public static partial class Scenes
{
    static partial void Farm()
    {
        GameObject anchor = UIRootWithAnchor();

        GameObject villageGo = Child(anchor, "Village");
        Component village = Script(villageGo, "UIVillage");
        Fill(village, "UIVillage.sliders=5,UIVillage.menuList=6");
        Button(villageGo, "ShopButton", villageGo, "onShopClick");
        Button(villageGo, "BlackShopButton", villageGo, "onBlackShopClick");
        Button(villageGo, "BuyGemButton", villageGo, "onBuyGemClick");

        GameObject farmGo = Child(anchor, "FarmUIManager", false);
        Component farm = Script(farmGo, "FarmUIManager");
        Set(farm, "village", village);
        Set(farm, "uiCenter", anchor.transform);
        Set(farm, "anchor", anchor.transform);
        Fill(farm);
        farmGo.SetActive(true);
    }
}
