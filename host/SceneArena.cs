// Scene 3 (ARENA) of the start example: what the Unity battle scene held. The UI root, its camera
// and "Anchor center" (where the end-of-battle dialogs open), the HUD (UIArena with its boss HP bar), the dialog prefabs
// (UIPrefabs, inactive templates with their buttons) and the battle root "Battle"
// (COTK.GM.BattleEnvironment) that builds and runs the fight of LocalCache.battleData.
using UnityEngine;

public static partial class Scenes
{
    static partial void Arena()
    {
        GameObject anchor = UIRootWithAnchor();
        UIAnchor center = anchor.AddComponent<UIAnchor>();
        GameObject hudGo = Child(anchor, "UIArena");
        Component hud = Script(hudGo, "UIArena");
        GameObject bossGo = Child(hudGo, "bossBar");
        Component bossBar = Script(bossGo, "UIBOSSBar");
        Component hpBar = Script(Child(bossGo, "heroBar"), "UIBOSSHPBar");
        Fill(hpBar, "UIBOSSHPBar.bossBars=6");
        Set(bossBar, "heroBar", hpBar);
        Fill(bossBar);
        Set(hud, "bossBar", bossBar);
        Fill(hud);

        GameObject templates = Child(anchor, "UIPrefabs", false);
        Component prefabs = Script(templates, "UIPrefabs");
        Set(prefabs, "winDialog", Dialog(templates, "winDialog", "UIBattleWin", "OKButton=MakeSure"));
        Set(prefabs, "legendWinDialog", Dialog(templates, "legendWinDialog", "UILegendWin", "OKButton=MakeSure"));
        Set(prefabs, "jjcWinDialog", Dialog(templates, "jjcWinDialog", "UIJJCWin", "OKButton=MakeSure"));
        Set(prefabs, "jjcLoseDialog", Dialog(templates, "jjcLoseDialog", "UIJJCLose", "OKButton=MakeSure"));
        Set(prefabs, "BOSSDialog", Dialog(templates, "BOSSDialog", "UIBOSSEnd", "OKButton=MakeSure"));
        Set(prefabs, "finalLoseDialog", Dialog(templates, "finalLoseDialog", "UIBattleFinalLose", "OKButton=MakeSure"));
        Set(prefabs, "loseConfirmDialog", Dialog(templates, "loseConfirmDialog", "UIBattleLoseConfirmDialog", "confirmBtn=MakeSure,cancleBtn=Cancel"));
        Component lose = Dialog(templates, "loseDialog", "UIBattleLoseDialog", "couponButton=OnCouponRevive,rmbButton=OnRmbRevive,GiveUpButton=OnGiveUp");
        Set(prefabs, "loseDialog", lose);

        GameObject battle = new GameObject("Battle");
        Component environment = Script(battle, "COTK.GM.BattleEnvironment");
        Set(environment, "prefabs", prefabs);
        Set(environment, "center", center);
    }

    // A dialog template: its script, a button per "Name=Method" calling Method on the dialog, the
    // dialog's other scene references filled with blanks.
    static Component Dialog(GameObject parent, string name, string className, string buttons)
    {
        GameObject go = Child(parent, name);
        Component dialog = Script(go, className);
        foreach (string button in buttons.Split(','))
        {
            string[] kv = button.Split('=');
            GameObject b = Button(go, kv[0], go, kv[1]);
            if (dialog.GetType().GetField(kv[0]) != null) Set(dialog, kv[0], b);
        }
        Fill(dialog, "UIBattleWin.stars=3");
        return dialog;
    }
}
