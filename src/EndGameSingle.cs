/*
 * End-of-round results panel for single-player games. onShow records the difficulty and activates
 * the object, which runs OnEnable right away; OnEnable saves the per-difficulty best and starts
 * animationRoutine. That routine spreads the pack best, the score count-up, the coin award and the
 * video offer over about four seconds. The buttons then replay through the onReplay event, go
 * home, or show a video ad whose completion callback either grants the coins again or replays.
 * onReplay listeners are cleared after a replay or on leaving, so callers must register them again
 * for each round.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Events;

public class EndGameSingle : MonoBehaviour {

	public Text currScore;
	public Text bestScore;
	public Text bestScoreType;
	public Text TotalCoins;
	public Text _earnedCoins;
	public UnityEvent onReplay;
	
	/// <summary>
	/// Set by onShow before activation, so that OnEnable can choose the difficulty's best-score
	/// key.
	/// </summary>
	private GameType _type;
	/// <summary>
	/// Coins for this round. They are computed late in animationRoutine, and the video reward
	/// grants this amount a second time.
	/// </summary>
	private int coinsEarned;
	
	public GameObject videoBtn;
	public GameObject videoAdBtn;
	public GameObject replayBtn;
	
	public GameObject bestFeedback;
	public GameObject coinFeedbackCreator;
	public Image _coinEarned;
	
	public void onShow(GameType p_type){
		
		BGM.instance.SetState(BGM.State.Home);
		
		// Must be assigned before SetActive(true) below, because activating an inactive object
		// runs OnEnable immediately and OnEnable reads _type.
		_type = p_type;
		
		if (GameController.instance.accessType == GameAccessType.Ads){
			replayBtn.SetActive(false);
		}else{
			replayBtn.SetActive(true);
		}
		
		gameObject.SetActive(true);
		videoBtn.SetActive(false);
		AdController.OnSetInterstitialPlayTimes(4);
		AdController.OnPreLoadBanners();
		coinFeedbackCreator.SetActive(false);
	}
	
	void OnEnable(){
		string key = _type == GameType.Easy ? "bestSingleScoreEasy" : "bestSingleScoreHard";
		int best = PlayerPrefs.GetInt(key, 0);
		bestFeedback.SetActive(false);
		// Example: with a stored best of 1200, a score of 1500 saves 1500, reports it to the
		// difficulty's leaderboard and shows 1500. A score of 900 leaves 1200 on screen.
		if (ScoreManager.currScore > best)
		{
			best = ScoreManager.currScore;
			PlayerPrefs.SetInt(key, best);
			
			
			if (_type == GameType.Hard)
			{
				GameCenterController.onReportScore(ScoreManager.currScore, "LEADERBOARD_ID_HARD", "LEADERBOARD_ID_HARD");
			}
			else if (_type == GameType.Easy)
			{
				GameCenterController.onReportScore(ScoreManager.currScore, "LEADERBOARD_ID_EASY", "LEADERBOARD_ID_EASY");
			}
		}
		
		// Labels start blank and are filled by animationRoutine as each step is reached.
		currScore.text = string.Empty;
		bestScore.text = best.ToString();
		bestScoreType.text = string.Empty;
		TotalCoins.text = string.Empty;
		_earnedCoins.text = string.Empty;
		
		SoundManager.PlaySound ("FS_Comemoracao_Simples", true, 1, -1, null);
		StartCoroutine(animationRoutine());
		
		
		
	}
	
	IEnumerator animationRoutine(){
		
		// Runs alongside this routine and is not awaited.
		StartCoroutine(checkAchieves());
		yield return new WaitForSeconds(0.5f);
		
		// The key is the enum name plus a suffix, so each pack keeps its own best, separate from
		// the per-difficulty best kept in OnEnable.
		int _gameTypeBest = PlayerPrefs.GetInt(GameMode.SELECTED_PACK + "_typeBest", 0);
		bestScoreType.text = _gameTypeBest.ToString();
		
		
		
		yield return new WaitForSeconds(1);
		if (ScoreManager.currScore > _gameTypeBest)
		{
			_gameTypeBest = ScoreManager.currScore;
			PlayerPrefs.SetInt(GameMode.SELECTED_PACK + "_typeBest", _gameTypeBest);
			
			string _key = string.Empty;
			// gamePacks.ALL has no case here, so for Mix rounds _key stays empty when reported.
			switch (GameMode.SELECTED_PACK)
			{
				case (gamePacks.pack01):
					_key = "LEADERBOARD_ID_PACK01";
					break;
				
				case (gamePacks.pack02):
					_key = "LEADERBOARD_ID_PACK02";
					break;
				
				case (gamePacks.pack03):
					_key = "LEADERBOARD_ID_PACK03";
					break;
				
				case (gamePacks.pack04):
					_key = "LEADERBOARD_ID_PACK04";
					break;
				
				case (gamePacks.pack05):
					_key = "LEADERBOARD_ID_PACK05";
					break;
				
				case (gamePacks.pack06):
					_key = "LEADERBOARD_ID_PACK06";
					break;
			}

			GameCenterController.onReportScore(ScoreManager.currScore, _key, _key);

			// Pop-in effect: the marker starts at zero scale and grows to full size.
			bestFeedback.SetActive(true);
			bestFeedback.transform.localScale = Vector3.zero;
			NightTweenParams parameter = new NightTweenParams().Ease(NightTween.EaseType.ElasticEaseIn)
				.Property(NTPropType.transformLocalScale, Vector3.one);
			NightTween.Create(bestFeedback, 0.5f, parameter);
		}
		
		// Also writes out the difficulty best set in OnEnable.
		PlayerPrefs.Save();
		StartCoroutine(ScoreManager.onAddNumericScore(ScoreManager.currScore, currScore, 1, string.Empty));
		
		SoundManager.PlaySound ("FS_Pontuacao_Total_Loop", true, true, 1, -1, false, null);
		yield return new WaitForSeconds(0.7f);
		coinFeedbackCreator.SetActive(true);
		
		yield return new WaitForSeconds(0.3f);
		SoundManager.StopSound("FS_Pontuacao_Total_Loop", -1);

		yield return new WaitForSeconds(0.7f);
		// Example: a score of 1500 with a multiplier of 0.1 earns 150 coins. RoundToInt sends
		// exact halves to the even neighbour.
		coinsEarned = Mathf.RoundToInt(ScoreManager.currScore * GameController.instance.Global.CoinsMultiplier);
		CoinController.AddCoins(coinsEarned);
		StartCoroutine(ScoreManager.onAddNumericScore(coinsEarned, _earnedCoins, 1, string.Empty));
		
		yield return new WaitForSeconds(1);
		SoundManager.PlaySound("FS_Moedas_Ganhas_Loop", true, 1, -1, null);
		StartCoroutine(ScoreManager.onAddNumericScore(CoinController.MY_COINS, TotalCoins, 1, string.Empty));
		
		AnalyticsController.sendEvent("EndGameSinglePlayer", new AParameter("Ad Carregada", AdController.canShowVideo ? "true" : "false"));
		// The video button appears only here, after coinsEarned is set, so the reward uses this
		// round's amount.
		if (!AdController.canShowVideo) {
			videoBtn.SetActive(false);
		} else {
			videoBtn.SetActive(true);
		}

		coinFeedbackCreator.SetActive(false);
	}
	
	IEnumerator checkAchieves(){
		
		// Thresholds are checked from high to low, 0.2 s apart. A score of 12000 reports the 10000
		// and 5000 achievements.
		if (ScoreManager.currScore >= 20000){
			GameCenterController.onReportAchievement("ACHIEVEMENT_ID_SCORE_20000");
		}
		yield return new WaitForSeconds(0.2f);
		
		if (ScoreManager.currScore >= 10000){
			GameCenterController.onReportAchievement("ACHIEVEMENT_ID_SCORE_10000");
		}
		yield return new WaitForSeconds(0.2f);
		
		if (ScoreManager.currScore >= 5000){
			GameCenterController.onReportAchievement("ACHIEVEMENT_ID_SCORE_5000");
		}
	}
	
	public void OnClickReplay(){
		Packs[] _myPacksInUse = GameController.instance.packsInUse.ToArray();
		// If any pack in use now reports itself locked, the replay is refused and the player is
		// sent home.
		for (int i=0; i < _myPacksInUse.Length; i++)
		{
			if (_myPacksInUse[i].UpdateIsLockedState())
			{
				AnalyticsController.sendEvent("EndGameSinglePlayer_play_again_expired");
				GameController.instance.onAddScreen(gameObject, GameController.instance.homeScreen);
				// Listeners are cleared on each exit path, so a handler from this round cannot
				// fire on a later one.
				onReplay.RemoveAllListeners();
				return;
			}
		}
		
		AnalyticsController.sendEvent("EndGameSinglePlayer_play_again");
		onReplay.Invoke();
		onReplay.RemoveAllListeners();
	}
	
	public void OnClickReplayAds(){
		AnalyticsController.sendEvent("EndGameSinglePlayer_play_again_watchAds");
		// The callback is set before the ad is shown, because the ad's completion calls it.
		AdController.callbackFinishVideo = callbackVideoSuccessPlayAgain;
		AdController.OnShowVideoAd();
	}

	void OnDisable(){
		SoundManager.StopSound("FS_Comemoracao_Simples", -1);
		SoundManager.StopSound("FS_Pontuacao_Total_Loop", -1);
		SoundManager.StopSound("FS_Pontuacao_Total_Loop", -1);
		SoundManager.StopSound("FS_Moedas_Ganhas_Loop", -1);
	}
	
	public void OnBack(){
		coinFeedbackCreator.SetActive(false);
		AnalyticsController.sendEvent("EndGameSinglePlayer_leave");
		GameController.instance.onAddScreen(gameObject, GameController.instance.homeScreen);
		onReplay.RemoveAllListeners();
	}
	
	public void OnWatchVideo(){
		AnalyticsController.sendEvent("EndGameSinglePlayer_OnWatchVideo");
		// Hidden at once so the reward can be claimed only once per showing of the panel.
		videoBtn.SetActive(false);
		AdController.callbackFinishVideo = callbackVideoSuccess;
		AdController.OnShowVideoAd();
		
	}
	
	void callbackVideoSuccess(){
		AnalyticsController.sendEvent("EndGameSinglePlayer_OnWatchVideo_End");
		// The balance before the second grant is kept so the total label can count up from it.
		int oldCoin = CoinController.MY_COINS;
		CoinController.AddCoins(coinsEarned);
		// The earned label now counts to double the base amount, since the coins have been added
		// twice.
		StartCoroutine(ScoreManager.onAddNumericScore(2 * coinsEarned, _earnedCoins, 1, string.Empty));
		StartCoroutine(ScoreManager.onAddNumericScore(oldCoin, coinsEarned,TotalCoins, 1));
	}
	
	void callbackVideoSuccessPlayAgain(){
		
		AnalyticsController.sendEvent("EndGameSinglePlayer_play_again_watchAds_End");
		StartCoroutine(timeoutReplayViaAd());
		
	}
	
	IEnumerator timeoutReplayViaAd(){
		
		// Short pause after the ad closes before the replay handler runs.
		yield return new WaitForSeconds(0.5f);
		onReplay.Invoke();
		onReplay.RemoveAllListeners();
		
	}
}
