/*
 * Plays the single-player doodle game by tapping its pictures, and checks the score, the timer
 * bar, hints, pause and the end of a round. Open reaches a game from the free pack with a fixed
 * random seed and, unless asked otherwise, marks the tutorial as done. Target reads the game's
 * private sortedObj to learn the wanted picture. Pick then finds a right or wrong picture by
 * comparing GameObject names with it, and Clock turns the timer bar into seconds. Tap runs one
 * frame after the tap so that its effects show.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class GameSingleTests : GameTest
{
    static GameSingle Open(string button, string game, bool tutorial = false)
    {
        Start();
        if (!tutorial)
        {
            PlayerPrefs.SetInt("tutorialGameState", 1);
        }
        // A fixed seed makes the pictures and targets repeat from run to run.
        Random.InitState(7);
        Press(Pack(0));
        Press("GameMode/" + button);
        Host.Run(3);
        return Find(game).GetComponent<GameSingle>();
    }

    static string Target(GameSingle game)
    {
        // sortedObj is a non-public field of DoodleGame, read by reflection. Its localized_name[0]
        // is what Pick compares against picture names.
        object target = typeof(DoodleGame).GetField("sortedObj", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
        return ((DoodleObject)target)._myCategory.localized_name[0];
    }

    static DoodleObject Pick(GameSingle game, bool right)
    {
        string target = Target(game);
        return game._doodleObjs.First(d => (d.name == target) == right);
    }

    static void Tap(DoodleObject obj)
    {
        Host.Tap(obj.gameObject);
        Host.Frame();
    }

    static float Clock(string game)
    {
        // A full bar has an x scale of 1 and reads as 60 seconds, so half a bar reads as 30.
        return Find(game + "/timer/bar").transform.localScale.x * 60;
    }

    [Fact]
    public void FirstGameRunsTheTutorial_TheClockWaitsForTheFirstRightTap_AndPauseHoldsIt()
    {
        GameSingle game = Open("btnEasy", "GameSingleEasy", true);

        Assert.True(Active("GameSingleEasy/tutorial"));
        // The tutorial asks for picture 4, named in language 1 with a count of one.
        Assert.Equal("1x " + game._doodleObjs[4]._myCategory.localized_name[1].ToUpper(), TextOf("GameSingleEasy/word"));
        Assert.Equal("0000", TextOf("GameSingleEasy/score"));
        // The clock holds at 60 until the first right tap, even after three more seconds.
        Host.Run(3);
        Assert.Equal(60f, Clock("GameSingleEasy"));

        Tap(game._doodleObjs[4]);
        Host.Run(4);
        Assert.False(Active("GameSingleEasy/tutorial"));
        Assert.Equal("50", TextOf("GameSingleEasy/score"));
        float clock = Clock("GameSingleEasy");
        // Four seconds after the first right tap, the clock reads between 57 and 59.
        Assert.InRange(clock, 57f, 59f);

        Press("GameSingleEasy/btnPause");
        Assert.True(Active("Pause"));
        Assert.Equal("300", TextOf("Pause/coins"));
        Host.Run(2);
        // Pause freezes the clock exactly; after resume it runs down again.
        Assert.Equal(clock, Clock("GameSingleEasy"));
        Press("Pause/resume");
        Host.Run(1);
        Assert.True(Clock("GameSingleEasy") < clock);

        // Losing focus opens the pause screen by itself and holds the clock as well.
        Host.Focus(false);
        Host.Run(1);
        Assert.True(Active("Pause"));
        clock = Clock("GameSingleEasy");
        Host.Run(1);
        Assert.Equal(clock, Clock("GameSingleEasy"));
        Host.Focus(true);
        Press("Pause/leave");
        Assert.True(Active("Home"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void RightAndWrongTaps_ScoreBonusTimeAndTheCount()
    {
        GameSingle game = Open("btnHard", "GameSingleHard");
        string word = TextOf("GameSingleHard/word");
        int n = int.Parse(word.Split('x')[0]);
        // The shown count is the number of target pictures on the board, capped at 3; for example,
        // five matching pictures show "3x".
        Assert.Equal(System.Math.Min(3, game._doodleObjs.Count(d => d.name == Target(game))), n);

        Tap(Pick(game, true));
        // The first right tap earns 50. A quick second right tap brings the total to 120–125, so
        // it earns 70 to 75, and it also adds time.
        Assert.Equal(50, ScoreManager.currScore);
        Assert.StartsWith((n - 1) + "x ", TextOf("GameSingleHard/word"));
        float clock = Clock("GameSingleHard");
        Tap(Pick(game, true));
        Assert.InRange(ScoreManager.currScore, 120, 125);
        Assert.True(Clock("GameSingleHard") > clock);

        DoodleObject wrong = Pick(game, false);
        clock = Clock("GameSingleHard");
        Tap(wrong);
        Assert.Equal(Color.red, wrong.sptRenderer.color);
        // A wrong tap turns the picture red and costs about half a second; the limit of 0.55
        // leaves room for frame time.
        Assert.InRange(clock - Clock("GameSingleHard"), 0.5f, 0.55f);
        int score = ScoreManager.currScore;
        Tap(Pick(game, true));
        // After a wrong tap, the next right tap earns a plain 50 again.
        Assert.Equal(score + 50, ScoreManager.currScore);

        Host.Run(1.5f);
        Assert.Equal(ScoreManager.currScore.ToString(), TextOf("GameSingleHard/score"));
        Assert.Matches("^[1-3]x ", TextOf("GameSingleHard/word"));
        // Found pictures are replaced, so the board stays at 36.
        Assert.Equal(36, game._doodleObjs.Count);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void HintsShakeAfterAWhile_AndCostMoreEachTime_UntilTheCoinsRunOut()
    {
        GameSingle game = Open("btnEasy", "GameSingleEasy");
        CanvasGroup hint = Find("GameSingleEasy/btnHint").GetComponent<CanvasGroup>();

        // Six idle seconds make a right picture shake. While the hint is hidden (alpha 0),
        // pressing it costs nothing.
        Host.Run(6);
        Assert.Equal(0f, hint.alpha);
        Assert.NotEqual(0f, Pick(game, true).sptRenderer.transform.eulerAngles.z);
        Press("GameSingleEasy/btnHint");
        Assert.Equal(300, CoinController.MY_COINS);

        int[] costs = { 20, 40, 60, 80, 100, 120 };
        int coins = 300;
        foreach (int cost in costs)
        {
            Tap(Pick(game, true));
            Host.Run(1.2f);
            Assert.Equal(1f, hint.alpha);
            Assert.Equal(cost.ToString(), TextOf("GameSingleEasy/btnHint/cost"));
            Press("GameSingleEasy/btnHint");
            // Coins only drop when they cover the cost: 300 becomes 280, 240, 180, 100 and then 0.
            // The last cost of 120 is not charged, and the shown cost stays at 120.
            coins -= coins >= cost ? cost : 0;
            Assert.Equal(coins, CoinController.MY_COINS);
        }
        Assert.Equal(0, coins);
        Assert.Equal("120", TextOf("GameSingleEasy/btnHint/cost"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void MixGameEndsAtZero_WithTheEndAnimation_ThenTheEndScreenWithTheScore()
    {
        Start();
        PlayerPrefs.SetInt("tutorialGameState", 1);
        // The first Mix press turns on pack choosing, and the second opens the game mode screen
        // for the chosen packs.
        Press("Home/btnMix");
        Host.Run(1);
        Press("Home/btnMix");
        Press("GameMode/btnEasy");
        Host.Run(3);
        GameSingle game = Find("GameSingleEasy").GetComponent<GameSingle>();
        Tap(Pick(game, true));

        // The end animation starts between 58 and 59.5 seconds after the tap. The end screen
        // follows within four more seconds and shows the single tap's 50 points.
        Host.Run(58);
        Assert.True(Active("GameSingleEasy"));
        Assert.False(Active("GameSingleEasy/endAnimation"));
        Host.Run(1.5f);
        Assert.True(Active("GameSingleEasy/endAnimation"));
        Host.Run(4);
        Assert.False(Active("GameSingleEasy"));
        Assert.True(Active("EndGameSingle"));
        Assert.Equal("50", TextOf("EndGameSingle/score"));
        Assert.Empty(Host.Errors);
    }
}
