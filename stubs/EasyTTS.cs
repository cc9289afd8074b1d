// Stand-in for Easy TTS (EasyTTSUtil): a device with one text-to-speech engine; it prints what
// it would say and in which language, and keeps it for tests.
using System;
using System.Collections.Generic;

public static class EasyTTSUtil
{
    private const string EngineName = "Stand-in TTS";
    private const string EnginePkg = "standin.tts";

    private static string language = null;
    private static List<string> spokenTexts = new List<string>();

    // Stub-only: the language last given to Initialize, what was said.
    public static string Language
    {
        get { return language; }
    }

    public static IReadOnlyList<string> SpokenTexts
    {
        get { return spokenTexts; }
    }

    public static void Initialize(string lang)
    {
        Initialize(lang, null);
    }

    public static void Initialize(string lang, string enginePkg)
    {
        language = lang;
    }

    public static string GetDefaultEngineName()
    {
        return EngineName;
    }

    public static string[] GetEngineNameArray()
    {
        return new string[] { EngineName };
    }

    public static string[] GetEnginePkgArray()
    {
        return new string[] { EnginePkg };
    }

    public static void StopSpeech()
    {
    }

    public static void SpeechAdd(string text, float volume, float rate, float pitch)
    {
        spokenTexts.Add(text);
        Console.WriteLine("TTS (" + language + "): " + text);
    }
}
