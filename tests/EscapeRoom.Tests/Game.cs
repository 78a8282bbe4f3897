using System;
using System.Collections;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts each test from a clean state: the engine, the scripts' statics, and the example's scenes.</summary>
static class Game
{
    static readonly (FieldInfo, object)[] statics = typeof(GameStart).Assembly.GetTypes()
        .Concat(typeof(UnityEngine.Purchasing.UnityPurchasing).Assembly.GetTypes().Where(t => t.Namespace == "UnityEngine.Advertisements" || t.Namespace == "UnityEngine.Purchasing"))
        .Where(t => !t.IsGenericTypeDefinition && !t.Name.Contains('<'))
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsLiteral && !f.IsInitOnly))
        .Select(f => (f, f.GetValue(null))).ToArray();

    public static void Reset()
    {
        Host.Reset();
        // The scripts' statics go back to their first values; their lists (all empty at first) are made anew.
        foreach (var (f, v) in statics) f.SetValue(null, v is IList ? Activator.CreateInstance(v.GetType()) : v);
        CultureInfo.CurrentUICulture = new CultureInfo("en-US");
        Scenes.Register();
    }

    public static void Menu()
    {
        Reset();
        Host.LoadScene(0);
        Host.Frame();
    }

    public static void Level(int level)
    {
        Reset();
        GameStart.level = level;
        Host.LoadScene(1);
        Host.Frame();
    }

    /// <summary>A path under /Canvas/Panel, found even when inactive.</summary>
    public static Transform Find(string path) { return GameObject.Find("/Canvas/Panel").transform.Find(path); }

    /// <summary>
    /// A new object under parent, as a level prefab holds it. Under an inactive parent its components wait, so a
    /// test builds a room inactive, sets the inspector fields, then activates it (Awake, OnEnable; Start next frame).
    /// </summary>
    public static GameObject Obj(Transform parent, string name, params Type[] components)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        foreach (var t in components) go.AddComponent(t);
        return go;
    }

    /// <summary>What the game prints from here on (Debug.Log, OpenURL).</summary>
    public static StringWriter Log()
    {
        var log = new StringWriter();
        Console.SetOut(log);
        return log;
    }

    /// <summary>The stand-in of the game's servers and NetworkManager's services, stubs/server/server.py on 127.0.0.1:8765.</summary>
    public static void Server([CallerFilePath] string here = "")
    {
        if (Listening()) return;
        var p = Process.Start(new ProcessStartInfo("python3", Path.Combine(Path.GetDirectoryName(here), "../../stubs/server/server.py")) { RedirectStandardError = true, RedirectStandardOutput = true });
        AppDomain.CurrentDomain.ProcessExit += (s, e) => p.Kill();
        for (int i = 0; i < 100 && !Listening(); i++) System.Threading.Thread.Sleep(50);
    }

    static bool Listening()
    {
        try { using (new TcpClient("127.0.0.1", 8765)) return true; }
        catch (SocketException) { return false; }
    }
}
