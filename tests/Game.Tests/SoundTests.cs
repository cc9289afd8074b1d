/*
 * Tests check SoundManager's playing list, the comma-separated sound commands read by
 * MonoBehaviourExtended, and how BGM switches and fades its home and game sources. Blanks
 * registers three silent one-second clips (44100 mono samples at 44100 Hz) named a, b and c, and
 * returns a new object to issue commands from. Playing only counts entries still marked playing,
 * so finished or stopped sounds do not match.
 */
using System.Globalization;
using UnityEngine;
using Xunit;

public class SoundTests : GameTest
{
    static bool Playing(string name)
    {
        return SoundManager.sounds.Exists(s => s.name == name && s.playing);
    }

    static MonoBehaviourExtended Blanks()
    {
        foreach (string n in new[] { "a", "b", "c" })
        {
            // The one-second length matters: later tests run past it so that non-looping sounds
            // finish.
            SoundManager.RegisterClip(AudioClip.Create(n, 44100, 1, 44100, false));
        }
        return new GameObject("cmd").AddComponent<MonoBehaviourExtended>();
    }

    [Fact]
    public void GameSoundsPlay_AndMusicCrossFadesMutesAndFollowsFocus()
    {
        PlayerPrefs.SetInt("tutorialGameState", 1);
        Start();
        BGM bgm = BGM.instance;
        Assert.Equal(0.7f, bgm.homeSource.volume, 3);
        // A short game time lets the timer alert and the end screen arrive within the runs below.
        Find("GameSingleEasy").GetComponent<GameSingle>().GameTime = 8;
        Press(Pack(0));
        Assert.True(Playing("FS_Botao_Clique"));
        Press("GameMode/btnEasy");
        Host.Run(1);
        Assert.False(bgm.homeSource.isPlaying);
        Assert.Equal(0.7f, bgm.gameSource.volume, 3);
        Press("GameSingleEasy/btnHint");
        Assert.True(Playing("FS_Usar Dinheiro") && Playing("FS_Dica_1"));

        Host.Focus(false);
        Host.Run(0.6f);
        // Losing focus fades the game music to zero within 0.6 s, and regaining focus brings it
        // back to 0.7.
        Assert.Equal(0f, bgm.gameSource.volume);
        Host.Focus(true);
        Host.Run(0.6f);
        Assert.Equal(0.7f, bgm.gameSource.volume, 3);

        // The player mutes: focus back does not unmute.
        Press("Pause/resume");
        Press("GameSingleEasy/btnPause");
        Press("Pause/mute");
        Host.Run(0.6f);
        Assert.Equal(0f, bgm.gameSource.volume);
        Host.Focus(false);
        Host.Focus(true);
        Host.Run(0.6f);
        // A player mute wins over focus: regaining focus leaves the volume at zero until mute is
        // pressed again.
        Assert.Equal(0f, bgm.gameSource.volume);
        Press("Pause/mute");
        Press("Pause/resume");
        Host.Run(0.6f);
        Assert.Equal(0.7f, bgm.gameSource.volume, 3);

        Host.Run(3.5f);
        Assert.True(Playing("FS_Cronometro_Alerta"));
        Host.Run(5);
        Assert.True(Active("EndGameSingle"));
        Assert.True(Playing("FS_Comemoracao_Simples"));
        Host.Run(1);
        Assert.Equal(0.7f, bgm.homeSource.volume, 3);
        Assert.False(bgm.gameSource.isPlaying);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void Commands_ParseLoopVolumeUniqueInterruptsAndChoice()
    {
        MonoBehaviourExtended m = Blanks();
        // A command is a clip name followed by options. Spaces around the commas are ignored, and
        // volume(a~b) picks a value inside that range.
        Sound looped = m.CreateSound("a , loop, volume(0.2~0.5), unique(x)");
        Assert.True(looped.loop && looped.source.isPlaying);
        Assert.InRange(looped.volume, 0.2f, 0.5f);
        // A unique tag blocks a second sound with the same tag while the first still plays, but a
        // different tag is allowed.
        Assert.Null(m.CreateSound("a, unique(x)"));
        Assert.NotNull(m.CreateSound("a, unique(y)"));
        // A volume that does not parse becomes 1. Values above 1 are clamped to 1, and values
        // below 0 are clamped to 0.
        Assert.Equal(1f, m.CreateSound("b, volume(abc)").volume);
        Assert.Equal(1f, m.CreateSound("b, volume(2)").volume);
        Assert.Equal(0f, m.CreateSound("b,volume(-1)").volume);
        CultureInfo culture = CultureInfo.CurrentCulture;
        // German culture uses a comma as the decimal mark. Getting 0.5 here shows the volume is
        // read without the current culture, and the culture is restored afterwards.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        Assert.Equal(0.5f, m.CreateSound("b, volume(0.5)").volume);
        Assert.InRange(m.CreateSound("b, volume(0.2~0.5)").volume, 0.2f, 0.5f);
        CultureInfo.CurrentCulture = culture;
        Sound first = m.CreateSound("b");
        // The int option stops the b that is already playing before the new one starts.
        Assert.True(m.CreateSound("b, int").playing);
        Assert.False(first.playing);
        Assert.NotNull(m.CreateSound("c, unique()"));
        // An empty unique() still blocks a second c while the first plays.
        Assert.Null(m.CreateSound("c,unique()"));
        Assert.Null(SoundManager.PlaySound("missing"));
        AudioClip twice = AudioClip.Create("d", 44100, 1, 44100, false);
        SoundManager.RegisterClip(twice);
        SoundManager.RegisterClip(twice);
        // Registering the same clip twice needs two unregisters before the name stops resolving.
        SoundManager.UnregisterClip(twice);
        Assert.NotNull(m.CreateSound("d"));
        SoundManager.UnregisterClip(twice);
        Assert.Null(m.CreateSound("d"));

        Random.InitState(3);
        var names = new System.Collections.Generic.HashSet<string>();
        for (int i = 0; i < 30; i++)
        {
            // A bracketed list separated by semicolons picks one clip per call, and over 30 seeded
            // draws all three names come up.
            names.Add(SoundManager.PlaySound("[a;b ; c]").name);
        }
        Assert.Equal(3, names.Count);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void FinishedSoundsAreDropped_UniqueFreed_LoopGoesOn_StopAndVolumeCommands()
    {
        MonoBehaviourExtended m = Blanks();
        Sound looped = m.CreateSound("a, loop, unique(x)");
        m.CreateSound("c, unique()");
        m.CreateSound("b");
        Host.Run(1.2f);
        // After 1.2 s the one-second clips have ended and been dropped, along with their
        // AudioSources. Only the loop is left, still holding its x tag while c's tag is free
        // again.
        Assert.Single(SoundManager.sounds);
        Assert.Single(SoundManager.instanceGameObject.GetComponents<AudioSource>());
        Assert.Null(m.CreateSound("a, unique(x)"));
        Assert.NotNull(m.CreateSound("c, unique()"));

        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        // SetVolume finds its sound by clip and tag and reads the decimal the same way under
        // German culture.
        m.SetVolume("a, volume(0.3), unique(x)");
        CultureInfo.CurrentCulture = culture;
        Assert.Equal(0.3f, looped.source.volume, 3);
        // Stopping with a different tag leaves the loop alone. The matching tag stops it and frees
        // x for a new sound.
        m.StopSound("a, unique(y)");
        Assert.True(looped.playing);
        m.StopSound("a, unique(x)");
        Assert.False(looped.playing);
        Assert.NotNull(m.CreateSound("a, unique(x)"));

        GenericEvent ev = m.gameObject.AddComponent<GenericEvent>();
        int runs = 0;
        ev.evt.AddListener(() => runs++);
        // Dispatch runs the event's listeners once, and PlaySound on the event plays the named
        // clip.
        ev.Dispatch();
        ev.PlaySound("b");
        Assert.Equal(1, runs);
        Assert.True(Playing("b"));
        Assert.Empty(Host.Errors);
    }
}
