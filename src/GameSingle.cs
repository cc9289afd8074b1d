/*
 * Runs a timed single-player round on top of DoodleGame's base behaviour. onInit resets the hint
 * cost and hint button, starts building the grid, and starts either the tutorial or the timer.
 * onGameStart gathers categories from one pack or from every toggled pack, drops columns of
 * objects into the grid one per frame, and then picks either the tutorial target or a normal one.
 * Correct and wrong picks change the timer and play layered sounds, and each paid hint raises the
 * next hint's price. When the timer ends, onEndGame reports analytics, and timeoutEndGame waits
 * for the closing animation before handing over to the end screen, whose replay listener restarts
 * the round.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Spine.Unity;

public class GameSingle : DoodleGame
{
	public TimeController gameTimeController;
	public int GameTime;
	public EndGameSingle _endGameScreen;
	public SkeletonAnimation spineEndAnimation;
	public GameObject btnHint;
	public Transform hintRefPos;
	public Text _coinText;
	public Text _hintCostText;
	public TutorialGame tutorial;
	public feedbackScore _feedbackScore;

	private CanvasGroup btnHintGroup;
	private Vector3 btnHintStartPos;
	private SimpleButton btnHintB;
	private int _hintCost;
	private bool showingTutorial;
	private Coroutine coinsRoutine;
	private int correctSoundRand, currCorrectSound;

    public override void Awake()
    {
        // Registered once in Awake, so the coin label follows balance changes even while this
        // object is inactive.
        CoinController.registerEvent(onSetCoins);
    }

    public override void Start()
	{
		base.Start();
	}

	public override void onInit(string packName)
	{
		base.onInit(packName);
		AnalyticsController.sendTimedEvent("PlayGame_Single");
		StartCoroutine(createGrid());
		// While the tutorial is showing, the timer is not started here; onAddPoints starts it on
		// the first correct pick.
		showingTutorial = tutorial.OnShow();
		if (!showingTutorial)
		{
			gameTimeController.StartTimer(GameTime);
		}
		// Added on every onInit. onEndGame and onRemoveAll clear all listeners, so restarts do not
		// stack calls to onEndGame.
		gameTimeController.onEndTimer.AddListener(onEndGame);
		spineEndAnimation.gameObject.SetActive(false);
		onSetCoins();
		
		_hintCost = GameController.instance.Global.hintStartValue;
		_hintCostText.text = _hintCost.ToString();

		btnHintGroup = btnHint.GetComponent<CanvasGroup>();
		// The button is reset to its reference spot, and that spot is saved as the point
		// onHideHints tweens back to. onGiveHint slides the button 150 units down from there.
		btnHint.transform.localPosition = hintRefPos.localPosition;
		btnHintStartPos = btnHint.transform.localPosition;
		btnHintGroup.alpha = 1;

		if (btnHintB == null)
		{
			btnHintB = btnHint.GetComponent<SimpleButton>();
		}
		btnHintB.interactable = true;
		
		_feedbackScore.setAlpha = 0;
	}

	protected override void onFindAll()
	{
		base.onFindAll();
	}

	protected override IEnumerator onGameStart(string _packToLoad, Transform containerGrid)
	{
		// Faz com que o score seja setado pra 0
		ScoreManager.InitializeScore();
		// Packs and categories from the previous round are cleared. packsInUse is the list
		// EndGameMulti checks for expired packs before a replay.
		GameController.instance.packsInUse.Clear();
        _gameItens.Clear();

		if (_packToLoad == "allPacks")
		{
			var _packsToLoad = new System.Collections.Generic.List<string>();
			var hPacks = HomeScreen.Instance._packs;
			for (int i = 0; i < hPacks.Count; i++)
			{
				if (hPacks[i]._myToggle.isOn)
				{
					_packsToLoad.Add(hPacks[i].gameObject.name);
					GameController.instance.packsInUse.Add(hPacks[i]);
				}
			}

			foreach (var item in _packsToLoad)
			{
				var _newPack = Resources.Load<GameObject>(item + "/" + item);
				_packs.Add(_newPack);
			}
			
			// Draws _qttItens categories at random across the selected packs. A duplicate is
			// redrawn only when _qttItens is below the asset count of the bundle just drawn;
			// otherwise a category may appear more than once.
			for (int i = 0; i < _qttItens; i++)
			{
				var _bundle  = _packs[Random.Range(0, _packs.Count)].GetComponent<PackBundle>();
				var _assetToAdd = _bundle._assets[Random.Range(0, _bundle._assets.Count)];
				if (_qttItens < _bundle._assets.Count)
				{
					while (_gameItens.Contains(_assetToAdd))
					{
						_bundle = _packs[Random.Range(0, _packs.Count)].GetComponent<PackBundle>();
						_assetToAdd = _bundle._assets[Random.Range(0, _bundle._assets.Count)];
					}
				}
				_gameItens.Add(_assetToAdd);
			}
		}
		else //single pack
		{
			GameObject _newPack = Resources.Load<GameObject>(_packToLoad + "/" + _packToLoad);
			_packs.Add(_newPack);
			
			// Single-pack mode uses every asset of that pack, with no random selection.
			var assets = _packs[0].GetComponent<PackBundle>()._assets;
			foreach (var asset in assets)
			{
				_gameItens.Add(asset);
			}

			var hPacks = HomeScreen.Instance._packs;
			for (int i = 0; i < hPacks.Count; i++)
			{
				if (hPacks[i].gameObject.name == _packToLoad)
				{
					GameController.instance.packsInUse.Add(hPacks[i]);
				}
			}
		}

		// Faz o lançamento dos itens
		float scaleSize = 3.0f / Columns;
		// scaleSize above shrinks objects as columns are added: 3 columns give 1.0 and 6 give 0.5.
		_doodleObjs.Clear();

		if (_objsContainer == null)
		{
			_objsContainer = new GameObject("Doodles Container");
		}

		// Make the distance between the blocks that will be generated personalized according to screen size
		distBlocks = Mathf.Abs(gridBlocks[gridBlocks.Count - Columns].transform.position.y - gridBlocks[gridBlocks.Count - (Columns * 2)].transform.position.y);

		// Wait for an frame to not make any mistakes and position the blocks right
		yield return new WaitForEndOfFrame();

		// Filled column by column, each column from bottom to top. Object j spawns distBlocks * j
		// above the top edge of the screen, so later objects fall from higher up.
		for (int i = 0; i < Columns; i++)
		{
			for (int j = 0; j < Lines; j++) //Here I will create the columns of objects
			{
				GameObject obj = Instantiate(ObjGenerator);
				obj.transform.SetParent(_objsContainer.transform);

				// Set the scale given each number of objects per column
				obj.transform.localScale = new Vector3(scaleSize, scaleSize, scaleSize);
				obj.transform.GetChild(0).localScale = new Vector3(0.6f, 0.6f, 0.6f);

				DoodleObject dObj = obj.GetComponent<DoodleObject>();
				dObj._myController = this;
				dObj._myCategory = _gameItens[Random.Range(0, _gameItens.Count)];
				// The target set below counts rows back from the end of gridBlocks. With 12 blocks
				// and 3 columns, j = 0 and i = 1 give index 12 - 0 - 3 + 1 = 10, a block in the
				// last row, and j = 1 gives 7, the row above it.
				dObj.indexColumn = i;
				obj.layer = LayerMask.NameToLayer("ObjToClick");

				// Set the position of the objects highers than the first column
				Transform _columnBlock = containerGrid.GetChild(0).GetChild(i);
				obj.transform.position =
					new Vector3(_columnBlock.position.x, Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height, 0)).y + (distBlocks * j), _columnBlock.position.z);

				// Set to each object its target
				dObj.target = gridBlocks[(gridBlocks.Count - (j * Columns) - Columns + i)].transform.position;

				//dar referencia dos objetos ao objeto de baixo
				if (j != 0)
				{
					// Each object is linked to the one spawned just before it in the same column,
					// which sits below it. j = 0 is skipped because the previous list entry
					// belongs to another column.
					_doodleObjs[_doodleObjs.Count - 1].topRef = dObj;
					dObj.downRef = _doodleObjs[_doodleObjs.Count - 1];
				}

				dObj.onInitObj();
				_doodleObjs.Add(dObj);

				// Wait for one frame to throw the next object
				yield return new WaitForEndOfFrame();
			}
		}

		// The hint countdown starts only after every object has been placed.
		currTimeToHint = Time.time + timeToHint;
		isShowingHint = false;
		
		if (showingTutorial)
		{
			onFindTutorialStuff();
		}
		else
		{
			onFindStuff();
		}

		onFinishSetup();
	}

	/// <summary>
	/// The tutorial uses a fixed object for each difficulty and asks for a single find. Indexes 4
	/// and 27 are positions in _doodleObjs, which follows spawn order, column by column.
	/// </summary>
	void onFindTutorialStuff()
	{
		//Make the axis easier
		if (_myType == GameType.Easy)
		{
			sortedObj = _doodleObjs[4];
		}
		if (_myType == GameType.Hard)
		{
			sortedObj = _doodleObjs[27];
		}
		
		totalToFind = 1;
		
		_qttToFind = totalToFind;
		_objToFind.text = totalToFind + "x " + sortedObj._myCategory.localized_name[GameController.instance.Global.gameLanguage].ToUpper();

		//Here the system func. for reading the nomenclatures
		if (GameController.CAN_USE_TTS)
		{
			EasyTTSUtil.StopSpeech();
			EasyTTSUtil.SpeechAdd(sortedObj._myCategory.localized_name[GameController.instance.Global.gameLanguage], 1f, 0.4f, 1f);
		}
	}

	public override void onEndGame()
	{
		base.onEndGame();
		
		// Example: with a start value and multiplier both 10, two hints raise the cost to 30,
		// giving (30 - 10) / 10 = 2.
		var Dicas_usadas = (_hintCost - GameController.instance.Global.hintCostMultiplier) / GameController.instance.Global.hintCostMultiplier;
		var _pointsString = "0";
		
		// Buckets the final score into a range label for the analytics event below.
		if(ScoreManager.currScore == 0) { _pointsString = "0"; }
		else if(ScoreManager.currScore <= 100) { _pointsString = "1 a 100"; }
		else if(ScoreManager.currScore <= 200) { _pointsString = "101 a 200"; }
		else if(ScoreManager.currScore <= 500) { _pointsString = "200 a 500"; }
		else if(ScoreManager.currScore <= 1000) { _pointsString = "501 a 1000"; }
		else if(ScoreManager.currScore <= 2000) { _pointsString = "1001 a 2000"; }
		else if(ScoreManager.currScore <= 3000) { _pointsString = "2001 a 3000"; }
		else if(ScoreManager.currScore <= 10000) { _pointsString = "3001 a 10000"; }
		else { _pointsString = "10000+"; }

		AnalyticsController.stopTimedEvent("PlayGame_Single", 
			new AParameter("EndGame", "Normal"), 
			new AParameter("Points_Range", _pointsString), 
			new AParameter("Tipo", _myType.ToString()),
			new AParameter("Dicas_usadas", Dicas_usadas),
			new AParameter("Pacote", _packName),
			new AParameter("Modo_De_Acesso", GameController.instance.accessType.ToString())
		);
		
		// Timer listeners and the hint button are reset here, so the button stays hidden and
		// unclickable until the next onInit.
		gameTimeController.onEndTimer.RemoveAllListeners();
		btnHint.transform.localPosition = hintRefPos.localPosition;
		btnHintGroup.alpha = 0;
		btnHintB.interactable = false;
	}

	protected override IEnumerator timeoutEndGame(float p_timeToEnd = 2f)
	{
		spineEndAnimation.AnimationState.SetAnimation(0, "entrada", false);
		yield return new WaitForEndOfFrame();
		spineEndAnimation.gameObject.SetActive(true);

		// Wait for the end animation to finish
		bool finishedAnimation = false;
		// Local flag set by the Spine End event. The loop checks it every frame, and the handler
		// is removed afterwards so later animations on this state do not keep setting it.
		Spine.AnimationState.StartEndDelegate deleg = (state, trackIndex) =>
		{
			finishedAnimation = true;
		};
		spineEndAnimation.AnimationState.End += deleg;
		while (!finishedAnimation)
		{
			yield return new WaitForEndOfFrame();
		}
		spineEndAnimation.AnimationState.End -= deleg;

		onRemoveAll();
		// This object is deactivated before the end screen opens; onRestartGame reactivates it and
		// calls onInit again.
		gameObject.SetActive(false);
		_endGameScreen.onShow(_myType);
		_endGameScreen.onReplay.AddListener(onRestartGame);
		GameController.instance._currentActive = _endGameScreen.gameObject;
	}

	void onRestartGame()
	{
		GameController.instance._currentActive = gameObject;
		gameObject.SetActive(true);

		onInit(_packName);
		_endGameScreen.gameObject.SetActive(false);
	}

	protected override void onRemoveAll()
	{
		base.onRemoveAll();
		gameTimeController.onEndTimer.RemoveAllListeners();
	}

	public void onSetCoins()
	{
        // The animated count runs only while this object is active, because a coroutine cannot
        // start on an inactive object. The previous animation is stopped first so that two
        // coroutines do not both write the label.
        if (gameObject.activeSelf)
		{
			if (coinsRoutine != null) StopCoroutine(coinsRoutine);
			coinsRoutine = StartCoroutine(CoinController.animateNumber(_coinText, 0.5f));
		}
		else {
			_coinText.text = CoinController.MY_COINS.ToString();
		}
	}

	protected override void onFinishSetup()
	{
		base.onFinishSetup();
		onHideHints();
	}

	protected override void onHideHints()
	{
		base.onHideHints();

		btnHintB.interactable = true;
		NightTweenParams param = new NightTweenParams();
		param.Property(NTPropType.transformLocalPosition, btnHintStartPos);
		param.Property(NTPropType.canvasGroupAlpha, 1f);
		param.Ease(NightTween.EaseType.QuintEaseIn);
		NightTween.Create(btnHint, 1, param); 

	}

	protected override void onGiveHint()
	{
		base.onGiveHint();

		btnHintB.interactable = false;
		// Slides down 150 units while fading out; onHideHints returns the button to
		// btnHintStartPos at full alpha.
		Vector3 endPos = new Vector3(btnHint.transform.localPosition.x,
			btnHint.transform.localPosition.y - 150, btnHint.transform.localPosition.z);
		
		NightTweenParams param = new NightTweenParams();
		param.Property(NTPropType.transformLocalPosition, endPos);
		param.Property(NTPropType.canvasGroupAlpha, 0f);
		param.Ease(NightTween.EaseType.QuintEaseOut);
		NightTween.Create(btnHint, 1, param); 


		SoundManager.PlaySound("FS_Dica_1", true);
	}

	public void OnClickHint()
	{
		// Ignored while the hint button is still scaled below 1 or the game is paused.
		if(btnHint.transform.localScale.x < 1f || DoodleGame.GAME_PAUSED) return;

		if (CoinController.hasEnoughCoins(_hintCost)) //geração de dica só acontece se usuário tiver os coins necessários
		{
			SoundManager.PlaySound("FS_Usar Dinheiro", true);
			CoinController.RemoveCoins(_hintCost);
			// Each paid hint raises the next cost by hintCostMultiplier. For example, a start of
			// 10 and a multiplier of 10 give costs of 10, 20 and 30.
			_hintCost += GameController.instance.Global.hintCostMultiplier;
			_hintCostText.text = _hintCost.ToString();

			onGiveHint();
		}
	}

	public void OnClickWord()
	{
		if(DoodleGame.GAME_PAUSED) return;
		
		if (GameController.CAN_USE_TTS)
		{
			EasyTTSUtil.StopSpeech();
			EasyTTSUtil.SpeechAdd(sortedObj._myCategory.localized_name[GameController.instance.Global.gameLanguage], 1f, 0.4f, 1f);
		}
	}

	protected override void onAddPoints()
	{
		base.onAddPoints();
		
		SoundManager.PlaySound("FS_Pontos_Contagem_Durante_Jogo_Loop", true);
		
		// if it's the first hit
		if (currCorrectSound == 0)
		{
			// Integer Random.Range excludes the upper bound, so the first hit picks sound set 1, 2
			// or 3. Later hits for the same target play _var1, then _var2 for every hit after
			// that.
			correctSoundRand = Random.Range(1, 4);
			SoundManager.PlaySound("FS_Acerto_" + correctSoundRand, true);
		}
		else
		{
			// clamping to the last sound variation
			currCorrectSound = (currCorrectSound >= 2) ? 2 : currCorrectSound;
			SoundManager.PlaySound("FS_Acerto_" + correctSoundRand + "_var" + currCorrectSound, true);
		}
		
		// adding a point to the sound
		currCorrectSound++;
		
		// shows the feedback score
		_feedbackScore.onShow();
		
		// The first correct pick ends the tutorial and starts the timer that onInit held back.
		if (tutorial.gameObject.activeSelf)
		{
			gameTimeController.StartTimer(GameTime);
			showingTutorial = false;
			tutorial.gameObject.SetActive(false);
		}

		//With the bonus time, add to the remaining time
		if (timerBonus > 0)
		{
			// Adds a quarter of timerBonus to the clock; for example, 4 adds 1. A wrong pick in
			// onRemovePoints takes 0.5 away.
			gameTimeController.setNewTime(0.5f * (timerBonus / 2f));
		}
	}

	protected override void onRemovePoints()
	{
		base.onRemovePoints();

		gameTimeController.setNewTime(-0.5f);
	}

	protected override void onFindStuff()
	{
		base.onFindStuff();
		
		// Resets the hit counter so that each new target starts again from the base sound.
		currCorrectSound = 0;		
	}
}
