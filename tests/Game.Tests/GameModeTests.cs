/*
 * Drives the game-mode screen that opens from a pack on the home screen by pressing its buttons,
 * then checks the shown texts, the saved PlayerPrefs and the spoken text. Each test starts the
 * game fresh, so the first pack entry is also the first ever and shows the tutorial.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameModeTests : GameTest
{
    [Fact]
    public void EnteringShowsThePack_TheTutorialOnce_AndEasyOpensTheGame()
    {
        Start();
        Press(Pack(0));
        Assert.Equal("300", TextOf("GameMode/coins"));
        Assert.Equal(HomeScreen.Instance._popupBuy._packSpt[FreePack.getDayFreePackID()], Find("GameMode/icon").GetComponent<Image>().sprite);
        Assert.Equal("English", TextOf("GameMode/language"));
        Assert.True(Active("GameMode/timer"));
        Assert.True(Active("GameMode/tutorial"));

        Press("GameMode/back");
        Assert.True(Active("Home"));
        // After a short wait the same pack is opened again in the same run, and this second visit
        // must not show the tutorial.
        Host.Run(1);
        Press(Pack(0));
        Assert.False(Active("GameMode/tutorial"));

        Press("GameMode/btnEasy");
        Host.Run(3);
        Assert.False(Active("GameMode"));
        Assert.True(Active("GameSingleEasy"));
        Assert.StartsWith("1x ", TextOf("GameSingleEasy/word"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void LanguageArrowsWrapBothWays_AreKept_AndTheGameShowsItsWords()
    {
        Start();
        Press(Pack(0));

        // Português is saved as 0 and Italiano as 5, so stepping back from 0 wraps to 5 and
        // stepping forward from 5 wraps to 0. Each press is written to "gameLang" at once.
        Press("GameMode/btnPrevLang");
        Assert.Equal("Português", TextOf("GameMode/language"));
        Press("GameMode/btnPrevLang");
        Assert.Equal("Italiano", TextOf("GameMode/language"));
        Assert.Equal(5, PlayerPrefs.GetInt("gameLang", -1));
        Press("GameMode/btnNextLang");
        Assert.Equal("Português", TextOf("GameMode/language"));
        Assert.Equal(0, PlayerPrefs.GetInt("gameLang", -1));
        Press("GameMode/btnPrevLang");
        // Half a second lets the speech settle: the speech language follows the chosen game
        // language, and the language's name is spoken.
        Host.Run(0.5f);
        Assert.Equal("it-IT", EasyTTSUtil.Language);
        Assert.Equal("Italiano", EasyTTSUtil.SpokenTexts.Last());

        PlayerPrefs.SetInt("tutorialGameState", 1);
        Press("GameMode/btnHard");
        Host.Run(3);
        GameSingle game = Find("GameSingleHard").GetComponent<GameSingle>();
        string word = TextOf("GameSingleHard/word");
        // Index 5 of localized_name matches the saved gameLang of 5, so the target word appears in
        // the chosen language, after its count.
        Assert.Contains(game._doodleObjs, d => word.EndsWith("x " + d._myCategory.localized_name[5].ToUpper()));
        Assert.Equal(word.Split(' ', 2)[1].ToLower(), EasyTTSUtil.SpokenTexts.Last().ToLower());

        // Restart keeps the saves, so the game mode screen opens on the last chosen language.
        Restart();
        Host.Run(1);
        Press(Pack(0));
        Assert.Equal("Italiano", TextOf("GameMode/language"));
        Assert.Empty(Host.Errors);
    }
}
