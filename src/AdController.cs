/*
 * Keeps one shared rewarded-video ad and one interstitial ad in static fields. Their load, open
 * and close events go through shared handlers, which tell the two apart by comparing the sender
 * with RewardBasedVideoAd.Instance. Init must run first, because it creates both ad objects and
 * hooks their events, and the request, show and can-show members all dereference those fields.
 * Opening an ad tells GameController that focus is lost. Closing one restores focus, rebuilds the
 * interstitial if that was the ad closed, and requests both ads again. OnSetInterstitialPlayTimes
 * counts plays and shows an interstitial every Nth call.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class AdController : MonoBehaviour{
  public static InterstitialAd interstitial;
  public static RewardBasedVideoAd rewardBasedVideo;
  /// <summary>
  /// Run when the rewarded video closes and then cleared, so each assignment fires at most once.
  /// </summary>
  public static Delegates.Simple callbackFinishVideo = null;
  /// <summary>
  /// Set by the video's load event and cleared when it closes; while it is set, OnRequestVideoAd
  /// skips loading.
  /// </summary>
  private static bool videoWatchedLoaded = false;
  /// <summary>
  /// Stops a repeated Init from adding the handlers twice to the shared video singleton.
  /// </summary>
  private static bool registeredCallbacks = false;
  private static int _totalPlays = 0;

  public static bool canShowVideo {
    get {
      return (rewardBasedVideo.IsLoaded());
    }

  }
  public static bool canShowInterstitial {
    get {
      return (interstitial.IsLoaded());
    }

  }

  private static void onConfig() {
    string interstitialKey = "YOUR_INTERSTITIAL_AD_UNIT_ID";

    // Get singleton reward based video ad reference.
    if (!registeredCallbacks) {
      rewardBasedVideo = RewardBasedVideoAd.Instance;
      rewardBasedVideo.OnAdLoaded += OnAdAvailable;
      rewardBasedVideo.OnAdStarted += OnAdStarted;
      rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
      rewardBasedVideo.OnAdClosed += OnAdFinished;

      //INTERSTITIAL
      interstitial = new InterstitialAd(interstitialKey);
      interstitial.OnAdLoaded += OnAdAvailable;
      interstitial.OnAdFailedToLoad += OnAdNotAvailable;
      interstitial.OnAdOpening += OnAdStarted;
      interstitial.OnAdClosed += OnAdFinished;
      
      registeredCallbacks = true;
    }

    Debug.Log("Init Complete");
  }

  public static void OnAdAvailable(object sender, System.EventArgs args) {
    // The handlers are shared, so the sender is compared with the video singleton to tell the two
    // kinds of ad apart.
    if (sender == RewardBasedVideoAd.Instance) {
      print("RewardBasedVideoAd event received.");
      videoWatchedLoaded = true;
    }
    else {
      print("Interstitial event received.");
    }
  }

  public static void OnAdNotAvailable(object sender, AdFailedToLoadEventArgs args) {
    if (sender == RewardBasedVideoAd.Instance) {
      print("RewardBasedVideoAd Failed to load: " + args.Message);
    } else {
      print("Interstitial Failed to load: " + args.Message);
    }
  }

  public static void Init() {
    Debug.Log("Inicializando ADs");
    onConfig();
  }

  public static void OnRequestVideoAd() {
    Debug.Log("OnRequestVideoAd");
    string videoKey = "YOUR_REWARDED_VIDEO_AD_UNIT_ID";
    if (!videoWatchedLoaded) {
      Debug.Log("rewardBasedVideo - load");
      // Create an ad request.
      AdRequest request = new AdRequest.Builder().AddTestDevice("SIMULATOR").AddTestDevice("YOUR_TEST_DEVICE_ID")
              .Build();
      
      rewardBasedVideo.LoadAd(request, videoKey);
    }
  }

  public static void OnShowVideoAd() {
    if (rewardBasedVideo.IsLoaded()) {
      Debug.Log("show video");
      rewardBasedVideo.Show();
    }
  }

  public static void OnRequestInterstitialAd() {
    Debug.Log("OnRequestInterstitialAd");
    if (!interstitial.IsLoaded()) {
      AdRequest request = new AdRequest.Builder().AddTestDevice("SIMULATOR").AddTestDevice("YOUR_TEST_DEVICE_ID")
              .Build();
      // Load an interstitial ad
      interstitial.LoadAd(request);
    }
  }

  public static void OnShowInterstitialAd() {
    if (interstitial.IsLoaded()) {
      interstitial.Show();
    }
  }
  static void OnAdStarted(object sender, System.EventArgs args) {
    GameController.instance.OnApplicationFocus(false);

    if (sender == RewardBasedVideoAd.Instance) {
      print("RewardBasedVideoAd ad Started.");
    } else {
      print("Interstitial ad Started.");
    }
  }

  public static void HandleRewardBasedVideoRewarded(object sender, Reward args) {
    string type = args.Type;
    double amount = args.Amount;
    print("User rewarded with: " + amount.ToString() + " " + type);
  }

  static void OnAdFinished(object sender, System.EventArgs args) {
    GameController.instance.OnApplicationFocus(true);

    if (sender == RewardBasedVideoAd.Instance) {
      print("RewardBasedVideoAd close Ad.");
      videoWatchedLoaded = false;

      if (callbackFinishVideo != null) {
        callbackFinishVideo();
        // Cleared after running so that a later close does not repeat it.
        callbackFinishVideo = null;
      }
    } else {
      // The closed interstitial is replaced by a new one wired with the same four handlers as in
      // onConfig, and the request below then loads it.
      interstitial.Destroy();
      interstitial = new InterstitialAd("YOUR_INTERSTITIAL_AD_UNIT_ID");
      interstitial.OnAdLoaded += OnAdAvailable;
      interstitial.OnAdFailedToLoad += OnAdNotAvailable;
      interstitial.OnAdOpening += OnAdStarted;
      interstitial.OnAdClosed += OnAdFinished;
      print("Interstitial close Ad.");
    }


    // Runs for both kinds of ad, so closing either one requests both again.
    OnPreLoadBanners();
  }

  public static void OnPreLoadBanners() {
    OnRequestInterstitialAd(); 
    OnRequestVideoAd();
  }

  /// <summary>
  /// Example with totalPlaysTime 3: the first two calls raise _totalPlays to 1 and 2, and the third
  /// reaches 3, shows a loaded interstitial and resets the count to 0. A value of 0 turns this off,
  /// and a saved hasBuyAnything of 1 stops the counting.
  /// </summary>
  public static void OnSetInterstitialPlayTimes(int totalPlaysTime = 0) {
    if (totalPlaysTime == 0) {
      return;
    }

    if (PlayerPrefs.GetInt("hasBuyAnything", 0) == 1) {
      return;
    }

    _totalPlays++;

    if (_totalPlays >= totalPlaysTime) {
      OnShowInterstitialAd();
      _totalPlays = 0;
    }
  }
}
