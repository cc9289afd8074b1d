// The host's part, as a phone's player would be: starts the game (MainScene), runs its frame loop
// and turns typed commands, one a line, into the player's touches and keys. Logs go to standard
// error; what `show` prints goes to standard output.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
    /// <summary>
    /// Main builds the scene first, then handles one command a line until standard input ends or
    /// the game has quit. Commands that end in break get exactly one Host.Frame() afterwards; wait,
    /// show, quit, unknown and empty lines skip that frame through continue.
    /// </summary>
    static void Main()
    {
        MainScene.Load();
        string line;
        while (!Host.HasQuit && (line = Console.ReadLine()) != null)
        {
            // The line splits into at most two parts, so "push 50 Daily gift" gives the command
            // "push" and the argument "50 Daily gift".
            string[] parts = line.Trim().Split(new[] { ' ' }, 2);
            string arg = parts.Length > 1 ? parts[1].Trim() : string.Empty;
            switch (parts[0])
            {
                case "":
                    continue;
                case "press":
                    // press looks the target up through Host.Find, and reports a miss both when
                    // nothing is found and when Host.Press returns false; tap instead uses
                    // GameObject.Find, by name.
                    GameObject target = Host.Find(arg);
                    if (target == null || !Host.Press(target))
                    {
                        Console.WriteLine("no active object at " + arg);
                    }
                    break;
                case "tap":
                    GameObject picture = GameObject.Find(arg);
                    if (picture == null)
                    {
                        Console.WriteLine("no active object named " + arg);
                    }
                    else
                    {
                        Host.Tap(picture);
                    }
                    break;
                case "wait":
                    // The seconds are parsed with the invariant culture, so "0.5" reads the same
                    // whatever the machine's locale.
                    Host.Run(float.Parse(arg, CultureInfo.InvariantCulture));
                    continue;
                case "key":
                    Host.Escape();
                    break;
                case "focus":
                    Host.Focus(bool.Parse(arg));
                    break;
                case "push":
                    // The first word becomes "coins", kept as a string, and any rest becomes
                    // "title"; "push 50 Daily gift" gives coins "50" and title "Daily gift".
                    string[] push = arg.Split(new[] { ' ' }, 2);
                    Dictionary<string, object> data = new Dictionary<string, object>();
                    data["coins"] = push[0];
                    if (push.Length > 1)
                    {
                        data["title"] = push[1];
                    }
                    OneSignal.OpenNotification(data);
                    break;
                case "show":
                    Show();
                    continue;
                case "quit":
                    Application.Quit();
                    continue;
                default:
                    Console.WriteLine("unknown command " + parts[0]);
                    continue;
            }
            Host.Frame();
        }
        // When input ends before the game has quit, the game is quit here.
        if (!Host.HasQuit)
        {
            Application.Quit();
        }
    }

    /// <summary>What the player sees: the active texts, buttons and pictures.</summary>
    static void Show()
    {
        foreach (GameObject root in Host.Roots)
        {
            Show(root);
        }
    }

    /// <summary>
    /// Inactive objects return at once, so a hidden screen hides its whole subtree from the
    /// listing. Each active object prints its text, its button mark and its picture name, then its
    /// children in order.
    /// </summary>
    static void Show(GameObject go)
    {
        if (!go.activeInHierarchy)
        {
            return;
        }
        Text text = go.GetComponent<Text>();
        if (text != null)
        {
            Console.WriteLine(Host.PathOf(go) + ": " + text.text);
        }
        // A Toggle adds its state, so a toggle that is on prints "[button] path (on)".
        if (go.GetComponent<SimpleButton>() != null || go.GetComponent<Toggle>() != null)
        {
            Console.WriteLine("[button] " + Host.PathOf(go) + (go.GetComponent<Toggle>() != null ? (go.GetComponent<Toggle>().isOn ? " (on)" : " (off)") : string.Empty));
        }
        if (go.GetComponent<DoodleObject>() != null)
        {
            Console.WriteLine("picture " + go.name);
        }
        for (int i = 0; i < go.transform.childCount; i++)
        {
            Show(go.transform.GetChild(i).gameObject);
        }
    }
}
