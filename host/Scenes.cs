// The start example's scene builders: what each Unity scene holds, built with the Unity stand-in.
// Scene 0 (PREPARE) is built here; the others are written in SceneLogin.cs etc.
using System;
using UnityEngine;

public static partial class Scenes
{
    public const int PREPARE = 0, LOGIN = 1, FARM = 2, ARENA = 3, PRELOGIN = 4;

    // Registers every scene builder with the stand-in (the program and the tests call this).
    public static void RegisterAll()
    {
        Host.RegisterScene(PREPARE, "PREPARE", () => { Prepare(); });
        Host.RegisterScene(LOGIN, "LOGIN", () => { Login(); });
        Host.RegisterScene(FARM, "FARM", () => { Farm(); });
        Host.RegisterScene(ARENA, "ARENA", () => { Arena(); });
        Host.RegisterScene(PRELOGIN, "PRELOGIN", () => { PreLogin(); });
    }

    static partial void Login();
    static partial void Farm();
    static partial void Arena();
    static partial void PreLogin();

    // Scene 0: the persistent network and signal objects, and the ScenePreparer that leaves for the next scene.
    // Scripts are found by name, so the scene holds whatever the game assembly compiles.
    static void Prepare()
    {
        AddScript(new GameObject("ClientModule"), "ClientModule");
        AddScript(new GameObject("SigProtector"), "SigProtector");
        AddScript(new GameObject("ScenePreparer"), "ScenePreparer");
    }

    // Adds the script class of that name, its still-null scene references filled with blank child objects.
    public static Component AddScript(GameObject go, string className, string lengths = null)
    {
        Type type = Host.FindScript(className);
        if (type == null)
        {
            Debug.LogWarning("scene " + Application.loadedLevel + ": script " + className + " is not compiled in the game assembly");
            return null;
        }
        Component script = go.AddComponent(type);
        Host.FillBlanks(script, lengths);
        return script;
    }
}
