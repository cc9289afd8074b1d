/*
 * Tests drive the game through the GameTest host to check push-notification prize popups, the
 * app-rate prompt and the parent gate. Push turns its arguments into a notification payload and
 * lets one frame pass so the popup is up before the test asserts. HoursToPrompt and AskTimePassed
 * read and backdate the stored prompt time in PlayerPrefs. EnterGameMode repeats the
 * home-to-game-mode round trip that feeds the prompt's entry count. The tests write PlayerPrefs,
 * then call Restart and expect the prompt to react to the new values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PopupTests : GameTest
{
    /// <summary>
    /// Arguments must come in key, value pairs. An odd count makes data[i + 1] run past the end. No
    /// arguments gives an empty payload.
    /// </summary>
    static void Push(params string[] data)
    {
        Dictionary<string, object> add = new Dictionary<string, object>();
        for (int i = 0; i < data.Length; i += 2)
        {
            add[data[i]] = data[i + 1];
        }
        OneSignal.OpenNotification(add);
        Host.Frame();
    }

    static double HoursToPrompt()
    {
        // The stored string is a DateTime tick count. The result is the hours from now until that
        // moment and goes negative once it has passed. A value stored five hours ahead reads back
        // just under 5.
        return (new DateTime(long.Parse(PlayerPrefs.GetString("hoursToPrompt"))) - DateTime.Now).TotalHours;
    }

    static void AskTimePassed()
    {
        // This sets the time one minute in the past, so the due check has already passed. The "0"
        // format writes the ticks as plain digits that long.Parse in HoursToPrompt reads back.
        PlayerPrefs.SetString("hoursToPrompt", DateTime.Now.AddMinutes(-1).Ticks.ToString("0"));
    }

    /// <summary>Enters the game mode screen from home (the free pack) and goes back, that many times.</summary>
    static void EnterGameMode(int times)
    {
        for (int i = 0; i < times; i++)
        {
            // The half-second run lets the home screen settle before the pack is pressed again.
            Host.Run(0.5f);
            Press(Pack(0));
            if (Active("AppRate"))
            {
                // The method returns without pressing back, so when the prompt shows, the game
                // mode screen is still open behind it.
                return;
            }
            Press("GameMode/back");
        }
    }

    [Fact]
    public void PushPrize_ShowsTitleAndCountsUp_CloseAddsTheCoinsOnce()
    {
        Start();
        Push("coins", "40", "title", "Hello");
        Assert.True(Active("PopupPrize"));
        Assert.Equal("Hello", TextOf("PopupPrize/title"));
        // A quarter second in, the counter is still running up. By 0.75 s it has reached the final
        // "+ 40".
        Host.Run(0.25f);
        Assert.NotEqual("+ 40", TextOf("PopupPrize/coins"));
        Host.Run(0.5f);
        Assert.Equal("+ 40", TextOf("PopupPrize/coins"));

        Press("PopupPrize/close");
        Host.Run(1);
        Assert.False(Active("PopupPrize"));
        // The player starts with 300 coins, and closing the popup adds the 40 once, giving 340.
        Assert.Equal(340, CoinController.MY_COINS);
        Assert.Equal("340", TextOf("Home/coins/text"));

        // An empty payload falls back to a default title and zero coins, and closing it leaves the
        // balance at 340.
        Push();
        Host.Run(1);
        Assert.Equal("No title received", TextOf("PopupPrize/title"));
        Assert.Equal("+ 0", TextOf("PopupPrize/coins"));
        Press("PopupPrize/close");
        Assert.Equal(340, CoinController.MY_COINS);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void RatePrompt_OncePastFiveHours_OnTheFifthStart_LaterAsksIn24Hours()
    {
        Start();
        Assert.False(Active("AppRate"));
        // The first start schedules the prompt about five hours ahead.
        Assert.InRange(HoursToPrompt(), 4.9, 5);

        AskTimePassed();
        Restart();
        Assert.True(Active("AppRate"));
        Host.Escape();
        Host.Frame();
        Assert.False(Active("AppRate"));
        // Escape dismisses the prompt without quitting the app and pushes the next ask 24 hours
        // out.
        Assert.False(Host.HasQuit);
        Assert.InRange(HoursToPrompt(), 23.9, 24);

        // later asks again once its time has passed
        AskTimePassed();
        Restart();
        Assert.True(Active("AppRate"));
        Host.Escape();
        Host.Frame();
        Restart();
        // The prompt stays down on this restart but is back on the one after.
        Assert.False(Active("AppRate"));
        Restart();
        Assert.True(Active("AppRate"));
        Press("AppRate/bg/btnLater");
        Assert.False(Active("AppRate"));
        Assert.InRange(HoursToPrompt(), 23.9, 24);
        // Later reschedules the prompt without setting the never flag.
        Assert.Equal(0, PlayerPrefs.GetInt("NeverShowAgain"));

        // the prompt is down: the back key works again
        Press("Home/info");
        Host.Escape();
        Host.Frame();
        Assert.True(Active("Home"));

        // in a game the back key pauses it
        Host.Run(1);
        Press(Pack(0));
        Press("GameMode/btnEasy");
        Host.Run(2);
        Host.Escape();
        Host.Frame();
        Assert.True(Active("Pause/resume"));
        Press("Pause/leave");
        Host.Run(1);
        Press(Pack(0));
        Press("GameMode/btnMultiplayer");
        Press("GameMultiplayer/Lobby/btnPlayerA");
        Press("GameMultiplayer/Lobby/btnPlayerB");
        // The multiplayer check only starts after both players have been picked and six seconds
        // have run.
        Host.Run(6);
        Host.Escape();
        Host.Frame();
        Assert.True(Active("Pause/resume"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void RatePrompt_EveryTenthGameModeEntry_RateGivesCoins_NeverStopsIt()
    {
        Start();
        // Nine round trips leave the prompt hidden, and the tenth entry shows it.
        EnterGameMode(9);
        Assert.False(Active("AppRate"));
        EnterGameMode(1);
        Assert.True(Active("AppRate"));
        Press("AppRate/bg/btnRate");
        Assert.False(Active("AppRate"));
        // Rating adds 50 coins to the starting 300 and sets the never flag, so ten further entries
        // show nothing.
        Assert.Equal(350, CoinController.MY_COINS);
        Assert.Equal(1, PlayerPrefs.GetInt("NeverShowAgain"));
        Host.Escape();
        Host.Frame();
        Assert.True(Active("Home"));

        EnterGameMode(10);
        Assert.False(Active("AppRate"));

        // A resetRate push clears that flag, but it arrives as a prize popup that must be closed
        // first.
        Push("resetRate", "1");
        Press("PopupPrize/close");
        EnterGameMode(10);
        Assert.True(Active("AppRate"));
        Press("AppRate/bg/neverToggle");
        Press("AppRate/bg/btnNotNow");
        Assert.False(Active("AppRate"));
        // Ticking never before Not now sets the flag as well.
        Assert.Equal(1, PlayerPrefs.GetInt("NeverShowAgain"));
        // The screen is still on game mode because EnterGameMode returned early on the prompt.
        Press("GameMode/back");
        EnterGameMode(10);
        Assert.False(Active("AppRate"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ParentGate_ShowsWordsOfTheLanguage_RightDigitsSucceed_WrongOnesFail_BackCloses()
    {
        string[] es = { "uno", "dos", "tres", "cuatro", "cinco", "seis", "siete", "ocho", "nueve", "cero" };
        Start();
        // The fixed seed makes the three shown number words the same on every run.
        UnityEngine.Random.InitState(3);
        Press("Home/info");
        Press("Options/btnLanguage");
        ParentGate gate = GameController.instance.pGate;
        int ok = 0, fail = 0;

        for (int round = 0; round < 2; round++)
        {
            gate.OnShow();
            gate.callbackSuccess = () => ok++;
            gate.callbackFail = () => fail++;
            string[] words = TextOf("ParentGate/numbers").Split(", ");
            Assert.Equal(3, words.Length);
            string typed = string.Empty;
            foreach (string w in words)
            {
                // The list holds one to nine, then zero, so index + 1 mod 10 gives the digit:
                // "tres" at index 2 gives 3, and "cero" gives 10 % 10 = 0. Round 1 adds one, so
                // every digit is wrong on purpose, for example "tres" gives 4.
                int digit = (Array.IndexOf(es, w) + 1 + round) % 10;
                typed += digit;
                Press("ParentGate/buttons/btn" + digit);
            }
            Assert.Equal(typed, TextOf("ParentGate/typed"));
            // The right answer closes the gate, and the wrong one leaves it open, which is why
            // back is pressed at the end.
            Assert.Equal(round == 1, Active("ParentGate"));
        }
        Assert.Equal(1, ok);
        Assert.Equal(1, fail);
        Assert.True(Active("ParentGate"));
        Press("ParentGate/back");
        Assert.False(Active("ParentGate"));
        Assert.Empty(Host.Errors);
    }
}
