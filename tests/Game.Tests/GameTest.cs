// What the tests share: the engine stand-in is one world, so tests run one at a time, each on a
// fresh start of the game (a reset as Unity's domain reload, PlayerPrefs empty) in a home of its own.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest
{
    static GameTest()
    {
        string home = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(home);
        Environment.SetEnvironmentVariable("HOME", home);
        Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
    }

    protected GameTest()
    {
        Host.Reset();
    }

    /// <summary>Starts the game as the player does and waits past the loading screen.</summary>
    protected static void Start()
    {
        MainScene.Load();
        Host.Run(2);
    }

    /// <summary>Quits and starts again, keeping what the game saved.</summary>
    protected static void Restart()
    {
        Host.Reset(true);
        Start();
    }

    protected static GameObject Find(string path)
    {
        return Host.Find("Canvas/" + path);
    }

    protected static string TextOf(string path)
    {
        return Find(path).GetComponent<Text>().text;
    }

    protected static bool Active(string path)
    {
        return Find(path).activeInHierarchy;
    }

    /// <summary>The path of the pack n places after the free pack of the day.</summary>
    protected static string Pack(int n)
    {
        return "Home/Packs_Container/pack0" + ((FreePack.getDayFreePackID() + n) % 6 + 1);
    }

    protected static Packs PackOf(int n)
    {
        return Find(Pack(n)).GetComponent<Packs>();
    }

    protected static void Press(string path)
    {
        Assert.True(Host.Press(Find(path)), path + " is not active");
        Host.Frame();
    }

    /// <summary>Presses and returns what the device printed (the stand-ins print what it would show).</summary>
    protected static string Printed(string path)
    {
        TextWriter output = Console.Out;
        StringWriter printed = new StringWriter();
        Console.SetOut(printed);
        try
        {
            Press(path);
        }
        finally
        {
            Console.SetOut(output);
        }
        return printed.ToString();
    }
}
