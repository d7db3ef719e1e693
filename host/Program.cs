// The start example: does Unity's part and nothing else. Registers the scenes, loads scene 0, ticks about
// 30 frames a second on the main thread, and runs commands read from standard input (background thread):
//   tap NAME-OR-PATH | press NAME-OR-PATH | release NAME-OR-PATH | center NAME-OR-PATH
//   | type NAME-OR-PATH TEXT | key KEYCODE | show | wait N | quit
// A name holding spaces is written in double quotes. End of input = quit.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using UnityEngine;

public static class Program
{
    const double FrameSeconds = 1.0 / 30;

    public static int Main(string[] args)
    {
        try { Assembly.Load("Game"); } catch (Exception ex) { Console.Error.WriteLine("Game assembly: " + ex.Message); }
        Scenes.RegisterAll();
        Application.LoadLevel(Scenes.PREPARE);

        var commands = new BlockingCollection<string>();
        var reader = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) commands.Add(line);
            commands.Add("quit");
        }) { IsBackground = true };
        reader.Start();

        var clock = Stopwatch.StartNew();
        long frames = 0;
        int waitFrames = 0;
        while (!Host.QuitRequested)
        {
            while (waitFrames == 0 && !Host.QuitRequested && commands.TryTake(out string command))
                waitFrames = Run(command.Trim());
            if (Host.QuitRequested) break;
            Host.Frame();
            frames++;
            if (waitFrames > 0) waitFrames--;
            double ahead = frames * FrameSeconds - clock.Elapsed.TotalSeconds;
            if (ahead > 0) Thread.Sleep(TimeSpan.FromSeconds(ahead));
        }
        return 0;
    }

    // Runs one command; returns the number of frames to let pass before the next one.
    static int Run(string command)
    {
        if (command.Length == 0 || command.StartsWith("#")) return 0;
        string verb = Split(command, out string rest);
        try
        {
            switch (verb)
            {
                case "tap":
                {
                    GameObject go = FindOrSay(Unquote(rest.Trim()));
                    if (go != null) UICamera.Tap(go);
                    return 0;
                }
                case "press":
                {
                    GameObject go = FindOrSay(Unquote(rest.Trim()));
                    if (go != null) UICamera.Press(go);
                    return 0;
                }
                case "release":
                    UICamera.Release(Host.Find(Unquote(rest.Trim())));
                    return 0;
                case "center":
                {
                    // A centred list's row: its list centres it. The list itself: steps to its next row,
                    // as the end of a drag does (the list's one-shot step request, then Recenter).
                    GameObject go = FindOrSay(Unquote(rest.Trim()));
                    if (go == null) return 0;
                    UICenterOnChildNext list = go.GetComponents<UICenterOnChildNext>() is { Length: > 0 } lists ? lists[0] : null;
                    if (list != null)
                    {
                        list.isCenterNext = true;
                        list.dir = 1;
                        list.Recenter();
                    }
                    else if (go.transform.parent != null && go.transform.parent.gameObject.GetComponents<UICenterOnChildNext>() is { Length: > 0 } owners)
                        (list = owners[0]).CenterOn(go.transform);
                    if (list == null) Console.WriteLine("no UICenterOnChildNext on " + go.name + " or its parent");
                    else Console.WriteLine("centred row " + list.getCenterIndex() + " of " + list.name);
                    return 0;
                }
                case "type":
                {
                    GameObject go = FindOrSay(Split(rest, out string text));
                    if (go == null) return 0;
                    UIInput input = go.GetComponentsInChildren<UIInput>() is { Length: > 0 } inputs ? inputs[0] : null;
                    if (input == null) Console.WriteLine("no UIInput on " + go.name);
                    else input.value = Unquote(text);
                    return 0;
                }
                case "key":
                    if (Enum.TryParse(rest.Trim(), true, out KeyCode key)) Host.PressKey(key);
                    else Console.WriteLine("unknown key " + rest);
                    return 0;
                case "show":
                    foreach (GameObject root in Host.AllRoots) Show(root.transform, 0);
                    Console.Out.Flush();
                    return 0;
                case "wait":
                    return int.TryParse(rest.Trim(), out int n) && n > 0 ? n : 0;
                case "quit":
                    Application.Quit();
                    return 0;
                default:
                    Console.WriteLine("commands: tap NAME-OR-PATH | press NAME-OR-PATH | release NAME-OR-PATH | center NAME-OR-PATH | type NAME-OR-PATH TEXT | key KEYCODE | show | wait N | quit");
                    return 0;
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(verb + " failed: " + ex.Message);
            return 0;
        }
    }

    static GameObject FindOrSay(string nameOrPath)
    {
        GameObject go = Host.Find(nameOrPath);
        if (go == null) Console.WriteLine("no active object " + nameOrPath);
        return go;
    }

    // Active objects as an indented tree, each with its label text, sprite name or slider value.
    static void Show(Transform t, int depth)
    {
        if (!t.gameObject.activeSelf) return;
        UILabel label = t.gameObject.GetComponents<UILabel>() is { Length: > 0 } labels ? labels[0] : null;
        UISprite sprite = t.gameObject.GetComponents<UISprite>() is { Length: > 0 } sprites ? sprites[0] : null;
        UIProgressBar bar = t.gameObject.GetComponents<UIProgressBar>() is { Length: > 0 } bars ? bars[0] : null;
        Console.WriteLine(new string(' ', depth * 2) + t.name + (label != null ? "  \"" + label.text + "\"" : "")
            + (sprite != null && !string.IsNullOrEmpty(sprite.spriteName) ? "  [" + sprite.spriteName + "]" : "")
            + (bar != null ? "  (" + bar.value.ToString("0.00") + ")" : ""));
        for (int i = 0; i < t.childCount; i++) Show(t.GetChild(i), depth + 1);
    }

    // First word (or "quoted words") of s; the remainder goes to rest.
    static string Split(string s, out string rest)
    {
        s = s.TrimStart();
        int end;
        if (s.StartsWith("\""))
        {
            end = s.IndexOf('"', 1);
            if (end < 0) end = s.Length;
            rest = end + 1 < s.Length ? s.Substring(end + 1).TrimStart() : "";
            return s.Substring(1, Math.Max(0, end - 1));
        }
        end = s.IndexOf(' ');
        rest = end < 0 ? "" : s.Substring(end + 1).TrimStart();
        return end < 0 ? s : s.Substring(0, end);
    }

    static string Unquote(string s) => s.Length >= 2 && s.StartsWith("\"") && s.EndsWith("\"") ? s.Substring(1, s.Length - 2) : s;
}
