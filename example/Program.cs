// Starts the game as the Unity player would: loads scene 0, runs the player loop in real time (about 60 frames
// a second) and takes commands on standard input: click PATH, mousedown PATH, key NAME, wait SECONDS, tree, quit.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The scene builders and prefabs must be registered before LoadScene(0) asks Host for scene 0.
Scenes.Register();
Host.PrefsFile = Path.GetFullPath("PlayerPrefs.json");
Host.LoadScene(0);

var commands = new BlockingCollection<string>();
// Console.ReadLine blocks, so input is read on its own thread and queued. The thread is a
// background one so it cannot keep the process alive once the main loop ends. CompleteAdding at
// end of input lets the loop stop after the queue is drained.
new Thread(() =>
{
    string line;
    while ((line = Console.ReadLine()) != null) commands.Add(line);
    commands.CompleteAdding();
}) { IsBackground = true }.Start();

var resume = DateTime.UtcNow;
while (true)
{
    // While a wait is pending, commands stay queued but frames keep running. A command runs and
    // continue skips the frame, so "click A" then "click B" both run before the next frame; put a
    // wait between them to let frames pass.
    if (DateTime.UtcNow >= resume)
    {
        if (commands.TryTake(out var line))
        {
            if (!Run(line.Trim())) break;
            continue;
        }
        if (commands.IsCompleted) break;
    }
    Host.Frame();
    // The 16 ms sleep plus the frame's own time gives roughly 60 frames a second.
    Thread.Sleep(16);
}

bool Run(string line)
{
    // Splitting at the first space only keeps the rest, spaces included, as the argument. An empty
    // line gives parts[0] "", which case "" ignores.
    var parts = line.Split(' ', 2);
    var arg = parts.Length > 1 ? parts[1].Trim() : string.Empty;
    switch (parts[0])
    {
        case "": break;
        case "click": if (!Host.Click(arg)) Console.WriteLine("click did not land: " + arg); break;
        case "mousedown": if (!Host.MouseDown(arg)) Console.WriteLine("mousedown did not land: " + arg); break;
        case "key":
            // Matches the name against KeyCode names ignoring case, so "space" finds "Space";
            // Enum.Parse then gets the exact-case name.
            var name = Enum.GetNames<KeyCode>().FirstOrDefault(n => n.Equals(arg, StringComparison.OrdinalIgnoreCase));
            if (name != null) Host.Press(Enum.Parse<KeyCode>(name));
            else Console.WriteLine("unknown key: " + arg);
            break;
        case "wait":
            // The invariant culture makes "0.5" parse whatever the machine's locale. The pause
            // counts from now, so a second wait replaces the first rather than adding to it.
            if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds)) resume = DateTime.UtcNow.AddSeconds(seconds);
            else Console.WriteLine("wait needs seconds: " + arg);
            break;
        case "tree": foreach (var root in SceneManager.GetActiveScene().GetRootGameObjects()) Print(root.transform, 0); break;
        case "quit": return false;
        default: Console.WriteLine("unknown command: " + line); break;
    }
    return true;
}

void Print(Transform t, int depth)
{
    // An inactive object is skipped with its whole subtree; each level indents two spaces, and a
    // Text's content follows in quotes.
    if (!t.gameObject.activeSelf) return;
    var text = t.GetComponent<Text>();
    Console.WriteLine(new string(' ', depth * 2) + t.name + (text != null ? " \"" + text.text + "\"" : string.Empty));
    foreach (Transform child in t) Print(child, depth + 1);
}
