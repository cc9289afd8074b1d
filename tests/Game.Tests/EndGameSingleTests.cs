/*
 * Checks the single-player end screen: score, best and coin texts after a timed game, bests kept
 * per game type and per pack and sent to Social only when beaten, the reward video doubling earned
 * coins, and where Replay leads. ShowEnd sets ScoreManager.currScore, opens the screen through
 * onShow and runs 7 s; the first test reaches the screen by playing instead. Every test ends by
 * requiring Host.Errors to be empty.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class EndGameSingleTests : GameTest
{
    static EndGameSingle End
    {
        get { return Find("EndGameSingle").GetComponent<EndGameSingle>(); }
    }

    /// <summary>The end screen as the game opens it when its clock runs out, and its counting done.</summary>
    static void ShowEnd(GameType type, int score)
    {
        ScoreManager.currScore = score;
        End.onShow(type);
        // 7 s is the same wait the first test uses after the screen appears and before its texts
        // are read.
        Host.Run(7);
    }

    [Fact]
    public void AnEasyGameEndsOnTheClock_TheEndScreenShowsScoreBestAndCoins_AndReplayStartsAFreshGame()
    {
        Start();
        Press(Pack(0));
        Press("GameMode/btnEasy");
        Host.Run(2);
        GameSingle game = Find("GameSingleEasy").GetComponent<GameSingle>();
        int lang = GameController.instance.Global.gameLanguage;
        for (int i = 0; i < 3; i++)
        {
            // Keeps what follows the first "x " in the word label: the name of the doodle to tap.
            string name = TextOf("GameSingleEasy/word").Split(new[] { "x " }, 2, StringSplitOptions.None)[1];
            // Taps the doodle whose name in the game's current language, upper-cased, matches that
            // label.
            Host.Tap(game._doodleObjs.First(d => d._myCategory.localized_name[lang].ToUpper() == name).gameObject);
            Host.Run(1.1f);
        }
        int score = ScoreManager.currScore;
        // Three correct taps must give at least 150 points.
        Assert.True(score >= 150);
        Assert.Equal(score.ToString(), TextOf("GameSingleEasy/score"));

        // 64 more seconds run the game's clock out, which must open the end screen.
        Host.Run(64);
        Assert.True(Active("EndGameSingle"));
        Host.Run(7);
        Assert.Equal(score.ToString(), TextOf("EndGameSingle/score"));
        Assert.Equal(score.ToString(), TextOf("EndGameSingle/best"));
        Assert.Equal(score, PlayerPrefs.GetInt("bestSingleScoreEasy"));
        // Earned coins are the score times 0.1, rounded: 1234 gives 123.4, so 123. The total adds
        // them to the starting 300.
        int earned = Mathf.RoundToInt(score * 0.1f);
        Assert.Equal(earned.ToString(), TextOf("EndGameSingle/earned"));
        Assert.Equal((300 + earned).ToString(), TextOf("EndGameSingle/total"));

        Press("EndGameSingle/btnReplay");
        Assert.True(Active("GameSingleEasy"));
        Assert.False(Active("EndGameSingle"));
        Assert.Equal(0, ScoreManager.currScore);
        // A fresh game shows the score as four digits, "0000".
        Assert.Equal("0000", TextOf("GameSingleEasy/score"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TheBestOfTheTypeAndOfThePackAreKeptWhenBeaten_AndOnlyThen()
    {
        Start();
        GameMode.SELECTED_PACK = gamePacks.pack02;
        PlayerPrefs.SetInt("bestSingleScoreHard", 6000);
        PlayerPrefs.SetInt("pack02_typeBest", 6000);

        // 5000 is below both stored bests of 6000, so neither changes, bestFeedback stays hidden
        // and no pack score is sent, yet the 5000 achievement is still reported.
        ShowEnd(GameType.Hard, 5000);
        Assert.Equal("6000", TextOf("EndGameSingle/best"));
        Assert.Equal("6000", TextOf("EndGameSingle/packBest"));
        Assert.False(Active("EndGameSingle/bestFeedback"));
        Assert.Equal(6000, PlayerPrefs.GetInt("bestSingleScoreHard"));
        Assert.Equal(6000, PlayerPrefs.GetInt("pack02_typeBest"));
        Assert.False(Social.Scores.ContainsKey("LEADERBOARD_ID_PACK02"));
        Assert.Contains("ACHIEVEMENT_ID_SCORE_5000", Social.Achievements.Keys);
        Press("EndGameSingle/back");
        Assert.True(Active("Home"));

        // 12000 beats both bests, so both are stored and sent to the hard and pack leaderboards;
        // the 10000 achievement is reported but not the 20000 one.
        ShowEnd(GameType.Hard, 12000);
        Assert.Equal("12000", TextOf("EndGameSingle/best"));
        Assert.True(Active("EndGameSingle/bestFeedback"));
        Assert.Equal(12000, PlayerPrefs.GetInt("bestSingleScoreHard"));
        Assert.Equal(12000, PlayerPrefs.GetInt("pack02_typeBest"));
        Assert.Equal(12000, Social.Scores["LEADERBOARD_ID_HARD"]);
        Assert.Equal(12000, Social.Scores["LEADERBOARD_ID_PACK02"]);
        Assert.Contains("ACHIEVEMENT_ID_SCORE_10000", Social.Achievements.Keys);
        Assert.DoesNotContain("ACHIEVEMENT_ID_SCORE_20000", Social.Achievements.Keys);
        Press("EndGameSingle/back");

        // Easy keeps its own best
        ShowEnd(GameType.Easy, 800);
        // Easy had no best, so 800 becomes its best while the hard best stays 12000.
        Assert.Equal("800", TextOf("EndGameSingle/best"));
        Assert.Equal(800, PlayerPrefs.GetInt("bestSingleScoreEasy"));
        Assert.Equal(12000, PlayerPrefs.GetInt("bestSingleScoreHard"));
        Press("EndGameSingle/back");

        // the fourth end screen shows an interstitial, and a new one loads after it
        ShowEnd(GameType.Easy, 0);
        Assert.True(AdController.canShowInterstitial);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void CoinsEarnedAreAddedAndShown_AndTheVideoDoublesThem()
    {
        Start();
        ShowEnd(GameType.Easy, 1234);
        // 1234 * 0.1 = 123.4 rounds to 123, and 300 + 123 = 423.
        Assert.Equal("123", TextOf("EndGameSingle/earned"));
        Assert.Equal("423", TextOf("EndGameSingle/total"));

        Press("EndGameSingle/btnVideo");
        Host.Run(2);
        Assert.False(Active("EndGameSingle/btnVideo"));
        // The video doubles 123 to 246 and adds the second 123, so the total reads 423 + 123 =
        // 546; the button is then hidden.
        Assert.Equal("246", TextOf("EndGameSingle/earned"));
        Assert.Equal(546, int.Parse(TextOf("EndGameSingle/total")));
        Press("EndGameSingle/back");

        // a video after a game of no points pays nothing: the total still reads the coins
        ShowEnd(GameType.Easy, 0);
        Press("EndGameSingle/btnVideo");
        Host.Run(2);
        // A 0 score earns 0 coins and doubling 0 adds nothing, so the total stays 546.
        Assert.Equal(546, int.Parse(TextOf("EndGameSingle/total")));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ReplayOfAPackWhoseTimeRanOutGoesHome()
    {
        Start();
        Press(Pack(1));
        Press("PopupBuy/btnCoins");
        Press("GameMode/btnEasy");
        Host.Run(2);
        // The game is ended directly through onEndGame instead of waiting for its clock; 3 s later
        // the end screen is up.
        Find("GameSingleEasy").GetComponent<GameSingle>().onEndGame();
        Host.Run(3);
        Assert.True(Active("EndGameSingle"));

        // One tick before FreePack.ticks puts pack 1's time in the past, so Replay must lead Home
        // instead of into a new game.
        PackOf(1).expire = FreePack.ticks - 1;
        Press("EndGameSingle/btnReplay");
        Assert.True(Active("Home"));
        Assert.False(Active("GameSingleEasy"));
        Assert.False(Active("EndGameSingle"));
        Assert.Empty(Host.Errors);
    }
}
