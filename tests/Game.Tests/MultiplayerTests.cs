/*
 * Plays two-player games on one screen, where players A and B each have a target word on their
 * side. Name gives a picture's name in the current game language, and Target reads the name after
 * "Nx " on a side. Picture finds the first picture with that name, so a side's target can be
 * tapped, and Tap then waits 1.1 s for the tap's effects to finish. EnterGame opens the free
 * pack's multiplayer lobby and readies both players. Clock reads a side's timer bar as seconds out
 * of 60.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class MultiplayerTests : GameTest
{
    static GameMultiplayer Game
    {
        get { return Find("GameMultiplayer").GetComponent<GameMultiplayer>(); }
    }

    static string Name(DoodleObject d)
    {
        return d._myCategory.localized_name[GameController.instance.Global.gameLanguage].ToUpper();
    }

    /// <summary>The picture a player looks for: "2x DRUM" on their side.</summary>
    static string Target(string side)
    {
        // Splitting at the first "x " only; for example, "2x DRUM" gives "DRUM".
        return TextOf("GameMultiplayer/" + side).Split(new[] { "x " }, 2, StringSplitOptions.None)[1];
    }

    static DoodleObject Picture(string name)
    {
        return Game._doodleObjs.First(d => Name(d) == name);
    }

    static void Tap(DoodleObject d)
    {
        Host.Tap(d.gameObject);
        Host.Run(1.1f);
    }

    static float Clock(string timer)
    {
        return Find("GameMultiplayer/" + timer + "/bar").transform.localScale.x * 60;
    }

    static void EnterGame()
    {
        Press(Pack(0));
        Press("GameMode/btnMultiplayer");
        Press("GameMultiplayer/Lobby/btnPlayerA");
        Press("GameMultiplayer/Lobby/btnPlayerB");
    }

    [Fact]
    public void LobbyStartsTheGame_TheClockEndsIt_AndTheEndScreenReplaysToTheLobby()
    {
        Start();
        EnterGame();
        Assert.Equal(LanguageManager.GetWord("txt_game_multi_lobby_readyState"), TextOf("GameMultiplayer/Lobby/stateA"));
        Assert.Equal(LanguageManager.GetWord("txt_game_multi_lobby_readyState"), TextOf("GameMultiplayer/Lobby/stateB"));
        Host.Run(0.5f);
        Assert.True(Active("GameMultiplayer/Lobby"));
        // A tap on a picture still falling in does nothing
        while (Game._doodleObjs.Count == 0)
        {
            Host.Frame();
        }
        Tap(Game._doodleObjs[0]);
        Assert.Empty(Host.Errors);
        Host.Run(2);
        Assert.False(Active("GameMultiplayer/Lobby"));
        Assert.True(Active("GameMultiplayer/timerA") && Active("GameMultiplayer/timerB"));
        // Once the lobby closes, both timers run and the board holds 16 pictures.
        Assert.Equal(16, Game._doodleObjs.Count);
        float clock = Clock("timerA");
        // B's pause holds A's clock too.
        Press("GameMultiplayer/btnPauseB");
        Host.Run(5);
        Assert.Equal(clock, Clock("timerA"));
        Press("Pause/resume");

        Tap(Picture(Target("word")));
        // After one right tap for A, 66 seconds run the clocks out. The end screen shows A's 50
        // and B's 0, gives A the trophy and adds 5 coins to the starting 300.
        Host.Run(66);
        Assert.True(Active("EndGameMulti"));
        Host.Run(5);
        Assert.Equal("50", TextOf("EndGameMulti/scoreA"));
        Assert.Equal("0", TextOf("EndGameMulti/scoreB"));
        Assert.True(Active("EndGameMulti/trophyA"));
        Assert.Equal(305, CoinController.MY_COINS);

        Press("EndGameMulti/btnReplay");
        Assert.True(Active("GameMultiplayer/Lobby"));
        // Replay returns to the lobby with the score reset to "0000".
        Assert.Equal("0000", TextOf("GameMultiplayer/score"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void EachTapScoresForItsOwner_OthersShake_AndFindingAllTradesTimeForANewDistinctTarget()
    {
        Start();
        UnityEngine.Random.InitState(3);
        EnterGame();
        Host.Run(6);

        Tap(Picture(Target("word")));
        // Scores show four digits here. A tap on A's target scores for A only, and a tap on B's
        // target scores for B only.
        Assert.Equal("0050", TextOf("GameMultiplayer/score"));
        Assert.Equal("0000", TextOf("GameMultiplayer/scoreB"));
        Tap(Picture(Target("wordB")));
        Assert.Equal("0050", TextOf("GameMultiplayer/score"));
        Assert.Equal("0050", TextOf("GameMultiplayer/scoreB"));

        // A picture neither player wants plays the error sound, stays on the board and changes no
        // score.
        DoodleObject other = Game._doodleObjs.First(d => Name(d) != Target("word") && Name(d) != Target("wordB"));
        Host.Tap(other.gameObject);
        Host.Frame();
        Assert.Contains(SoundManager.sounds, s => s.name.StartsWith("FS_Erro_"));
        Host.Run(0.6f);
        Assert.Contains(other, Game._doodleObjs);
        Assert.Equal("0050", TextOf("GameMultiplayer/score"));
        Assert.Equal("0050", TextOf("GameMultiplayer/scoreB"));

        // B scores again; A finds all: A gains the count in seconds, B loses half of it (whole seconds)
        Tap(Picture(Target("wordB")));
        string old = Target("word");
        int left = int.Parse(TextOf("GameMultiplayer/word").Split('x')[0]);
        // A already found one target picture at the start, so the original count is what remains
        // plus one.
        int count = left + 1;
        float a0 = Clock("timerA"), b0 = Clock("timerB");
        for (; left > 0; left--)
        {
            Tap(Picture(old));
        }
        // Each Tap waits 1.1 s, so both clocks drop alike and that cancels in the difference. What
        // remains is A's gain of count plus B's loss of count / 2 in whole seconds; for example, a
        // count of 3 gives 3 + 1 = 4, checked to one decimal place.
        Assert.Equal(count + count / 2, (Clock("timerA") - a0) - (Clock("timerB") - b0), 1);

        // Whoever finds all, the two targets stay different pictures
        for (int round = 0; round < 6; round++)
        {
            string b = Target("wordB");
            if (!TextOf("GameMultiplayer/word").StartsWith("1x"))
            {
                // One tap on A's target, skipped when only one is left, so A never finishes here.
                // B's target is then tapped until it changes or none of its pictures remain.
                Tap(Game._doodleObjs.Last(d => Name(d) == Target("word")));
            }
            while (Target("wordB") == b && Game._doodleObjs.Any(d => Name(d) == b))
            {
                Tap(Picture(b));
            }
            // After each new target, the two sides still want different pictures.
            Assert.NotEqual(Target("word"), Target("wordB"));
        }
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TheWinnerGetsTheTrophyAndBiggerBall_CoinsComeFromTheHigherScore_AndTheVideoDoublesThem()
    {
        Start();
        EndGameMulti end = Find("EndGameMulti").GetComponent<EndGameMulti>();

        // onInit takes A's score, then B's score, and fills the end screen directly.
        end.onInit(300, 100);
        Host.Run(5);
        Assert.Equal("300", TextOf("EndGameMulti/scoreA"));
        Assert.Equal("100", TextOf("EndGameMulti/scoreB"));
        // Each ball's scale is its share of the total: 300 / 400 = 0.75 and 100 / 400 = 0.25.
        Assert.Equal(0.75f, end.ballA.localScale.x, 2);
        Assert.Equal(0.25f, end.ballB.localScale.x, 2);
        Assert.True(Active("EndGameMulti/trophyA"));
        Assert.False(Active("EndGameMulti/trophyB"));
        Assert.Equal("victory", end.skeletonAnimationP1.AnimationState.GetCurrentAnimationName(0));
        Assert.Equal("defeat", end.skeletonAnimationP2.AnimationState.GetCurrentAnimationName(0));
        // Coins earned are a tenth of the higher score, so 300 gives 30 (330 in all). The video
        // doubles the shown amount to 60 and adds the other 30 (360).
        Assert.Equal("30", TextOf("EndGameMulti/earned"));
        Assert.Equal(330, CoinController.MY_COINS);
        Press("EndGameMulti/btnVideo");
        Host.Run(2);
        Assert.Equal("60", TextOf("EndGameMulti/earned"));
        Assert.Equal(360, CoinController.MY_COINS);
        Press("EndGameMulti/back");
        Assert.True(Active("Home"));

        end.onInit(50, 950);
        Host.Run(5);
        // A 50 / 950 split, with shares of 0.05 and 0.95, shows as 0.2 and 0.8. The 950 earns 95
        // coins, for 455 in all.
        Assert.Equal(0.2f, end.ballA.localScale.x, 2);
        Assert.Equal(0.8f, end.ballB.localScale.x, 2);
        Assert.True(Active("EndGameMulti/trophyB"));
        Assert.False(Active("EndGameMulti/trophyA"));
        Assert.Equal(455, CoinController.MY_COINS);

        end.onInit(200, 200);
        Host.Run(5);
        // A tie shows no trophy and plays defeat for both players. Each ball gets half, and 200
        // earns 20 coins, for 475 in all.
        Assert.False(Active("EndGameMulti/trophyA") || Active("EndGameMulti/trophyB"));
        Assert.Equal("defeat", end.skeletonAnimationP1.AnimationState.GetCurrentAnimationName(0));
        Assert.Equal("defeat", end.skeletonAnimationP2.AnimationState.GetCurrentAnimationName(0));
        Assert.Equal(0.5f, end.ballA.localScale.x, 2);
        Assert.Equal(475, CoinController.MY_COINS);
        Assert.Empty(Host.Errors);
    }
}
