/*
 * Main menu. It lists the word packs, shows the coin balance and runs the Mix flow, in which the
 * player ticks several unlocked packs to play together. Awake publishes the static Instance, loads
 * the saved language and subscribes onSetCoins to coin changes. Start caches child widgets and
 * their start positions, which onCancelMix later restores. mixState drives the Mix button:
 * OnClickMix opens the selection and later starts a Mix game, onCheckMixToggle updates the state
 * as toggles change, and onCancelMix restores the normal layout. OnUnlockAllPacks and openPacks
 * unlock packs and play the OpenPacks animation.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


public class HomeScreen : MonoBehaviour {

	/// <summary>
	/// Assigned in Awake, so it holds the last screen to run Awake.
	/// </summary>
	public static HomeScreen Instance;

	[HideInInspector]
	public List<Packs> _packs = new List<Packs>();
	public PopupBuy _popupBuy;
	public List<BtnTween> _btnsToLeave;
	
	public Text languagesTxt;
	public Text coinsTxt;
	
	public Image _btnMixImg;
	public Image _myLogo;
	public List<Sprite> _mixImg;
	public List<Sprite> _logoImg;
	
	public OpenPacks openPack;
	public Color screenColor;
	
	void Awake(){
		Instance = this;
			
		// A saved choice wins; with none saved, the language manager's current index is used.
		GameController.instance.Global.gameLanguage = PlayerPrefs.GetInt("gameLang", LanguageManager.currentLanguageIndex);
		
		// Subscribes onSetCoins to coin changes. onSetCoins handles this object being inactive
		// when the event fires.
		CoinController.registerEvent(onSetCoins);
		
		
	}
	
	
	GameObject _coinObj;
	GameObject _topBack;
	GameObject _downBack;
	GameObject _textMix;
	GameObject _btnMix;
	GameObject _btnMixCancel;
	
	/// <summary>
	/// Start positions captured in Start. onCancelMix slides or snaps the widgets back to them.
	/// </summary>
	Vector2 _coinStartPos;
	Vector2 _topBackStartPos;
	Vector2 _DownBackStartPos;
	Vector2 _textMixStartPos;
	Vector2 _btnMixStartPos;
	Vector2 _btnMixSizeDelta;
	Vector2 _btnMixCancelStartPos;
	public GameObject _btnQuit;
	
	public TutorialHome tutorial;
	
	// Use this for initialization
	void Start () {

		// Children are looked up by name. If a child is missing, the lookup gives null and
		// .gameObject throws.
		_coinObj = transform.FindChild("coins").gameObject;
		_coinStartPos = _coinObj.GetComponent<RectTransform>().anchoredPosition;

		_topBack = transform.FindChild("TopMenuBack").gameObject;
		_topBackStartPos = _topBack.GetComponent<RectTransform>().anchoredPosition;
		
		_downBack = transform.FindChild("DownMenuBack").gameObject;
		_DownBackStartPos = _downBack.GetComponent<RectTransform>().anchoredPosition;
		
		_textMix = transform.FindChild("TextMix").gameObject;
		_textMixStartPos = _textMix.GetComponent<RectTransform>().anchoredPosition;
		
		_btnMix = transform.FindChild("btnMix").gameObject;
		_btnMixStartPos = _btnMix.GetComponent<RectTransform>().anchoredPosition;
		_btnMixSizeDelta = _btnMix.GetComponent<RectTransform>().sizeDelta;
		
		_btnMixCancel = transform.FindChild("btnMixCancel").gameObject;
		_btnMixCancelStartPos = _btnMixCancel.GetComponent<RectTransform>().anchoredPosition;
		

		// Keeps a callback already assigned instead of replacing it.
		if (AppRate.callbackClickRate == null)
		{
		AppRate.callbackClickRate = onClickedRate;
		}
		AppRate.onSetAskForReview(5, 5, 24);


		GameObject myPacks = transform.FindChild("Packs_Container").gameObject;
		// Each child of Packs_Container needs a Packs component, since the Mix code uses every
		// entry's toggle.
		for (int i = 0; i < myPacks.transform.childCount; i++)
		{
			Packs packTmp = myPacks.transform.GetChild(i).GetComponent<Packs>();
			_packs.Add(packTmp);
		}
		
		
		tutorial.OnShow();
		
	}

	void onClickedRate()
	{
		CoinController.AddCoins(GameController.instance.Global.coinsToEarnRate);
		coinsTxt.text = CoinController.MY_COINS.ToString();
	}

	void OnEnable(){
		BGM.instance.SetState(BGM.State.Home);
		
		AnalyticsController.sendEvent("Home_screen");
		
		// Indexed by the language manager's current index, so _logoImg needs one sprite per
		// language.
		_myLogo.sprite = _logoImg[LanguageManager.currentLanguageIndex];
		
		onSetCoins();
		
		// On the first enable, OnEnable runs before Start. At that point the cached widgets are
		// still null and _packs is empty, which the non-animated branch of onCancelMix allows for.
		onCancelMix(false);
		
		tutorial.gameObject.SetActive(false);
		
		// The toggle being on means sound is on, the opposite of IS_MUTE.
		btnMute.isOn = !GameController.IS_MUTE;

		AdController.OnPreLoadBanners();



		
	}
	
	public void OnClickInfo(){
		AnalyticsController.sendEvent("Home_OnClickOpts");
		GameController.instance.onAddScreen(gameObject, GameController.instance.optionScreen);
	}
	
	
	public void OnUnlockAllPacks(){
		
		if ( !gameObject.activeSelf){
			gameObject.SetActive(true);
		}
		
		GameObject myPacks = transform.FindChild("Packs_Container").gameObject;
		
		// Only packs not yet bought are collected for unlocking.
		List<Packs> packsToOpen = new List<Packs>();
		for (int i = 0; i < myPacks.transform.childCount; i++)
		{
			Packs packTmp = myPacks.transform.GetChild(i).GetComponent<Packs>();
			if (!packTmp._isBought)
			{
				packsToOpen.Add(packTmp);
			}
		}
		openPacks(packsToOpen);
		
		PlayerPrefs.SetInt("allPacks", 1);
		PlayerPrefs.SetInt("hasBuyAnything", 1);
	}
	
	
	public void OnClickMoreGames(){
		
		AnalyticsController.sendEvent("Home_ClickMoreGames");
		ChartboostSDK.Chartboost.Create();
		ChartboostSDK.Chartboost.showMoreApps(ChartboostSDK.CBLocation.Default);
	}
	

	public void openPacks(List<Packs> p_packs){
		
		openPack.OnShow();
		
		List<Packs> toOpen = new List<Packs>();
		for (int i = 0; i < p_packs.Count; i++)
		{
			// Every pack passed in is animated, but only unbought ones are unlocked, so an owned
			// pack just replays its reveal.
			if (!p_packs[i]._isBought) {
				p_packs[i].onUnlock();
			}
			toOpen.Add(p_packs[i]);
		}
		
		
		openPack.StartCoroutine(openPack.Animate(toOpen.ToArray()));
	}
	
	
	
	Coroutine coinsRoutine;
	public void onSetCoins(){

		if (gameObject.activeSelf)
		{
			// Any earlier count-up is stopped so two routines never write coinsTxt at the same
			// time.
			if (coinsRoutine != null){
				StopCoroutine(coinsRoutine);
			}
			coinsRoutine = StartCoroutine(CoinController.animateNumber(coinsTxt, 0.5f));
		}else{
			coinsTxt.text = CoinController.MY_COINS.ToString();
		}
	}

	
	public void clickShowLead(){
		AnalyticsController.sendEvent("Home_show_Leaderboards");
		GameCenterController.onShowLeaderboard();
	}
	
	
	/// <summary>
	/// State values: 0 is the normal layout, 1 is the Mix selection open with no pack ticked, and 2
	/// is the selection open with at least one pack ticked. Only state 2 lets OnClickMix start a
	/// game.
	/// </summary>
	int mixState = 0;	

	
	
	public void onCheckMixToggle(){
		// Toggle changes outside the Mix selection are ignored.
		if (mixState == 0){
			return;
		}
		
		
		
		bool packActived = false;
		if (_packs.Count > 0){
			for (int i = 0; i < _packs.Count; i++)
			{
				if (_packs[i]._myToggle.gameObject.activeSelf){
					if (_packs[i]._myToggle.isOn)
					{
						packActived = true;
					}
					
					
					// Each visible toggle's state is saved under its pack name, so the next Mix
					// selection restores it.
					PlayerPrefs.SetInt(_packs[i].name + "_toggle", _packs[i]._myToggle.isOn ? 1 : 0);
				}
			}
		}
		
		if (packActived){
			mixState = 2;
			_btnMixImg.sprite = _mixImg[1];
		}else{
			// Dropping to state 1 leaves the Mix sprite unchanged.
			mixState = 1;
		}
	}
	
	
	
	public void OnClickMix(){
		
		if (mixState == 0){
			//primeiro_clique
			
			
			bool packActived = false;
			if (_packs.Count > 0){
				for (int i = 0; i < _packs.Count; i++)
				{
					// Locked packs are hidden and unticked so they cannot join a Mix.
					if (_packs[i]._isLocked) {
						_packs[i].GetComponent<BtnTween>().onHide(0);
						_packs[i]._myToggle.isOn = false;
					} else {
						if (!_packs[i]._myToggle.gameObject.activeSelf){
							_packs[i]._myToggle.gameObject.SetActive(true);
							// A toggle with no saved state starts ticked, because the default is
							// 1.
							_packs[i]._myToggle.isOn = PlayerPrefs.GetInt(_packs[i].name + "_toggle", 1) == 0 ? false : true;
						}
						
						if (_packs[i]._myToggle.isOn)
						{
							packActived = true;
						}
					}
				}
			}
			
			if (_btnsToLeave.Count > 0){
				foreach (BtnTween btn in _btnsToLeave){
					btn.onHide(0);
				}
			}
			
			NightTweenParams parameter = new NightTweenParams()
				.Delay(0.1f)
				.Ease(NightTween.EaseType.BackEaseIn)
				.Property(NTPropType.rectTransformAnchoredPosition , new Vector2(_coinStartPos.x, _coinStartPos.y + 200));
			NightTween.Create(_coinObj, 0.5f, parameter);
			
			parameter = new NightTweenParams()
				.Delay(0.5f)
				.Ease(NightTween.EaseType.BackEaseOut)
				.Property(NTPropType.rectTransformAnchoredPosition , new Vector2(_textMixStartPos.x, 325));
			NightTween.Create(_textMix, 0.5f, parameter);
			
			parameter = new NightTweenParams()
				.Delay(0.1f)
				.Ease(NightTween.EaseType.BackEaseOut)
				.Property(NTPropType.rectTransformAnchoredPosition , new Vector2(_topBackStartPos.x, 50));
			NightTween.Create(_topBack, 0.5f, parameter);
			
			parameter = new NightTweenParams()
				.Delay(0.1f)
				.Ease(NightTween.EaseType.BackEaseOut)
				.Property(NTPropType.rectTransformAnchoredPosition , new Vector2(_DownBackStartPos.x, -95));
			NightTween.Create(_downBack, 0.5f, parameter);
			
			
			// Both buttons stay non-interactive until their slide tweens finish and OnFinish turns
			// them back on.
			_btnMix.GetComponent<SimpleButton>().turnOffInterectable();
			_btnMixCancel.GetComponent<SimpleButton>().turnOffInterectable();
			// The Mix button first widens to 185; the slide below waits 0.2 s so it starts when
			// this 0.2 s resize ends.
			parameter = new NightTweenParams()
				.Ease(NightTween.EaseType.QuadEaseOut)
				.Property(NTPropType.rectTransformSizeDelta , new Vector2(185, _btnMixSizeDelta.y));
			NightTween.Create(_btnMix, 0.2f, parameter);
			
			parameter = new NightTweenParams()
				.Delay(0.2f)
				.Ease(NightTween.EaseType.BackEaseOut)
				.OnFinish(_btnMix.GetComponent<SimpleButton>().turnOnInterectable)
				.Property(NTPropType.rectTransformAnchoredPosition , new Vector2(100, _btnMixStartPos.y));
			NightTween.Create(_btnMix, 0.5f, parameter);
			
			parameter = new NightTweenParams()
				.Delay(0.2f)
				.Ease(NightTween.EaseType.BackEaseOut)
				.OnFinish(_btnMixCancel.GetComponent<SimpleButton>().turnOnInterectable)
				.Property(NTPropType.rectTransformAnchoredPosition , new Vector2(-100, _btnMixCancelStartPos.y));
			NightTween.Create(_btnMixCancel, 0.5f, parameter);
			
			_btnMixImg.sprite = _mixImg[1];
			
			// If a restored toggle is already ticked, the state starts at 2, so one more press
			// launches the game.
			if (packActived){
				mixState = 2;
			}else{
				mixState = 1;
			}
			
		}else if (mixState == 1){
			
			
		}else if (mixState == 2){
			// Writes out the toggle choices saved by onCheckMixToggle before the screen changes.
			PlayerPrefs.Save();
			GameController.instance.accessType = GameAccessType.Mix;
			AnalyticsController.sendEvent("Home_Play_Mix");
			GameController.instance.onAddScreen(GameController.instance.homeScreen,GameController.instance.gameMode);
			// No sprite or Packs object is passed, so the mode screen shows the Mix icon and no
			// countdown.
			GameController.instance.gameMode.GetComponent<GameMode>().OnInit("allPacks", "Mix");
			// Restores the home layout and state for when the player returns.
			onCancelMix();
		}
		
	}
	
	
	public void onCancelMix(bool animate = true){
		
		if (_packs.Count > 0){
			for (int i = 0; i < _packs.Count; i++)
			{
				// When not animating, locked packs are not shown again; their toggles are hidden
				// like any other pack's.
				if (_packs[i]._isLocked && animate){
					_packs[i].GetComponent<BtnTween>().onShow(0);
				}else{
					if (_packs[i]._myToggle.gameObject.activeSelf){
						_packs[i]._myToggle.gameObject.SetActive(false);
					}
				}
			}
		}
		
		if (animate){
			if (_btnsToLeave.Count > 0){
				foreach (BtnTween btn in _btnsToLeave){
					btn.onShow(0.3f);
				}
			}

			NightTweenParams parameter = new NightTweenParams()
				.Delay(0.5f)
				.Ease(NightTween.EaseType.BackEaseOut)
				.Property(NTPropType.rectTransformAnchoredPosition , new Vector2(_coinStartPos.x, _coinStartPos.y));
			NightTween.Create(_coinObj, 0.5f, parameter);
			
			parameter = new NightTweenParams()
				.Delay(0.1f)
				.Ease(NightTween.EaseType.BackEaseIn)
				.Property(NTPropType.rectTransformAnchoredPosition , new Vector2(_textMixStartPos.x, _textMixStartPos.y));
			NightTween.Create(_textMix, 0.5f, parameter);
			
			parameter = new NightTweenParams()
				.Ease(NightTween.EaseType.BackEaseIn)
				.Property(NTPropType.rectTransformAnchoredPosition , new Vector2(_topBackStartPos.x, _topBackStartPos.y));
			NightTween.Create(_topBack, 0.5f, parameter);
			
			parameter = new NightTweenParams()
				.Ease(NightTween.EaseType.BackEaseIn)
				.Property(NTPropType.rectTransformAnchoredPosition , new Vector2(_DownBackStartPos.x, _DownBackStartPos.y));
			NightTween.Create(_downBack, 0.5f, parameter);
			
			_btnMix.GetComponent<SimpleButton>().turnOffInterectable();
			_btnMixCancel.GetComponent<SimpleButton>().turnOffInterectable();
			
			parameter = new NightTweenParams()
				.Ease(NightTween.EaseType.BackEaseIn)
				.Property(NTPropType.rectTransformAnchoredPosition ,  new Vector2(_btnMixStartPos.x, _btnMixStartPos.y));
			NightTween.Create(_btnMix, 0.5f, parameter);
			
			parameter = new NightTweenParams()
				.Delay(0.5f)
				.Ease(NightTween.EaseType.QuadEaseOut)
				.OnFinish(_btnMix.GetComponent<SimpleButton>().turnOnInterectable)
				.Property(NTPropType.rectTransformSizeDelta , new Vector2(_btnMixSizeDelta.x, _btnMixSizeDelta.y));
			NightTween.Create(_btnMix, 0.3f, parameter);
			
			// Finishing this slide makes the quit button interactive again.
			parameter = new NightTweenParams()
				.Ease(NightTween.EaseType.BackEaseIn)
                .OnFinish(_btnQuit.GetComponent<SimpleButton>().turnOnInterectable)
				.Property(NTPropType.rectTransformAnchoredPosition ,  new Vector2(_btnMixCancelStartPos.x, _btnMixCancelStartPos.y));
			NightTween.Create(_btnMixCancel, 0.5f, parameter);

		
		}else{
			
			// Without animation, the widgets snap straight back. The null checks cover a call from
			// OnEnable before Start has cached them.
			if (_coinObj != null)
			_coinObj.GetComponent<RectTransform>().anchoredPosition = _coinStartPos;
			
			if (_textMix != null)
			_textMix.GetComponent<RectTransform>().anchoredPosition = _textMixStartPos;
			
			if (_topBack != null)
			_topBack.GetComponent<RectTransform>().anchoredPosition = _topBackStartPos;
			
			if (_downBack != null)
			_downBack.GetComponent<RectTransform>().anchoredPosition = _DownBackStartPos;
			
			if (_btnMix != null){
			_btnMix.GetComponent<RectTransform>().anchoredPosition = _btnMixStartPos;
			_btnMix.GetComponent<RectTransform>().sizeDelta = _btnMixSizeDelta;
			}
			
			if (_btnMixCancel != null)
			_btnMixCancel.GetComponent<RectTransform>().anchoredPosition = _btnMixCancelStartPos;
		}
		
		
		
		
		// Every path ends in state 0 with the default sprite.
		_btnMixImg.sprite = _mixImg[0];
		mixState = 0;
	}

	
	
	public void BtnQuit(){
		Application.Quit();
	}

	public SimpleToggle btnMute;
	public void onClickMute(){
		// The toggle being off means mute.
		BGM.instance.SetMuteState(!btnMute.isOn);
	}
	
}
