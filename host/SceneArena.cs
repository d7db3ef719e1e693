// Scene 3 (ARENA) of the start example: what the Unity battle scene held. The UI root, its camera
// and "Anchor center" (where the end-of-battle dialogs open), the HUD (UIArena with its buttons, labels and boss HP
// bar; SkillBar with its head slots and fury ball), the dialog prefabs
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
        GameObject bossGo = Child(hudGo, "bossBar", false);
        Component bossBar = Script(bossGo, "UIBOSSBar");
        Component hpBar = Script(Child(bossGo, "heroBar"), "UIBOSSHPBar");
        Fill(hpBar, "UIBOSSHPBar.bossBars=6");
        Set(bossBar, "heroBar", hpBar);
        Fill(bossBar);
        Set(hud, "bossBar", bossBar);
        // The HUD's buttons, each a UIButtonMessage to UIArena's handler, named after the field they fill.
        Set(hud, "stopUI", Button(hudGo, "stopUI", hudGo, "StopOrStart").AddComponent<UISprite>());
        Set(hud, "yieldUI", Button(hudGo, "yieldUI", hudGo, "Yield").AddComponent<UISprite>());
        GameObject auto = Button(hudGo, "auto", hudGo, "Auto");
        auto.AddComponent<UIButtonScale>();
        Set(hud, "auto", auto.AddComponent<UISprite>());
        Set(hud, "nextObj", Button(hudGo, "nextObj", hudGo, "Next"));
        Set(hud, "timeUp", Child(hudGo, "timeUp", false).AddComponent<TweenScale>());
        GameObject skillShow = Child(hudGo, "skillShowTrans");
        skillShow.AddComponent<TweenPosition>();
        Set(hud, "skillShowTrans", skillShow.transform);
        Fill(hud);
        ((GameObject)hud.GetType().GetField("nextObj").GetValue(hud)).SetActive(false);

        // The skill bar: the heroes' heads (prefabs/skillHeroHead) in the middle slots, the fury gauge and
        // its ball (pressed, it shows the skills' costs; released, it hides them).
        GameObject barGo = Child(anchor, "SkillBar");
        Component skillBar = Script(barGo, "SkillBar");
        Set(skillBar, "oddpoints", Slots(barGo, "oddpoints", 5));
        Set(skillBar, "evenpoints", Slots(barGo, "evenpoints", 4));
        GameObject ball = Button(barGo, "skillBall", barGo, "OnBallClick");
        ball.GetComponent<UIButtonMessage>().trigger = UIButtonMessage.Trigger.OnPress;
        UIButtonMessage release = ball.AddComponent<UIButtonMessage>();
        release.target = barGo;
        release.functionName = "OnBallRelease";
        release.trigger = UIButtonMessage.Trigger.OnRelease;
        Set(skillBar, "skillBallTrans", ball.transform);
        Set(skillBar, "fullFX", Child(barGo, "fullFX", false));
        Fill(skillBar);

        GameObject templates = Child(anchor, "UIPrefabs", false);
        Component prefabs = Script(templates, "UIPrefabs");
        Set(prefabs, "winDialog", Dialog(templates, "winDialog", "UIBattleWin", "OKButton=MakeSure"));
        Set(prefabs, "legendWinDialog", Dialog(templates, "legendWinDialog", "UILegendWin", "OKButton=MakeSure"));
        Set(prefabs, "jjcWinDialog", Dialog(templates, "jjcWinDialog", "UIJJCWin", "OKButton=MakeSure"));
        Set(prefabs, "jjcLoseDialog", Dialog(templates, "jjcLoseDialog", "UIJJCLose", "OKButton=MakeSure"));
        Set(prefabs, "BOSSDialog", Dialog(templates, "BOSSDialog", "UIBOSSEnd", "OKButton=MakeSure"));
        Set(prefabs, "finalLoseDialog", Dialog(templates, "finalLoseDialog", "UIBattleFinalLose", "OKButton=MakeSure"));
        Set(prefabs, "loseConfirmDialog", Dialog(templates, "loseConfirmDialog", "UIBattleLoseConfirmDialog", "confirmBtn=MakeSure,cancleBtn=Cancel"));
        Set(prefabs, "loseDialog", Dialog(templates, "loseDialog", "UIBattleLoseDialog", "couponButton=OnCouponRevive,rmbButton=OnRmbRevive,GiveUpButton=OnGiveUp"));

        GameObject battle = new GameObject("Battle");
        Component environment = Script(battle, "COTK.GM.BattleEnvironment");
        Set(environment, "prefabs", prefabs);
        Set(environment, "center", center);
        Set(environment, "arena", hud);
        Set(environment, "skillBar", skillBar);
    }

    static GameObject[] Slots(GameObject parent, string name, int count)
    {
        GameObject[] slots = new GameObject[count];
        for (int i = 0; i < count; i++) slots[i] = Child(parent, name + i);
        return slots;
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
