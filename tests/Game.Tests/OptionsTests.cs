/*
 * Checks the options screen opened from home: its text-to-speech menu and switch, the language
 * button, and clearing purchases. OpenFreePackEasy goes from home to an easy game of the free
 * pack, so tests can see whether the word button speaks under the saved switch.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class OptionsTests : GameTest
{
    static void OpenFreePackEasy()
    {
        Host.Run(0.5f);
        Press(Pack(0));
        Press("GameMode/btnEasy");
        Host.Run(2);
    }

    [Fact]
    public void OptionsOpensFromHome_TtsMenuListsEnginesAndSelects_BackClosesAll()
    {
        Start();
        Press("Home/info");
        Assert.True(Active("Options"));
        // Printed captures the console, which is where the achievements output appears.
        Assert.Contains("Achievements:", Printed("Options/btnAchievements"));

        Press("Options/btnTTS");
        Assert.True(Active("Options/MenuTTS"));
        Assert.True(Find("Options/MenuTTS/ttsToggle").GetComponent<Toggle>().isOn);
        Transform engines = Find("Options/MenuTTS/engines").transform;
        // The menu builds one entry per engine name, labelled in order. Pressing an entry sets the
        // speech language from the game language; here, 3 gives fr-FR.
        Assert.Equal(EasyTTSUtil.GetEngineNameArray().Length, engines.childCount);
        Assert.Equal(EasyTTSUtil.GetEngineNameArray()[0], engines.GetChild(0).GetChild(0).GetComponent<Text>().text);
        GameController.instance.Global.gameLanguage = 3;
        Assert.True(Host.Press(engines.GetChild(0).gameObject));
        Assert.Equal("fr-FR", EasyTTSUtil.Language);

        Press("Options/back");
        Assert.True(Active("Home"));
        Assert.False(Find("Options/MenuTTS").activeSelf);
        // Back closes the menu and removes the engine entries.
        Assert.Equal(0, engines.childCount);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ChangeLanguage_StepsToTheNextAndWraps_AndWordsFollow()
    {
        Start();
        Assert.Equal("en", LanguageManager.currentLanguage);
        Press("Home/info");
        Press("Options/btnLanguage");
        // One press steps from en to es and relabels the button. The home logo and the popup texts
        // then follow, matching GetWord with language index 2.
        Assert.Equal("Mudar idioma ES", TextOf("Options/btnLanguage/text"));
        Assert.Equal("es", LanguageManager.currentLanguage);

        Press("Options/back");
        Host.Run(0.5f);
        Assert.Equal("logo_es", Find("Home/logo").GetComponent<Image>().sprite.name);
        Press(Pack(1));
        Assert.Equal(LanguageManager.GetWord(2, "txt_pack_" + PackOf(1).prodId).ToUpper(), TextOf("PopupBuy/title"));
        Assert.Equal(LanguageManager.GetWord(2, "txt_missing_price"), TextOf("PopupBuy/btnBuy/price"));
        Press("PopupBuy/back");
        Host.Run(0.5f);
        Press("Home/info");
        // From language 5, the next step wraps to pt.
        LanguageManager.SetLanguage(5);
        Press("Options/btnLanguage");
        Assert.Equal("Mudar idioma PT", TextOf("Options/btnLanguage/text"));
        Assert.Equal("pt", LanguageManager.currentLanguage);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TtsSwitch_IsSavedAndReachesTheGames()
    {
        Start();
        Press("Home/info");
        Press("Options/btnTTS");
        // Switching off clears CAN_USE_TTS, after which the word button speaks nothing; the off
        // state also survives a restart.
        Press("Options/MenuTTS/ttsToggle");
        Assert.False(GameController.CAN_USE_TTS);
        Press("Options/back");
        OpenFreePackEasy();
        Press("GameSingleEasy/btnWord");
        Assert.Empty(EasyTTSUtil.SpokenTexts);

        Restart();
        Assert.False(GameController.CAN_USE_TTS);
        Press("Home/info");
        Press("Options/btnTTS");
        Assert.False(Find("Options/MenuTTS/ttsToggle").GetComponent<Toggle>().isOn);
        // Switching back on makes the word button speak again.
        Press("Options/MenuTTS/ttsToggle");
        Press("Options/back");
        OpenFreePackEasy();
        Press("GameSingleEasy/btnWord");
        Assert.NotEmpty(EasyTTSUtil.SpokenTexts);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ClearPurchases_QuitsThenWipesAsConsumableThenStartsFresh()
    {
        Start();
        Press("Home/info");
        Press("Options/btnTTS");
        Press("Options/MenuTTS/ttsToggle");
        // Clearing purchases quits at once. The next start lists every pack product as Consumable,
        // deletes the CAN_USE_TTS and IAP-Reset keys, and quits again.
        Press("Options/btnClearIAP");
        Assert.True(Host.HasQuit);

        Restart();
        Assert.True(Host.HasQuit);
        Assert.All(InAppHandler._listPackInfos, p => Assert.Equal(ProductType.Consumable, p.definition.type));
        Assert.Equal(-1, PlayerPrefs.GetInt("CAN_USE_TTS", -1));
        Assert.Equal(-1, PlayerPrefs.GetInt("IAP-Reset", -1));

        // The third start runs normally: products are NonConsumable again, TTS is on by default
        // and launchCount starts over at 1.
        Restart();
        Assert.False(Host.HasQuit);
        Assert.True(Active("Home"));
        Assert.All(InAppHandler._listPackInfos, p => Assert.Equal(ProductType.NonConsumable, p.definition.type));
        Assert.True(GameController.CAN_USE_TTS);
        Assert.Equal(1, PlayerPrefs.GetInt("launchCount"));
        Assert.Empty(Host.Errors);
    }
}
