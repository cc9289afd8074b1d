/*
 * Handlers for the options screen. Most buttons send an analytics event and then call the matching
 * service: rating, more games through Chartboost, restoring purchases, the TTS menu, or
 * achievements. Back returns to the home screen. Disabling the screen also closes the TTS menu,
 * which destroys its engine buttons.
 */
using UnityEngine;

public class Options : MonoBehaviour
{
    public MenuTTS menuTTS;
    public Color screenColor;

    public GameObject btnRecover;

    public void OnEnable()
    {
        // The recover button starts hidden each time the screen opens.
        btnRecover.SetActive(false);
    }

    public void onBack()
    {
        GameController.instance.onAddScreen(this.gameObject, GameController.instance.homeScreen);
    }

    public void OnClickRate()
    {
        AnalyticsController.sendEvent("Options_open_Rate");
        AppRate.OnOpenURL();
    }

    public void OnClickMoreGames()
    {
        AnalyticsController.sendEvent("Options_ClickMoreGames");
        ChartboostSDK.Chartboost.Create();
        ChartboostSDK.Chartboost.showMoreApps(ChartboostSDK.CBLocation.Default);
    }

    public void OnClickRestore()
    {
        AnalyticsController.sendEvent("Options_restorePkgs");
        InAppHandler.OnRestoreTransactions(GameController.instance.restoreSucess);
    }

    public void OnClickTTS()
    {
        AnalyticsController.sendEvent("Options_select_TTS");
        menuTTS.OnShow();
    }

    public void OnShowAchieves()
    {
        AnalyticsController.sendEvent("options_show_achievements");
        GameCenterController.onShowAchievements();
    }

    public void OnClearIAP()
    {
        InAppHandler.SetResetIAP();
    }

    void OnDisable()
    {
        menuTTS.OnClose();
    }

    public void OnChangeLanguage(UnityEngine.UI.Text label)
    {
        // Steps to the next loaded language and wraps to 0 after the last; with three languages,
        // index 2 gives next 3, which wraps to 0. The label then shows that entry of
        // loadedLanguages in upper case.
        int next = LanguageManager.currentLanguageIndex + 1;
        LanguageManager.SetLanguage(next < LanguageManager.loadedLanguages.Count ? next : 0);
        label.text = "Mudar idioma " + LanguageManager.loadedLanguages[next < LanguageManager.loadedLanguages.Count ? next : 0].ToUpper();
    }

}
