using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class AppRate : SimplePopup
{
    private static bool _isDebug = false;
    public static bool AppRateActive = false;
    private static int _launchCount = 0;
    private static int _totalPlays = 0;

    private static bool initializedRate = false;
    private static int _hoursBetweenPrompts = 0;
    private static string androidPage = "https://play.google.com/store/apps/details?id=br.com.norvaro.findstuff";
    private static string iosPage = "https://itunes.apple.com/us/app/find-stuff-have-fun-learn/id1127489295?l=pt&ls=1&mt=8";
    public static Delegates.Simple callbackClickRate;
    public static void OnShowAskReviewImmediately()
    {
        if (_isDebug) Debug.Log("OnShowAskReviewImmediately");
        if (HomeScreen.Instance != null)
        {
            AppRateActive = true;
            GameController.instance._popRate.OnShow();
        }
    }

    public static void onSetAskForReview(int p_launchCount, int p_hoursToFirstPrompt, int p_hoursBetweenPrompts)
    {
        if (initializedRate)
            return;

        if (PlayerPrefs.GetInt("NeverShowAgain", 0) == 1)
            return;

        if (_isDebug) Debug.Log("onSetAskForReview");
        _launchCount = PlayerPrefs.GetInt("launchCount", 0);
        _launchCount++;
        PlayerPrefs.SetInt("launchCount", _launchCount); 

        _hoursBetweenPrompts = p_hoursBetweenPrompts;

        if (_launchCount == 1)
        {
            System.DateTime hoursNow = System.DateTime.Now;
            hoursNow = hoursNow.AddHours(p_hoursToFirstPrompt);
            string init_hoursToPrompt = hoursNow.Ticks.ToString("0");
            PlayerPrefs.SetString("hoursToPrompt", init_hoursToPrompt);
        }

        string hoursToPrompt = PlayerPrefs.GetString("hoursToPrompt", string.Empty);

        initializedRate = true;

        if (_launchCount == p_launchCount)
        {
            if (_isDebug) Debug.Log("total Launch = "+_launchCount.ToString());
            OnShowAskReviewImmediately();
            return;
        }

        long l;
        if (hoursToPrompt != string.Empty && long.TryParse(hoursToPrompt, out l) && PlayerPrefs.GetInt("hoursPromptedShow",0) == 0)
        {
            System.DateTime time = new System.DateTime(l);
            if (System.DateTime.Now >= time)
            {
                if (_isDebug) Debug.Log("Se passaram " + p_hoursToFirstPrompt + " horas desde o primeiro launch");
                PlayerPrefs.SetInt("hoursPromptedShow", 1);
                OnShowAskReviewImmediately();
            }
        }
    }

    public static void OnSetPlayTimesToShow(int totalPlaysTime = 0)
    {
        if (totalPlaysTime == 0)
            return;

        if (PlayerPrefs.GetInt("NeverShowAgain", 0) == 1)
            return;

        _totalPlays++;

        if (_totalPlays == totalPlaysTime)
        {
            if (_isDebug) Debug.Log("total plays = " + _totalPlays.ToString());
            OnShowAskReviewImmediately();
            //no handler of popup (rate me later)? change the total plays to valide again in next time
            _totalPlays = 0;
        }
    }

    public static void OnSetToRateLater()
    {

        if (_isDebug) Debug.Log("OnSetToRateLater");
        System.DateTime hoursNow = System.DateTime.Now;
        hoursNow = hoursNow.AddHours(_hoursBetweenPrompts);
        string ticks = hoursNow.Ticks.ToString("0");
        PlayerPrefs.SetString("hoursToPrompt", ticks);
        PlayerPrefs.SetInt("hoursPromptedShow", 0);

    }

    void Update()
    {
        if (gameObject.activeInHierarchy)
        {
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                transform.FindChild("bg").transform.FindChild("btnNotNow").GetComponent<SimpleButton>().onClick.Invoke();
            }
        }
    }

    public void OnClickRate()
    {
        AppRateActive = false;
        PlayerPrefs.SetInt("NeverShowAgain", 1);
        OnOpenURL();
        if (callbackClickRate!=null)
        {
            callbackClickRate();
            callbackClickRate = null;
        }
        AnalyticsController.sendEvent("Rate_Yes");
        OnClose();
    }

    public void OnClickNo(Toggle toggleState)
    {
        AppRateActive = false;
        if (!toggleState.isOn)
        {
            OnClickRateLater();
        }
        else
        {
            if (_isDebug) Debug.Log("OnClickNo");
            AnalyticsController.sendEvent("Rate_NeverShowAgain");
            PlayerPrefs.SetInt("NeverShowAgain", 1);
            OnClose();
        }
    }

    public void OnClickRateLater()
    {
        AppRateActive = false;
        AnalyticsController.sendEvent("Rate_Later");
        OnClose();
        OnSetToRateLater();
    }

    public static void OnOpenURL()
    {
        string url = string.Empty;
#if UNITY_ANDROID || UNITY_EDITOR
        url = androidPage;
#elif UNITY_IOS
        url = iosPage;
#endif
        Application.OpenURL(url);
    }
}
