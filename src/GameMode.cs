/*
 * Mode-selection screen for a chosen word pack. OnInit must be called whenever the screen opens.
 * It stores the pack in the static SELECTED_PACK, which the results screen reads, and marks the
 * pack as played. It also refreshes the language, coin and icon views, and starts an expiry
 * countdown when a Packs object is passed. Update then refreshes that countdown about once per
 * second. The mode buttons pass the stored pack name to the DoodleGame on the chosen screen, and
 * the language buttons cycle the shared language index, save it and speak its name.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class GameMode : MonoBehaviour {

	private string currPack;
	public Text titlePackText;
	public Text Coins;
	public Text languagesTxt;
	/// <summary>
	/// Static, so other screens such as the results panel read the pack of the current session.
	/// </summary>
	public static gamePacks SELECTED_PACK;
	public Image _icon;
	public Sprite _mix;
	public GameObject feedbackTimer;
	public Text timerTxt;
	private bool updateTime;
	private float updateTimeCd;
	private Packs currentPack;
	
	public TutorialGameMode tutorial;
	
	public void OnInit(string packName, string packTitle, Sprite spt = null, Packs p = null){
		
		currPack = packName;
		titlePackText.text = packTitle.ToUpper();

		AppRate.OnSetPlayTimesToShow(10);


		// A pack name with no matching case leaves SELECTED_PACK at its previous value.
		switch (currPack)
		{
			case ("pack01"):
				SELECTED_PACK = gamePacks.pack01;
			break;	
			case ("pack02"):
				SELECTED_PACK = gamePacks.pack02;
			break;
			case ("pack03"):
				SELECTED_PACK = gamePacks.pack03;
			break;
			case ("pack04"):
				SELECTED_PACK = gamePacks.pack04;
			break;	
			case ("pack05"):
				SELECTED_PACK = gamePacks.pack05;
			break;
			case ("pack06"):
				SELECTED_PACK = gamePacks.pack06;
			break;	
				
			case ("allPacks"):
				SELECTED_PACK = gamePacks.ALL;
			break;	
		}
		
		
		
		PlayerPrefs.SetInt("currPlay_" + currPack, 1); //mark that this pack was played	
		// The achievement needs all six packs and Mix to have been opened at least once. Nothing
		// here clears these flags.
		bool play_01 = PlayerPrefs.GetInt("currPlay_" + "pack01",0) == 1 ? true : false;
		
		bool play_02 = PlayerPrefs.GetInt("currPlay_" + "pack02",0) == 1 ? true : false;
		
		bool play_03 = PlayerPrefs.GetInt("currPlay_" + "pack03",0) == 1 ? true : false;
		
		bool play_04 = PlayerPrefs.GetInt("currPlay_" + "pack04",0) == 1 ? true : false;
		
		bool play_05 = PlayerPrefs.GetInt("currPlay_" + "pack05",0) == 1 ? true : false;
		
		bool play_06 = PlayerPrefs.GetInt("currPlay_" + "pack06",0) == 1 ? true : false;
		
		bool play_all = PlayerPrefs.GetInt("currPlay_" + "allPacks",0) == 1 ? true : false;
			
		if (play_01 && play_02 && play_03 && play_04 && play_05 && play_06 && play_all){
			GameCenterController.onReportAchievement("ACHIEVEMENT_ID_PLAY_ALL_MODES");
		}
		
		
		languagesTxt.text = LanguageManager.GetWord(GameController.instance.Global.gameLanguage, "txt_language_names");
		EasyTTSUtil.Initialize(GameController.instance.Global.speechLang[GameController.instance.Global.gameLanguage]);
		
		onSetCoins();
		
		updateTime = false;
		currentPack = null;
		// Reset first, so a Mix session, which passes no Packs, shows no countdown left over from
		// an earlier pack.
		feedbackTimer.SetActive(false);
		
		if (p != null)
		{
			currentPack = p;
			updateTime = true;
			// The countdown is visible only for packs not bought, though its text is kept updated
			// either way.
			feedbackTimer.SetActive(!p._isBought);
			timerTxt.text = FreePack.PrintDeltaTime(p.expire);
		}
		
		if (spt != null){
			_icon.sprite = spt;
		}else{
			_icon.sprite = _mix;
		}
		
		
		AnalyticsController.sendEvent("Game_Mode",
			new AParameter("Tipo de Acesso", GameController.instance.accessType.ToString()));
			
			
		tutorial.OnShow();
		
		
	}
	
	void Update(){
		// Subtracting 1 rather than zeroing keeps the leftover fraction, so 1.02 s becomes 0.02 s.
		// The counter also grows while updateTime is false, so any backlog is worked off at one
		// refresh per frame once the countdown is on.
		if (updateTime && updateTimeCd >= 1){
			UpdateTime();
			updateTimeCd--;
		}
		updateTimeCd += Time.deltaTime;
	}
	
	void UpdateTime(){
		timerTxt.text = FreePack.PrintDeltaTime(currentPack.expire);
	}
	
	
	
	static Dictionary<string, int> rl;
	
	
	public void OnClickChangeLanguages(bool next = true){
		
	int newLang =	GameController.instance.Global.gameLanguage;
		
		// The index wraps around. With 3 languages, "next" from 2 gives 0 and "previous" from 0
		// gives 2.
		if (next)
		{
			newLang = newLang + 1;
		if (newLang >= LanguageManager.loadedLanguages.Count)
			{
				newLang = 0;
			}
		}else{
			newLang = newLang - 1;
			if (newLang < 0)
			{
				newLang = LanguageManager.loadedLanguages.Count-1;
			}
		}
		
		GameController.instance.Global.gameLanguage = newLang;
		
		languagesTxt.text = LanguageManager.GetWord(newLang, "txt_language_names");
		
		PlayerPrefs.SetInt("gameLang", newLang);
		PlayerPrefs.Save();
		EasyTTSUtil.Initialize(GameController.instance.Global.speechLang[GameController.instance.Global.gameLanguage]);

		// Cancels any pending announcement, so quick clicks speak only the last language chosen.
		StopAllCoroutines();
		StartCoroutine(playLangSelected());
	}
	
	IEnumerator playLangSelected(){
		EasyTTSUtil.StopSpeech();
		// Waits briefly after stopping speech before queueing the new name.
		yield return new WaitForSeconds(0.3f);
		EasyTTSUtil.SpeechAdd(LanguageManager.GetWord(GameController.instance.Global.gameLanguage, "txt_language_names"), 1f, 0.4f, 1f);
	}
	
	
	public void onSetCoins(){
		Coins.text = CoinController.MY_COINS.ToString();
	}
	
	public void OnClickEasy(){
		AnalyticsController.sendEvent("Game_Mode_OnClickEasy");
		
		GameController.instance.onAddScreen(gameObject, GameController.instance.gameSingleEasy);
		// The screen switches first, then the game receives the pack name string rather than the
		// enum.
		GameController.instance.gameSingleEasy.GetComponent<DoodleGame>().onInit(currPack);
	}
	
	public void OnClickHard(){
		AnalyticsController.sendEvent("Game_Mode_OnClickHard");
		
		GameController.instance.onAddScreen(gameObject, GameController.instance.gameSingleHard);
		GameController.instance.gameSingleHard.GetComponent<DoodleGame>().onInit(currPack);
	}
	
	public void OnClickMultiplayer(){
		AnalyticsController.sendEvent("Game_Mode_OnClickMultiplayer");
		
		GameController.instance.onAddScreen(gameObject, GameController.instance.gameMultiplayer);
		GameController.instance.gameMultiplayer.GetComponent<DoodleGame>().onInit(currPack);
	}
	
	public void onBack(){
		GameController.instance.onAddScreen(gameObject, GameController.instance.homeScreen);
	}
	
}
